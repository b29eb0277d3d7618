/*
 * Shows or hides its GameObject once at Start by comparing the profile's GameMode with the
 * difficulty's int value (Easy 0, Normal 1, Hard 2); isRevert inverts this, e.g. Hard with
 * isRevert hides it in hard mode.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

public class HardModeObject : MonoBehaviour
{
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard
    }

    [Header("Show on:")]
    [SerializeField]
    private Difficulty difficulty;

    [SerializeField]
    private bool isRevert;

    private void Start()
    {
        LostArtifactsPlayerProfile activeProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
        gameObject.SetActive((activeProfile.GameMode == (int)difficulty) == !isRevert);
    }
}
