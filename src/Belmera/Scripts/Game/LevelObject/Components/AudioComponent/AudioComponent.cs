using UnityEngine;

namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    /// <summary>
    /// The sounds of a level object.
    /// </summary>
    public class AudioComponent : MonoBehaviour
    {
    }
}
