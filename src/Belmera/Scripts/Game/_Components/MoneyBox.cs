/*
 * Spawns a configured set of prefabs when its level object reaches the "Final" state. For each
 * SpawnablePrefab entry it instantiates the prefab at its spawn point and places a particle effect
 * at the new object. If the entry names a state, it sets that state on the new object's
 * LevelObject.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Utils.Singleton;
using Unity.Mathematics;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One spawn entry; a null or empty State leaves the spawned object's initial state unchanged.
/// </summary>
[Serializable]
public class SpawnablePrefab
{
    public GameObject Prefab;    
    public Transform SpawnPoint;
    public string State;
}

public class MoneyBox : MonoBehaviour
{
    [SerializeField] private List<SpawnablePrefab> spawnablePrefabs;
    [SerializeField] private GameObject particles;
    
    private LevelObject levelObject;

    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target == levelObject)
        {
            if (obj.EventSubtype == LevelObjectEventType.CurrentStateChanged)
            {
                if (levelObject.CurrentStateName == "Final")
                {
                    SpawnPrefabs();
                }
            }
        }
    }

    void SpawnPrefabs()
    {
        foreach (var entry in spawnablePrefabs)
        {
            // Each Prefab must carry a LevelObject, since the returned component is used right
            // after.
            var instPrefab = Instantiate(entry.Prefab, entry.SpawnPoint.position, quaternion.identity)
                .GetComponent<LevelObject>();
            // The new object has no parent, so its localPosition equals its world position.
            Instantiate(particles, instPrefab.transform.localPosition, Quaternion.identity);

            if (!string.IsNullOrEmpty(entry.State))
            {
                instPrefab.CurrentStateName = entry.State;
            }
        }
    }
    private void OnDisable()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
