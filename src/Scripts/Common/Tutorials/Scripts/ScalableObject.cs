/*
 * Listens for level object state changes and, when the sibling LevelObject enters the configured
 * state name, sets this transform's local scale to the target value. The scale is not restored
 * when the object leaves that state.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ScalableObject : MonoBehaviour
{
    [SerializeField]
    private string targetState;

    [SerializeField]
    private Vector3 targetScale;
    private LevelObject levelObject;
    // Start is called before the first frame update
    void Start()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        // Events for other level objects are filtered out by instance ID.
        if (obj.Target.GetInstanceID() != levelObject.GetInstanceID())
            return;
        if (obj.EventSubtype != LevelObjectEventType.LevelObjectStateChanged)
            return;
        if (levelObject.CurrentStateName == targetState)
        {
            transform.localScale = targetScale;


        }
    }
    private void OnDestroy()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
