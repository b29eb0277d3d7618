/*
 * When its LevelObject reaches targetState, hides this GameObject and sets the state back to
 * initialState.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using UnityEngine;

public class DisableInState : TriggeredLevelObject
{
    [SerializeField] private string initialState;
    [SerializeField] private string targetState;

    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        if (levelObject.CurrentStateName == targetState)
        {
            gameObject.SetActive(false);
            // Resetting the state lets the object reach targetState again later.
            levelObject.CurrentStateName = initialState;
        }
    }
}
