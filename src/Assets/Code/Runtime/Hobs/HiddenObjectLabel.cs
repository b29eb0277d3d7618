/*
 * Sets a label to the localized found or not-found text for the current level's hidden object. On
 * bonus levels it hides its parent instead.
 */
using Level;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using GameLevel = Belmera.Game.Level.Level;

public class HiddenObjectLabel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI label;
    [Header("Имя ресурса, например HiddenObject")] [SerializeField]
    private string resourceName;

    [Header("Ключ локализации найденного HOBa")] [SerializeField]
    private string foundKey;
    [Header("Ключ локализации НЕнайденного HOBa")] [SerializeField]
    private string notFoundKey;

    private void Start()
    {
        // The inspector value is overwritten by the static name that MetaObject.Start stores, so a
        // MetaObject has to start first. Otherwise the field holds null or a name left from
        // earlier.
        resourceName = MetaObject.CurrentHobResourseName;
        if ((SceneSingleton<GameLevel>.Instance.LevelConfig as LostArtifactsLevelConfig).IsBonus)
        {
            gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }
            // LevelNum is a string parsed as an int. Text that is not a number throws here.
            int level = int.Parse((SceneSingleton<GameLevel>.Instance.LevelConfig as LostArtifactsLevelConfig).LevelNum);

        resourceName = resourceName + level;
        // Only a stored count of exactly 1 counts as found.
        var found =
            (int)
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                .GetPersistentResourceCount(resourceName) == 1;
        label.text = SceneSingleton<LocalizationManager>.Instance.GetString(found ? foundKey : notFoundKey);
    }
}
