/*
 * Event whose target is an int, which TutorialTrigger compares against its serialized
 * _tutorialIndex.
 */
using Belmera.Common.Events;

namespace Level.Tutorial
{
    public class TutorialEvent : BaseEvent<TutorialEventType, int>
    {
        public TutorialEvent(TutorialEventType subtype, int target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
