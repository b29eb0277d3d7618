/*
 * Event that pairs a TutorialArrowPositionChangedEventType subtype with a target GameObject, both
 * set in the constructor on the BaseEvent members.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    public class TutorialArrowPositionChangedEvent : BaseEvent<TutorialArrowPositionChangedEventType, GameObject>
    {
        public TutorialArrowPositionChangedEvent(TutorialArrowPositionChangedEventType subtype, GameObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
