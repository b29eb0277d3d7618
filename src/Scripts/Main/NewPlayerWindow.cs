/*
 * Window for naming a new player profile. Start opens it automatically after the preloader
 * finishes, but only when there is no active profile name and the current profile is not flagged
 * corrupted. The OK button is enabled only for a non-blank name that matches no existing profile
 * name, ignoring case. CreatePlayer then either renames the unnamed active profile or creates and
 * activates a new one. After that it seeds the profile, refreshes the greeting and screen size,
 * and opens the difficulty window.
 */
using System.Collections;
using System.Linq;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main
{
	public class NewPlayerWindow : Window
	{
		[SerializeField]
		private TMP_InputField _inputField;

		[SerializeField]
		private UnityEngine.UI.Button _cancelButton;

		[SerializeField]
		private UnityEngine.UI.Button _okButton;

		[SerializeField]
		private Window _difficultWIndow;

		private void Start()
		{
			if (string.IsNullOrEmpty(SceneSingleton<ProfileManager>.Instance.ActiveProfileName) && !ProfileManager.CurrentProfileCorrupted)
			{
				StartCoroutine(DelayedShow());
			}
		}

		private IEnumerator DelayedShow()
		{
			// Polls every 0.1 s until the preloader object is inactive, then waits a further 0.3 s
			// before showing the window.
			while (SceneSingleton<Preloader>.Instance.gameObject.activeInHierarchy)
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.3f);
			Show();
		}

		public override void Show()
		{
			base.Show();
			UpdateButtons();
			// An unnamed active profile gets the localized default name as a suggestion; otherwise
			// the field starts empty.
			_inputField.text = (string.IsNullOrEmpty(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName) ? SceneSingleton<LocalizationManager>.Instance.GetString("player") : "");
		}

		public void OnInputChange()
		{
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			// Cancel is only possible when an already named profile is active to fall back to.
			_cancelButton.interactable = !string.IsNullOrEmpty(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
			_okButton.interactable = !string.IsNullOrWhiteSpace(_inputField.text) && SceneSingleton<ProfileManager>.Instance.GetProfileNames().All((string n) => !string.Equals(n, _inputField.text, System.StringComparison.CurrentCultureIgnoreCase));
		}

		public void CreatePlayer()
		{
			if (string.IsNullOrEmpty(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName))
			{
				SceneSingleton<ProfileManager>.Instance.RenameActiveProfile(_inputField.text);
			}
			else
			{
				SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(_inputField.text);
			}
			LostArtifactsPlayerProfile activeProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
			// Saves a tutorial count of 1 with the mode set to EASY, then again with NORMAL,
			// leaving the new profile in NORMAL mode.
			activeProfile.GameMode = Profile.GameMode.EASY;
			activeProfile.SavePersistentResourceCount("tutorial", 1f);
			activeProfile.GameMode = Profile.GameMode.NORMAL;
			activeProfile.SavePersistentResourceCount("tutorial", 1f);
			SceneSingleton<PlayerName>.Instance.UpdatePlayerName();
			SceneSingleton<ScreensizeManager>.Instance.CheckScreenSize();
			Close();
			_difficultWIndow.Show();
		}
	}
}
