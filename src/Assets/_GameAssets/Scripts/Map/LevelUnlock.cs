using DG.Tweening;
using Helpers.Events;
using Helpers.QualityOrFormatUtilities;
using Infrastructure.CommandExecutors;
using Infrastructure.Commands;
using Level;
using Level.Quests;
using Level.Tutorial;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Map
{
	public enum LevelUnlockEventType
	{
		Unlocked
	}
}
