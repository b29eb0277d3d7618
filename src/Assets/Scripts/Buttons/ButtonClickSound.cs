/*
 * Plays the assigned AudioData through the scene's AudioManager whenever this UI element is
 * clicked, passing null as the first argument; with no AudioData assigned it logs an error
 * instead.
 */
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClickSound : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private AudioData _audioData;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_audioData != null)
        {
            SceneSingleton<AudioManager>.Instance?.PlaySound(null, _audioData);
        }
        else
        {
            Debug.LogError("audioData is null", gameObject);
        }
    }
}
