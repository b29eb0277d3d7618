/*
 * Confirmation dialog for exporting a soundtrack. Show stores the target folder and track index
 * and inserts the folder into the localized message at %PATH%, and Ok hands both to
 * Soundtracks.SaveTrack for the copy before closing.
 */
using System;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main
{
	public class SoundtrackConfirmation : Window
	{
		[SerializeField]
		private Soundtracks _soundtracks;

		[SerializeField]
		private TextMeshProUGUI _text;

		[SerializeField]
		[LocalizationKey]
		private string _localeKey;

		private string _documentPath;

		private int _trackIndex;

		public void Show(string path, int trackIndex)
		{
			Show();
			_documentPath = path;
			_trackIndex = trackIndex;
			string text = SceneSingleton<LocalizationManager>.Instance.GetString(_localeKey);
			text = text.Replace("%PATH%", path);
			_text.text = text;
		}

		public void Ok()
		{
			_soundtracks.SaveTrack(_trackIndex, _documentPath);
			Close();
		}
	}
}
