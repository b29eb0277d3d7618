/*
 * Fills the sibling TextMeshPro label from a localization key whenever the component is enabled.
 * It uses the scene's localization manager in play mode and a static editor lookup otherwise, and
 * UpdateTextInEditor runs the same routine on demand. Empty keys and empty lookups both leave the
 * label blank.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;

[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
public class LocalizedTextMesh : MonoBehaviour
{
    [SerializeField]
    [LocalizationKey]
    private string _localizationKey;

    private void UpdateText()
    {
        TMPro.TextMeshProUGUI text = gameObject.GetComponent<TMPro.TextMeshProUGUI>();
        if (string.IsNullOrEmpty(_localizationKey))
        {
            // Пустой лейбл
            text.text = "";
            return;
        }

        string localizedText = Application.isPlaying
            ? SceneSingleton<LocalizationManager>.Instance.GetString(_localizationKey)
            : LocalizationManager.GetStringInEditor(_localizationKey);

        if (localizedText != "")
        {
            text.text = localizedText;
            if (text.text != null)
            {
                // The verbatim @"\n" is a backslash followed by n, so escape text stored in
                // localized strings becomes a real line break; "Line1\nLine2" renders on two
                // lines.
                text.text = text.text.Replace(@"\n", "\n");
            }
        }
        else
        {
            text.text = "";
        }
    }

    private void OnEnable()
    {
        UpdateText();
    }

    public void UpdateTextInEditor()
    {
        UpdateText();
    }
}
