/*
 * Toggles a set of 2D colliders when the triggering level object reaches a target state. With
 * inverse off they start disabled and turn on; with inverse on they start enabled and turn off.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class Island : TriggeredLevelObject
{
    [SerializeField]
    private string targetState;

    [SerializeField]
    private bool inverse;

    [SerializeField]
    private Collider2D[] colliders;

    protected override void Start()
    {
        base.Start();
        // An empty inspector list falls back to every Collider2D in the children; later events
        // with other states leave the colliders as they are.
        if (colliders == null || colliders.Length == 0) colliders = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D c in colliders)
        {
            c.enabled = inverse;
        }
    }
    
    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        if (obj.Target.CurrentStateName == targetState)
        {
            EnableColliders();
        }
    }

    private void EnableColliders()
    {
        if (colliders == null || colliders.Length == 0) colliders = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D c in colliders)
        {
            c.enabled = !inverse;
        }
    }
}
