/*
 * Event that pairs a TutorialRepairPortalAvailableEventType subtype with a GameObject target for
 * its trigger.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialRepairPortalAvailableEvent : BaseEvent<TutorialRepairPortalAvailableEventType, GameObject>
    {
        public TutorialRepairPortalAvailableEvent(TutorialRepairPortalAvailableEventType subtype, GameObject target)
        {
            // Both arguments are stored as given, with no check here.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
