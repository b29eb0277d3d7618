/*
 * Gives one unit of a configured resource when its LevelObject finishes a use while in state1,
 * then moves the object to state2 if one is set. It listens to level object events from OnEnable
 * until OnDisable and ignores events for other objects or other subtypes.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using UnityEngine;
using UnityEngine.SceneManagement;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using Level;

public class ScriptableLevelObject : MonoBehaviour
{
    [SerializeField]
    string state1;
    [SerializeField]
    string state2;
    [SerializeField]
    Resource resource;

    LevelObject levelObject;

    void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target == levelObject)
        {
            if (obj.EventSubtype == LevelObjectEventType.UseEnded)
            {
                if (levelObject.CurrentStateName == state1)
                {
                    GiveResources();
                    // With an empty state2 the object stays in state1, so every finished use gives
                    // the resource again.
                    if (!string.IsNullOrEmpty(state2))
                    {
                        levelObject.CurrentStateName = state2;
                    }
                }
            }
        }
    }

    private void GiveResources()
    {
        (SceneSingleton<Belmera.Game.Level.Level>.Instance as LostArtifactsLevel).AddResources(resource, 1);
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }


}
