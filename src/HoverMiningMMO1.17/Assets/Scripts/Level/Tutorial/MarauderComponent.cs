using Belmera.Game.LevelObject;
using UnityEngine;

public class MarauderComponent : MonoBehaviour
{
    string nameTag = "BuildingProduction";   
    string nameState = "StopWorking";     
    string currState;

    LevelObject tempLevelObject;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(nameTag))
        {
            tempLevelObject = other.GetComponent<LevelObject>();
            currState = tempLevelObject.CurrentStateName;
            tempLevelObject.CurrentStateName = nameState;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag(nameTag))
        {
            tempLevelObject.CurrentStateName = currState;
        }
    }
}
