/*
 * Event that carries a TutorialBonusActivatedEventType subtype and a target GameObject; the
 * constructor only stores both in the BaseEvent members.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    public class
        TutorialBonusActivatedEvent : BaseEvent<TutorialBonusActivatedEventType, GameObject>
    {
        public TutorialBonusActivatedEvent(TutorialBonusActivatedEventType subtype, GameObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
