/*
 * Shows a localized "UI_bonus_levels" tooltip over the bonus map button only while the button is
 * not interactable, and hides the tooltip when the pointer leaves.
 */
using Level;
using Belmera.Common.Localization;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Map
{
    public class BonusMapButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // No tooltip while the button can be clicked.
            if (_button.interactable)
            {
                return;
            }

            SceneSingleton<Tooltip>.Instance.Show(null,
                SceneSingleton<LocalizationManager>.Instance.GetString("UI_bonus_levels"), transform);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Runs on every exit, including when no tooltip was shown.
            SceneSingleton<Tooltip>.Instance.Hide();
        }
    }
}
