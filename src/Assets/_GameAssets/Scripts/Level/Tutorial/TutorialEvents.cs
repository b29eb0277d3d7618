using Helpers.Events;
using Infrastructure.CommandExecutors;
using Infrastructure.Commands;
using Level.Quests;
using UnityEngine;

namespace Level.Tutorial
{
	public enum TutorialKillTentacleAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialKillTentacleAssignEventType
	{
		ASSIGNED
	}

	public enum TutorialPushLeverAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialRepairPortalAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialPushButton1AvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialPushButton2AvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialRemoveSpearTrapAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialRemoveDiamondBlockAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialRestoreAncientAsh2AvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialRestoreAncientAsh2AssignEventType
	{
		ASSIGNED
	}

	public enum TutorialUpgradeSawmillAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialRestoreTomatoesFarmAvailableEventType
	{
		AVAILABLE
	}
}
