/*
 * While the button is held down, scrolls the ScrollRect every frame by _scrollDirection /
 * scrollSensitivity / 10 in normalized coordinates. For example, direction (1,0) with sensitivity
 * 1 moves 0.1 per frame, so the speed depends on frame rate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Map
{
    public class MapScrollerButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private ScrollRect _mapScrollRect;
        [SerializeField]
        private Vector2 _scrollDirection;

        private bool _active;

        public void OnPointerDown(PointerEventData eventData)
        {
            _active = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _active = false;
        }

        private void Update()
        {
            if (!_active)
            {
                return;
            }

            _mapScrollRect.normalizedPosition += _scrollDirection / _mapScrollRect.scrollSensitivity / 10;
        }
    }
}
