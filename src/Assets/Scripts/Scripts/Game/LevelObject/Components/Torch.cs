/*
 * Broadcasts this torch's ID through a static event each time its level object changes into one of
 * the enabledStates.
 */
using System;
using System.Collections.Generic;

using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;

using UnityEngine;
using UnityEngine.UI;

public class Torch : MonoBehaviour
{
    [SerializeField] List<string> enabledStates;
    [SerializeField] private int ID;
    
    /// <summary>
    /// Static, so a single subscription hears every torch, and the int argument tells the torches
    /// apart.
    /// </summary>
    public static event Action<int> EnabledHandler;
    
    private LevelObject levelObject;

    private void Start()
    {
        levelObject = GetComponent<LevelObject>();
        
        EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.EventSubtype != LevelObjectEventType.StateChanged)
            return;

        if (obj.Target != levelObject)
            return;

        // Raised on every qualifying change, so a move between two enabled states invokes it
        // again.
        if (enabledStates.Contains(levelObject.CurrentStateName))
        {
            EnabledHandler?.Invoke(ID);
        }
    }
    
    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
