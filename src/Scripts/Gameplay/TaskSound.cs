/*
 * Plays a sound each time a task is added to the task queue, listening from Start until OnDestroy.
 */
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class TaskSound : MonoBehaviour
{
    [SerializeField] AudioData sound;
    // Start is called before the first frame update
    void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTask);
    }

    private void OnTask(TaskInQueueEvent obj)
    {
        // Other task queue subtypes are ignored.
        if (obj.EventSubtype != TaskManagerEventType.TaskAdded)
        {
            return;
        }
        // Any exception from PlaySound is caught here and logged with this object's name and
        // reference, so it does not propagate to the event sender.
        try
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, sound);
        }
        catch 
        {
            Debug.LogError("Sound is null" + gameObject.name, gameObject);
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTask);
    }
}
