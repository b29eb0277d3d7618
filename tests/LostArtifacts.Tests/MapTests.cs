/*
 * The map is reached from the main menu with a new profile named Anna. Its level buttons,
 * scrolling, locking, bonus levels, tutorials, comics and walkthrough are then checked against
 * what the profile holds. PlayToMap creates the player, applies the difficulty and marks both
 * comics seen unless told not to. It then runs the case's setup before Play, so the map reads the
 * changed profile. Profile changes made later are picked up by going to the main menu and back, or
 * by reloading MapCE. CheatTests run the same flow on a copy of the game with the cheat file
 * written, where the map's cheat buttons take effect.
 */
using System;
using System.IO;
using System.Linq;
using Belmera.Common.Audio;
using Main;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    // A new player goes from the main menu to the map, with the profile set up as a case needs first.
    internal static void PlayToMap(Action<LostArtifactsPlayerProfile> setup = null, bool comicsSeen = true)
    {
        StartToMainMenu();
        CreatePlayer("Anna");
        Click("Difficulty", "Apply");
        // Marking both comics seen keeps the first map visit free of a comic. The comic case
        // passes false here.
        if (comicsSeen)
        {
            ActiveProfile.SavePersistentResourceCount("Comic 0", 1);
            ActiveProfile.SavePersistentResourceCount("Comic 1", 1);
        }
        // Setup runs after the player is created and before Play, so the map sees its changes.
        setup?.Invoke(ActiveProfile);
        Click("Main", "Play");
        // Waits for the preloader to hide as well as for the scene to change.
        Assert.True(Host.TickUntil(() => ActiveScene == "Map" && !Preloader.Instance.gameObject.activeSelf));
    }

    internal static void Complete(LostArtifactsPlayerProfile profile, string level, int stars)
    {
        // Writes the result fields directly. A map that is already loaded shows them only after it
        // is loaded again.
        profile.GetLevelResult(level).Complete = true;
        profile.GetLevelResult(level).StarsCount = stars;
    }

    internal static Button LevelButton(string level) => Find<Button>("MapCanvas", level);

    internal static string Text(string root, string name) => Find<TextMeshProUGUI>(root, name).text;

    [Fact]
    public void LevelButtonsFollowTheProfileAndPlayLoadsTheChosenLevel()
    {
        PlayToMap(p => Complete(p, "Level 1", 2));
        // Without the cheat file this click changes nothing: Level 3 stays closed, unlike in
        // CheatTests.
        Host.ClickGui("Unlock next level");
        Host.Tick();

        Assert.True(LevelButton("Level 1").interactable);
        Assert.Equal("Stars2", LevelButton("Level 1").GetComponent<Image>().sprite.name);
        Assert.True(LevelButton("Level 2").interactable);
        Assert.False(LevelButton("Level 3").interactable);
        // Level 2 is open yet shows the LevelLocked sprite, and the selection marker is placed on
        // it.
        Assert.Equal("LevelLocked", LevelButton("Level 2").GetComponent<Image>().sprite.name);
        Assert.Equal(LevelButton("Level 2").transform.position, Find("MapCanvas", "SelectedLevel").transform.parent.position);
        var map = Find<ScrollRect>("MapCanvas", "MapScroll");
        float focused = map.normalizedPosition.x;
        // Holding ScrollLeft for 5 ticks moves the scroll by 0.05, and the movement stops on
        // release. For example, 0.40 becomes 0.35.
        Host.PointerDown(Find("MapCanvas", "ScrollLeft"));
        Host.Tick(5);
        Host.PointerUp(Find("MapCanvas", "ScrollLeft"));
        Host.Tick(5);
        Assert.Equal(focused - 0.05f, map.normalizedPosition.x, 3);

        // Hovering over the closed Level 3 shows its name. Clicking it does nothing, so Play loads
        // the last chosen level, Level 2.
        Host.PointerEnter(LevelButton("Level 3").gameObject);
        Assert.Contains("Level 3", Host.VisibleTexts());
        Host.Click(LevelButton("Level 3").gameObject);
        Click("MapCanvas", "Level 1");
        Click("MapCanvas", "Level 2");
        Click("MapCanvas", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Level 2"));
        // No log line names Level 3 or Level 1 in quotes.
        Assert.DoesNotContain(Host.Log, l => l.Contains("'Level 3'") || l.Contains("'Level 1'"));
    }

    [Fact]
    public void ADoubleClickOnALevelStartsIt()
    {
        PlayToMap(p => Complete(p, "Level 1", 3));
        // Two clicks on the same button start the level without Play.
        Host.Click(LevelButton("Level 1").gameObject);
        Host.Click(LevelButton("Level 1").gameObject);
        Assert.True(Host.TickUntil(() => ActiveScene == "Level 1"));
    }

    [Fact]
    public void ALockedMapStartsNoLevel()
    {
        PlayToMap();
        // After Lock is called, Play leaves the map in place for 2 s of ticks.
        UnityEngine.Object.FindObjectOfType<Map.Map>().Lock();
        Click("MapCanvas", "Play");
        Host.Tick(120);
        Assert.Equal("Map", ActiveScene);
    }

    [Fact]
    public void BonusLevelsOpenAfterTheirLevelOrWithTheBonusKey()
    {
        PlayToMap(p => Complete(p, "Level 1", 1));
        Assert.False(LevelButton("Bonus Level 1").interactable);
        Host.PointerEnter(LevelButton("Bonus Level 1").gameObject);
        // The tooltip names both conditions, and the BonusLevels button is disabled as well.
        Assert.Contains("Finish Level 2 and find the bonus key to open this level.", Host.VisibleTexts());
        Assert.False(Find<Button>("MapCanvas", "BonusLevels").interactable);

        // Finishing Level 2 opens Bonus Level 1, and finishing Level 40 opens BonusLevels. Level
        // 40's comic is marked seen so that MapCE opens without it.
        Complete(ActiveProfile, "Level 2", 3);
        Complete(ActiveProfile, "Level 40", 2);
        ActiveProfile.SavePersistentResourceCount("comicsLevel 40", 1);
        Click("MapCanvas", "MainMenu");
        // The case goes back through the main menu so the map reads the changed profile.
        Click("Main", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Host.Tick(30);
        Assert.True(LevelButton("Bonus Level 1").interactable);
        Assert.True(Find<Button>("MapCanvas", "BonusLevels").interactable);
        Click("MapCanvas", "MapCE");
        Assert.True(Host.TickUntil(() => ActiveScene == "MapCE"));
        Host.Tick(30);
        Assert.False(LevelButton("Bonus Level 2").interactable);

        // The bonus key alone opens Bonus Level 2 once MapCE is reloaded.
        ActiveProfile.SavePersistentResourceCount("BonusKey", 1);
        Click("MapCanvas", "ToMap");
        Click("MapCanvas", "MapCE");
        Assert.True(Host.TickUntil(() => ActiveScene == "MapCE"));
        Host.Tick(30);
        Assert.True(LevelButton("Bonus Level 2").interactable);
    }

    [Fact]
    public void TheMapTutorialShowsOnceAfterTheFirstLevel()
    {
        PlayToMap(p => Complete(p, "Level 1", 1));
        GameObject tutorial = Find("MapCanvas", "MapTutorial1");
        // After Level 1 the first map tutorial shows, and its pages are turned with Next.
        Assert.True(tutorial.activeSelf);
        Assert.Contains("This is the map of the kingdom: each flag is a level.", Host.VisibleTexts());
        Click("MapTutorial1", "Next");
        Assert.Contains("Click a flag to choose a level, then Play. A double click starts it at once.", Host.VisibleTexts());
        Assert.DoesNotContain("This is the map of the kingdom: each flag is a level.", Host.VisibleTexts());
        Click("MapTutorial1", "Close");
        Assert.False(tutorial.activeSelf);
        // Closing stores 10 for this tutorial, and neither map tutorial shows on the next visit.
        Assert.Equal(10f, ActiveProfile.GetPersistentResourceCount("MapTutorial1"));

        Click("MapCanvas", "MainMenu");
        Click("Main", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Assert.False(Find("MapCanvas", "MapTutorial1").activeSelf);
        Assert.False(Find("MapCanvas", "MapTutorial2").activeSelf);
    }

    [Fact]
    public void WinningLevel40OpensTheCollectorsMapWhoseComicShowsWithItsSoundAndIsRemembered()
    {
        LevelTests.PlayLevel("Level 40", p =>
        {
            foreach (string level in Scenes.MapLevels.Take(5))
            {
                Complete(p, level, 1);
            }
            // The first map tutorial is marked done, so only the second one shows after the win.
            p.SavePersistentResourceCount("MapTutorial1", 10);
        });
        LevelTests.StartLevel();
        LevelTests.WinByOrders();
        // Winning Level 40 shows the Hero achievement before the win menu.
        Assert.Contains("Hero", Host.VisibleTexts());
        Click("AchievementWindow", "Ok");
        Click("WinMenu", "Continue");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Host.Tick(30);
        Assert.True(Find("MapCanvas", "MapTutorial2").activeSelf);
        Click("MapTutorial2", "Ok");
        // Ok stores 10 for the second tutorial.
        Assert.Equal(10f, ActiveProfile.GetPersistentResourceCount("MapTutorial2"));
        Click("MapCanvas", "MapCE");
        Assert.True(Host.TickUntil(() => ActiveScene == "MapCE" && !Preloader.Instance.gameObject.activeSelf));
        Host.Tick();
        Assert.True(Shown("Comics"));
        Host.Tick();
        // The MapCE comic plays the ComicCE clip and hides the map canvas while its two steps show
        // in turn.
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "ComicCE");
        Assert.False(GameObject.Find("MapCanvas"));
        Assert.Equal("The last page leads beyond the mountains.", Text("Comics", "Caption"));
        Assert.True(GameObject.Find("Step1") && !GameObject.Find("Step2"));
        Click("Comics", "Next");
        Assert.Equal("A new journey begins.", Text("Comics", "Caption"));
        Assert.True(GameObject.Find("Step2") && !GameObject.Find("Step1"));
        Click("Comics", "Next");
        Assert.False(Shown("Comics"));
        Assert.True(GameObject.Find("MapCanvas"));
        // After the last Next the map returns and the comic counts as seen, so the next visit
        // skips it.
        Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("comicsLevel 40"));

        Click("MapCanvas", "ToMap");
        Click("MapCanvas", "MapCE");
        Assert.True(Host.TickUntil(() => ActiveScene == "MapCE" && !Preloader.Instance.gameObject.activeSelf));
        Host.Tick(30);
        Assert.False(Shown("Comics"));
        Click("MapCanvas", "Level 41");
        Click("MapCanvas", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Level 41" && Shown("Briefing")));
        LevelTests.StartLevel();
        // Winning Level 41 returns to MapCE, where the map theme loops again.
        LevelTests.WinByOrders();
        Click("WinMenu", "ToMap");
        Assert.True(Host.TickUntil(() => ActiveScene == "MapCE"));
        Host.Tick(60);
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.loop && s.isPlaying && s.clip.name == "MapTheme");
    }

    [Fact]
    public void TheNextUnseenComicShowsItsCaptionsAndIsRemembered()
    {
        // Only Comic 0 is seen, and comicsSeen false keeps PlayToMap from marking Comic 1.
        PlayToMap(p => p.SavePersistentResourceCount("Comic 0", 1), false);
        Host.Tick(30);
        Assert.Equal(0f, ActiveProfile.GetPersistentResourceCount("Comic 1"));
        // While Level 1 is not complete, Comic 1 stays unseen and its icon is disabled.
        Assert.True(Find("MapCanvas", "ComicIcon").GetComponent<Button>().interactable == false);

        ActiveProfile.GetLevelResult("Level 1").Complete = true;
        Click("MapCanvas", "MainMenu");
        Click("Main", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Host.Tick(30);
        // On the next visit the comic covers the map. It opens on page 1/2, with Close disabled
        // until the last page.
        Assert.False(GameObject.Find("MapCanvas"));
        Assert.Equal("The first page glows in the ruins of the old village.", Text("Comics", "Caption"));
        Assert.Equal("1/2", Text("Comics", "Counter"));
        Assert.False(Find<Button>("Comics", "Close").interactable);
        Click("Comics", "Next");
        Assert.Equal("But the road beyond is blocked by fallen trees.", Text("Comics", "Caption"));
        Assert.Equal("2/2", Text("Comics", "Counter"));
        // Closing brings back the map and its looping theme, and stores Comic 1 as 1.
        Click("Comics", "Close");
        Assert.True(GameObject.Find("MapCanvas"));
        Host.Tick(60);
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.loop && s.isPlaying && s.clip.name == "MapTheme");
        Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("Comic 1"));

        Click("MapCanvas", "MainMenu");
        Click("Main", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Host.Tick(30);
        // Once seen, the comic does not show again.
        Assert.True(GameObject.Find("MapCanvas"));
    }

    [Fact]
    public void AWalkthroughEntryShowsItsTextAndScreenshotAndIsRemembered()
    {
        PlayToMap(p => Complete(p, "Level 1", 3));
        Click("MapCanvas", "WalkthroughButton");
        Assert.True(Shown("Walkthrough"));
        // The walkthrough opens on Level 1's text. Level 2 is listed, and Level 3 cannot be
        // selected yet.
        Assert.Equal("Collect food and wood first.\nThen clear the road to the camp.", Text("Walkthrough", "Description"));
        Assert.Equal("Level 2", Find("Walkthrough", "Level 2").GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.False(Find<Toggle>("Walkthrough", "Level 3").interactable);

        Host.Click(Find("Walkthrough", "Level 2"));
        Assert.Equal("Repair the farm before you build anything else.", Text("Walkthrough", "Description"));
        Image screenshot = Find<Image>("Walkthrough", "Screenshot");
        Assert.Equal((4, 3), (screenshot.sprite.texture.width, screenshot.sprite.texture.height));
        Click("Walkthrough", "Close");
        // Closing sets Walkthrough to 1, and reopening has Level 2 selected.
        Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("Walkthrough"));

        Click("MapCanvas", "WalkthroughButton");
        Assert.True(Find<Toggle>("Walkthrough", "Level 2").isOn);
    }
}

// With cheats on (the file the splash looks for in the StreamingAssets), the cheat buttons of the map are pressed.
public class CheatTests : GameTest
{
    /// <summary>
    /// Each read copies the built game to the game folder under Root and writes the empty cheat
    /// file into its StreamingAssets, then returns that folder.
    /// </summary>
    protected override string Game
    {
        get
        {
            string game = Path.Combine(Root, "game");
            CopyFolder(Path.Combine(AppContext.BaseDirectory, "game"), game);
            File.WriteAllText(Path.Combine(game, "LostArtifacts_Data", "StreamingAssets", "LostArtifactsWantsToCheat"), "");
            return game;
        }
    }

    [Fact]
    public void UnlockNextLevelCompletesTheNextLevelAndOpensTheOneAfter()
    {
        MapTests.PlayToMap(p => MapTests.Complete(p, "Level 1", 2));
        Assert.False(MapTests.LevelButton("Level 3").interactable);
        Host.ClickGui("Unlock next level");
        // Level 2 becomes complete with 3 stars and Level 3 opens, all without leaving the map.
        Host.Tick();
        Assert.True(ActiveProfile.GetLevelResult("Level 2").Complete);
        Assert.Equal(3, ActiveProfile.GetLevelResult("Level 2").StarsCount);
        Assert.True(MapTests.LevelButton("Level 3").interactable);
    }

    [Fact]
    public void AddCharmAddsThirtyCharmToTheProfile()
    {
        MapTests.PlayToMap();
        // The 30 charm reaches both the profile and the upgrades counter.
        Host.ClickGui("Add charm");
        Host.Tick();
        Assert.Equal(30, ActiveProfile.GetPersistentResourceCount("Charm"));
        Assert.Equal("30", MapTests.Text("Upgrades", "CharmCount"));
    }
}
