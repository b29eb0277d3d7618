/*
 * Exposes a string-only method for setting the state of the LevelObject on this GameObject; calls
 * made before Start has cached it only log an error.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class LevelObjectPublicSetter : MonoBehaviour
{
    private LevelObject levelObject;

    private void Start()
    {
        levelObject = GetComponent<LevelObject>();
    }

    public void SetState(string state)
    {
        if (levelObject != null)
        {
            levelObject.CurrentStateName = state;
        }
        else
        {
            Debug.LogError("LevelObject is null");
        }
    }
}
