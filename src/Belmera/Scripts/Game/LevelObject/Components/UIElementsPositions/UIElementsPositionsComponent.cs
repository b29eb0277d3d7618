using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
    /// <summary>
    /// Where a UI element made from a prefab (a progress bar, a flying resource) stands on a level object, and its scale.
    /// </summary>
    [Serializable]
    public class UIElementPosition
    {
        [SerializeField]
        private GameObject _prefab;

        [SerializeField]
        private Vector3 _elementPosition;

        [SerializeField]
        private Vector3 _elementScale = Vector3.one;

        public GameObject Prefab => _prefab;

        public Vector3 ElementPosition => _elementPosition;

        public Vector3 ElementScale => _elementScale;
    }

    /// <summary>
    /// The places of the UI elements shown over a level object.
    /// </summary>
    public class UIElementsPositionsComponent : MonoBehaviour
    {
        [SerializeField]
        private List<UIElementPosition> _positions = new List<UIElementPosition>();

        public UIElementPosition GetUIElementPositionFor(GameObject prefab)
        {
            return _positions.Find(p => p.Prefab == prefab);
        }
    }
}
