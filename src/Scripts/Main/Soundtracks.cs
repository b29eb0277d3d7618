/*
 * Soundtrack window that previews tracks and exports them to a folder under the user's documents.
 * _currentPlaying holds the previewed track index, or -1 while the main theme plays. PlayPause
 * toggles it, and UpdateIcons shows a pause icon on that one button. Exporting takes two steps:
 * SaveTrack(int) builds the folder and opens the confirmation window, which calls back into
 * SaveTrack(int, string) to copy the file.
 */
using System;
using System.IO;
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
	public class Soundtracks : Window
	{
		[Serializable]
		private struct ButtonState
		{
			public Sprite NormalSprite;

			public SpriteState SpriteState;
		}

		[SerializeField]
		private AudioClip _mainTrack;

		[SerializeField]
		private AudioClip[] _tracks;

		[SerializeField]
		private Button[] _playPauseButtons;

		[SerializeField]
		private string[] _trackNames;

		[SerializeField]
		private ButtonState _playsSpriteState;

		[SerializeField]
		private ButtonState _pauseSpriteState;

		[SerializeField]
		private SoundtrackConfirmation _confirmationWindow;

		private int _currentPlaying = -1;

		public override void Close()
		{
			base.Close();
			// Closing always returns to the main theme and resets every button to its play icon.
			_currentPlaying = -1;
			SceneSingleton<AudioManager>.Instance.PlayMusic(_mainTrack, MusicSwitchType.SOFT, 1f);
			UpdateIcons();
		}

		public void PlayPause(int trackIndex)
		{
			// Pressing the playing track's button again stops the preview and goes back to the
			// main theme.
			if (_currentPlaying == trackIndex)
			{
				_currentPlaying = -1;
				SceneSingleton<AudioManager>.Instance.PlayMusic(_mainTrack, MusicSwitchType.SOFT, 1f);
			}
			else
			{
				_currentPlaying = trackIndex;
				SceneSingleton<AudioManager>.Instance.PlayMusic(_tracks[trackIndex], MusicSwitchType.SOFT, 1f);
			}
			UpdateIcons();
		}

		public void SaveTrack(int trackIndex)
		{
			string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
			{
				documentsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Documents");
			}
			// Colons are removed from the product name before it is used as a folder name.
			documentsPath = Path.Combine(documentsPath, Application.productName.Replace(":", ""));
			_confirmationWindow.Show(documentsPath, trackIndex);
		}

		public void SaveTrack(int trackIndex, string documentsPath)
		{
			if (!Directory.Exists(documentsPath))
			{
				Directory.CreateDirectory(documentsPath);
			}
			// The file named in _trackNames at the same index is copied from
			// StreamingAssets/Soundtrack, replacing any existing copy.
			File.Copy(Path.Combine(Application.streamingAssetsPath, "Soundtrack", _trackNames[trackIndex]), Path.Combine(documentsPath, _trackNames[trackIndex]), overwrite: true);
		}

		private void UpdateIcons()
		{
			for (int i = 0; i < _playPauseButtons.Length; i++)
			{
				Button button = _playPauseButtons[i];
				button.GetComponent<Image>().sprite = ((i == _currentPlaying) ? _pauseSpriteState.NormalSprite : _playsSpriteState.NormalSprite);
				button.spriteState = ((i == _currentPlaying) ? _pauseSpriteState.SpriteState : _playsSpriteState.SpriteState);
			}
		}
	}
}
