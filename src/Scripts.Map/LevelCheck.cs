/*
 * Makes a map button interactable only once a named level is complete, or only while it is not
 * complete when _invert is set. With _hide, the whole object is shown or hidden to match. The
 * state is re-evaluated on each enable and on every LevelUnlockEvent. Subclasses can override
 * OnLevelUnlock and read ActiveAfterLevel and Button.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class LevelCheck : MonoBehaviour
    {

        [SerializeField]
        private string _activeAfterLevel;
        [SerializeField]
        private bool _hide;
        [SerializeField]
        private bool _invert;
        private Button _button;

        public bool Active
        {
            get { return _button.interactable; }
        }

        protected string ActiveAfterLevel
        {
            get { return _activeAfterLevel; }
        }

        protected Button Button
        {
            get { return _button; }
        }

        private void Awake()
        {
            LostArtifactsPlayerProfile.Initialize();

            // Registered in Awake and removed only in OnDestroy, so the listener stays active
            // while the object is disabled.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        public bool IsActive()
        {
            if (_button)
            {
                return  _button.interactable;
            }
            Debug.LogError("Button is null");
            return false;
        }

        private void OnEnable()
        {
            // Fetched on each enable, before the first evaluation.
            _button = GetComponent<Button>();
            OnLevelUnlock();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
        {
            // Uses GetLevelResult, which adds a profile entry for a level name that is not there
            // yet.
            _button.interactable = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                .GetLevelResult(_activeAfterLevel).Complete;
            
            if (_invert)
            {
                _button.interactable = !_button.interactable;
            }

            // A hidden object keeps its listener, so a later LevelUnlockEvent can activate it
            // again.
            if (_hide)
            {
                gameObject.SetActive(_button.interactable);    
            }
        }
    }
}
