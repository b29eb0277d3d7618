/*
 * While the pointer is over this object, it shows the scene's shared tooltip with the string found
 * under localizationKey, anchored to this object. When the pointer leaves, it force-hides the
 * tooltip.
 */
using Level;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private string localizationKey = default;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        SceneSingleton<Tooltip>.Instance.Show(SceneSingleton<LocalizationManager>.Instance.GetString(localizationKey), this.gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SceneSingleton<Tooltip>.Instance.ForceHide();
    }
}
