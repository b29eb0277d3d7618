/*
 * Plays the window sound once on Start and logs the object name if the call throws; clicks have no
 * effect.
 */
using Belmera.Common.Audio;
using UnityEngine;
using Belmera.Utils.Singleton;

public class MapTutorialWindow2 : MonoBehaviour
{
    [SerializeField] private AudioData sound;

    private void Start()
    {
        try {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, sound);
        } catch {
            Debug.LogError("Sound is null" + gameObject.name, gameObject);
        }
    }

    public void OnPointerClick()
    {
    }
}
