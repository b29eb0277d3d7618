using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    /// <summary>
    /// Produces a resource over time in its producing states; a worker carries it to the base.
    /// </summary>
    public class ObjectProducerComponent : MonoBehaviour
    {
    }
}
