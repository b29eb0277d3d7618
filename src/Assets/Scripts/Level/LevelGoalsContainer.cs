/*
 * Builds the goal list when enabled: one cached LevelGoalUI instance per win condition, parented
 * to the container. One of two header images is then chosen by the goal count.
 */
using System.Linq;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class LevelGoalsContainer : MonoBehaviour
    {
        [SerializeField] private GameObject _levelGoal;
        [SerializeField] private RectTransform _container;
        [SerializeField] private GameObject _oneGoalsImage;
        [SerializeField] private GameObject _twoGoalsImage;

        private Belmera.Utils.Cache.CachablePrefab _levelGoalCachable;

        private void OnEnable()
        {
            _levelGoalCachable = _levelGoal.GetComponent<Belmera.Utils.Cache.CachablePrefab>();
            foreach (var levelCondition in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.WinConditions)
            {
                var levelGoalObject = SceneSingleton<Belmera.Utils.Cache.PrefabsCache>.Instance.GetCachedInstanceForPrefab(_levelGoalCachable);
                levelGoalObject.GetComponent<LevelGoalUI>().LevelCondition = levelCondition;
                // Passing false keeps the instance's local position, rotation and scale under the
                // container.
                levelGoalObject.transform.SetParent(_container, false);
            }

            int goalsCount = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.WinConditions.Count();
            // Exactly one goal shows the one-goal image; zero or several show the other.
            _oneGoalsImage.SetActive(goalsCount == 1);
            _twoGoalsImage.SetActive(goalsCount != 1);
        }
    }
}
