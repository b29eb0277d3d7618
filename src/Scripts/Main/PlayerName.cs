/*
 * Scene singleton that keeps a text label showing a greeting with the active player's name,
 * followed by a localized change-player prompt. Init caches the label and the greeting template,
 * then fills the text; other windows call UpdatePlayerName after switching or deleting profiles.
 */
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main
{
	public class PlayerName : SceneSingleton<PlayerName>
	{
		[SerializeField]
		[LocalizationKey]
		private string _helloTextKey;

		[SerializeField]
		[LocalizationKey]
		private string _changePlayerTextKey;

		private string _helloText;

		private TextMeshProUGUI _text;

		protected override void Init()
		{
			_text = GetComponent<TextMeshProUGUI>();
			_helloText = SceneSingleton<LocalizationManager>.Instance.GetString(_helloTextKey);
			UpdatePlayerName();
		}

		public void UpdatePlayerName()
		{
			string playerName = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.LostArtifactsPlayerProfile>().PlayerName;
			// The %PLAYER_NAME% placeholder is filled from the template; with no name the greeting
			// is dropped, leaving only a space before the prompt.
			_text.text = (string.IsNullOrEmpty(playerName) ? "" : _helloText.Replace("%PLAYER_NAME%", playerName));
			_text.text += " " + SceneSingleton<LocalizationManager>.Instance.GetString(_changePlayerTextKey);
		}
	}
}
