/*
 * Event pairing a TutorialPushButton1AvailableEventType subtype with a GameObject target.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialPushButton1AvailableEvent : BaseEvent<TutorialPushButton1AvailableEventType, GameObject>
    {
        public TutorialPushButton1AvailableEvent(TutorialPushButton1AvailableEventType subtype, GameObject target)
        {
            // Target and subtype are stored as passed, with no check.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
