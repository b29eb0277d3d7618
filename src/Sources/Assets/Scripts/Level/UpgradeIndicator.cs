/*
 * Tracks one level object and its WorkComponent for an image that has active and inactive sprites.
 * While enabled, it subscribes to navigation graph and resource value events, and each of these
 * calls UpdateImage. SetLevelObject also calls UpdateImage once, right after storing the object.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
    public class UpgradeIndicator : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _activeSprite;
        [SerializeField] private Sprite _inactiveSprite;

        private LevelObject _levelObject;
        private WorkComponent _workComponent;

        private void OnEnable()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<NavGraphEvent>(OnNavGraphEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceEvent);
        }
        
        private void OnDisable()
        {
            // The ?. operator skips the removal when no EventManager instance is available.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<NavGraphEvent>(OnNavGraphEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceEvent);
        }

        private void OnResourceEvent(ResourceValueEvent obj)
        {
            UpdateImage();
        }

        private void OnNavGraphEvent(NavGraphEvent obj)
        {
            UpdateImage();
        }

        /// <summary>
        /// The WorkComponent is cached here once; levelObject must not be null, because
        /// GetComponent is called on it directly.
        /// </summary>
        public void SetLevelObject(LevelObject levelObject)
        {
            _levelObject = levelObject;
            _workComponent = _levelObject.GetComponent<WorkComponent>();
            UpdateImage();
        }

        private void UpdateImage()
        {
        }
    }
}
