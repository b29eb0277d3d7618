/*
 * Confirmation dialog for saving wallpapers. Show keeps the destination folder and inserts it into
 * the localized message in place of %PATH%, and Ok passes the folder to Wallpapers.SaveWallpaper
 * before closing.
 */
using System;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main
{
	public class WallpaperConfirmation : Window
	{
		[SerializeField]
		private Wallpapers _wallpapers;

		[SerializeField]
		private TextMeshProUGUI _text;

		[SerializeField]
		[LocalizationKey]
		private string _localeKey;

		private string _documentPath;

		public void Show(string path)
		{
			Show();
			_documentPath = path;
			string text = SceneSingleton<LocalizationManager>.Instance.GetString(_localeKey);
			text = text.Replace("%PATH%", path);
			_text.text = text;
		}

		public void Ok()
		{
			_wallpapers.SaveWallpaper(_documentPath);
			Close();
		}
	}
}
