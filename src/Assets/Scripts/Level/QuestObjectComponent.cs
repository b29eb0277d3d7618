/*
 * Decides whether a quest marker for the LevelObject on the same GameObject should be visible, and
 * reports it through ChangeStateHandler. After a half-second real-time delay, Start caches the
 * LevelObject, registers with every QuestMarkDrawer in the scene, subscribes to LevelObjectEvent
 * and fires the handler once. The marker counts as visible when the object's current state name is
 * not in HideInStates. OnLevelObjectEvent fires the handler again on each state change, and
 * OnDestroy unregisters from the drawers and the event manager.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class QuestObjectComponent : MonoBehaviour
    {
        /// <summary>
        /// Called with this component and whether the marker should be shown, from the IsActive
        /// setter, Start and OnLevelObjectEvent.
        /// </summary>
        public Action<QuestObjectComponent, bool> ChangeStateHandler;
        [SerializeField] private List<string> hideInStates;
        [SerializeField] private Vector3 offset;
        [SerializeField] private bool isQuestionMark;

        private LevelObject levelObject;
        private bool isActive;

        public List<string> HideInStates => hideInStates;
        public LevelObject LevelObject => levelObject;
        public Vector3 Offset => offset;
        public bool IsActive
        {
            get => isActive;
            set
            {
                // Notifies only on a real change, so assigning the same value twice raises
                // nothing. The field is written after the handler runs, so a handler reading
                // IsActive still sees the old value.
                if (isActive != value)
                {
                    ChangeStateHandler?.Invoke(this, value);
                }

                isActive = value;
            }
        }
        public bool IsQuestionMark
        {
            get => isQuestionMark;
            set
            {
                isQuestionMark = value;
            }
        }

        private System.Collections.IEnumerator Start()
        {
            // Uses real time, so a zero Time.timeScale does not stall setup. If the component was
            // disabled during the wait, nothing is cached or registered.
            yield return new WaitForSecondsRealtime(0.5f);
            if (!enabled)
            {
                yield break;
            }
            levelObject = GetComponent<LevelObject>();
        
            foreach (var f in FindObjectsOfType<QuestMarkDrawer>())
            {
                f.AddToList(this);
            }
        
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // Pushes the initial visibility, because no state-change event may arrive until the
            // object's state first changes.
            ChangeStateHandler?.Invoke(this, !HideInStates.Contains(levelObject.CurrentStateName));
        }
    
        private void OnLevelObjectEvent(LevelObjectEvent obj)
        {
            // Events arrive for every level object, so those aimed at other objects are dropped by
            // instance ID.
            if (obj.Target.GetInstanceID() != levelObject.GetInstanceID())
            {
                return;
            }

            if (obj.EventSubtype != LevelObjectEventType.STATE_CHANGE)
            {
                return;
            }
            ChangeStateHandler?.Invoke(this, !HideInStates.Contains(levelObject.CurrentStateName));
        }

        private void OnDestroy()
        {
            foreach (var f in FindObjectsOfType<QuestMarkDrawer>())
            {
                f?.Remove(this);
            }
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawSphere(this.transform.position + Offset, 0.2f);
        }
    }
}
