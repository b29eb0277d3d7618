/*
 * Swaps between a normal and a hover glow object as the pointer enters and leaves this UI element;
 * Unity only delivers these callbacks when the scene has an EventSystem and a raycaster.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private GameObject UIGlowNormal;
    [SerializeField] private GameObject UIGlowHover;
        
    public void OnPointerEnter(PointerEventData eventData)
    {
        UIGlowNormal.SetActive(false);
        UIGlowHover.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UIGlowNormal.SetActive(true);
        UIGlowHover.SetActive(false);
    }
}
