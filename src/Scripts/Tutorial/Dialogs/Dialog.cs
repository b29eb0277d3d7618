/*
 * Serializable level condition holding a localization key, a sprite and a screen position, the
 * position also settable at runtime.
 */
using Belmera.Common.Localization;
using Belmera.Game.Level;
using UnityEngine;

namespace Level.Dialogs
{
	[System.Serializable]
	public class Dialog : LevelCondition
	{
		[SerializeField] private Position _position;
		[SerializeField, LocalizationKey] private string _text;
		[SerializeField] private Sprite _image;
		public string Text => _text;
		public Sprite Image => _image;
		public Position Position { get => _position; set => _position = value; }
	}
}
