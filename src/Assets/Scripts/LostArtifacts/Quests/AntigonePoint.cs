/*
 * Waits a set pause after an object whose name contains "Antigone" enters the trigger, then
 * switches the target level object to the configured state. It disables itself first, so it fires
 * once per enable.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using System.Collections;
using UnityEngine;

public class AntigonePoint : MonoBehaviour
{
    [SerializeField]
    private LevelObject targetObject;
    [SerializeField]
    private string targetState;
    [SerializeField]
    private float pause;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The enabled check gates repeat entries, since Unity still delivers trigger messages to a
        // disabled component.
        if (enabled && collision.gameObject.name.Contains("Antigone"))
        {
            enabled = false;
            StartCoroutine(SwitchObject());
        }
    }

    private IEnumerator SwitchObject()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the pause elapses even while game time
        // is slowed or stopped.
        yield return new WaitForSecondsRealtime(pause);

        targetObject.CurrentStateName = targetState;
        enabled = false;
    }
}
