/*
 * Shows a popup for one achievement key. Its title is the localized key, its description comes
 * from a mapped localization key, and its icon is chosen by index from sprites. Showing plays the
 * "Show" animation and a sound. Closing fires the static CloseHandler before the base window
 * closes, and the controller uses that to chain popups.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Common.Localization;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AchievementGroup
{
	public List<Belmera.Game.Resources.Resource> achievements;
	public List<GameObject> objects;
}
public class AchievementWindow : Window
{
	[SerializeField] private TextMeshProUGUI       title;
	[SerializeField] private TextMeshProUGUI       description;
	[SerializeField] private Image            image;

	[SerializeField] private List<Sprite> sprites;

	[SerializeField] private AudioData sound;
	
	public static Action CloseHandler;
	
	public void Show(string achievementKey)
	{
		title.SetText(SceneSingleton<LocalizationManager>.Instance.GetString(achievementKey));
		// Keys without a mapping fall to the default arm and get no specific description text.
		description.SetText(SceneSingleton<LocalizationManager>.Instance.GetString(achievementKey switch
		{
			"LA_THREE_STARS_LEVELS_COMPLETE_5"     => "UI_achieve1_desc",
			"LA_THREE_STARS_LEVELS_COMPLETE_15"    => "UI_achieve2_desc",
			"LA_THREE_STARS_LEVELS_COMPLETE_ALL"   => "UI_achieve3_desc",
			"LA_ENEMIES_KILLED_BEAST"              => "UI_achieve4_desc",
			"LA_ENEMIES_KILLED_TENTACLES"          => "UI_achieve5_desc",
			"LA_ENEMIES_KILLED_GOBLIN"             => "UI_achieve6_desc",
			"LA_ENEMIES_KILLED_HERMIT"             => "UI_achieve7_desc",
			"LA_COMPLETE_LEVEL_10"                 => "UI_achieve8_desc",
			"LA_COMPLETE_LEVEL_20"                 => "UI_achieve9_desc",
			"LA_COMPLETE_LEVEL_30"                 => "UI_achieve10_desc",
			"LA_COMPLETE_LEVEL_40"                 => "UI_achieve11_desc",
			"LA_HIDDEN_OBJECTS_FOUND_1"            => "UI_achieve12_desc",
			"LA_SPECIAL_SAVE_TREE"                 => "UI_achieve13_desc",
			"LA_HIDDEN_OBJECTS_FOUND_10"           => "UI_achieve14_desc",
			"LA_HIDDEN_OBJECTS_FOUND_30"           => "UI_achieve15_desc",
			"LA_SPECIAL_OPEN_GATES"                => "UI_achieve16_desc",
			"LA_SPECIAL_COLLECT_100_RES"           => "UI_achieve17_desc",
			"LA_COMPLETE_LEVEL_39"           => "UI_achieve18_desc",
			"LA_COMPLETE_LEVEL_49"           => "UI_achieve19_desc",
			"LA_COMPLETE_LEVEL_59"           => "UI_achieve20_desc",
			"LA_HIDDEN_OBJECTS_FOUND_59"           => "UI_achieve21-_desc",
			"LA_COMPLETE_LEVEL_60"           => "UI_achieve22_desc",
			_                                      => ""
		}));
		// The sprite indexes go up to 21, so sprites needs 22 entries. Unmapped keys keep the
		// current sprite.
		image.sprite = achievementKey switch
		{
			"LA_THREE_STARS_LEVELS_COMPLETE_5"   => sprites[0],
			"LA_THREE_STARS_LEVELS_COMPLETE_15"  => sprites[1],
			"LA_THREE_STARS_LEVELS_COMPLETE_ALL" => sprites[2],
			"LA_ENEMIES_KILLED_BEAST"            => sprites[3],
			"LA_ENEMIES_KILLED_TENTACLES"        => sprites[4],
			"LA_ENEMIES_KILLED_GOBLIN"           => sprites[5],
			"LA_ENEMIES_KILLED_HERMIT"           => sprites[6],
			"LA_COMPLETE_LEVEL_10"               => sprites[7],
			"LA_COMPLETE_LEVEL_20"               => sprites[8],
			"LA_COMPLETE_LEVEL_30"               => sprites[9],
			"LA_COMPLETE_LEVEL_40"               => sprites[10],
			"LA_HIDDEN_OBJECTS_FOUND_1"          => sprites[11],
			"LA_SPECIAL_SAVE_TREE"               => sprites[12],
			"LA_HIDDEN_OBJECTS_FOUND_10"         => sprites[13],
			"LA_HIDDEN_OBJECTS_FOUND_30"         => sprites[14],
			"LA_SPECIAL_OPEN_GATES"              => sprites[15],
			"LA_SPECIAL_COLLECT_100_RES"         => sprites[16],
			"LA_COMPLETE_LEVEL_39"         => sprites[17],
			"LA_COMPLETE_LEVEL_49"         => sprites[18],
			"LA_COMPLETE_LEVEL_59"         => sprites[19],
			"LA_HIDDEN_OBJECTS_FOUND_59"         =>  sprites[20],
			"LA_COMPLETE_LEVEL_60"         => sprites[21],
			_                               => image.sprite
		};
		
		Show();
    }
	public override void Show()
	{
		base.Show();
		gameObject.GetComponent<Animator>()?.Play("Show");
		// An exception from playing the sound is caught and logged, so the window still shows.
		try
		{
			SceneSingleton<AudioManager>.Instance.PlaySound(null, sound);
		}
		catch
		{
			Debug.LogError("Sound is null" + gameObject.name, gameObject);
		}
	}
	
	/// <summary>
	/// CloseHandler runs before base.Close, so a subscriber can react, for example by showing the
	/// next popup, during the close.
	/// </summary>
	public override void Close()
	{
		CloseHandler?.Invoke();
		base.Close();
	}
}
