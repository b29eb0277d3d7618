/*
 * Shows the "UI_show_comics" tooltip, passing this object, while the pointer is over it, and
 * force-hides the tooltip when the pointer leaves. The calls arrive through the EventSystem
 * pointer interfaces.
 */
using Belmera.Common.Audio;
using Belmera.Game.Level;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

public class ComicsButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        SceneSingleton<Level.Tooltip>.Instance.Show("UI_show_comics", gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SceneSingleton<Level.Tooltip>.Instance.ForceHide();
    }
}
