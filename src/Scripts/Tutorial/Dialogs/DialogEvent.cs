/*
 * Event with a Show or Hide subtype and an integer index as target.
 */
using Belmera.Common.Events;

namespace Level.Dialogs
{
	public enum DialogEventType
	{
		Show,
		Hide
	}

	public class DialogEvent : BaseEvent<DialogEventType, int>
	{
		public DialogEvent(DialogEventType subtype, int target)
		{
			Target       = target;
			EventSubtype = subtype;
		}
	}
}
