/*
 * Passes the active profile's player name back to SetActiveProfile, re-selecting the same profile;
 * the public parameterless method can be bound to a UI event.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ProfileSaver : MonoBehaviour
{
    public void SaveProfile()
    {
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
    }
}
