/*
 * Level-map button for a bonus level. It shows a tooltip on hover, disables itself when the
 * profile holds none of the meta resource, and picks a sprite by star count once the level is
 * complete.
 */
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Level;
using Profile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Belmera.Utils.Singleton;

public class BonusLevelButton : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField] private string _levelScene;
    [SerializeField] private Resource _metaResource;
    [SerializeField] private Sprite _stars0Sprite;
    [SerializeField] private Sprite _stars1Sprite;
    [SerializeField] private Sprite _stars2Sprite;
    [SerializeField] private Sprite _stars3Sprite;
    [SerializeField] private Sprite _stars4Sprite;
    private Button _button;

    public string LevelScene => _levelScene;

    public void OnPointerEnter(PointerEventData eventData)
    {
        SceneSingleton<Tooltip>.Instance.Show("bonus_level", LevelScene, gameObject);
    }

    private void Start ()
    {
        if (_metaResource != null)
        {
            _button = GetComponent<Button>();
            // The count is cast to int, which drops any fraction. The &= operator can only switch
            // interactable off, never back on. Without a _metaResource, interactable stays as set.
            bool active = (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(_metaResource.name) > 0;
            _button.interactable &= active;
        }

        // An incomplete level returns early and keeps whatever sprite the Image already has.
        LevelResult levelResult = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult(_levelScene);
        if (!levelResult.Complete)
        {
            return;
        }
        Image buttonImage = GetComponent<Image>();
        // Star counts are checked from highest down: 5 or more gives _stars4Sprite, 2 gives
        // _stars2Sprite, and 0 or fewer falls through to _stars0Sprite.
        if (levelResult.StarsCount > 3)
        {
            buttonImage.sprite = _stars4Sprite;
            return;
        }
        if (levelResult.StarsCount > 2)
        {
            buttonImage.sprite = _stars3Sprite;
            return;
        }
        if (levelResult.StarsCount > 1)
        {
            buttonImage.sprite = _stars2Sprite;
            return;
        }
        if (levelResult.StarsCount > 0)
        {
            buttonImage.sprite = _stars1Sprite;
            return;
        }
        buttonImage.sprite = _stars0Sprite;
    }
}
