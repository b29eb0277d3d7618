/*
 * Shows a panel of achievement rows for a given list of achievements. Each row displays a gold or
 * gray cup and a localized description. The completion state is read from the active player
 * profile, and the description comes from the localization manager. Both lookups use the enum
 * value's name as the key.
 */
using System;
using System.Collections.Generic;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Serializable pairing of an achievement with an integer reward, so Unity can store and edit it as
/// inspector data.
/// </summary>
[Serializable]
public struct RewardForAchievement
{
	[SerializeField] private Achievements achievement;
	[SerializeField] private int       reward;

	public Achievements Achievement
	{
		get => achievement;
		set => achievement = value;
	}
	
	public int Reward
	{
		get => reward;
		set => reward = value;
	}
}
public class AchievementInList : MonoBehaviour
{
	[SerializeField] private Image           cupImage;
	[SerializeField] private TextMeshProUGUI text;

	[SerializeField] private Sprite goldCupSprite;
	[SerializeField] private Sprite grayCupSprite;

	/// <summary>
	/// Swaps the cup sprite by completion state and replaces the label text, so the same row can be
	/// refreshed repeatedly.
	/// </summary>
	public void Show(bool isCompleted, string description)
	{
		if(isCompleted)cupImage.sprite = goldCupSprite;
		else cupImage.sprite = grayCupSprite;
		
		text.SetText(description);
	}
}

public class AchievementList : MonoBehaviour
{
	[SerializeField] private List<AchievementInList> achievementLists;
	[SerializeField] private RewardTable rewardTable;
	private Dictionary<string, float> rewards;
	public void Show(List<Achievements> achievements)
	{
		rewards = rewardTable.GetDictionary();
		gameObject.SetActive(true);

		// The loop is driven by the number of row widgets, not by the argument, so achievements
		// must hold at least as many entries as achievementLists. Rows and achievements are
		// matched by index.
		for (var i = 0; i < achievementLists.Count; i++)
		{
			var isCompleted = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().IsAchievementComplete(achievements[i].ToString());
			achievementLists[i].Show(isCompleted, SceneSingleton<LocalizationManager>.Instance.GetString(achievements[i].ToString()));
		}
	}
}
