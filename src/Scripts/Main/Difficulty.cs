/*
 * Difficulty-selection window. On Show it sets the easy and normal toggles from the active
 * profile's game mode and displays the matching localized description, and Apply writes the chosen
 * mode back to the profile before closing. UpdateDescription is public so toggle callbacks can
 * refresh the text whenever the selection changes.
 */
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
	public class Difficulty : Window
	{
		[SerializeField]
		private Toggle _easyTogggle;

		[SerializeField]
		private Toggle _normalTogggle;

		[SerializeField]
		private TextMeshProUGUI _descriptionText;

		[SerializeField]
		[LocalizationKey]
		private string _easyDescriptionKey;

		[SerializeField]
		[LocalizationKey]
		private string _normalDescriptionKey;

		public override void Show()
		{
			base.Show();
			UpdateToggles();
		}

		public void UpdateDescription()
		{
			// If neither toggle is on, the description is cleared to an empty string.
			string text = string.Empty;
			if (_easyTogggle.isOn)
			{
				text = SceneSingleton<LocalizationManager>.Instance.GetString(_easyDescriptionKey);
			}
			else if (_normalTogggle.isOn)
			{
				text = SceneSingleton<LocalizationManager>.Instance.GetString(_normalDescriptionKey);
			}
			_descriptionText.SetText(text);
		}

		private void UpdateToggles()
		{
			LostArtifactsPlayerProfile activeProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
			_easyTogggle.isOn = activeProfile.GameMode == GameMode.EASY;
			_normalTogggle.isOn = activeProfile.GameMode == GameMode.NORMAL;
			UpdateDescription();
		}

		public void Apply()
		{
			// With neither toggle on, the profile's game mode is left unchanged and the window
			// still closes.
			if (_easyTogggle.isOn)
			{
				SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GameMode = Profile.GameMode.EASY;
			}
			else if (_normalTogggle.isOn)
			{
				SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GameMode = Profile.GameMode.NORMAL;
			}
			Close();
		}
	}
}
