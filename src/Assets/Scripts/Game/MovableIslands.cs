/*
 * Swaps between two island layouts once a resource arrives. Start disables the second set's
 * colliders. A ResourceValueEvent for the configured resource with a count of at least 1 plays the
 * animator state. When AnimStateLogger then reports a state exit, the first set's colliders are
 * turned off, the second set's are turned on, and this component removes itself.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using System.Collections.Generic;

public class MovableIslands : MonoBehaviour
{
    [SerializeField]
    private Resource resource;

    [SerializeField]
    private List<GameObject> firstObjects;

    [SerializeField]
    private List<GameObject> secondObjects;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private string animatorStateName;

    private void Start()
    {
        // StateExitHandler is static, so any exit it reports triggers the swap; OnDestroy
        // unsubscribes it.
        AnimStateLogger.StateExitHandler += OnStateExit;
        SwitchColliders(secondObjects, false);
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
    }

    private void OnStateExit()
    {
        SwitchColliders(firstObjects, false);
        SwitchColliders(secondObjects, true);
        // Destroying only this component, not the GameObject, makes the swap happen once and runs
        // OnDestroy, which drops all three listeners.
        Destroy(this);
    }

    private void OnResourceValueEvent(ResourceValueEvent obj)
    {
        if (obj.Target.Resource == resource)
        {
            if (obj.Target.Count >= 1)
            {
                animator.Play(animatorStateName);
            }
        }
    }

    private void OnLevelConditionEvent(LevelConditionEvent obj)
    {
        
    }

    void SwitchColliders(List<GameObject> collection, bool isEnable)
    {
        foreach (GameObject go in collection)
        {
            if (secondObjects != null)
            {
                // Uses the object's own collider if it has one, otherwise the first collider found
                // in its children, so at most one collider per object is switched.
                Collider2D c = go.GetComponent<Collider2D>();
                if (c)
                {
                    c.enabled = isEnable;
                }
                else
                {
                    c = go.GetComponentInChildren<Collider2D>();
                    if(c) c.enabled = isEnable;
                    else Debug.Log("No collider in " + go.name, go);
                }
            }
        }
    }

    private void OnDestroy()
    {
        AnimStateLogger.StateExitHandler -= OnStateExit;
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
    }
}
