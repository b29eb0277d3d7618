/*
 * Passes one gem's on/off state to a LaserController, based on this object's level-object state.
 * state2 means on, state1 means off, and any other state leaves the gem unchanged. It checks once
 * in Start and again on each StateReady for its own object.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class LaserSwitcher : MonoBehaviour
{
    [SerializeField]
    private LaserGem gem;

    [Header("Disabled state")]
    [SerializeField]
    private string state1;

    [Header("Enabled state")]
    [SerializeField]
    private string state2;

    [SerializeField]
    private LaserController controller;

    private LevelObject levelObject;

    /// <summary>
    /// The listener is added here and removed in OnDisable, so a disabled switcher stops reporting.
    /// </summary>
    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void Start()
    {
        CheckState();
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
        var state = levelObject.CurrentStateName;
        if (state == state1 || state == state2)
        {
            controller.SetGemState(gem, state == state2);
        }
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
