using System;
using Belmera.Common.Events;
using UnityEngine;

namespace Belmera.Game.Resources
{
    /// <summary>
    /// A count of a resource.
    /// </summary>
    [Serializable]
    public class ResourceValue
    {
        [SerializeField]
        private Resource _resource;

        [SerializeField]
        private float _count;

        public Resource Resource
        {
            get { return _resource; }
            set { _resource = value; }
        }

        public float Count
        {
            get { return _count; }
            set { _count = value; }
        }
    }

    public enum ResourceValueEventType
    {
        ModifyResource,
        VALUE_CHANGED = ModifyResource,
        ResourceValueIncrease = ModifyResource
    }

    /// <summary>
    /// A resource's count changed; the target holds the resource and its new count.
    /// </summary>
    public class ResourceValueEvent : BaseEvent<ResourceValueEventType, ResourceValue>
    {
        public ResourceValueEvent(ResourceValueEventType subtype, ResourceValue target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }
}
