/*
 * Single shared menu tooltip. Awake registers the instance in a static field and hides it. Show
 * fills in a localized title and description, optionally with a "value/count" line taken from a
 * persistent resource, then activates the tooltip. At the end of the frame it moves the tooltip
 * next to the mouse, clamped inside metaRectTransform. The static calls need an instance that has
 * already run Awake.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using System.Collections;
using TMPro;
using UnityEngine;

public class MenuTooltip : MonoBehaviour
{
    private const string COLOR_DARK = "62370E";
    private const string COLOR_LIGHT = "82593F";
    [SerializeField] private RectTransform metaRectTransform;
    /// <summary>
    /// Set by the most recent Awake, and read by every static method.
    /// </summary>
    private static MenuTooltip tooltip;

    private TextMeshProUGUI _text;
    private RectTransform _transform;

    private void Awake()
    {
        tooltip = this;
        _text = GetComponentInChildren<TextMeshProUGUI>();
        _transform = GetComponent<RectTransform>();
        Hide();
    }

    public static void Show(string achievementKey, string achievementDescriptionKey)
    {
        string label = SceneSingleton<LocalizationManager>.Instance.GetString(achievementKey);
        string description = SceneSingleton<LocalizationManager>.Instance.GetString(achievementDescriptionKey);
        ResourceMarket.GetPersistentResource(achievementKey);
        // The title is drawn 4 points larger than the base font in the dark color. Literal "\n"
        // sequences in the localized description become real line breaks.
        tooltip._text.text = $"<size={tooltip._text.fontSize + 4f}><color=#{COLOR_DARK}>{label}</size></color>\n<color=#{COLOR_LIGHT}>{description.Replace("\\n","\n")}</color>";
        // Activated before StartCoroutine because Unity cannot start a coroutine on an inactive
        // GameObject.
        tooltip.gameObject.SetActive(true);
        tooltip.StartCoroutine(tooltip.WaitFrame());
    }

    public static void Show(string achievementKey, string achievementDescriptionKey, string resName, int count)
    {
        string label = SceneSingleton<LocalizationManager>.Instance.GetString(achievementKey);
        string description = SceneSingleton<LocalizationManager>.Instance.GetString(achievementDescriptionKey);
        int res = ResourceMarket.GetPersistentResource(resName);
        // Adds a progress line under the title. Example: 3 collected of 8 shows "3/8".
        tooltip._text.text = $"<size={tooltip._text.fontSize + 4f}><color=#{COLOR_DARK}>{label}\n{res}/{count}</size></color>\n<color=#{COLOR_LIGHT}>{description.Replace("\\n", "\n")}</color>";
        tooltip.gameObject.SetActive(true);
        tooltip.StartCoroutine(tooltip.WaitFrame());
    }

    IEnumerator WaitFrame()
    {
        // Positions the tooltip only after the end of the frame, so the clamps use the tooltip
        // rect as it stands after this frame.
        yield return new WaitForEndOfFrame();
        float width = metaRectTransform.rect.width;
        float height = metaRectTransform.rect.height;
        // Maps the mouse from screen pixels to coordinates centered on metaRectTransform.
        // Screen.width / 2 is integer division.
        float newX = (Input.mousePosition.x - Screen.width / 2) * width / Screen.width;
        float newY = (Input.mousePosition.y - Screen.height / 2) * height / Screen.height;

        // Each clamp treats the tooltip as extending half its size on either side of its position.
        // Example: meta and screen width 1920 with mouse x 1900 gives newX 940. A 300-wide tooltip
        // would reach 1090, past 960, so newX drops by 130 to 810.
        if (newX + tooltip._transform.rect.width / 2 > width / 2)
            newX -= newX + tooltip._transform.rect.width / 2 - width / 2;
        if (newY + tooltip._transform.rect.height / 2 > height / 2)
            newY -= newY + tooltip._transform.rect.height / 2 - height / 2;
        if (newX - tooltip._transform.rect.width / 2 < -width / 2)
            newX += -width / 2 - newX + tooltip._transform.rect.width / 2;
        if (newY - tooltip._transform.rect.height / 2 < -height / 2)
            newY += -height / 2 - newY + tooltip._transform.rect.height / 2;
        tooltip._transform.anchoredPosition = new Vector2(newX, newY);
    }

    public static void Hide()
    {
        tooltip.gameObject.SetActive(false);
    }
}
