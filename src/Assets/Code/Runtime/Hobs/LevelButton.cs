/*
 * Map button for one level scene. On hover it shows a level tooltip, or for bonus scenes a bonus
 * tooltip or a localized lock message. When a level-unlock notification reaches it while active,
 * it lets the base class react first. It then enables itself if the base class's ActiveAfterLevel
 * names this scene, and for a completed level it shows a sprite matching the stored star count.
 */
using System;
using Level;
using Map;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelButton : LevelCheck,
    IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private string _levelScene;
    [SerializeField] private Sprite _stars0Sprite;
    [SerializeField] private Sprite _stars1Sprite;
    [SerializeField] private Sprite _stars2Sprite;
    [SerializeField] private Sprite _stars3Sprite;
    [SerializeField] private int _bonusLevelNum;

    public string LevelScene => _levelScene;

    /// <summary>
    /// A scene counts as bonus when its name contains "bonus" in any letter case.
    /// </summary>
    public bool IsBonus => _levelScene.ToLower().Contains("bonus");

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_levelScene.ToLower().Contains("bonus"))
        {
            if (Button.interactable)
                Tooltip.Instance.Show("bonus_level", LevelScene, gameObject);
            else
                Tooltip.Instance.Show(
                    LocalizationManager.Instance.GetString($"UI_bonus_level{_bonusLevelNum}_block"),
                    gameObject);
            return;
        }
        Tooltip.Instance.Show("Level", LevelScene, gameObject);
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        Tooltip.Instance.ForceHide();
    }

    protected override void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
    {
        // Inactive buttons ignore the unlock so they do not touch the profile or their Image.
        if (!isActiveAndEnabled)
            return;
        base.OnLevelUnlock(levelUnlockEvent);
        if (ActiveAfterLevel == _levelScene)
            Button.interactable = true;
        var levelResult =
            ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult(_levelScene);

        if (!levelResult.Complete)
            return;
        var image = GetComponent<Image>();
        // Three or more stars show _stars3Sprite, 2 shows _stars2Sprite, 1 shows _stars1Sprite,
        // and anything lower shows _stars0Sprite.
        if (levelResult.StarsCount > 2)
            image.sprite = _stars3Sprite;
        else if (levelResult.StarsCount > 1)
            image.sprite = _stars2Sprite;
        else if (levelResult.StarsCount > 0)
            image.sprite = _stars1Sprite;
        else
            image.sprite = _stars0Sprite;
    }
}
