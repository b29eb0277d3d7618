/*
 * Hides every SpriteRenderer under this object when its level object enters the invisible state,
 * and shows them again on the next event after it has left that state.
 */
using Belmera.Game.LevelObject;
using System.Linq;
using UnityEngine;

public class InvisibleUnit : TriggeredLevelObject
{
    [StatesListSelector]
    [SerializeField]
    private string invisibleState = "Invisible";

    private string prevStateName;

    private string curStateName;
    
    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        curStateName = levelObject.CurrentStateName;
        if (curStateName == invisibleState)
        {
            GetComponentsInChildren<SpriteRenderer>().ToList().ForEach(x =>
            {
                x.enabled = false;
            });
        }
        if (prevStateName == invisibleState)
        {
            GetComponentsInChildren<SpriteRenderer>().ToList().ForEach(x =>
            {
                x.enabled = true;
            });
        }

        // Remembering the last seen state is what lets the following event know the sprites must
        // be restored.
        prevStateName = curStateName;
    }
}
