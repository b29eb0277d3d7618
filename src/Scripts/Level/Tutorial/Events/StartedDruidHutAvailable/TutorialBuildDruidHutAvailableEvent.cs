/*
 * Event that carries a TutorialBuildDruidHutAvailableEventType subtype and a target GameObject;
 * the constructor assigns both to the BaseEvent members.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    public class
        TutorialBuildDruidHutAvailableEvent : BaseEvent<TutorialBuildDruidHutAvailableEventType, GameObject>
    {
        public TutorialBuildDruidHutAvailableEvent(TutorialBuildDruidHutAvailableEventType subtype, GameObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
