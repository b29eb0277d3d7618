/*
 * Shows a persistent resource count from the active player profile in a TextMeshPro label and
 * refreshes it on every resource value event. An assigned Resource asset takes priority and is
 * looked up by its asset name through the single-resource counter. Otherwise the typed name is
 * passed to the profile's plural count method.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

public class PersistentResourceIndicator : MonoBehaviour
{
    [SerializeField]
    private Resource _resource;
    [SerializeField, Header("OR")]
    private string _resourceName;
    private TextMeshProUGUI _text;
    private LostArtifactsPlayerProfile profile;
    private void Awake()
    {
        // The profile is captured once here, so later refreshes read this same profile object.
        profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
         _text = GetComponent<TextMeshProUGUI>();
        UpdateResources();
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResources);
    }
    private void OnResources(ResourceValueEvent levelEvent)
    {
        UpdateResources();
    }
    private void UpdateResources()
    {
        // Unity's null check on the assigned asset decides which of the two profile lookups runs.
        if (_resource != null)
            _text.text = ((int)profile.GetPersistentResourceCount(_resource.name)).ToString();
        else
           _text.text = profile.GetPersistentResourcesCount(_resourceName).ToString();
    }
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResources);
    }
}
