/*
 * Resolves a check on a triggered level object. After the base handling, if the object is in
 * checkState it moves to openState only when rightResource is held and wrongResource is not.
 * Otherwise it moves to closeState, and each outcome grants its dialog resource once.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using UnityEngine;

public class Pyramid : TriggeredLevelObject
{
    [SerializeField] private string checkState;
    [SerializeField] private string openState;
    [SerializeField] private string closeState;
    
    [SerializeField] private Resource rightResource;
    [SerializeField] private Resource wrongResource;
    [SerializeField] private Resource rightDialogResource;
    [SerializeField] private Resource wrongDialogResource;
    
    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        base.TriggeredEvent(obj);
        if (levelObject.CurrentStateName == checkState)
        {
            // Example: holding both resources fails this test and closes; holding neither also
            // closes.
            if (!ResourceMarket.HaveResource(wrongResource) &&
                ResourceMarket.HaveResource(rightResource))
            {
                levelObject.CurrentStateName = openState;
                ResourceMarket.SaveResource(rightDialogResource, 1);
            }
            else
            {
                levelObject.CurrentStateName = closeState;
                ResourceMarket.SaveResource(wrongDialogResource, 1);
            }
        }
    }
}
