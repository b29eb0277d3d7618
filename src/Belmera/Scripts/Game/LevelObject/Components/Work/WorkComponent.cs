using System;
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work
{
    /// <summary>
    /// What the workers bring back to the base from a work that leaves the object in a state.
    /// </summary>
    [Serializable]
    public class WorkResult
    {
        [SerializeField]
        private string _stateName;

        [SerializeField]
        private List<ResourceValue> _resources = new List<ResourceValue>();

        public string StateName => _stateName;

        public List<ResourceValue> Resources => _resources;
    }

    /// <summary>
    /// The place where workers carry out the tasks ordered on a level object.
    /// </summary>
    public class WorkComponent : MonoBehaviour
    {
        [SerializeField]
        private List<WorkResult> _workResults = new List<WorkResult>();

        public IEnumerable<ResourceValue> GetResourcesForWorker(string stateName)
        {
            return _workResults.Find(r => r.StateName == stateName)?.Resources;
        }
    }
}
