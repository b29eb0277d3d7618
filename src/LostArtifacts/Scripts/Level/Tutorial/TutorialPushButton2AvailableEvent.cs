/*
 * Event pairing a TutorialPushButton2AvailableEventType subtype with a GameObject target.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialPushButton2AvailableEvent : BaseEvent<TutorialPushButton2AvailableEventType, GameObject>
    {
        public TutorialPushButton2AvailableEvent(TutorialPushButton2AvailableEventType subtype, GameObject target)
        {
            // Target and subtype are stored as passed, with no check.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
