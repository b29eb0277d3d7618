/*
 * Destroys its own GameObject as soon as it starts; the handler below writes a given level
 * object's current state name into a text label when that object's state changes.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

public class LevelObjectView : MonoBehaviour
{
    [SerializeField]
    private LevelObject levelObject;

    private TextMeshProUGUI text;

    private void Start()
    {
        Destroy(gameObject);
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.EventSubtype != LevelObjectEventType.STATE_CHANGED)
        {
            return;
        }
        if (obj.Target != levelObject)
        {
            return;
        }
        text.SetText(levelObject.CurrentStateName, true);
    }

    private void OnDestroy()
    {
        // ?. skips removal when no EventManager instance exists.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
