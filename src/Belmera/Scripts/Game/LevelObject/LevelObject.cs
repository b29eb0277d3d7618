/*
 * Keeps a level object in one named state at a time, plays that state's animation on its Animator
 * and announces every state set and every click as LevelObjectEvents. Setting a state always goes
 * through SetState, so the name, the animation and the event stay in step; the mouse handlers also
 * send LevelMouseEvents for the level.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    public enum LevelObjectEventType
    {
        StateChanged,
        StateFinished,
        TaskFinished,
        Clicked,
        EventAvailable,
        /// <summary>
        /// Every name below the first five shares a value with StateChanged or TaskFinished, so a
        /// listener comparing against either also matches its other names.
        /// </summary>
        STATE_CHANGED = StateChanged,
        CurrentStateChanged = StateChanged,
        CURRENT_STATE_CHANGED = StateChanged,
        StateChange = StateChanged,
        STATE_CHANGE = StateChanged,
        LevelObjectStateChanged = StateChanged,
        EnterState = StateChanged,
        StateReady = StateChanged,
        UseEnded = TaskFinished
    }

    /// <summary>
    /// A level object entered a state (StateChanged), had a task done on it (TaskFinished) or was clicked.
    /// </summary>
    public class LevelObjectEvent : BaseEvent<LevelObjectEventType, LevelObject>
    {
        public LevelObjectEvent(LevelObjectEventType subtype, LevelObject target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// Marks a string field that holds the name of a state of the object's LevelObject.
    /// </summary>
    public class StatesListSelectorAttribute : PropertyAttribute
    {
    }

    /// <summary>
    /// An object of the level, in one of its named states. The player's mouse on it is told to the level as LevelMouseEvents.
    /// </summary>
    public class LevelObject : MonoBehaviour
    {
        [SerializeField]
        private List<State.State> _states = new List<State.State>();

        [SerializeField]
        private string _currentStateName;

        [SerializeField]
        private TagCollection _tagCollection = new TagCollection();

        private Animator _animator;

        public State.State CurrentState => _states.Find(s => s.Name == _currentStateName);

        public string CurrentStateName
        {
            get { return _currentStateName; }
            // Setting the name the object already has still replays the animation and sends
            // StateChanged again.
            set { SetState(value); }
        }

        public TagCollection TagCollection => _tagCollection;

        private void Awake()
        {
            // An Animator handed over through SetAnimator before Awake is kept.
            if (_animator == null)
            {
                SetAnimator(GetComponent<Animator>());
            }
        }

        public void SetState(string stateName)
        {
            _currentStateName = stateName;
            PlayState();
            // The event goes out after the animation starts, so listeners find the object already
            // in its new state; a name with no matching state is still stored and announced, only
            // without animation.
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.StateChanged, this));
        }

        public void SetAnimator(Animator animator)
        {
            _animator = animator;
            // Plays the current state at once, so a new animator does not wait for the next state
            // change.
            PlayState();
        }

        private void PlayState()
        {
            if (_animator != null && CurrentState != null)
            {
                _animator.Play(CurrentState.AnimatorStateName);
            }
        }

        public string GetStateNameAfterTask(object initiator, Task task)
        {
            // Only the task decides the result; the initiator plays no part.
            return task.TargetState;
        }

        private void OnMouseDown()
        {
            // Only the click is held back while the level ignores the mouse; entering and leaving
            // are always told.
            if (SceneSingleton<Level.Level>.Instance.IgnoreMouse)
            {
                return;
            }
            // The level's mouse event goes out before the object's own Clicked event.
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.CLICK, this));
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.Clicked, this));
        }

        private void OnMouseEnter()
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.Enter, this));
        }

        private void OnMouseExit()
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.Exit, this));
        }
    }
}
