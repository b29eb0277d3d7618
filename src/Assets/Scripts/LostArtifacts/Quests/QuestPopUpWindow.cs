/*
 * Slides a notice panel in whenever any quest pays a reward, holds it, then slides it back out. It
 * listens to the static QuestTable.QuestHandler, fills the count label and icon, and runs Show,
 * which chains into Hide.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestPopUpWindow : MonoBehaviour
{
    private RectTransform rectTransform;

    [SerializeField, Range(2f, 10f)]
    private float speed;
    [SerializeField, Range(0.1f, 3f)]
    private float delay;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private TextMeshProUGUI countLabel;

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // The handler is static and outlives this object, which is why OnDestroy removes it.
        QuestTable.QuestHandler += OnQuestCompleted;
    }

    private void Update()
    {

    }

    private void OnQuestCompleted(int count, Sprite sprite)
    {
        countLabel.SetText("+" + count.ToString());
        icon.sprite = sprite;
        StartCoroutine(Show());
    }

    private void OnDestroy()
    {
        QuestTable.QuestHandler -= OnQuestCompleted;
    }

    private IEnumerator Show()
    {
        // Moves speed units per physics step until x reaches -5. For example, at speed 5 from x
        // -260 this takes 51 steps.
        while (rectTransform.anchoredPosition.x < -5)
        {
            rectTransform.anchoredPosition += Vector2.right * speed;
            yield return new WaitForFixedUpdate();
        }
        // Realtime wait, so the hold lasts the same whatever Time.timeScale is.
        yield return new WaitForSecondsRealtime(delay);
        StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        // Slides back until x is at or below -260.
        while (rectTransform.anchoredPosition.x > -260)
        {
            rectTransform.anchoredPosition -= Vector2.right * speed;
            yield return new WaitForFixedUpdate();
        }
    }
}
