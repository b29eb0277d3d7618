/*
 * Acts as one wheel of a CombinationLock. Each time its level object becomes ready in the
 * increment state, the number steps up, wraps from above maxNum back to minNum, and is reported to
 * the lock.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class NumberSwitcher : MonoBehaviour
{
    [Header("Increment state")]
    [SerializeField]
    private string incState;

    [SerializeField]
    private int startNum;

    [SerializeField]
    private int maxNum;

    [SerializeField]
    private int minNum;

    [SerializeField]
    private CombinationLock combinationLock;

    private int curNum;

    private LevelObject levelObject;

    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        // On the first enable Start has not run yet, so curNum still holds its default of 0 at
        // this call.
        combinationLock.ChangeNumber(this, curNum);
    }

    private void Start()
    {
        curNum = startNum;
        // An object already in the increment state at Start steps once from startNum before the
        // lock is told.
        CheckState();
        combinationLock.ChangeNumber(this, curNum);
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target == levelObject && obj.EventSubtype == LevelObjectEventType.StateReady)
        {
            CheckState();
        }
    }

    private void CheckState()
    {
        if (levelObject.CurrentStateName == incState)
        {
            curNum++;
            // With minNum 0 and maxNum 9, 9 becomes 10 and then wraps to 0.
            curNum = curNum > maxNum ? minNum : curNum;
            combinationLock.ChangeNumber(this, curNum);
        }
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
