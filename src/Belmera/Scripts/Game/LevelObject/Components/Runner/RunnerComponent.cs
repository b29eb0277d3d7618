/*
 * Moves a level object along a nav-graph path and reports arrival. RunTo fills a stack of points
 * ending at the target, and Update walks it at the NavGraphAgent's speed while a callback is
 * pending. On the last point Update clears state, stops the run animation, dispatches RunFinished
 * and calls the callback. Unload separately pays carried resources into the level.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    public enum RunnerComponentEventType
    {
        RunStarted,
        RunFinished,
        BackpackUnloaded
    }

    /// <summary>
    /// A runner set off or arrived.
    /// </summary>
    public class RunnerComponentEvent : BaseEvent<RunnerComponentEventType, RunnerComponent>
    {
        public RunnerComponentEvent(RunnerComponentEventType subtype, RunnerComponent target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// A runner unloaded what it carried at its base; the level has got it.
    /// </summary>
    public class RunnerBackpackEvent : BaseEvent<RunnerComponentEventType, RunnerComponent>
    {
        public RunnerBackpackEvent(RunnerComponent target, List<ResourceValue> resources)
        {
            EventSubtype = RunnerComponentEventType.BackpackUnloaded;
            Target = target;
            Resources = resources;
        }

        public List<ResourceValue> Resources { get; }
    }

    /// <summary>
    /// Gives the animator that plays a unit drawn elsewhere (a rendered 3D model).
    /// </summary>
    public interface IAnimatorProvider
    {
        Animator GetAnimator();
    }

    /// <summary>
    /// Walks its object along the nav graph at its NavGraphAgent's speed.
    /// </summary>
    [RequireComponent(typeof(NavGraphAgent))]
    public class RunnerComponent : MonoBehaviour
    {
        /// <summary>
        /// Points still to reach, next on top; once RunTo has built it, the target point is at the
        /// bottom.
        /// </summary>
        private readonly Stack<Vector2> _path = new Stack<Vector2>();
        /// <summary>
        /// Non-null exactly while running; Update uses it as the running flag.
        /// </summary>
        private Action _onArrived;
        private Animator _animator;
        private Vector2 _velocity;

        public LevelObject LevelObject => GetComponent<LevelObject>();

        public bool IsRunning => _onArrived != null;

        // The way to the next point of the path, while running.
        public Vector3? NextPoint => _path.Count > 0 ? (Vector3?)(_path.Peek() - (Vector2)transform.position) : null;

        public float SpeedX => _velocity.x;

        public float SpeedY => _velocity.y;

        private void Awake()
        {
            // An IAnimatorProvider's animator wins over one on the same object; with neither,
            // animation calls are skipped.
            _animator = GetComponent<IAnimatorProvider>()?.GetAnimator() ?? GetComponent<Animator>();
        }

        public void SetAnimator(Animator animator)
        {
            _animator = animator;
        }

        public void RunTo(NavGraphPoint point, Action onArrived)
        {
            var from = SceneSingleton<NavGraph.NavGraph>.Instance.GetAffectedEdges(transform.position, 0.5f);
            SceneSingleton<NavGraph.NavGraph>.Instance.GetPath(from, point.AffectedEdges, _path);
            // The points GetPath left in _path are copied in pop order and the target's own
            // position is appended, then pushed back in reverse, so they pop in the same order and
            // end at the target.
            var points = new List<Vector2>(_path) { point.Position };
            _path.Clear();
            for (int i = points.Count - 1; i >= 0; i--)
            {
                _path.Push(points[i]);
            }
            _onArrived = onArrived;
            _animator?.SetBool("Run", true);
            SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.RunStarted, this));
        }

        public void Unload(List<ResourceValue> backpack)
        {
            if (backpack == null || backpack.Count == 0)
            {
                return;
            }
            foreach (ResourceValue resource in backpack)
            {
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(resource);
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerBackpackEvent(this, backpack));
        }

        private void Update()
        {
            // Not running or paused: the runner stands still and reports zero speed.
            if (_onArrived == null || SceneSingleton<Level.Level>.Instance.Paused)
            {
                _velocity = Vector2.zero;
                return;
            }
            float step = GetComponent<NavGraphAgent>().Speed * Time.deltaTime;
            Vector2 position = transform.position;
            // One frame's step can pass several points: speed 2 and 0.5 s give a step of 1; a
            // point 0.4 away is reached and popped, leaving 0.6 toward the next, where step turns
            // negative and the loop ends with that point kept.
            while (step > 0f && _path.Count > 0)
            {
                Vector2 next = _path.Peek();
                float distance = Vector2.Distance(position, next);
                position = Vector2.MoveTowards(position, next, step);
                step -= distance;
                if (step >= 0f)
                {
                    _path.Pop();
                }
            }
            // Velocity is the distance actually moved this frame per second, zero when no time
            // passed.
            _velocity = Time.deltaTime > 0f ? (position - (Vector2)transform.position) / Time.deltaTime : Vector2.zero;
            transform.position = new Vector3(position.x, position.y, transform.position.z);
            if (_path.Count == 0)
            {
                // The callback is cleared before it runs, so a callback that calls RunTo starts a
                // new run instead of having it erased.
                Action onArrived = _onArrived;
                _onArrived = null;
                _velocity = Vector2.zero;
                _animator?.SetBool("Run", false);
                SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.RunFinished, this));
                onArrived();
            }
        }
    }
}
