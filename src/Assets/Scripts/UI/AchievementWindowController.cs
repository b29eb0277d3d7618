/*
 * Shows queued achievement popups one at a time and then the win menu. It subscribes to the
 * window's static close event, and each close dequeues the next key. When the queue is empty, it
 * shows the win menu with the star count, unsubscribes and closes the window.
 */
using System.Collections.Generic;
using Level;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

public class AchievementWindowsController : MonoBehaviour
{
	[SerializeField] private AchievementWindow window;
	private Queue<string> achievements;
	private int           starsCount;

	public void ShowAchievements(Queue<string> achievements, int starsCount)
	{
		// The queue is kept by reference, so dequeuing here also empties the counter's queue.
		this.achievements = achievements;
		this.starsCount   = starsCount;

		AchievementWindow.CloseHandler += NextWindow;

		NextWindow();
	}

	public void NextWindow()
	{
		if (achievements.Count > 0)
		{
			window.Show(achievements.Dequeue());
		}
		else
		{
			FindObjectOfType<WinMenu>()?.Show(starsCount);
			// Unsubscribing before window.Close() keeps that close from calling NextWindow again.
			AchievementWindow.CloseHandler -= NextWindow;
			window.Close();
		}
	}

	void OnDestroy()
	{
		AchievementWindow.CloseHandler -= NextWindow;
	}
}
