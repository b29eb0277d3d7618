/*
 * Computes a level's star result from the elapsed time and the game mode, and records it in the
 * active profile's result for the current scene. Stars earned above the previous best are added to
 * the persistent "Stars" counter.
 */
using Level;
using Profile;
using Belmera.Common;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using Belmera.Game.Level;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelResultCalculator
{
    public static int CalculateStarsCount()
    {
        var cfg = (LostArtifactsLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();

        // Easy mode uses float.MaxValue as the time, and the result is overwritten to 3 below
        // anyway.
        var currTime = profile.GameMode == GameModes.EASY
            ? float.MaxValue
            : SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime;
        
        var starsResult = 3;
        // In hard mode, finishing under FourStarsTime keeps 3 stars and increments the profile's
        // hard-level count. Reaching or passing FourStarsTime gives 0.
        if (profile.GameMode == GameModes.HARD && currTime < cfg.FourStarsTime)
        {
	        profile.HardLevelsComplete++;
        }else if (profile.GameMode == GameModes.HARD)
        {
	        starsResult = currTime >= cfg.FourStarsTime ? 0 : 4;
        }
        else
        {
	        // Each threshold exceeded removes one star. For example, with thresholds 60, 90 and
	        // 120 and a time of 100, the result is 3 - 1 - 1 = 1.
	        if (currTime > cfg.ThreeStarsTime) starsResult--;
	        if (currTime > cfg.TwoStarsTime) starsResult--;
	        if (currTime > cfg.OneStarTime) starsResult--;	
        }

        if (profile.GameMode == GameModes.EASY) starsResult = 3;

        var res = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
            .GetLevelResult(SceneManager.GetActiveScene().name);
        // The level is marked complete whatever the star result.
        res.Complete = true;

        if (starsResult == 5) GiveExtraStars();
        
        // Money and the stored count change only when the result beats the previous best. The
        // payout is the clamped new result minus the old count: an old count of 1 and a new result
        // of 3 pays 2.
        if (res.StarsCount < starsResult)
        {
            GiveMoney(Mathf.Clamp(starsResult, 0, 3) - res.StarsCount);
            res.StarsCount = starsResult;
        }

        return starsResult;
    }

    /// <summary>
    /// Adds count to the persistent "Stars" counter with a read-modify-write on the active profile.
    /// </summary>
    private static void GiveMoney(int count)
    {
        var profile     = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
        var moneyBefore = profile.GetPersistentResourceCount("Stars");

        profile.SavePersistentResourceCount("Stars", moneyBefore + count);
        if (Cheats.Enabled) Debug.LogError($"U get {count} money!");
    }
    /// <summary>
    /// Adds one to the persistent "ExtraStars" counter with the same read-modify-write.
    /// </summary>
    private static void GiveExtraStars()
    {
	    var profile     = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
	    var stars = profile.GetPersistentResourceCount("ExtraStars");

	    profile.SavePersistentResourceCount("ExtraStars", stars + 1);
	    if (Cheats.Enabled) Debug.LogError($"U get {1} ExtraStars!");
    }
}
