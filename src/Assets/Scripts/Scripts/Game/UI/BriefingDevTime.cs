using Belmera.Utils.Singleton;
using System;
using UnityEngine;

public class BriefingDevTime : MonoBehaviour
{
    [Header("Ключ локализации")]
    [SerializeField] string key = "UI_dev_time";
    [SerializeField] TMPro.TextMeshProUGUI text;

    /// <summary>
    /// Shows a localized label followed by a bold mm:ss time, then activates the object.
    /// </summary>
    public void Show(System.Single developerTime)
    {
        string textWithTime = SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(key);

        // The float is truncated to whole seconds first. For example, 125.7 gives 2 minutes and 5
        // seconds, shown as "02:05". Minutes above 99 print with more digits.
        int minutes = (int)developerTime / 60;
        int seconds = (int)developerTime % 60;
        string time = (minutes).ToString("00") + ":" + (seconds).ToString("00");
        string format = " <b>" + time + "</b>";

        textWithTime += format;

        text.SetText(textWithTime);

        gameObject.SetActive(true);
    }
}
