/*
 * Shifts this object 100 units along x whenever a ResourceValueEvent for the move resource
 * arrives, and returns it to its starting position for the move-back resource, whatever the count.
 * The starting position is captured in Start, and the handlers are virtual for subclasses.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using Belmera.Game.Resources;
using UnityEngine;

public class MovableObjects : MonoBehaviour
{
    [SerializeField] private ResourceValue moveResourceValue;
    [SerializeField] private ResourceValue moveBackResourceValue;

    private Vector3 prevPosition;

    protected virtual void Start()
    {
        prevPosition = transform.position;
        SceneSingleton<EventManager>.Instance
            .AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
    }

    protected virtual void OnResourceValueEvent(ResourceValueEvent obj)
    {
        if (obj.Target.Resource == moveResourceValue.Resource)
        {
            // Each matching event adds another 100: two events leave it 200 units to the right of
            // the start.
            transform.position += new Vector3(100,0,0);
        }

        if (obj.Target.Resource == moveBackResourceValue.Resource)
        {
            // Restores the position taken in Start, however many moves came before.
            transform.position = prevPosition;
        }
    }

    protected virtual void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
    }
}
