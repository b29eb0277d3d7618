/*
 * Runs the WorkSpeed bonus step of a tutorial. After the first frame the WorkSpeed button is found
 * and hidden. When the configured task starts, the button reappears, its panel moves up one
 * sibling place, Adrenaline and ObjectProduce are locked, and an arrow is placed above it. Using
 * WorkSpeed, reported through TutorialBonusActivatedEvent, undoes the move and the locks and
 * destroys this helper. DelayedStart fills both fields that the handlers use, so the task event is
 * expected after that lookup.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;
using Level.Bonuses;
using Level.Tutorial;
using UnityEngine;
using Belmera.Utils.Singleton;
using Task = Belmera.Game.TaskManagement.Task;

public class Level10Bonus : MonoBehaviour
{
    [SerializeField] private Task task;
    [SerializeField] private Transform arrow;
    private GameObject _workSpeed;
    private Transform _bonuses;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        StartCoroutine(DelayedStart());
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }
    
    private IEnumerator DelayedStart()
    {
        // Waiting for the end of the frame lets other Start methods build the bonus UI first.
        // GameObject.Find only returns active objects, so the lookup has to come before the button
        // is hidden.
        yield return new WaitForEndOfFrame();
        _workSpeed = GameObject.Find("WorkSpeed");
        _bonuses = _workSpeed.transform.parent;
        _workSpeed.SetActive(false);
    }

    private void OnTaskEvent(TaskInQueueEvent obj)
    {
        if (obj.Target.Task != task)
            return;
        if (obj.EventSubtype == TaskManagerEventType.TASK_IS_STARTED)
        {
            _workSpeed.SetActive(true);
            // Moving the panel one sibling place later draws it after its next sibling; OnBonus
            // moves it back by exactly one.
            _bonuses.SetSiblingIndex(_bonuses.GetSiblingIndex() + 1);
            SceneSingleton<EventManager>.Instance.AddEventListener<TutorialBonusActivatedEvent>(OnBonus);
            for (int i = 0; i < _bonuses.childCount; i++)
            {
                Transform child = _bonuses.GetChild(i);
                // Locking the other two bonuses leaves WorkSpeed as the only usable bonus during
                // this step.
                if (child.name == "Adrenaline" || child.name == "ObjectProduce")
                {
                    child.GetComponent<BonusButtonLock>().IsLocked = true;
                }
            }

            // The button position is used as screen coordinates. Clearing z keeps the arrow on the
            // 2D plane, and it sits 0.8 units above the button.
            var v3 = Camera.main.ScreenToWorldPoint(_workSpeed.transform.position);
            v3.z = 0f;
            arrow.position = v3 + 0.8f * Vector3.up;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialArrowPositionChangedEvent(TutorialArrowPositionChangedEventType.CHANGED, gameObject));
            _workSpeed.GetComponent<BonusButton>().ReduceCooldown();
        }
    }

    private void OnBonus(TutorialBonusActivatedEvent obj)
    {
        if (obj.Target.name == "WorkSpeed")
        {
            _bonuses.SetSiblingIndex(_bonuses.GetSiblingIndex() - 1);
            for (int i = 0; i < _bonuses.childCount; i++)
            {
                Transform child = _bonuses.GetChild(i);
                if (child.name == "Adrenaline" || child.name == "ObjectProduce")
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
