/*
 * Keeps, for each prefab, a stack of hidden spare instances parented under the cache object.
 * CheckPrefabForCache fills a prefab's stack ahead of time, GetCachedInstanceForPrefab pops and
 * shows a spare or makes a new one when none is left, and FreeCachedInstance hides an instance and
 * pushes it back. A freed instance finds its stack through its Prefab, which Create sets on every
 * copy it makes.
 */
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Utils.Cache
{
    /// <summary>
    /// Marks a prefab whose instances the PrefabsCache hands out and takes back.
    /// </summary>
    public class CachablePrefab : MonoBehaviour
    {
        /// <summary>
        /// Set by Create to the prefab the copy was made from; FreeCachedInstance takes back no
        /// object where this is null.
        /// </summary>
        public CachablePrefab Prefab { get; set; }
    }

    /// <summary>
    /// Instances of cachable prefabs, made once and used again: a freed instance is hidden until it is asked for.
    /// </summary>
    public class PrefabsCache : SceneSingleton<PrefabsCache>
    {
        private readonly Dictionary<CachablePrefab, Stack<CachablePrefab>> _free = new Dictionary<CachablePrefab, Stack<CachablePrefab>>();

        /// <summary>
        /// Only spares on the stack count, not instances handed out: with one spare and a count of
        /// 3, two instances are made and the stack ends at 3.
        /// </summary>
        public void CheckPrefabForCache(CachablePrefab prefab, int count)
        {
            Stack<CachablePrefab> free = GetFree(prefab);
            while (free.Count < count)
            {
                CachablePrefab instance = Create(prefab);
                instance.gameObject.SetActive(false);
                free.Push(instance);
            }
        }

        public GameObject GetCachedInstanceForPrefab(CachablePrefab prefab)
        {
            Stack<CachablePrefab> free = GetFree(prefab);
            while (free.Count > 0)
            {
                // A spare can be destroyed while it waits; Unity's null check then drops it and
                // the next one is tried.
                CachablePrefab instance = free.Pop();
                if (instance != null)
                {
                    instance.gameObject.SetActive(true);
                    return instance.gameObject;
                }
            }
            // Either way the instance comes back still parented under the cache, as Create and
            // FreeCachedInstance leave it.
            return Create(prefab).gameObject;
        }

        public void FreeCachedInstance(CachablePrefab instance)
        {
            if (instance == null || instance.Prefab == null)
            {
                return;
            }
            instance.gameObject.SetActive(false);
            // Moving it under the cache means that destroying its former parent no longer destroys
            // it while it waits.
            instance.transform.SetParent(transform, false);
            GetFree(instance.Prefab).Push(instance);
        }

        private Stack<CachablePrefab> GetFree(CachablePrefab prefab)
        {
            if (!_free.TryGetValue(prefab, out Stack<CachablePrefab> free))
            {
                free = new Stack<CachablePrefab>();
                _free[prefab] = free;
            }
            return free;
        }

        private CachablePrefab Create(CachablePrefab prefab)
        {
            CachablePrefab instance = Instantiate(prefab.gameObject, transform).GetComponent<CachablePrefab>();
            instance.Prefab = prefab;
            return instance;
        }
    }
}
