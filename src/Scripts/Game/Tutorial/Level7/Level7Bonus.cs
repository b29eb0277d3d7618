/*
 * Same flow as the WorkSpeed tutorial, but for ObjectProduce. After the first frame the button is
 * found and hidden. When any listed task starts, the button is shown, its panel moves up one
 * sibling place, Adrenaline and WorkSpeed are locked, and an arrow is placed above it. Activating
 * ObjectProduce undoes the move and the locks and destroys this helper.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;
using GameOn.UnityHelpers;
using Level.Tutorial;
using UnityEngine;
using Belmera.Utils.Singleton;
using Task = Belmera.Game.TaskManagement.Task;

public class Level7Bonus : MonoBehaviour
{
    [SerializeField] private Task[] tasks;
    [SerializeField] private Transform arrow;
    /// <summary>
    /// Holds the ObjectProduce button.
    /// </summary>
    private GameObject _workSpeed;
    private Transform _bonuses;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        StartCoroutine(DelayedStart());
    }
    
    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private IEnumerator DelayedStart()
    {
        // Waiting for the end of the frame lets other Start methods build the bonus UI first. Find
        // needs the object to be active, so hiding comes after the lookup.
        yield return new WaitForEndOfFrame();
        _workSpeed = GameObject.Find("ObjectProduce");
        _bonuses = _workSpeed.transform.parent;
        _workSpeed.SetActive(false);
    }
    
    private void OnTaskEvent(TaskInQueueEvent obj)
    {
        if (!tasks.Contains(obj.Target.Task))
            return;
        if (obj.EventSubtype == TaskManagerEventType.TASK_IS_STARTED)
        {
            // Unsubscribing at the first matching start keeps the setup from running twice.
            // Running it twice would move the panel up twice and subscribe OnBonus again.
            SceneSingleton<EventManager>.Instance.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
            _workSpeed.SetActive(true);
            _bonuses.SetSiblingIndex(_bonuses.GetSiblingIndex() + 1);
            SceneSingleton<EventManager>.Instance.AddEventListener<TutorialBonusActivatedEvent>(OnBonus);
            for (int i = 0; i < _bonuses.childCount; i++)
            {
                Transform child = _bonuses.GetChild(i);
                if (child.name == "Adrenaline" || child.name == "WorkSpeed")
                {
                    child.GetComponent<BonusButtonLock>().IsLocked = true;
                }
            }

            var v3 = Camera.main.ScreenToWorldPoint(_workSpeed.transform.position);
            v3.z = 0f;
            arrow.position = v3 + 0.8f * Vector3.up;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialArrowPositionChangedEvent(TutorialArrowPositionChangedEventType.CHANGED, gameObject));
            _workSpeed.GetComponent<BonusButtonMomentary>().ReduceCooldown();
        }
    }

    private void OnBonus(TutorialBonusActivatedEvent obj)
    {
        if (obj.Target.name == "ObjectProduce")
        {
            // Moves the panel down by one, matching the single move up in OnTaskEvent.
            _bonuses.SetSiblingIndex(_bonuses.GetSiblingIndex() - 1);
            for (int i = 0; i < _bonuses.childCount; i++)
            {
                Transform child = _bonuses.GetChild(i);
                if (child.name == "Adrenaline" || child.name == "WorkSpeed")
                {
                    child.GetComponent<BonusButtonLock>().IsLocked = false;
                }
            }

            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TutorialBonusActivatedEvent>(OnBonus);
    }
}
