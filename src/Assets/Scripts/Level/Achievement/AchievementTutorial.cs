/*
 * Runs a persisted, step-based tutorial over the map. Start reads the current step from the
 * profile and, if its condition holds, shows that step's arrow and dialog, locks the map and
 * focuses it on a target. ClickOnTarget advances the step, saves it and may show the next one.
 */
using System.Collections;
using System.Collections.Generic;
using Profile;
using Map;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

public class AchievementTutorial : MonoBehaviour
{
	[SerializeField] private List<GameObject> arrows;
	[SerializeField] private DialogWindow     dialogWindow;
	[SerializeField] private QuestTable       firstQuest;
	[SerializeField] private GameObject       questButton;

	[SerializeField] private RectTransform targetForTutorialFocus;

	private int                          step;
	private LostArtifactsPlayerProfile profile;
	private bool                         isEnable;

	/// <summary>
	/// As a coroutine, Start yields two frames before reading the profile, so the reads happen
	/// after the Start methods that run in the first frame.
	/// </summary>
	IEnumerator Start()
	{
		yield return null;
		yield return null;
		
		profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
		// The component disables itself unless the "tutorial" persistent counter is at least 1,
		// and the step logic below then stops.
		this.enabled = profile.GetPersistentResourceCount("tutorial") >= 1;
		
		if(!this.enabled)yield break;
		
		isEnable = firstQuest.GetUnlockedAchievementsCount() >= 1;


		// The step is restored from the profile. Step 0 needs an unlocked achievement in the first
		// quest, and step 1 needs the quest button to be active; each replaces isEnable.
		step     = (int)profile.GetPersistentResourceCount("AchievementTutorial");
		if (step == 0)
		{
			if (isEnable)
			{
				arrows[step].SetActive(true);
				dialogWindow.Show(SceneSingleton<LocalizationManager>.Instance.GetString("buildings_t1"));
				FindObjectOfType<Map.Map>().Lock();
				FindObjectOfType<MapFocus>().FocusOn(targetForTutorialFocus);
			}
		}
		else if (step == 1)
		{
			isEnable = questButton.activeSelf;
			if (isEnable)
			{
				arrows[step].SetActive(true);
				dialogWindow.Show(SceneSingleton<LocalizationManager>.Instance.GetString("buildings_t2"));
				FindObjectOfType<Map.Map>().Lock();
				FindObjectOfType<MapFocus>().FocusOn(targetForTutorialFocus);
			}
		}
	}

	public void ClickOnDialog()
	{
	}
	/// <summary>
	/// The id must equal the current step and the step must have been enabled, otherwise the click
	/// is ignored. A match unlocks the map, hides the arrow and closes the dialog, then increments
	/// and saves the step.
	/// </summary>
	public void ClickOnTarget(int id)
	{
		if(step != id || !isEnable)return;
		
		FindObjectOfType<Map.Map>().Unlock();
		
		arrows[step].SetActive(false);
		dialogWindow.Close();
		
		step++;
		profile.SavePersistentResourceCount("AchievementTutorial", step);
		
		// Reaching step 2 shows arrows[2] and locks the map again, so arrows needs three entries.
		if (step == 2)
		{
			arrows[step].SetActive(true);
			dialogWindow.Show(SceneSingleton<LocalizationManager>.Instance.GetString("buildings_t3"));
			FindObjectOfType<Map.Map>().Lock();
		}
	}
}
