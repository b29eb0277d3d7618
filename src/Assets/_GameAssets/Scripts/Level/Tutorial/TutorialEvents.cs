/*
 * Declares the tutorial's event kinds as enums. Every enum except TutorialEventType has exactly
 * one member, so the enum type, not its value, tells which tutorial step an event concerns.
 */
using UnityEngine;

namespace Level.Tutorial
{
	/// <summary>
	/// AVAILABLE is its only value, so every value of this type is AVAILABLE.
	/// </summary>
	public enum TutorialKillTentacleAvailableEventType
	{
		AVAILABLE
	}

	/// <summary>
	/// Shares the KillTentacle step name with the type above but holds ASSIGNED instead.
	/// </summary>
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

	/// <summary>
	/// With two values, Show and Hide, this is the only enum here whose value tells events apart.
	/// </summary>
	public enum TutorialEventType
	{
		Show,
		Hide
	}

	public enum TutorialKillBeastAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialKillBeastAssignEventType
	{
		ASSIGNED
	}

	public enum TutorialBuildHunterHouseAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialBuildHouseInThicket2AvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialBuildHouseInThicket2AssignEventType
	{
		ASSIGNED
	}

	public enum TutorialBuildDruidHutAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialBuildAltarSpiritsAvailableEventType
	{
		AVAILABLE
	}

	public enum TutorialBonusActivatedEventType
	{
		AVAILABLE
	}

	public enum TutorialArrowPositionChangedEventType
	{
		CHANGED
	}

	/// <summary>
	/// Its one member is AVAILABLE, not ASSIGNED.
	/// </summary>
	public enum TutorialIncreaseProducerSpeedAssignEventType
	{
		AVAILABLE
	}
}
