/*
 * One walkthrough list entry. It labels its toggle with the localized level prefix and number, and
 * uses its level config to derive both the localization key for its description and the guide
 * image loaded as its screenshot. The toggle is fetched lazily on first access.
 */
using System.IO;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
	public class WalkthroughLevel : MonoBehaviour
	{
		[SerializeField]
		private Level.LostArtifactsLevelConfig _levelConfig;

		[SerializeField]
		private string _activateAfterLevel;

		private Toggle _toggle;

		public Level.LostArtifactsLevelConfig LevelConfig => _levelConfig;

		public Sprite Screenshot => GetSprite();

		public string Description
		{
			get
			{
				// Leading zeros vanish through int.Parse, so LevelNum "07" gives the key
				// Walkthrough_7, or Walkthrough_bonus_7 for a bonus level.
				int levelNum = int.Parse(_levelConfig.LevelNum);
				if (_levelConfig.IsBonus)
				{
					return $"Walkthrough_bonus_{levelNum}";
				}
				return $"Walkthrough_{levelNum}";
			}
		}

		public Toggle Toggle
		{
			get
			{
				if (_toggle == null)
				{
					_toggle = GetComponent<Toggle>();
				}
				return _toggle;
			}
		}

		public string ActivateAfterLevel => _activateAfterLevel;

		private void Awake()
		{
			GetComponentInChildren<TextMeshProUGUI>().text = SceneSingleton<LocalizationManager>.Instance.GetString(_levelConfig.LevelPrefixKey) + " " + _levelConfig.LevelNum;
		}

		private Sprite GetSprite()
		{
			// Each Screenshot access reads StreamingAssets/Guides/<Description>.jpg and builds a
			// new texture; LoadImage resizes the 2x2 placeholder to the image's size.
			byte[] data = File.ReadAllBytes(Application.streamingAssetsPath + "/Guides/" + Description + ".jpg");
			Texture2D texture2D = new Texture2D(2, 2, TextureFormat.RGB24, false);
			texture2D.LoadImage(data);
			return Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 100f);
		}
	}
}
