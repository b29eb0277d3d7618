/*
 * Resumes music on the first SceneMusic found in the scene.
 */
using UnityEngine;
using Belmera.Common.Audio;

public class ContinueMusic : MonoBehaviour
{
    public void MusicContinue()
    {
        FindObjectOfType<SceneMusic>().PlayMusic();
    }
}
