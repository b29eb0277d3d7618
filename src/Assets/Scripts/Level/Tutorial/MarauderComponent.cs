/*
 * While a collider tagged BuildingProduction is inside this trigger, its LevelObject is put in the
 * StopWorking state. The state it had on entry is stored per object in currStates and set back
 * when it leaves.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using UnityEngine;

public class MarauderComponent : MonoBehaviour
{
    string nameTag = "BuildingProduction";   
    string nameState = "StopWorking";     
    Dictionary<LevelObject, string> currStates = new Dictionary<LevelObject, string>();

    LevelObject tempLevelObject;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(nameTag))
        {
            tempLevelObject = other.GetComponent<LevelObject>();
            // Each entry overwrites the stored state with the object's state at that moment.
            currStates[tempLevelObject] = tempLevelObject.CurrentStateName;
            tempLevelObject.CurrentStateName = nameState;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag(nameTag))
        {
            tempLevelObject = other.GetComponent<LevelObject>();
            tempLevelObject.CurrentStateName = currStates[tempLevelObject];
        }
    }
}
