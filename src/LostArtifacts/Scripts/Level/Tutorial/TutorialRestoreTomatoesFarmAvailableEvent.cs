/*
 * Event that pairs a TutorialRestoreTomatoesFarmAvailableEventType subtype with a GameObject
 * target for its matching trigger.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialRestoreTomatoesFarmAvailableEvent : BaseEvent<TutorialRestoreTomatoesFarmAvailableEventType, GameObject>
    {
        public TutorialRestoreTomatoesFarmAvailableEvent(TutorialRestoreTomatoesFarmAvailableEventType subtype, GameObject target)
        {
            // Both arguments are stored as given, with no check here.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
