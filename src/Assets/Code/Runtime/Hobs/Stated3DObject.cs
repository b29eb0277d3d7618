/*
 * Shows or hides its target objects depending on whether an animator state name is in its states
 * list. Stated3DObjectsGroup on the same GameObject calls CheckState with its level object's
 * current state.
 */
using System.Collections.Generic;
using GameOn.UnityHelpers;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(Stated3DObjectsGroup))]
public class Stated3DObject : MonoBehaviour
{
    [FormerlySerializedAs("mask")] [SerializeField, HideInInspector]
    internal int mask = 1;

    [SerializeField] private List<GameObject> _targetObjects;

    [FormerlySerializedAs("states")] [SerializeField, HideInInspector]
    internal string[] states;

    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void CheckState(string stateName)
    {
        // Only an exact name match shows the targets. Any other state hides all of them.
        var isVisible = states.Contains(stateName);
        foreach (var target in _targetObjects)
            target.SetActive(isVisible);
    }
}
