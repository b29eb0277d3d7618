/*
 * Counts how many numbered resources, from resource.name plus 1 through plus 60, have a positive
 * count in the active profile, and shows that number against maxCount.
 */
using Profile;
using Belmera.Game.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;

public class TopPanelArtifact : MonoBehaviour
{
    [SerializeField] private Belmera.Game.Resources.Resource resource;
    [SerializeField] private int maxCount;
    private int count;
    private TextMeshProUGUI text;

    void Start()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        LostArtifactsPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
        // Example: name "X" checks "X1" to "X60". Each positive entry adds exactly one, whatever
        // its count.
        for (int i = 1; i <= 60; i++)
        {
            count += profile.GetPersistentResourceCount(resource.name + i) > 0 ? 1 : 0;
        }
        text.text = $"{count}/{maxCount}";
    }
}
