/*
 * Event pairing a TutorialKillBeastAssignEventType subtype with a GameObject target.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialKillBeastAssignEvent : BaseEvent<TutorialKillBeastAssignEventType, GameObject>
    {
        public TutorialKillBeastAssignEvent(TutorialKillBeastAssignEventType subtype, GameObject target)
        {
            // Both values go into the inherited properties unchecked.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
