/*
 * Loads "RenderScene" additively and asynchronously on Awake. It checks each frame until loading
 * is done, then raises the static LoadCompleteHandler, which RenderedUnit uses to start its setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static event System.Action LoadCompleteHandler;


    private void Awake()
    {

        // Cleared first, so RenderedUnits in this scene wait for the event instead of setting up
        // in Start.
        RenderedUnit.IsSceneLoaded = false;
        StartCoroutine(SceneLoading());

        
    }

    private IEnumerator SceneLoading()
    {
        AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("RenderScene",LoadSceneMode.Additive);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        // Static event, so every subscribed RenderedUnit is notified, and listeners added after
        // this point miss it.
        LoadCompleteHandler?.Invoke();
    }
}
