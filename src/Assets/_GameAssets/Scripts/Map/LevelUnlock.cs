/*
 * Declares LevelUnlockEventType, whose single member Unlocked names a level-unlock event.
 */
using DG.Tweening;
using Level;
using Level.Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Map
{
	public enum LevelUnlockEventType
	{
		Unlocked
	}
}
