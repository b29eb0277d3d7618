/*
 * Exposes pausing the music as a public method, for example for a UI event.
 */
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;

public class PauseMusic : MonoBehaviour
{
    public void MusicPause()
    {
        SceneSingleton<AudioManager>.Instance.PauseMusic();
    }
}
