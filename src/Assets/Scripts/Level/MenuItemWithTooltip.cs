/*
 * While the pointer is over this object, the scene's Level.Tooltip shows this object's
 * localization key, with the object passed along; the tooltip is force-hidden when the pointer
 * leaves.
 */
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuItemWithTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private string localizationKey;
    /// <summary>
    /// Write-only, so other code can assign the key at runtime.
    /// </summary>
    public string Key { set => localizationKey = value; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SceneSingleton<Level.Tooltip>.Instance.Show(localizationKey, gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SceneSingleton<Level.Tooltip>.Instance.ForceHide();
    }
}
