/*
 * Makes a button interactable once TotalStarsCount, which includes stars on incomplete levels,
 * reaches _starsToActivate. For example, a threshold of 30 with 29 stars keeps it disabled. The
 * check runs on enable and on each LevelUnlockEvent.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class StarsCheck : MonoBehaviour
    {
        [SerializeField]
        private int _starsToActivate;
        private Button _button;
        
        private void Awake()
        {
            LostArtifactsPlayerProfile.Initialize();
        }
        
        public bool IsActive()
        {
            return _button.interactable;
        }

        private void OnEnable()
        {
            _button = GetComponent<Button>();
            OnLevelUnlock();
            // Added after the first check and removed in OnDisable, so this listener is active
            // only while the object is enabled.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        private void OnDisable()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
        {
            _button.interactable = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().TotalStarsCount >= _starsToActivate;
        }
    }
}
