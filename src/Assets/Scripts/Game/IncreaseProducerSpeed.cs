/*
 * Applies a speed multiplier to an object producer for as long as a configured task runs on it.
 * Task-manager events choose the target. When the task starts, the target's
 * ObjectProducerComponent gets the multiplier. When it finishes, the modifier goes back to 1 and
 * the target is forgotten. Producer init events for the remembered target apply the multiplier
 * again. Both listeners are added in Start and removed in OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Events;

public class IncreaseProducerSpeed : MonoBehaviour
{
    [SerializeField, StatesListSelector]
    private string increaseProducerSpeedState;

    [SerializeField]
    private Task increaseProducerSpeedTask;

    [SerializeField]
    private float speedModifier;

    private LevelObject targetLevelObject;

    private ObjectProducerComponent objectProducer;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(TaskEvent);

        SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnObjectProducerEvent);
    }

    private void TaskEvent(TaskInQueueEvent obj)
    {
        if (obj.EventSubtype == TaskManagerEventType.TaskStarted && obj.Target.Task == increaseProducerSpeedTask)
        {
            targetLevelObject = obj.Target.Target;
            objectProducer = targetLevelObject.GetComponent<ObjectProducerComponent>();

            if (objectProducer != null)
            {
                // Resetting to 1 before multiplying keeps the result at exactly speedModifier
                // however often the task starts. With 1.5, a second start still gives 1.5 rather
                // than 1.5 × 1.5 = 2.25.
                objectProducer.SpeedModifier = 1;
                objectProducer.SpeedModifier *= speedModifier;
            } 
        }
        if (obj.EventSubtype == TaskManagerEventType.TaskFinished && obj.Target.Task == increaseProducerSpeedTask && objectProducer != null)
        {
            objectProducer.SpeedModifier = 1;
            targetLevelObject = null;
        }
    }

    private void OnObjectProducerEvent(ObjectProducerEvent obj)
    {
        // When the remembered target's producer reports ObjectInit, the component is fetched again
        // and gets the same reset-then-multiply.
        if (obj.EventSubtype == ObjectProducerEventType.ObjectInit && obj.Target.LevelObject == targetLevelObject)
        {
            objectProducer = targetLevelObject.GetComponent<ObjectProducerComponent>();
            if (objectProducer != null)
            {
                objectProducer.SpeedModifier = 1;
                objectProducer.SpeedModifier *= speedModifier;
            }
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnObjectProducerEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(TaskEvent);
    }
}
