/*
 * Lets subclasses react to their level object's state changes: Start picks the object and listens
 * to all LevelObjectEvents, and only StateChanged events of that one object reach TriggeredEvent.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>
    /// A component that acts when its level object (its own, unless the scene names another) enters a state.
    /// </summary>
    public abstract class TriggeredLevelObject : MonoBehaviour
    {
        [SerializeField]
        protected LevelObject levelObject;

        protected virtual void Start()
        {
            // A levelObject set in the scene is kept over the object's own.
            if (levelObject == null)
            {
                levelObject = GetComponent<LevelObject>();
            }
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        protected virtual void OnDestroy()
        {
            // With no EventManager instance left, nothing is removed.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target == levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.StateChanged)
            {
                TriggeredEvent(levelObjectEvent);
            }
        }

        protected virtual void TriggeredEvent(LevelObjectEvent obj)
        {
        }
    }
}
