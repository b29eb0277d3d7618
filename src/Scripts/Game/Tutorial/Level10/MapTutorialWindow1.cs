/*
 * Steps a tutorial window through its pages. Each click hides every arrow and dialog, shows the
 * pair for the next step and plays the sound; the click made at step 3 closes the window instead.
 */
using Belmera.Common.Audio;
using UnityEngine;
using Belmera.Utils.Singleton;

public class MapTutorialWindow1 : MonoBehaviour
{
    [SerializeField] private GameObject[] _arrows;
    [SerializeField] private GameObject[] _dialogs;
    [SerializeField] private AudioData sound;

    private int _state;
    

    private void OnEnable()
    {
        try {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, sound);
        } catch {
            Debug.LogError("Sound is null" + gameObject.name, gameObject);
        }
    }

    public void OnPointerClick()
    {
        // _state is never reset, so a window re-enabled after closing closes again on its next
        // click. Both arrays are read at indices 1 to 3.
        if (_state == 3)
        {
            gameObject.SetActive(false);
        }
        else
        {
            _state += 1;
            foreach (var obj in _arrows)
            {
                obj.SetActive(false);
            }
            foreach (var obj in _dialogs)
            {
                obj.SetActive(false);
            }
            _arrows[_state].SetActive(true);
            _dialogs[_state].SetActive(true);
            try {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, sound);
            } catch {
                Debug.LogError("Sound is null" + gameObject.name, gameObject);
            }
        }

    }
}
