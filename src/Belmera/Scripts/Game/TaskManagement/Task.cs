using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    /// <summary>
    /// Something a worker can be ordered to do with a level object.
    /// </summary>
    public class Task : ScriptableObject
    {
    }
}
