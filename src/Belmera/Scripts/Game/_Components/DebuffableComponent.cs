/*
 * Tracks two slowing bonuses on a level object and shows matching particle effects. When a
 * BonusEvent reports the move or work debuff, that channel becomes Slow if the subtype is Applied
 * and Normal otherwise. The move debuff also toggles the Animator bool "Slow". Each particle is
 * active only while its channel is Slow and the current state name is not listed in
 * restrictedStatesForParticles, so both particles are rechecked on every state change of this
 * object.
 */
using System.Collections.Generic;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class DebuffableComponent : MonoBehaviour
{
    [SerializeField] private Bonus moveDebuff;
    [SerializeField] private Bonus workDebuff;
    [SerializeField] private GameObject moveParticle;
    [SerializeField] private GameObject workParticle;
    /// <summary>
    /// State names in which both particles stay hidden even while a debuff is active, matched
    /// exactly by List.Contains.
    /// </summary>
    [SerializeField] private List<string> restrictedStatesForParticles;
    
    private SpeedMode moveSpeed;
    private SpeedMode workSpeed;
    private LevelObject levelObject;

    public enum SpeedMode
    {
        Normal,
        Slow,
    }

    private void Start()
    {
        moveSpeed = SpeedMode.Normal;
        workSpeed = SpeedMode.Normal;
        
        levelObject = GetComponent<LevelObject>();

        // Listeners are added in Start, so both channels begin as Normal and earlier events go
        // unseen.
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target == levelObject)
        {
            if (obj.EventSubtype == LevelObjectEventType.CurrentStateChanged)
            {
                UpdateSlowRunParticle();
                UpdateSlowWorkParticle();
            }
        }
    }
    
    void OnBonusEvent(BonusEvent obj)
    {
        if (obj.Target == moveDebuff)
        {
            var isSlow = obj.EventSubtype == BonusEventType.Applied;
            GetComponent<Animator>().SetBool("Slow", isSlow);
            moveSpeed = isSlow ? SpeedMode.Slow : SpeedMode.Normal;
            UpdateSlowRunParticle();
            // Returning here means a bonus assigned as both moveDebuff and workDebuff drives only
            // the move channel.
            return;
        }
        
        if (obj.Target == workDebuff)
        {
            var isSlow = obj.EventSubtype == BonusEventType.Applied;
            workSpeed = isSlow ? SpeedMode.Slow : SpeedMode.Normal;
            UpdateSlowWorkParticle();
        }
    }

    void UpdateSlowRunParticle()
    {
        // Example: with moveSpeed Slow and state "Idle" absent from the list, the particle shows;
        // listing "Idle" hides it.
        moveParticle.SetActive(moveSpeed == SpeedMode.Slow && !restrictedStatesForParticles.Contains(levelObject.CurrentStateName));
    }

    void UpdateSlowWorkParticle()
    {
        workParticle.SetActive(workSpeed == SpeedMode.Slow && !restrictedStatesForParticles.Contains(levelObject.CurrentStateName));
    }
    
    private void OnDestroy()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
