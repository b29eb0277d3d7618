/*
 * A jump point that a goat can claim, driven by its own level object's state. IsFree is refreshed
 * on each event for that object and is true only in "Free" or "WaitWorker". It stays false until
 * the first such event. SetGoat claims a free point by moving it to "Goated" and cancelling its
 * work task. SetFree returns a "Goated" point to "Free" and forgets the goat.
 */
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class GoatPoint : MonoBehaviour
{
    public bool IsFree;
    
    private LevelObject levelObject;
    private LevelObject goat;
    private Animator animator;
    
    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void OnDisable()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (levelObject == null)
            return;
        // Instance IDs are compared, so only events for this point's own level object pass.
        if (obj.Target.GetInstanceID() != levelObject.GetInstanceID())
            return;
        IsFree = levelObject.CurrentStateName == "Free" || levelObject.CurrentStateName == "WaitWorker";

        // A point that becomes "Occupied" while it holds a goat sends that goat to "Jump".
        if (levelObject.CurrentStateName == "Occupied" && goat)
        {
            goat.CurrentStateName = "Jump";
        }
    }

    public void SetGoat(LevelObject goat)
    {
        this.goat = goat;
        
        if (levelObject.CurrentStateName == "Free" || levelObject.CurrentStateName == "WaitWorker")
        {
            levelObject.CurrentStateName = "Goated";
            CancelTask();
            return;
        }

        if (levelObject.CurrentStateName == "Occupied")
        {
            goat.CurrentStateName = "Teleporting";
            Debug.Log("Occupied");
            // Debug.Break pauses the editor when a goat is assigned to an occupied point.
            Debug.Break();
        }
        
    }

    public void PlayAnimation()
    {
        animator.Play("Work");
    }

    public void SetFree()
    {
        // Points in any state other than "Goated" keep their state and their goat.
        if (levelObject.CurrentStateName == "Goated")
        {
            levelObject.CurrentStateName = "Free";
            goat = null;
        }
    }
    
    public void CancelTask()
    {
        gameObject.GetComponent<Belmera.Game.LevelObject.Components.Work.WorkComponent>().CancelCurrentTask();
    }
}
