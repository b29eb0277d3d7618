/*
 * Any 2D trigger entry switches the referenced LevelObject from "Idle" to "HeadAttack"; entries in
 * any other state are ignored.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class AnubisHeadAttack : MonoBehaviour
{
    [SerializeField] private GameObject anubis;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        var anubisObject = anubis.gameObject.GetComponent<LevelObject>();
        if (anubisObject?.CurrentStateName == "Idle")
        {
            anubisObject.CurrentStateName = "HeadAttack";
        }
    }
}
