/*
 * Switches this object's LevelObject to the unblocked state when a collider tagged "Light" enters
 * its trigger.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class DarkBlocker : MonoBehaviour
{
    [SerializeField]
    private string BlockedState = "Initial";

    [SerializeField]
    private string UnBlockedState = "Final";

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var lo = GetComponent<LevelObject>();
        if (collision.tag == "Light")
        {
            lo.CurrentStateName = UnBlockedState;
        }
    }
}
