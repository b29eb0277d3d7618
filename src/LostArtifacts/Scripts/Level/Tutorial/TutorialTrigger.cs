/*
 * Trigger asset that accepts a TutorialEvent only when the event's int target equals the index
 * stored on this asset.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/Tutorial")]
    public class TutorialTrigger : Trigger<TutorialEvent, TutorialEventType, int>
    {
        /// <summary>
        /// Set per asset in the Unity inspector and saved with it.
        /// </summary>
        [SerializeField] private int _tutorialIndex;

        public override bool EventFitsConditions(TutorialEvent triggerEvent, TriggerHandler<TutorialEvent, TutorialEventType, int> triggerHandler)
        {
            // With _tutorialIndex 2, an event with target 2 passes and target 3 fails; the subtype
            // is not compared.
            return triggerEvent.Target == _tutorialIndex;
        }
    }
}
