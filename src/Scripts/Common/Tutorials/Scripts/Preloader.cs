/*
 * Loading-screen overlay held as an application-wide singleton that starts hidden and follows
 * scene switcher events. Start resets and shows the bar, and Progress maps real loading progress
 * onto the first half of the bar without ever moving it back. FakeProgress then animates the
 * second half in fixed steps, announces the close through PreloaderCloseHandler and hides itself.
 * Init also initializes the player profile type.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Belmera.Common.Events;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Preloader : ApplicationSingleton<Preloader>
{
    [SerializeField] private Image _progress;
    [SerializeField] private GameObject _text;
    public static event Action PreloaderCloseHandler;

    protected override void Init()
    {
        Profile.LostArtifactsPlayerProfile.Initialize();     
        gameObject.SetActive(false);
        SceneSingleton<EventManager>.Instance.AddEventListener<SceneSwitcherEvent>(OnSceneSwitcherEvent);
    }

    private void OnDestroy()
    {
        //Для плеера необходимо закрывать игру полностью, есла закрываем превью через крестик
        if (UnityEngine.Application.isEditor) return;
        Process.GetCurrentProcess().Kill();
        
    }

    void OnSceneSwitcherEvent(SceneSwitcherEvent sceneSwitcherEvent)
    {
        switch (sceneSwitcherEvent.EventSubtype) 
        {
            case SceneSwitcherEventType.Start:
                _progress.fillAmount = 0;
                gameObject.SetActive(true);               
                break;

            case SceneSwitcherEventType.FakeProgress:
                // StartCoroutine fails on an inactive object, so without a preceding Start event
                // the fake phase is skipped and PreloaderCloseHandler never fires.
                if (isActiveAndEnabled)
                    StartCoroutine(FakeAnimation());
                break;
            case SceneSwitcherEventType.Progress:
                // Real progress fills only the first half: a progress of 0.6 gives 0.3, applied
                // only if that is above the current fill.
                if (sceneSwitcherEvent.Progress*0.5f > _progress.fillAmount) 
                    _progress.fillAmount = sceneSwitcherEvent.Progress*0.5f;
                break;
            default:
                // Any other subtype throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    private IEnumerator FakeAnimation()
    {
        _progress.fillAmount = 0.5f;
        WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.1f);
        // From 0.5, steps of 0.08 every 0.1 real seconds reach 0.98 after six steps and 1 on the
        // seventh, about 0.7 seconds in all.
        while (_progress.fillAmount < 1f)
        {
            yield return wait;
            _progress.fillAmount += 0.08f;
        }
        PreloaderCloseHandler?.Invoke();
        gameObject.SetActive(false);
        _text.SetActive(true);
    }
}
