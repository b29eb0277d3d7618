/*
 * Shows the level's current count of one serialized Resource in a TextMeshPro label, refreshes it
 * on every ResourceValueEvent, and shows a localized tooltip on hover. A NoResourceEvent with
 * BEGIN_BLINK for this resource runs a DOTween sequence that pulses the text dark red and enlarges
 * it four times. STOP_BLINK completes any running blink and restores the stored color and scale.
 * Awake caches the label and its starting color before subscribing, and OnDestroy unsubscribes.
 */
using System;
using DG.Tweening;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Level
{
    public class ResourceIndicator : MonoBehaviour, IPointerEnterHandler,  IPointerExitHandler
    {
        /// <summary>
        /// Length in seconds of each half of a blink cycle, so one flash-and-restore cycle takes
        /// twice this.
        /// </summary>
        private const float BLINK_DELAY = 0.2f;
        [SerializeField] private Resource _resource;
        private UnityEngine.Color _initialColor;
        private TextMeshProUGUI _text;
        private Sequence _blink;

        public Resource resource => _resource;

        private void Awake()
        {
            _text = GetComponent<TextMeshProUGUI>();
            // Stored once, so every blink and every stop can return the label to its starting
            // color.
            _initialColor = _text.color;
            UpdateResources();
            
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResources);
            SceneSingleton<EventManager>.Instance.AddEventListener<NoResourceEvent>(OnNoResourceEvent);
        }

        private void OnNoResourceEvent(NoResourceEvent noResourceEvent)
        {
            // STOP_BLINK is not filtered by resource, so every indicator resets. The subtype check
            // below then returns.
            if (noResourceEvent.EventSubtype == NoResourceEventType.STOP_BLINK)
            {
                _blink.Complete();
                _blink = null;
                _text.color = _initialColor;
                _text.transform.localScale = Vector3.one;
            }
            if (noResourceEvent.EventSubtype != NoResourceEventType.BEGIN_BLINK)
            {
                return;
            }

            if (noResourceEvent.Target != _resource)
            {
                return;
            }

            // Resets color and scale so a new blink starts from the resting look.
            _text.color = _initialColor;
            _text.transform.localScale = Vector3.one;
            Sequence sequence = DOTween.Sequence();
            _blink = sequence;
            // Color tweens are appended back to back, so they start at 0, 0.2, 0.4 and so on up to
            // 1.4 s. Scale tweens are inserted at the absolute times i*0.4 and i*0.4+0.2, so each
            // enlargement lines up with a red flash and each shrink with a restore. The whole
            // sequence lasts 1.6 s.
            for (var i = 0; i < 4; i++)
            {
                sequence.Append(_text.DOColor(new Color(215f/255f, 0f, 0f), BLINK_DELAY));
                sequence.Insert(i * BLINK_DELAY * 2, _text.transform.DOScale(1.5f, BLINK_DELAY));
                sequence.Append(_text.DOColor(_initialColor, BLINK_DELAY));
                sequence.Insert(i * BLINK_DELAY * 2 + BLINK_DELAY, _text.transform.DOScale(1f, BLINK_DELAY));
            }
            
            // Clears the reference once the blink finishes, so _blink only ever points to a
            // running sequence.
            sequence.onComplete = () =>
            {
                _blink = null;
            };
        }


        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResources);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<NoResourceEvent>(OnNoResourceEvent);
        }

        private void OnResources(ResourceValueEvent levelEvent)
        {
            UpdateResources();
        }

        private void UpdateResources()
        {
            // The count is read from the level singleton, not from the event, so the event payload
            // is not used.
            _text.text = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(_resource).ToString();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The tooltip text is the localization entry keyed by the resource asset's name in
            // lower case.
            SceneSingleton<Tooltip>.Instance.Show(null, SceneSingleton<LocalizationManager>.Instance.GetString(_resource.name.ToLower()), transform);
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            SceneSingleton<Tooltip>.Instance.Hide();
        }
    }
}
