/*
 * Fades a shader highlight value on this object's sprites as the mouse enters or leaves it in a
 * started level. Awake gives each renderer the highlight material and subscribes to level mouse
 * events. The handler only sets a direction of +1 or -1, and Update moves the current value that
 * way at 1 per second, clamped to 0..0.2, writing it to every renderer. Subclasses can replace the
 * renderer set, the highlight rule, and the start and stop actions.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class Highlight : MonoBehaviour
    {
        [SerializeField]
        private Material _highlightMaterial;
        protected SpriteRenderer[] Renderers => _renderers;
        protected Material HighlightMaterial => _highlightMaterial;
        
        private const float HighlightSpeed = 1f;
        
        private SpriteRenderer[] _renderers;
        /// <summary>
        /// Shader property id for _hl_value, shared by all instances and looked up once; 0 means it
        /// has not been looked up yet.
        /// </summary>
        private static int _propertyId;
        private float _currentHighlight;
        /// <summary>
        /// Fade direction: 1 rises, -1 falls, and 0 means no mouse event has arrived yet, so Update
        /// does nothing.
        /// </summary>
        private int _destinationHighlight;

        protected virtual void Awake()
        {
            _renderers = GetRenderers();
            _destinationHighlight = 0;
            _currentHighlight = 0f;
            // With no renderers, the component neither assigns materials nor subscribes.
            if (_renderers.Length == 0)
            {
                return;
            }

            if (_propertyId == 0)
            {
                _propertyId = Shader.PropertyToID("_hl_value");
            }

            foreach (var render in _renderers)
            {
                render.material = _highlightMaterial;
            }

            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
        }
        
        protected virtual SpriteRenderer[] GetRenderers()
        {
            return GetComponentsInChildren<SpriteRenderer>();
        }

        void OnDestroy()
        {
            // The null-conditional covers teardown after the event manager singleton is already
            // gone.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
        }

        private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
            {
                return;
            }

            // Targets that are not level objects are dropped here, which keeps the hard cast below
            // from failing.
            if (levelMouseEvent.Target as LevelObject == null)
            {
                return;
            }
            var levelObject = (LevelObject)levelMouseEvent.Target;

            // Enter starts the fade only when NeedsHighlight agrees. The Exit branch does not
            // check which object was left, so any exit while some highlight has built up fades
            // this one out.
            if (levelMouseEvent.EventSubtype == LevelMouseEventType.Enter && NeedsHighlight(levelObject))
            {
                StartHighlight();
            }
            else if (levelMouseEvent.EventSubtype == LevelMouseEventType.Exit && _currentHighlight > float.Epsilon)
            {
                StopHighlight();
            }
        }

        protected virtual void StartHighlight()
        {
            _destinationHighlight = 1;
        }

        protected virtual void StopHighlight()
        {
            _destinationHighlight = -1;
        }

        /// <summary>
        /// Qualifies only when the target is this same GameObject and its current state has at
        /// least one task; a null state or null task list counts as none.
        /// </summary>
        protected virtual bool NeedsHighlight(LevelObject targetLevelObject)
        {
            if (targetLevelObject.gameObject != gameObject)
            {
                return false;
            }

            if (targetLevelObject.CurrentState?.Tasks?.Count > 0)
            {
                return true;
            }

            return false;
        }

        void Update()
        {
            if (_renderers == null || _renderers.Length == 0)
            {
                return;
            }
            if (_destinationHighlight == 0)
            {
                return;
            }

            // Example: at 60 fps deltaTime is about 0.0167, so rising from 0 reaches the 0.2 cap
            // in about 0.2 seconds.
            _currentHighlight += (float)_destinationHighlight * HighlightSpeed * Time.deltaTime;
            if (_currentHighlight < 0f)
            {
                _currentHighlight = 0f;
            }

            if (_currentHighlight > 0.2f)
            {
                _currentHighlight = 0.2f;
            }

            foreach (var render in _renderers)
            {
                // Renderers destroyed since Awake are skipped.
                if (render != null)
                {
                    // Going through material rather than sharedMaterial changes only this
                    // renderer's copy, not the highlight material asset.
                    render.material.SetFloat(_propertyId, _currentHighlight);
                }
            }
        }
    }
}
