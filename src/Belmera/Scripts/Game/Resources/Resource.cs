using UnityEngine;

namespace Belmera.Game.Resources
{
    /// <summary>
    /// Something the player has a count of: in the level (food, wood, workers), or kept in the profile when persistent.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Resource")]
    public class Resource : ScriptableObject
    {
        [SerializeField]
        private bool _persistent;

        [SerializeField]
        private Sprite[] _sprite;

        public bool Persistent => _persistent;

        public Sprite[] Sprite => _sprite;
    }

    /// <summary>
    /// The workers of one kind: a task that costs it needs that many of them, who come back when it is done.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/WorkerResource")]
    public class WorkerResource : Resource
    {
    }
}
