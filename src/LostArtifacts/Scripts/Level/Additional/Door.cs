/*
 * Invokes unityEvent when a collider carrying a RunnerComponent enters this object's 2D trigger.
 */
using Belmera.Game.LevelObject.Components.Runner;
using UnityEngine;
using UnityEngine.Events;

public class Door : MonoBehaviour
{
    [Header("Срабатывает на RunnerComponent")] 
    [SerializeField] private UnityEvent unityEvent;

    void Start()
    {
        // Forces the collider into trigger mode so OnTriggerEnter2D is called; a Collider2D is
        // required here.
        GetComponent<Collider2D>().isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<RunnerComponent>() != null)
        {
            unityEvent?.Invoke();
        }
    }
}
