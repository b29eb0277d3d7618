/*
 * Event that pairs a TutorialRemoveDiamondBlockAvailableEventType subtype with a GameObject target
 * for its matching trigger.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialRemoveDiamondBlockAvailableEvent : BaseEvent<TutorialRemoveDiamondBlockAvailableEventType, GameObject>
    {
        public TutorialRemoveDiamondBlockAvailableEvent(TutorialRemoveDiamondBlockAvailableEventType subtype, GameObject target)
        {
            // Both arguments are stored as given, with no check here.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
