/*
 * Plays the named Animator clip when the preloader closes, rather than when the scene loads.
 */
using UnityEngine;

public class AnimatedLogo : MonoBehaviour
{
    [SerializeField] private string clipName;

    private void Awake()
    {
        Preloader.PreloaderCloseHandler += OnSceneLoaded;
    }

    private void OnSceneLoaded()
    {
        GetComponent<Animator>().Play(clipName);
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling a destroyed logo.
        Preloader.PreloaderCloseHandler -= OnSceneLoaded;
    }
}
