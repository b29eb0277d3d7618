/*
 * Catches objects tagged "Smth" as they enter its trigger. While the net's level object is "On",
 * an entering object is destroyed and the net goes to "Final". Otherwise the object's
 * NavGraphAgent speed is set to the configured speed. Any such object leaving the trigger is
 * destroyed, and the Spawner found in Start, if any, spawns another.
 */
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Net : MonoBehaviour
{
    [SerializeField] private float speed;
    private LevelObject levelObject;
    private Spawner spawner;

    private void Start()
    {
        levelObject = GetComponent<LevelObject>();
        spawner = FindObjectOfType<Spawner>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Smth"))
        {
            if (levelObject.CurrentStateName == "On")
            {
                Destroy(collision.gameObject);
                levelObject.CurrentStateName = "Final";
            }
            else
            {
                collision.gameObject.GetComponent<NavGraphAgent>().Speed = speed;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Smth"))
        {
            Destroy(collision.gameObject);
            spawner?.Spawn();
        }
    }
}
