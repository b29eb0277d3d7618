/*
 * Event pairing a TutorialPushLeverAvailableEventType subtype with a GameObject target.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialPushLeverAvailableEvent : BaseEvent<TutorialPushLeverAvailableEventType, GameObject>
    {
        public TutorialPushLeverAvailableEvent(TutorialPushLeverAvailableEventType subtype, GameObject target)
        {
            // Target and subtype are stored as passed, with no check.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
