/*
 * Event for TutorialBuildHouseInThicket2AvailableEventType subtypes with a target GameObject; the
 * constructor only copies both into the BaseEvent members.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    public class
        TutorialBuildHouseInThicket2AvailableEvent : BaseEvent<TutorialBuildHouseInThicket2AvailableEventType, GameObject>
    {
        public TutorialBuildHouseInThicket2AvailableEvent(TutorialBuildHouseInThicket2AvailableEventType subtype, GameObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
