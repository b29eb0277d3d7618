/*
 * Once at start, shows the active profile's persistent count of the configured resource as
 * "value/50", with the maximum fixed at 50.
 */
using TMPro;
using UnityEngine;
using Profile;
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;

public class HiddenObjectCounter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI counter;
    [SerializeField] private string resourceName = "HiddenObject";

    void Start()
    {
        int max = 50;
        int value = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourcesCount(resourceName);
        counter.SetText(value + "/" + max);
    }
}
