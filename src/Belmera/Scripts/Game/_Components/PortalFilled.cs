/*
 * Calls Enter on a PortalableUnit when it enters this trigger and Exit when it leaves, with no
 * state shared between instances.
 */
using Belmera.Game.LevelObject.Components.Runner;
using UnityEngine;

public class PortalFilled : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        PortalableUnit unit = collision.gameObject.GetComponent<PortalableUnit>();
        if (unit)
        {
            unit.Enter();
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        PortalableUnit unit = collision.gameObject.GetComponent<PortalableUnit>();
        if (unit)
        {
            unit.Exit();
        }
    }
}
