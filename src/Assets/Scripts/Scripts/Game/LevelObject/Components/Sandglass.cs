/*
 * Links a level object's state to a bonus. When this object changes into targetState the sandglass
 * bonus is activated, and when that bonus raises an Activate event the object is set back to
 * "Idle". Listeners are added in Start and removed in OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Sandglass : MonoBehaviour
{
    [SerializeField] private Bonus sandglassBonus;
    [SerializeField] private string targetState;
    private LevelObject levelObject;

    private void Start()
    {
        // The LevelObject must sit on the same GameObject, because both handlers read it without a
        // null check.
        levelObject = GetComponent<LevelObject>();
        
        EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        EventManager.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
    }

    private void OnBonusEvent(BonusEvent obj)
    {
        if (obj.EventSubtype != BonusEventType.Activate)
            return;

        if (obj.Target != sandglassBonus)
            return;
        
        levelObject.CurrentStateName = "Idle";
    }


    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        EventManager.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target.GetInstanceID() != levelObject.GetInstanceID())
            return;
        
        if (obj.EventSubtype != LevelObjectEventType.StateChanged)
            return;

        // The bonus fires on every StateChanged event that lands on targetState, not just the
        // first one.
        if (levelObject.CurrentStateName == targetState)
        {
            sandglassBonus.Activate();
        }
    }
}
