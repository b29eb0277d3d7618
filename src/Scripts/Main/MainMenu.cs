/*
 * Main menu behaviour that shows the application version label only when cheats are enabled and
 * exposes a Quit handler.
 */
using Belmera.Common;
using UnityEngine;

namespace Main
{
	public class MainMenu : MonoBehaviour
	{
		[SerializeField]
		private TMPro.TextMeshProUGUI _version;

		private void Awake()
		{
			_version.gameObject.SetActive(Cheats.Enabled);
			_version.text = Application.version;
		}

		public void Quit()
		{
			Application.Quit();
		}
	}
}
