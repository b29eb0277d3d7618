/*
 * Profile-picker window built on a fixed set of row objects, one per possible profile. UpdateUI
 * fills rows with profile names in order, hides the rest, ticks the active player's row and
 * enables add and delete according to the counts. Delete removes the ticked row's profile. Change
 * activates the ticked toggle's profile, then reapplies its audio, cursor and fullscreen settings,
 * refreshes the greeting and, on a map scene, reloads the map.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Main
{
	public class Profiles : Window
	{
		[SerializeField]
		private GameObject[] _playerStrings;

		[SerializeField]
		private Button _addPlayer;

		[SerializeField]
		private Button _deletePlayer;

		[SerializeField]
		private ToggleGroup _toggleGroup;

		public override void Show()
		{
			base.Show();
			UpdateUI();
		}

		public void UpdateUI()
		{
			List<string> profileNames = SceneSingleton<ProfileManager>.Instance.GetProfileNames();
			// Adding is allowed while rows are free, e.g. 3 profiles with 5 rows; deleting needs
			// at least two profiles so one is left afterwards.
			_addPlayer.interactable = profileNames.Count < _playerStrings.Length;
			_deletePlayer.interactable = profileNames.Count > 1;
			for (int i = 0; i < _playerStrings.Length; i++)
			{
				GameObject playerString = _playerStrings[i];
				if (i < profileNames.Count)
				{
					playerString.SetActive(true);
					playerString.GetComponentInChildren<TextMeshProUGUI>().text = profileNames[i];
					playerString.GetComponent<Toggle>().isOn = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName == profileNames[i];
				}
				else
				{
					// Hidden rows are unticked so DeleteSelectedPlayer, which scans every row for
					// a ticked toggle, cannot pick up a stale one.
					playerString.GetComponent<Toggle>().isOn = false;
					playerString.SetActive(false);
				}
			}
		}

		public void DeleteSelectedPlayer()
		{
			foreach (GameObject playerString in _playerStrings)
			{
				if (playerString.GetComponent<Toggle>().isOn)
				{
					SceneSingleton<ProfileManager>.Instance.DeleteProfile<LostArtifactsPlayerProfile>(playerString.GetComponentInChildren<TextMeshProUGUI>().text);
					break;
				}
			}
			SceneSingleton<PlayerName>.Instance.UpdatePlayerName();
			UpdateUI();
		}

		public void ChangeSelectedPlayer()
		{
			// Fullscreen state is captured before switching so that a profile with a different
			// setting triggers a screen-size check.
			bool fullScreen = Screen.fullScreen;
			foreach (Toggle toggle in _toggleGroup.ActiveToggles())
			{
				SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(toggle.GetComponentInChildren<TextMeshProUGUI>().text);
				break;
			}
			SceneSingleton<AudioManager>.Instance.SetSoundVolume(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SoundVolume);
			SceneSingleton<AudioManager>.Instance.SetMusicVolume(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().MusicVolume);
			SceneSingleton<GameCursor.CursorManager>.Instance.UpdateSystemCursor();
			if (fullScreen != SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().Fullscreen)
			{
				SceneSingleton<ScreensizeManager>.Instance.CheckScreenSize();
			}
			Close();
			if (!ProfileManager.CurrentProfileCorrupted)
			{
				SceneSingleton<PlayerName>.Instance.UpdatePlayerName();
			}
			string sceneName = SceneManager.GetActiveScene().name;
			// On either map scene, players who have not completed Level 40 are sent to the Map
			// scene; others reload the scene they are in.
			if (sceneName == "Map" || sceneName == "MapCE")
			{
				if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult("Level 40").Complete)
				{
					Window.Reload();
					SceneManager.LoadScene("Map");
				}
				else
				{
					Window.Reload();
					SceneManager.LoadScene(sceneName);
				}
			}
		}
	}
}
