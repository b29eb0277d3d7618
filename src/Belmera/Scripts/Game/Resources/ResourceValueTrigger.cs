/*
 * A ResourceValueEvent fits this trigger only for its one resource and only once the reported
 * count reaches ResourceCount.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.Resources
{
    /// <summary>
    /// Fires when the level's count of a resource reaches the trigger's count.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Triggers/ResourceValueTrigger")]
    public class ResourceValueTrigger : Trigger<ResourceValueEvent, ResourceValueEventType, ResourceValue>
    {
        [SerializeField]
        private Resource _resource;

        [SerializeField]
        private float _resourceCount = 1f;

        public Resource Resource => _resource;

        public float ResourceCount => _resourceCount;

        public override bool EventFitsConditions(ResourceValueEvent triggerEvent, TriggerHandler<ResourceValueEvent, ResourceValueEventType, ResourceValue> triggerHandler)
        {
            // With the default count 1, an event reporting 3 of the resource fits, 0.5 does not,
            // and any count of another resource never fits.
            return triggerEvent.Target.Resource == _resource && triggerEvent.Target.Count >= _resourceCount;
        }
    }
}
