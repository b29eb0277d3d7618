/*
 * Lets a click on this level object move it from one configured state to another. It listens to
 * level mouse events, ignores them until the level has started, and acts only on CLICK events
 * aimed at its own LevelObject while it is in clickableState.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ClickableObject : MonoBehaviour
{
    [SerializeField]
    private string clickableState;

    [SerializeField]
    private string targetState;

    private LevelObject _levelObject;

    private void Start()
    {
        _levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
    }

    private void OnLevelMouseEventHandler(LevelMouseEvent levelMouseEvent)
    {
        if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
        {
            return;
        }
        switch (levelMouseEvent.EventSubtype)
        {
            default:
                return;
            case LevelMouseEventType.CLICK:
            {
                LevelObject levelObject = levelMouseEvent.Target as LevelObject;
                if (levelObject == null || levelObject != _levelObject)
                {
                    break;
                }
                // In any other state the click has no effect, so after switching to targetState
                // further clicks do nothing unless targetState equals clickableState.
                if (_levelObject.CurrentStateName == clickableState)
                {
                    _levelObject.CurrentStateName = targetState;
                }
                break;
            }
        }
    }
}
