/*
 * All three methods have empty bodies, so the component registers no listeners and does nothing at
 * runtime.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Utils.Singleton;
using UnityEngine;

public class WoodenHorse : MonoBehaviour
{
    private void OnEnable()
    {
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
    }

    private void OnDisable()
    {
    }
}
