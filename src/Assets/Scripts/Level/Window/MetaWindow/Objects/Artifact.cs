/*
 * Artifact entry that fills its image with collected count over totalCount and shows a tooltip
 * with that progress on hover.
 */
using Profile;
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Artifact : MonoBehaviour
{
    [SerializeField] private Image fillImage;
    [SerializeField] private Belmera.Game.Resources.Resource hobResource;
    [SerializeField] private int totalCount;
    [SerializeField] private HobKeys hobKey;
    [SerializeField] private HobDescKeys hobDescKey;

    public void MetaOpened()
    {
        int count = ResourceMarket.GetPersistentResource(hobResource.name);
        // Float division gives the fraction. Example: 3 of 8 gives fillAmount 0.375.
        fillImage.fillAmount = (float)count / totalCount;
    }

    public void OnPointerEnter()
    {
        // Passes the resource name and totalCount so the tooltip adds a live "count/total" line.
        MenuTooltip.Show(hobKey.ToString(), hobDescKey.ToString(), hobResource.name, totalCount);
    }

    public void OnPointerExit()
    {
        MenuTooltip.Hide();
    }

    private void OnDisable()
    {
        // Hides the shared tooltip if this entry is disabled while hovered.
        MenuTooltip.Hide();
    }
}
