/*
 * Trigger asset matching a DialogEvent only when its integer target equals the serialized
 * _dialogIndex, whatever the subtype is.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Dialogs
{
	[CreateAssetMenu(menuName="LostArtifacts/Triggers/Dialog", fileName="DialogTrigger")]
	public class DialogTrigger : Trigger<DialogEvent, DialogEventType, int>
	{
    
		[SerializeField] 
		private int       _dialogIndex;

		public override bool EventFitsConditions(DialogEvent triggerEvent, TriggerHandler<DialogEvent, DialogEventType, int> triggerHandler)
			=> triggerEvent.Target == _dialogIndex;
	}

}
