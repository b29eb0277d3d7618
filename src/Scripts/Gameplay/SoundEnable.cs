/*
 * Sets the global audio listener volume to full each time this component is enabled.
 */
using UnityEngine;

public class SoundEnable : MonoBehaviour
{
    void OnEnable()
    {
        AudioListener.volume = 1f;
    }
}
