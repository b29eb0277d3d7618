/*
 * Deactivates every target object when any ResourceValueEvent about targetResourceValue's resource
 * arrives, whatever its subtype or count. It listens from Start until OnDestroy.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class DisableByResourceEvent : MonoBehaviour
{
    [SerializeField] private ResourceValue targetResourceValue;

    [SerializeField] protected List<GameObject> targetObjects;

    protected virtual void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
    }

    protected virtual void OnResourceValueEvent(ResourceValueEvent obj)
    {
        // Only the resource is compared; the Count of targetResourceValue plays no part.
        if (obj.Target.Resource == targetResourceValue.Resource)
        {
            DisableObjects();
        }
    }

    private void DisableObjects()
    {
        foreach (var targetObject in targetObjects)
        {
            targetObject.SetActive(false);
        }
    }

    protected virtual void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
    }
}
