/*
 * Event pairing a TutorialKillBeastAvailableEventType subtype with a GameObject target.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialKillBeastAvailableEvent : BaseEvent<TutorialKillBeastAvailableEventType, GameObject>
    {
        public TutorialKillBeastAvailableEvent(TutorialKillBeastAvailableEventType subtype, GameObject target)
        {
            // Target and subtype are copied in as passed, with no check.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
