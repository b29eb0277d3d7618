/*
 * Pop-up that slides in when a hidden object is found. It subscribes to
 * MetaObject.HiddenObjectFoundHandler in Start and unsubscribes in OnDestroy. On each find it
 * picks that object's sprite and maximum and shows the persistent count as "value/max". It then
 * runs Show, which slides the panel right to x -5, waits, and starts Hide to slide it back to x
 * -225.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HiddenObjectWindow : MonoBehaviour
{
    private RectTransform rectTransform;

    [SerializeField, Range(2f, 10f)] private float speed;
    [SerializeField, Range(0.1f, 3f)] private float delay;
    [SerializeField] private List<Sprite> sprites;
    [SerializeField] private UnityEngine.UI.Image _image;
    [SerializeField] private TextMeshProUGUI _count;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        MetaObject.HiddenObjectFoundHandler += OnObjectFound;
    }

    void Update()
    {

    }

    private void OnObjectFound(string name)
    {
        // Maps each known name to a fixed slot in sprites, so the list needs entries 0 to 7 in
        // this order. An unknown name keeps the current sprite.
        _image.sprite = name switch
        {
            "HOBAmulet" => sprites[0],
            "HOBBag" => sprites[1],
            "HOBBook" => sprites[2],
            "HOBChain" => sprites[3],
            "HOBOrb" => sprites[4],
            "HOBRing" => sprites[5],
            "HOBStaff" => sprites[6],
            "HOBSword" => sprites[7],
            _ => _image.sprite,
        };

        // An unknown name gets max 0, so the text reads "value/0".
        int max = name switch
        {
            "HOBAmulet" => 6,
            "HOBBag" => 8,
            "HOBBook" => 7,
            "HOBChain" => 9,
            "HOBOrb" => 7,
            "HOBRing" => 7,
            "HOBStaff" => 7,
            "HOBSword" => 9,
            _ => 0
        };
        int value = ResourceMarket.GetPersistentResource(name);
        _count.text = $"{value}/{max}";

        // Resizes the image to the chosen sprite's own size.
        _image.SetNativeSize();
        // Stops a running Show or Hide, since Hide is also started on this component. A new find
        // therefore restarts the slide from the current position instead of fighting an older one.
        StopAllCoroutines();
        StartCoroutine(Show());
    }

    void OnDestroy()
    {
        MetaObject.HiddenObjectFoundHandler -= OnObjectFound;
    }

    IEnumerator Show()
    {
        // Moves speed units per fixed-update step, then snaps to exactly -5. Example: speed 4 from
        // -225 takes 55 steps to reach -5.
        while (rectTransform.anchoredPosition.x < -5f)
        {
            rectTransform.anchoredPosition += Vector2.right * speed;
            yield return new WaitForFixedUpdate();
        }
        rectTransform.anchoredPosition = new Vector2(-5f, rectTransform.anchoredPosition.y);
        // Realtime wait, so the pause is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(delay);
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        while (rectTransform.anchoredPosition.x > -225f)
        {
            rectTransform.anchoredPosition -= Vector2.right * speed;
            yield return new WaitForFixedUpdate();
        }
        rectTransform.anchoredPosition = new Vector2(-225f, rectTransform.anchoredPosition.y);
    }
}
