/*
 * Scrolls a horizontal ScrollRect map so a chosen element, at first the selector, sits at the
 * matching scroll position. This reads the element's anchoredPosition as an offset from the map's
 * centre.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MapFocus : MonoBehaviour
{
    [SerializeField] private RectTransform selector;
    [SerializeField] private RectTransform mapImage;

    private ScrollRect scrollRect;

    private float x;

    private IEnumerator Start()
    {
        // Waits one frame so the layout has set mapImage's rect before it is measured.
        yield return null;
        scrollRect = GetComponent<ScrollRect>();
        var size = mapImage.rect.width - Screen.width;
        // With a 3000-wide map on a 1000-wide screen, size is 2000. An x of 0 gives 0.5, 1000
        // gives 1 and -1000 gives 0.
        x = size / 2 + selector.anchoredPosition.x;
        x /= size;
        scrollRect.normalizedPosition = new Vector2(x, 0);
    }

    public void FocusOn(RectTransform rectTransform)
    {
        scrollRect = GetComponent<ScrollRect>();
        var size = mapImage.rect.width - Screen.width;
        x = size / 2 + rectTransform.anchoredPosition.x;
        x /= size;

        scrollRect.normalizedPosition = new Vector2(x, 0);
    }
}
