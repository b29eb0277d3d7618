/*
 * Walkthrough window listing level guides, with a screenshot and a localized description for the
 * ticked entry. Entries unlock once their ActivateAfterLevel is complete in the active profile.
 * Opened from a menu, it restores the last viewed entry from a persistent resource and pauses any
 * running level. Opened from a level, it selects that level's entry, mutes the level timer, pauses
 * and scrolls the entry into view. Close stores the selected index for next time.
 */
using System.Collections;
using System.Linq;
using Level;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
	public class Walkthrough : Window
	{
		[SerializeField]
		private Image _levelImage;

		[SerializeField]
		private TextMeshProUGUI _levelDescription;

		[SerializeField]
		private WalkthroughLevel[] _walkthroughLevels;

		[SerializeField]
		private ScrollRect _scrollRect;

		private RectTransform _target;

		private int selectedLevel;

		private bool isShowedFromLevel;

		public override void Show()
		{
			isShowedFromLevel = false;
			base.Show();
			UpdateToggles();
			ShowSelectedLevel();
			if (SceneSingleton<Belmera.Game.Level.Level>.Instance != null)
			{
				SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
			}
		}

		public void ShowFromLevel()
		{
			isShowedFromLevel = true;
			base.Show();
			UpdateToggles((LostArtifactsLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig);
			ShowSelectedLevel();
			SceneSingleton<LevelTimer>.Instance.Mute();
			SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
			// The scroll to _target runs from a coroutine two frames later rather than
			// immediately.
			StartCoroutine(Wait2FramesIGuess());
		}

		private IEnumerator Wait2FramesIGuess()
		{
			yield return null;
			yield return null;
			_scrollRect.ScrollToCeneter(_target);
		}

		private void UpdateToggles(LostArtifactsLevelConfig levelConfig = null)
		{
			WalkthroughLevel levelToSelect = null;
			foreach (WalkthroughLevel walkthroughLevel in _walkthroughLevels)
			{
				if (string.IsNullOrEmpty(walkthroughLevel.ActivateAfterLevel) || SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.LostArtifactsPlayerProfile>().GetLevelResult(walkthroughLevel.ActivateAfterLevel).Complete)
				{
					walkthroughLevel.Toggle.interactable = true;
					// Without a config every unlocked entry matches, so levelToSelect ends as the
					// last unlocked one and only signals that something is unlocked.
					if (levelConfig == null || levelConfig == walkthroughLevel.LevelConfig)
					{
						levelToSelect = walkthroughLevel;
					}
				}
				else
				{
					walkthroughLevel.Toggle.interactable = false;
				}
				// Every toggle is cleared here before the chosen one is ticked below.
				walkthroughLevel.Toggle.isOn = false;
			}
			if (levelToSelect != null)
			{
				if (!isShowedFromLevel)
				{
					// The index saved by the last Close is reused, e.g. a stored 3 ticks the
					// fourth entry.
					int persistentResource = ResourceMarket.GetPersistentResource("Walkthrough");
					_walkthroughLevels[persistentResource].Toggle.isOn = true;
				}
				else
				{
					levelToSelect.Toggle.isOn = true;
					_target = levelToSelect.GetComponent<RectTransform>();
				}
			}
		}

		public void ShowSelectedLevel()
		{
			_levelImage.sprite = null;
			_levelImage.color = Color.clear;
			_levelDescription.text = "";
			foreach (WalkthroughLevel walkthroughLevel in _walkthroughLevels)
			{
				if (walkthroughLevel.Toggle.isOn)
				{
					_levelImage.sprite = walkthroughLevel.Screenshot;
					_levelImage.color = Color.white;
					_levelDescription.text = SceneSingleton<LocalizationManager>.Instance.GetString(walkthroughLevel.Description);
					// Literal backslash-n sequences in the localized text become real line breaks.
					_levelDescription.text = _levelDescription.text.Replace("\\n", "\n");
					// selectedLevel keeps its previous value when no toggle is on.
					selectedLevel = _walkthroughLevels.ToList().IndexOf(walkthroughLevel);
					break;
				}
			}
		}

		public override void Close()
		{
			ResourceMarket.SavePersistentResource("Walkthrough", selectedLevel);
			base.Close();
		}

		public void CloseInGame()
		{
			SceneSingleton<LevelTimer>.Instance.UnMute();
			// Unmutes the timer and unpauses the level before the shared Close, which saves the
			// selection.
			SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = false;
			Close();
		}
	}
}
