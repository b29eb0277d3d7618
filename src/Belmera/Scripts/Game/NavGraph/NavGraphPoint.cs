using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    /// <summary>
    /// A place on the nav graph: a base, a waypoint of a work place, a producer's pallet.
    /// </summary>
    public class NavGraphPoint : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _center;

        [SerializeField]
        private float _radius = 0.5f;

        public Vector2 Center => _center;

        public Vector2 Position => (Vector2)transform.position + _center;

        public IReadOnlyDictionary<int, float[]> AffectedEdges => SceneSingleton<NavGraph>.Instance.GetAffectedEdges(Position, _radius);
    }

    /// <summary>
    /// Moves its object along the nav graph, Speed units a second.
    /// </summary>
    public class NavGraphAgent : MonoBehaviour
    {
        [SerializeField]
        private float _speed = 2f;

        public float Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
    }

    /// <summary>
    /// The directions units face on the graph: each is an angle added to the one before.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/NavGraphSettings")]
    public class NavGraphSettings : ScriptableObject
    {
        [SerializeField]
        private float[] _possibleDirections = new float[0];

        public float[] PossibleDirections => _possibleDirections;
    }
}
