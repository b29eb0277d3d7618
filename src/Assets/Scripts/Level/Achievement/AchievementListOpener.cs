/*
 * Collects the achievement of each configured view, in list order, and passes them to the
 * achievement list panel to display.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementListOpener : MonoBehaviour
{
	[SerializeField] private List<AchievementView> achievementViews;
	[SerializeField] private AchievementList AchievementList;

	public void ShowList()
	{
		var achievements = new List<Achievements>();
		// The order of achievementViews sets the row order in the panel, because AchievementList
		// matches rows by index.
		foreach (var achievementView in achievementViews)
		{
			achievements.Add(achievementView.Achievement);
		}
		
		AchievementList.Show(achievements);
	}
}
