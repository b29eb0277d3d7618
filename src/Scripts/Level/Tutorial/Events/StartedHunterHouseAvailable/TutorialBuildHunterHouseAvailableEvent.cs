/*
 * Event that holds a TutorialBuildHunterHouseAvailableEventType subtype and a target GameObject,
 * both assigned to the BaseEvent members in the constructor.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    public class
        TutorialBuildHunterHouseAvailableEvent : BaseEvent<TutorialBuildHunterHouseAvailableEventType, GameObject>
    {
        public TutorialBuildHunterHouseAvailableEvent(TutorialBuildHunterHouseAvailableEventType subtype, GameObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
