/*
 * Levels are entered from the map, started through the briefing, the dialogs and the start click,
 * and won either by orders or by adding resources directly. The helpers here are reused by the
 * other test classes. PlayLevel builds on MapTests.PlayToMap, and StartLevel must follow PlayLevel
 * because it expects the briefing on screen. Collect skips the workers by changing the level's
 * resource count, so a goal can be met at a chosen moment. The cases cover starting, dialog order,
 * winning with stars and achievements, the time limits for stars in each mode, loss of focus and
 * the level menu.
 */
using System;
using System.IO;
using System.Linq;
using Belmera.Game.Resources;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameLevel = Belmera.Game.Level.Level;

public class LevelTests : GameTest
{
    // From the map, the level chosen is played; the briefing is waiting for the player.
    internal static void PlayLevel(string level = "Level 1", Action<LostArtifactsPlayerProfile> setup = null)
    {
        MapTests.PlayToMap(setup);
        Click("MapCanvas", level);
        Click("MapCanvas", "Play");
        // Waits for the scene name and the briefing together.
        Assert.True(Host.TickUntil(() => ActiveScene == level && Shown("Briefing")));
    }

    // Through the briefing and the dialogs to the click that starts the level.
    internal static void StartLevel()
    {
        Click("Briefing", "Close");
        // The dialogs window opens some ticks after the briefing closes, which is why this waits.
        Assert.True(Host.TickUntil(() => Find("Dialogs", "Window").activeSelf));
        // The two Hide clicks match two dialogs. In Level 1 the start button shows only after the
        // second one.
        Click("Dialogs", "Hide");
        Click("Dialogs", "Hide");
        Click("StartButton", "ClickToStart");
    }

    // The player repairs the farm and harvests it twice: the level's goal is met.
    internal static void WinByOrders()
    {
        Order(Scenes.Farm, "Farm", "Growing");
        // Two harvests are made, and each one waits for the farm to ripen again.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Host.TickUntil(() => State("Farm") == "Ripe"));
            Order(Scenes.Farm, "Farm", "Harvested");
        }
        Assert.True(Host.TickUntil(() => GameLevel.Instance.Complete));
        Host.Tick(30);
    }

    /// <summary>
    /// Adds the count of the named resource straight to the level, with no task involved.
    /// </summary>
    internal static void Collect(string resource, float count) => GameLevel.Instance.ModifyResourceCount(Levels.Asset<Resource>(resource), count);

    [Fact]
    public void ALevelStartsAfterTheBriefingTheDialogsAndTheClickToStart()
    {
        PlayLevel();
        Assert.Contains("Level 1", Host.VisibleTexts());
        // The briefing writes the goal with spaces around the slash, and the HUD later writes it
        // without them.
        Assert.Contains("Collect food (0 / 10)", Host.VisibleTexts());
        Assert.True(GameObject.Find("BlackRect"));
        Assert.False(GameLevel.Instance.Started);

        Click("Briefing", "Close");
        // Closing the briefing sets the level's Briefing resource to 1.
        Assert.Equal(1f, GameLevel.Instance.GetResourceCount(Levels.Asset<Resource>("Briefing")));
        Assert.True(Host.TickUntil(() => Find("Dialogs", "Window").activeSelf));
        Assert.Contains("Our camp is hungry: we need food before the road can be cleared.", Host.VisibleTexts());
        Click("Dialogs", "Hide");
        Assert.Contains("Send the workers, and mind the time!", Host.VisibleTexts());
        Assert.False(Shown("StartButton"));
        Click("Dialogs", "Hide");
        // The black overlay goes away, and the start button appears only once the last dialog is
        // hidden.
        Assert.False(GameObject.Find("BlackRect"));
        Assert.True(Shown("StartButton"));
        Assert.False(GameLevel.Instance.Started);

        Click("StartButton", "ClickToStart");
        Assert.True(GameLevel.Instance.Started);
        Assert.False(Shown("StartButton"));
        float time = GameLevel.Instance.CurrentLevelTime;
        Host.Tick(60);
        // Level time advances one second per 60 ticks, checked to 2 decimals.
        Assert.Equal(time + 1f, GameLevel.Instance.CurrentLevelTime, 2);
        Assert.Contains("Collect food (0/10)", Host.VisibleTexts());
    }

    [Fact]
    public void DialogsWaitingTogetherAreShownInTurn()
    {
        // A third dialog is built and appended to Level 1's config before the level loads. It is
        // expected to show last, after both configured dialogs.
        var third = ScriptableObject.CreateInstance<Level.Dialogs.Dialog>();
        Host.SetField(third, "_text", "dialog_1");
        Host.SetField(Levels.Config("Level 1"), "_dialogs", Levels.Config("Level 1").Dialogs.Cast<Level.Dialogs.Dialog>().Append(third).ToList());
        PlayLevel();
        Click("Briefing", "Close");
        Assert.True(Host.TickUntil(() => Find("Dialogs", "Window").activeSelf));
        Click("Dialogs", "Hide");
        Assert.Contains("Send the workers, and mind the time!", Host.VisibleTexts());
        Click("Dialogs", "Hide");
        Assert.Contains("Our camp is hungry: we need food before the road can be cleared.", Host.VisibleTexts());
    }

    [Fact]
    public void MeetingTheGoalsWinsTheLevelWithItsStarsAndAchievements()
    {
        PlayLevel("Level 1", p =>
        {
            // Levels 2 to 5 get three stars each, so a three-star win here makes five and earns
            // the achievement checked below.
            for (int i = 2; i <= 5; i++)
            {
                MapTests.Complete(p, "Level " + i, 3);
            }
        });
        StartLevel();
        Host.Tick(60 * 30);
        // 4 food falls short of the goal of 10, and the next 6 meets it exactly.
        Collect("Food", 4);
        Assert.False(GameLevel.Instance.Complete);
        Collect("Food", 6);
        Host.Tick(30);

        LevelResult result = ActiveProfile.GetLevelResult("Level 1");
        Assert.True(result.Complete);
        Assert.Equal(3, result.StarsCount);
        Assert.Equal(3f, ActiveProfile.GetPersistentResourceCount("Stars"));
        // The saved profile is read as text. The Replace lets either element name match.
        Assert.Contains("<StarsCount>3</StarsCount>", File.ReadAllText(Path.Combine(ProfilesFolder, "Anna.profile")).Replace("_starsCount", "StarsCount"));
        Assert.True(Shown("AchievementWindow"));
        Assert.Contains("Swift Hands", Host.VisibleTexts());
        Assert.Contains("Finish 5 levels with three stars.", Host.VisibleTexts());
        // The achievement window comes first, and the win menu waits for its Ok.
        Assert.False(Shown("WinMenu"));

        Click("AchievementWindow", "Ok");
        Assert.True(Shown("WinMenu"));
        Assert.Equal("WinStars3", Find<Image>("WinMenu", "Stars").sprite.name);
        // The shown time of 00:30 comes from the 30 s of ticks before collecting.
        Assert.Contains("00:30", Host.VisibleTexts());
        Assert.True(Find("Level", "Firework").activeSelf);

        Click("WinMenu", "ToMap");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Host.Tick(30);
        Assert.Equal("Stars3", Find<Image>("MapCanvas", "Level 1").sprite.name);
        Assert.True(Find<Button>("MapCanvas", "Level 2").interactable);
    }

    // Plays Level 1 again from the map in a mode, to its goal after that many seconds; the stars it gives.
    private static int FinishAfter(int mode, int seconds)
    {
        ActiveProfile.GameMode = mode;
        Click("MapCanvas", "Level 1");
        Click("MapCanvas", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Level 1" && Shown("Briefing")));
        StartLevel();
        Host.Tick(60 * seconds);
        // 9 food must not finish the level while the 10th does, so the goal is exactly 10.
        Collect("Food", 9);
        Host.Tick(30);
        Assert.False(GameLevel.Instance.Complete);
        Collect("Food", 1);
        Host.Tick(30);
        Assert.True(Shown("WinMenu"));
        // Stars are read from the sprite name suffix: WinStars2 gives 2.
        int stars = int.Parse(Find<Image>("WinMenu", "Stars").sprite.name.Substring("WinStars".Length));
        Click("WinMenu", "Continue");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        return stars;
    }

    [Fact]
    public void TheStarsFollowTheTimeInEachMode()
    {
        MapTests.PlayToMap();
        // In normal mode, 70 s gives 2 stars and 190 s gives none, but the stored result keeps the
        // better 2.
        Assert.Equal(2, FinishAfter(GameMode.NORMAL, 70));
        Assert.Equal(2, ActiveProfile.GetLevelResult("Level 1").StarsCount);
        Assert.Equal(2f, ActiveProfile.GetPersistentResourceCount("Stars"));
        Assert.Equal(0, FinishAfter(GameMode.NORMAL, 190));
        Assert.Equal(2, ActiveProfile.GetLevelResult("Level 1").StarsCount);
        // Easy mode at 200 s still gives 3 stars, and the Stars total rises to 3.
        Assert.Equal(3, FinishAfter(GameMode.EASY, 200));
        Assert.Equal(3f, ActiveProfile.GetPersistentResourceCount("Stars"));
        // In hard mode, 55 s gives no stars and 20 s gives 3, which counts as one hard level
        // complete.
        Assert.Equal(0, FinishAfter(GameMode.HARD, 55));
        Assert.Equal(3, FinishAfter(GameMode.HARD, 20));
        Assert.Equal(1, ActiveProfile.HardLevelsComplete);
    }

    [Fact]
    public void InABuiltPlayerLosingTheFocusPausesTheLevelUntilResume()
    {
        // Sets the scenes up again from the data folder, with the flag off, before the level is
        // played.
        Scenes.Setup(Path.Combine(Root, "data"), false);
        PlayLevel();
        StartLevel();
        // Losing focus opens the level menu, pauses the level and mutes the sound. Getting focus
        // back restores the volume, but the pause lasts until Resume is clicked.
        Host.Focus(false);
        Host.Tick(30);
        Assert.True(Shown("LevelMenu"));
        Assert.True(GameLevel.Instance.Paused);
        Assert.Equal(0f, AudioListener.volume);
        Host.Focus(true);
        Host.Tick(30);
        Assert.True(GameLevel.Instance.Paused);
        Assert.Equal(1f, AudioListener.volume);
        Click("LevelMenu", "Resume");
        Assert.False(GameLevel.Instance.Paused);
    }

    [Fact]
    public void TheLevelMenuPausesRestartsSkipsAndLeavesTheLevel()
    {
        PlayLevel();
        StartLevel();
        Host.PressKey(KeyCode.Escape);
        Host.Tick(30);
        Assert.True(Shown("LevelMenu"));
        Assert.True(GameLevel.Instance.Paused);
        float time = GameLevel.Instance.CurrentLevelTime;
        Host.Tick(60);
        // While paused, 60 ticks leave level time exactly unchanged.
        Assert.Equal(time, GameLevel.Instance.CurrentLevelTime);
        Click("LevelMenu", "Resume");
        Assert.False(GameLevel.Instance.Paused);

        // The guide opens the walkthrough on the current level and keeps the level paused until
        // Close.
        Click("Hud", "Guide");
        Assert.True(Find<Toggle>("Walkthrough", "Level 1").isOn);
        Assert.Equal("Collect food and wood first.\nThen clear the road to the camp.", Find<TMPro.TextMeshProUGUI>("Walkthrough", "Description").text);
        Assert.True(GameLevel.Instance.Paused);
        Click("Walkthrough", "Close");
        Assert.False(GameLevel.Instance.Paused);

        Click("Hud", "Pause");
        Click("LevelMenu", "Restart");
        // Restart brings back the briefing in the same scene, with time at 0.
        Assert.True(Host.TickUntil(() => GameLevel.Instance.CurrentLevelTime == 0f && Shown("Briefing")));
        Assert.Equal("Level 1", ActiveScene);

        Click("Hud", "Pause");
        // Skip marks Level 1 complete with no stars and goes to the map.
        Click("LevelMenu", "Skip");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Assert.True(ActiveProfile.GetLevelResult("Level 1").Complete);
        Assert.Equal(0, ActiveProfile.GetLevelResult("Level 1").StarsCount);

        Click("MapCanvas", "Level 1");
        Click("MapCanvas", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Level 1" && Shown("Briefing")));
        Click("Hud", "Pause");
        Click("LevelMenu", "ToMainMenu");
        Assert.True(Host.TickUntil(() => ActiveScene == "Main"));
    }
}
