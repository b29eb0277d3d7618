/*
 * Adds one unit of a resource to the level the first time its own WorkComponent reports that work
 * started, then disables itself. Disabling runs OnDisable, which removes the listener. Start runs
 * only once, so re-enabling does not subscribe again, and the reward is given once.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;


public class WorkTrigger : MonoBehaviour
{
    [SerializeField]
    Resource resource;
    

    WorkComponent workComponent;
    // Start is called before the first frame update
    void Start()
    {
        workComponent = GetComponent<WorkComponent>();
        SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnWorkComponentEvent);
    }

    private void OnWorkComponentEvent(WorkComponentEvent obj)
    {
        if (obj.Target != workComponent)
        {
            return;
        }

        if (obj.EventSubtype == WorkComponentEventType.WorkStarted)
        {
            // The subtype alone is not enough; the component's WorkStarted flag must also be true.
            if (obj.Target.WorkStarted)
            {
                ResourceValue r = new ResourceValue();
                r.Count = 1;
                r.Resource = resource;
                SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(r);
                enabled = false;
            }
        }
    }


    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
    }
}
