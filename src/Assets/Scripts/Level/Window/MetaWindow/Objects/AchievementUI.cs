/*
 * Achievement icon that switches to completeSprite on MetaOpened if the active profile marks the
 * achievement complete. It never switches back in this code. On hover it shows the menu tooltip,
 * using its enum names as keys.
 */
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;
using Profile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AchievementUI : MonoBehaviour
{
    [SerializeField] private Achievements achievement;
    [SerializeField] private AchievementsDescriptions descriptions;
    [SerializeField] private Sprite completeSprite;

    public void MetaOpened()
    {
        if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().IsAchievementComplete(achievement))
        {
            GetComponent<Image>().sprite = completeSprite;
        }
    }

    public void OnPointerEnter()
    {
        // The enum names act as localization keys for the title and the description.
        MenuTooltip.Show(achievement.ToString(), descriptions.ToString());
    }

    public void OnPointerExit()
    {
        MenuTooltip.Hide();
    }

    /// <summary>
    /// Hides the shared tooltip when the icon is disabled, so a hover tooltip does not stay
    /// visible.
    /// </summary>
    private void OnDisable()
    {
        MenuTooltip.Hide();
    }
}
