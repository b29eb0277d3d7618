/*
 * Shows one-time map tutorial windows: the first after "Level 1" is complete and the second after
 * "Level 40". Nothing is shown unless the profile's "tutorial" resource is above float.Epsilon.
 * Each window saves 10 under its own key, so the < 1 check fails from then on. The check runs on
 * each enable, because nothing in this class subscribes to LevelUnlockEvent.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Map
{
    public class MapTutorial : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tutorial1Window;
        [SerializeField]
        private GameObject _tutorial2Window;

        public void Close()
        {
            // Hides only the first tutorial window.
            _tutorial1Window.SetActive(false);
        }

        private void Awake()
        {
            LostArtifactsPlayerProfile.Initialize();
        }

        private void OnEnable()
        {
            OnLevelUnlock();
        }

        protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
        {
            ShowTutorial();
        }

        private void ShowTutorial()
        {
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                    .GetPersistentResourceCount("tutorial") <= float.Epsilon)
            {
                return;
            }

            // The two checks are independent, so both windows can open in the same pass.
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                    .GetLevelResult("Level 1").Complete &&
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                    .GetPersistentResourceCount("MapTutorial1") < 1f)
            {
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                    .SavePersistentResourceCount("MapTutorial1", 10);
                _tutorial1Window.SetActive(true);
            }

            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                    .GetLevelResult("Level 40").Complete &&
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                    .GetPersistentResourceCount("MapTutorial2") < 1f)
            {
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                    .SavePersistentResourceCount("MapTutorial2", 10);
                _tutorial2Window.SetActive(true);
            }
        }
    }
}
