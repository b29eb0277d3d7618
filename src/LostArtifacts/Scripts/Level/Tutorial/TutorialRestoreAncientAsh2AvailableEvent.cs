/*
 * Event that pairs a TutorialRestoreAncientAsh2AvailableEventType subtype with a GameObject target
 * for its matching trigger.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialRestoreAncientAsh2AvailableEvent : BaseEvent<TutorialRestoreAncientAsh2AvailableEventType, GameObject>
    {
        public TutorialRestoreAncientAsh2AvailableEvent(TutorialRestoreAncientAsh2AvailableEventType subtype, GameObject target)
        {
            // Both arguments are stored as given, with no check here.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
