/*
 * Sets this level object's state to "Final" each time a collider tagged "Bull" enters its trigger.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class BullStone : MonoBehaviour
{
    private LevelObject levelObject;

    private void Start()
    {
        levelObject = GetComponent<LevelObject>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Bull")
        {
            levelObject.CurrentStateName = "Final";
        }
    }
}
