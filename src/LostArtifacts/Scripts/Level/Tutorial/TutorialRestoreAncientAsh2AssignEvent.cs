/*
 * Event that pairs a TutorialRestoreAncientAsh2AssignEventType subtype with a GameObject target
 * for its trigger.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialRestoreAncientAsh2AssignEvent : BaseEvent<TutorialRestoreAncientAsh2AssignEventType, GameObject>
    {
        public TutorialRestoreAncientAsh2AssignEvent(TutorialRestoreAncientAsh2AssignEventType subtype, GameObject target)
        {
            // Both arguments are stored as given, with no check here.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
