/*
 * Creates the UI prefab at Start, under the same parent as this object, and gives its Canvas the
 * main camera.
 */
using UnityEngine;

namespace Level
{
    public class UILoader : MonoBehaviour
    {
        [SerializeField] private GameObject _prefabForUi;

        private GameObject _ui;

        private void Start()
        {
            _ui = Instantiate(_prefabForUi);
            _ui.transform.SetParent(transform.parent);
            _ui.GetComponent<Canvas>().worldCamera = Camera.main;
        }
    }
}
