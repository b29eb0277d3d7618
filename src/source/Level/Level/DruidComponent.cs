/*
 * Runs a timed capture cycle on a level object. When the object's state becomes Processing and a
 * live target exists, it counts up for _processingTime seconds, reporting each tick, then sets the
 * object to Fire. When the object reports Fired, it catches one target and removes it from the
 * list. Targets are BeholderTarget objects from the scene, filtered to workers or non-workers by
 * AttackWorkers. The event handler and Update share _state and _currentStateTime, and DruidEvent
 * notifications announce the start, each tick and the firing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class DruidComponent : MonoBehaviour
    {
        [SerializeField]
        private bool AttackWorkers;
        [SerializeField]
        private float _processingTime;
        private int _currentTargetIndex;
        private GizbornMechanismState _state;
        private float _currentStateTime;
        private LevelObject _gizborn;
        public BeholderTarget[] targets;
        public GizbornMechanismState State
        {
            get
            {
                return _state;
            }
        }
        public LevelObject Gizborn
        {
            get
            {
                return _gizborn;
            }
        }
        /// <summary>
        /// Fraction of the processing time elapsed, for example 1.5 s of 3 s gives 0.5; it reaches
        /// or passes 1 on the frame that fires.
        /// </summary>
        public float Ratio
        {
            get
            {
                return _currentStateTime / _processingTime;
            }
        }
        void OnEnable()
        {
            _currentTargetIndex = 0;
            _currentStateTime = 0f;
            _state = GizbornMechanismState.Idle;
            _gizborn = GetComponent<LevelObject>();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // An empty array makes the first relevant event search the scene for targets.
            targets = new BeholderTarget[0];
        }

        void OnDisable()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Events about any other level object are ignored.
            if (levelObjectEvent.Target.GetInstanceID() != _gizborn.GetInstanceID())
            {
                return;
            }

            // The list is refilled from the scene only after it has run empty.
            if (targets.Length < 1)
            {
                if (AttackWorkers)
                {
                    targets = FindObjectsOfType<BeholderTarget>().Where(go => go.IsTarget() && go.IsWorker()).ToArray();
                }
                else
                {
                    targets = FindObjectsOfType<BeholderTarget>().Where(go => go.IsTarget() && !go.IsWorker()).ToArray();
                }
            }
            // A new random start index is drawn on every event; with an empty list, Range(0, 0)
            // returns 0.
            _currentTargetIndex = UnityEngine.Random.Range(0, targets.Length);

            // Entering Processing needs at least one live target. Otherwise the object goes back
            // to Idle and the list is emptied, so the next event searches again.
            if (_gizborn.CurrentStateName == "Processing" && _state != GizbornMechanismState.Processing)
            {
                if (targets.Any(target => target.IsTarget()) && targets.Length != 0)
                {
                    _currentStateTime = 0f;
                    _state = GizbornMechanismState.Processing;
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new DruidEvent(DruidEventType.Processing, _gizborn));
                }
                else
                {
                    // revert
                    _gizborn.CurrentStateName = "Idle";
                    targets = new BeholderTarget[0];
                }
            }
            else
            {
                // Any state other than Processing stops the countdown in Update.
                if (_gizborn.CurrentStateName != "Processing")
                {
                    _state = GizbornMechanismState.Idle;
                }
                if (_gizborn.CurrentStateName == "Fired")
                {
                    // fired, revert to idle
                    _gizborn.CurrentStateName = "Idle";
                    // Scans forward from the random index with wraparound for a target that still
                    // reports IsTarget. For example, with 4 targets and a start of 2, it checks 2,
                    // 3, 0, 1. Coming back to the start without finding one catches nothing.
                    int i = _currentTargetIndex;
                    while (!targets[i].IsTarget())
                    {
                        i++;
                        if (i == targets.Length)
                        {
                            // return to the first
                            i = 0;
                        }

                        if (i == _currentTargetIndex)
                        {
                            // no target left
                            return;
                        }
                    }
                    targets[i].Catch();
                    // The caught target is dropped by copying to a list and back, so later scans
                    // no longer see it.
                    var newTargets = new List<BeholderTarget>(targets);
                    newTargets.RemoveAt(i);
                    targets = newTargets.ToArray();
                }
            }
        }

        void Update()
        {
            if (_state != GizbornMechanismState.Processing)
            {
                return;
            }
            _currentStateTime += Time.deltaTime;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new DruidEvent(DruidEventType.Update, _gizborn));
            // _state is reset only by the event handler once the object's state is no longer
            // Processing. Until then, this branch runs again every frame.
            if (_currentStateTime >= _processingTime)
            {
                _gizborn.CurrentStateName = "Fire";
                SceneSingleton<EventManager>.Instance.DispatchEvent(new DruidEvent(DruidEventType.Fire, _gizborn));
            }
        }

        /// <summary>
        /// Only Processing makes Update advance the timer.
        /// </summary>
        public enum GizbornMechanismState
        {
            Idle,
            Processing
        }
    }
}
