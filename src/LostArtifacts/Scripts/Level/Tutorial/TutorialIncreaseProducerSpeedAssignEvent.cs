/*
 * Event that pairs a TutorialIncreaseProducerSpeedAssignEventType subtype with a GameObject target
 * for its matching trigger.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialIncreaseProducerSpeedAssignEvent : BaseEvent<TutorialIncreaseProducerSpeedAssignEventType, GameObject>
    {
        public TutorialIncreaseProducerSpeedAssignEvent(TutorialIncreaseProducerSpeedAssignEventType subtype, GameObject target)
        {
            // Both arguments are stored as given, with no check here.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
