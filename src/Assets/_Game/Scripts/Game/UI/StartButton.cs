/*
 * A window shown when the level config's click-to-start trigger fires its timer-completed event.
 * Clicking it dispatches ClickToStart, stops the trigger, sets IsShowed and closes the window.
 */
using Level;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StartButton : Window {

    private bool isShowed;

    public bool IsShowed {
        get => isShowed;
        set => isShowed = value;
    }

    private LostArtifactsLevelConfig config;

    private ITriggerHandler showWindowTrigger;

    private void Start() {
        config = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as LostArtifactsLevelConfig;
        showWindowTrigger = config.ShowClickToStartTrigger.GetHandler();
        // The listener is added before the trigger starts, so its completion event cannot be
        // missed.
        SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
        showWindowTrigger.Start();
    }

    private void OnTriggerHandlerEvent(TriggerHandlerEvent obj) {
        if (obj.EventSubtype != TriggerHandlerEventType.TimerHandlerCompleted) {
            return;
        }

        // Only the handler created in Start opens this window. Other triggers' completions are
        // ignored.
        if (obj.Target == showWindowTrigger) {
            Show();
        }
    }

    public void Click() {
        SceneSingleton<EventManager>.Instance.DispatchEvent(new StartGameButtonEvent(StartGameButtonEventType.ClickToStart));
        showWindowTrigger.Stop();
        IsShowed = true;
        Close();
    }

    private void OnDestroy() {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
    }

}
