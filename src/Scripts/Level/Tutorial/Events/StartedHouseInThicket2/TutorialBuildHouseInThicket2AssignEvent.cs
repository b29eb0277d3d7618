/*
 * Event for TutorialBuildHouseInThicket2AssignEventType subtypes with a target GameObject; the
 * constructor does nothing beyond storing both on BaseEvent.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    public class
        TutorialBuildHouseInThicket2AssignEvent : BaseEvent<TutorialBuildHouseInThicket2AssignEventType, GameObject>
    {
        public TutorialBuildHouseInThicket2AssignEvent(TutorialBuildHouseInThicket2AssignEventType subtype, GameObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
