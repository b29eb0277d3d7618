using System;
using Belmera.Game.LevelObject.Components.Worker;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>
    /// A level object that, on entering its upgrade state, gives way to its upgraded object; SpawnHandler tells who
    /// keeps lists of the level's objects.
    /// </summary>
    public class UpgradableComponent : TriggeredLevelObject
    {
        public static Action<GameObject> SpawnHandler;

        [SerializeField]
        private string _upgradeState;

        [SerializeField]
        private GameObject _upgradedPrefab;

        protected override void TriggeredEvent(LevelObjectEvent obj)
        {
            if (levelObject.CurrentStateName != _upgradeState)
            {
                return;
            }
            GameObject upgraded = Instantiate(_upgradedPrefab, transform.position, transform.rotation, transform.parent);
            SpawnHandler?.Invoke(upgraded);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A unit whose base can change: when the level switches its base, it goes back to the base now in place.
    /// </summary>
    [RequireComponent(typeof(WorkerComponent))]
    public class SwitchBaseComponent : MonoBehaviour
    {
        public void SwitchBase()
        {
            GetComponent<WorkerComponent>().GoToBase();
        }
    }
}
