/*
 * Checks every frame for the corrupted-profile flag. When it is set, the window fills the
 * localized message with the corrupted profile's name and switches the active profile to the empty
 * name. It then clears the flag, so the window is shown once per occurrence, and shows itself.
 */
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main
{
	public class ProfileErrorWindow : Window
	{
		[SerializeField]
		private TextMeshProUGUI _text;

		[SerializeField]
		[LocalizationKey]
		private string _textKey;

		private void Update()
		{
			if (ProfileManager.CurrentProfileCorrupted)
			{
				string text = SceneSingleton<LocalizationManager>.Instance.GetString(_textKey);
				text = text.Replace("%PLAYER_NAME%", ProfileManager.CorruptedProfileName);
				_text.text = text;
				SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>("");
				ProfileManager.CurrentProfileCorrupted = false;
				Show();
			}
		}
	}
}
