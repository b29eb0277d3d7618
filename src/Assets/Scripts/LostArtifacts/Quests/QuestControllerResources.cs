/*
 * Feeds a quest with gains of one resource: on each increase event for that resource it adds the
 * rise since the last total it saw. The baseline is read from the level in Start, and the listener
 * is removed in OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class QuestControllerResources : MonoBehaviour
{
    [SerializeField]
    private QuestTable quest;
    [SerializeField]
    private Resource targetResource;

    /// <summary>
    /// Last total seen for targetResource; each event's total is compared against it.
    /// </summary>
    private int oldCount;

    private void Start()
    {
        oldCount = 0;
        EventManager.Instance.AddEventListener<ResourceValueEvent>(OnResourceEvent);
        oldCount = (int)Belmera.Game.Level.Level.Instance.GetResourceCount(targetResource);
    }

    private void OnResourceEvent(ResourceValueEvent obj)
    {
        if(obj.EventSubtype == ResourceValueEventType.ResourceValueIncrease)
        {
            if(obj.Target.Resource == targetResource)
            {
                // Example: oldCount 5 and an event total of 8 give delta 3, so the quest gets 3
                // and the baseline becomes 8. A total at or below the baseline adds nothing but
                // still becomes the new baseline.
                int delta = (int)obj.Target.Count - oldCount;
                if(delta > 0)
                {
                    quest.AddCount(delta);
                }
                oldCount = (int)obj.Target.Count;
            } 
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceEvent);
    }
}
