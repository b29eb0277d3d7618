/*
 * Event that holds a TutorialBuildAltarSpiritsAvailableEventType subtype and a target GameObject;
 * the constructor stores both on the BaseEvent members and does nothing else.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    public class
        TutorialBuildAltarSpiritsAvailableEvent : BaseEvent<TutorialBuildAltarSpiritsAvailableEventType, GameObject>
    {
        public TutorialBuildAltarSpiritsAvailableEvent(TutorialBuildAltarSpiritsAvailableEventType subtype, GameObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
