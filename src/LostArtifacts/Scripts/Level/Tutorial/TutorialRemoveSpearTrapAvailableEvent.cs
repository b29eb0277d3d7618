/*
 * Event that pairs a TutorialRemoveSpearTrapAvailableEventType subtype with a GameObject target
 * for its trigger.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialRemoveSpearTrapAvailableEvent : BaseEvent<TutorialRemoveSpearTrapAvailableEventType, GameObject>
    {
        public TutorialRemoveSpearTrapAvailableEvent(TutorialRemoveSpearTrapAvailableEventType subtype, GameObject target)
        {
            // Both arguments are stored as given, with no check here.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
