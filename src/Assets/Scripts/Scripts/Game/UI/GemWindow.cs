/*
 * Slides a gem notice in when one of the tracked tasks is activated. The task's index in tasks
 * picks the sprite and the locale key at the same index, so tasks, sprites and the five keys must
 * line up. Show moves the panel right by speed each fixed update until x reaches -5, waits delay
 * seconds of real time, and then Hide moves it left to -225.
 */
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Common.Localization;

public class GemWindow : MonoBehaviour
{
    RectTransform rectTransform;
    [SerializeField] [Range(2, 10)] float speed;
    [SerializeField] [Range(0.1f, 3)] float delay;
    [SerializeField] List<Task> tasks;
    [SerializeField] List<Sprite> sprites;

    [SerializeField] Image _image;
    TMPro.TextMeshProUGUI _text;

    string[] _locales = new string[] { "UI_emerald_found", "UI_topaz_found", "UI_sapphire_found", "UI_ruby_found", "UI_amethyst_found" };

    private void Start()
    {
        _text = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        rectTransform = GetComponent<RectTransform>();

        EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private void OnTaskEvent(TaskInQueueEvent obj)
    {
        if (obj.EventSubtype != TaskManagerEventType.Activated)
            return;

        if (!tasks.Contains(obj.Target.Task))
            return;

        var activatedTask = obj.Target.Task;

        // If a task appears twice in the list, the later index wins.
        for (int i = 0; i < tasks.Count; i++)
        {
            if (activatedTask == tasks[i])
            {
                _image.sprite = sprites[i];
                _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(_locales[i]);
            }
        }

        // A new activation stops the running Show or Hide and restarts Show from the panel's
        // current position.
        StopAllCoroutines();
        StartCoroutine(Show());
    }

    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private IEnumerator Show()
    {
        // For example, with speed 5 from -225, 44 steps land exactly on -5. With speed 3 the panel
        // reaches -3, and the next line snaps it back to -5.
        while (rectTransform.anchoredPosition .x < -5)
        {
            rectTransform.anchoredPosition += Vector2.right * speed;
            yield return new WaitForFixedUpdate();
        }
        rectTransform.anchoredPosition = new Vector2(-5, rectTransform.anchoredPosition.y);

        yield return new WaitForSecondsRealtime(delay);

        StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        while (rectTransform.anchoredPosition.x > -225)
        {
            rectTransform.anchoredPosition -= Vector2.right * speed;
            yield return new WaitForFixedUpdate();
        }
        rectTransform.anchoredPosition = new Vector2(-225, rectTransform.anchoredPosition.y);
    }


}
