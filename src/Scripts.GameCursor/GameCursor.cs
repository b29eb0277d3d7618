/*
 * Reports hover on UI elements. When the EventSystem signals pointer enter or exit, the component
 * dispatches a CursorButtonEvent (MouseOver or MouseOut) with itself as target, so listeners on
 * EventManager can react without holding a reference to the button.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace GameCursor
{
    public class CursorButton : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler,
                                             UnityEngine.EventSystems.IPointerExitHandler
    {
        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new CursorButtonEvent(CursorButtonEventType.MouseOver, this));
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new CursorButtonEvent(CursorButtonEventType.MouseOut, this));
        }
    }
}
