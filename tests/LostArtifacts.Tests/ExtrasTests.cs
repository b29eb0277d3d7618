/*
 * Plays the map's extras menu through the test host: soundtracks, wallpapers, the picture puzzle,
 * the collection book and the upgrades. Saved files are checked against the copies under
 * Application.streamingAssetsPath, byte for byte, in the Documents folder set up by GameTest. The
 * puzzle test quits and restarts the game with Scenes.Setup on the same data folder, to check that
 * piece positions and unlocks survive in the profile. PutPiece and Indicator are helpers for the
 * puzzle and upgrade tests.
 */
using System;
using System.IO;
using System.Linq;
using Belmera.Common.Audio;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExtrasTests : GameTest
{
    /// <summary>
    /// Extras are saved into a folder named after the product inside the test's own Documents
    /// folder.
    /// </summary>
    private string SavedTo => Path.Combine(Documents, Scenes.ProductName);

    private static string StreamingAssets => Application.streamingAssetsPath;

    /// <summary>
    /// The music is the first looping AudioSource on the audio manager; First throws if there is
    /// none.
    /// </summary>
    private static AudioSource Music() => AudioManager.Instance.GetComponents<AudioSource>().First(s => s.loop);

    [Fact]
    public void ASoundtrackPlaysAndIsSavedToDocuments()
    {
        MapTests.PlayToMap();
        Click("ExtrasButtons", "Soundtracks");
        // One click plays Track2, a second click stops it and the map theme comes back; two quick
        // clicks also end on the map theme.
        Click("Soundtracks", "Track2");
        Host.Tick(180);
        Assert.Equal("Lost Artifacts - Forest", Music().clip.name);
        Assert.True(Music().isPlaying);
        Assert.Equal("Pause", Find<Image>("Soundtracks", "Track2").sprite.name);
        Click("Soundtracks", "Track2");
        Host.Tick(180);
        Assert.Equal("MapTheme", Music().clip.name);
        Assert.Equal("Play", Find<Image>("Soundtracks", "Track2").sprite.name);
        Click("Soundtracks", "Track2");
        Click("Soundtracks", "Track2");
        Host.Tick(180);
        Assert.Equal("MapTheme", Music().clip.name);

        // Scenes.Soundtracks[1] is the file of the second track, matching Track2 and Save2.
        Click("Soundtracks", "Save2");
        Assert.Equal("The file will be saved to " + SavedTo, Find<TextMeshProUGUI>("SoundtrackConfirmation", "Text").text);
        // Nothing is written until the confirmation's Ok is clicked.
        Assert.False(File.Exists(Path.Combine(SavedTo, Scenes.Soundtracks[1])));
        Click("SoundtrackConfirmation", "Ok");
        Assert.Equal(File.ReadAllBytes(Path.Combine(StreamingAssets, "Soundtrack", Scenes.Soundtracks[1])), File.ReadAllBytes(Path.Combine(SavedTo, Scenes.Soundtracks[1])));
    }

    [Fact]
    public void WallpapersAreBrowsedBothWaysAndTheChosenOneIsSaved()
    {
        // With comics not yet seen, the comic opens first and must be paged and closed before the
        // extras can be reached.
        MapTests.PlayToMap(comicsSeen: false);
        Click("Comics", "Next");
        Click("Comics", "Close");
        Click("ExtrasButtons", "Wallpapers");
        Image image = Find<Image>("Wallpapers", "Wallpaper");
        // Texture widths tell the wallpapers apart; two Next clicks return to the first, so the
        // loop holds exactly these two.
        int first = image.sprite.texture.width;
        Click("Wallpapers", "Next");
        int second = image.sprite.texture.width;
        Assert.NotEqual(first, second);
        Click("Wallpapers", "Next");
        Assert.Equal(first, image.sprite.texture.width);
        Click("Wallpapers", "Previous");
        Assert.Equal(second, image.sprite.texture.width);

        Click("Wallpapers", "Save");
        Click("WallpaperConfirmation", "Ok");
        // Single also asserts that exactly one file was saved.
        string saved = Directory.GetFiles(SavedTo).Single();
        // LoadImage replaces the 1x1 placeholder with the decoded image and its real size.
        var texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(saved));
        Assert.Equal(second, texture.width);
        Assert.Equal(File.ReadAllBytes(Path.Combine(StreamingAssets, "Wallpapers", Path.GetFileName(saved))), File.ReadAllBytes(saved));
    }

    // Turns a piece until it stands upright, then drags it to a point of the world.
    private static void PutPiece(GameObject piece, Vector2 to)
    {
        // One click per quarter turn of the current z angle: 270 degrees gives 3 clicks, and 360
        // rounds to 4 and becomes 0.
        int turns = (int)Math.Round(piece.transform.rotation.eulerAngles.z / 90f) % 4;
        for (int i = 0; i < turns; i++)
        {
            Host.Click(piece);
        }
        // The drag runs between screen points, so both ends are projected from world space by the
        // main camera.
        Host.Drag(piece, Camera.main.WorldToScreenPoint(piece.transform.position), Camera.main.WorldToScreenPoint(to));
        Host.Tick();
    }

    [Fact]
    public void PuzzlePiecesOpenWithThreeStarLevelsAndAllPlacedCompleteThePuzzle()
    {
        // The four target points of the pieces, in the same order as pieces 1 to 4.
        Vector2[] places = { new Vector2(-1f, 1f), new Vector2(1f, 1f), new Vector2(-1f, -1f), new Vector2(1f, -1f) };
        MapTests.PlayToMap(p =>
        {
            MapTests.Complete(p, "Level 1", 3);
            MapTests.Complete(p, "Level 2", 3);
            MapTests.Complete(p, "Level 3", 3);
            // Level 4 has only two stars, so the fourth piece stays locked, as the next assertion
            // shows.
            MapTests.Complete(p, "Level 4", 2);
        });
        Click("ExtrasButtons", "Puzzle");
        Assert.False(GameObject.Find("MapScroll"));
        GameObject[] pieces = Enumerable.Range(1, 4).Select(i => Find("Puzzle0", i.ToString())).ToArray();
        Assert.Equal(new[] { true, true, true, false }, pieces.Select(p => p.activeSelf));

        // A piece dropped two units to the right of its place is not counted as placed.
        PutPiece(pieces[0], places[0] + new Vector2(2f, 0f));
        Assert.Equal(0f, ActiveProfile.GetPersistentResourceCount("PieceCompleted1"));
        for (int i = 0; i < 3; i++)
        {
            PutPiece(pieces[i], places[i]);
            Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("PieceCompleted" + (i + 1)));
            Assert.Equal((Vector3)places[i], pieces[i].transform.position);
        }
        // With three of four pieces placed, the puzzle level cannot be played yet.
        Assert.False(Find<Button>("PuzzleCanvas", "PlayPuzzleLevel").interactable);

        // Gives level 4 three stars, then quits and restarts the game on the same data, so the
        // fourth piece must unlock from the profile.
        MapTests.Complete(ActiveProfile, "Level 4", 3);
        Click("PuzzleCanvas", "ClosePuzzle");
        Click("MapCanvas", "MainMenu");
        Click("Main", "Quit");
        Scenes.Setup(Path.Combine(Root, "data"), true);
        StartToMainMenu();
        Click("Main", "Play");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Click("ExtrasButtons", "Puzzle");
        pieces = Enumerable.Range(1, 4).Select(i => Find("Puzzle0", i.ToString())).ToArray();
        // The third piece keeps its placed position after the restart.
        Assert.Equal((Vector3)places[2], pieces[2].transform.position);
        Assert.True(pieces[3].activeSelf);
        PutPiece(pieces[3], places[3]);
        Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("PuzzleCompleted0"));
        Click("PuzzleCanvas", "PlayPuzzleLevel");
        Assert.True(Host.TickUntil(() => ActiveScene == "Bonus Level 1"));
    }

    [Fact]
    public void TheCollectionBookShowsTheFoundPiecesAndTheEarnedAchievements()
    {
        MapTests.PlayToMap(p =>
        {
            p.SavePersistentResourceCount("HOBAmulet", 2);
            p.SavePersistentResourceCount("HOBAmulet1", 1);
            p.SavePersistentResourceCount("HOBAmulet3", 1);
            p.CompleteAchievement(Achievements.LA_THREE_STARS_LEVELS_COMPLETE_5.ToString());
        });
        Click("ExtrasButtons", "Collection");
        // Two of the six amulet pieces are found, so the fill is 2/6, compared to three decimal
        // places.
        Assert.Equal(2f / 6f, Find<Image>("MetaWindow", "Fill").fillAmount, 3);
        Assert.Equal(new[] { "2/60", "0/60" }, GameObject.Find("MetaWindow").GetComponentsInChildren<TopPanelArtifact>().Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.Equal("AchievementGold", Find<Image>("MetaWindow", "LA_THREE_STARS_LEVELS_COMPLETE_5").sprite.name);
        Assert.Equal("AchievementGray", Find<Image>("MetaWindow", "LA_COMPLETE_LEVEL_10").sprite.name);
        Host.PointerEnter(Find("MetaWindow", "HOBAmulet"));
        Assert.Contains(Host.VisibleTexts(), t => t.Contains("Amulet\n2/6") && t.Contains("Its pieces are hidden in the first levels."));
        Host.PointerEnter(Find("MetaWindow", "LA_COMPLETE_LEVEL_10"));
        Assert.Contains(Host.VisibleTexts(), t => t.Contains("Explorer") && t.Contains("Finish level 10."));
        Click("MetaWindow", "Close");

        Click("Achievements", "AchievementListButton");
        Assert.Equal(new[] { "GoldCup", "GrayCup" }, GameObject.Find("AchievementList").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        Assert.Contains("Swift Hands", Host.VisibleTexts());
        Assert.Equal("AchievementUnlocked", Find<Image>("Achievements", "ViewLA_THREE_STARS_LEVELS_COMPLETE_5").sprite.name);
        Host.PointerEnter(Find("Achievements", "ViewLA_COMPLETE_LEVEL_10"));
        Assert.Contains("Explorer", Host.VisibleTexts());
    }

    private static string Indicator(string name) => Find<TextMeshProUGUI>("Upgrades", name).text;

    [Fact]
    public void UpgradesSpendTheStarsUpToTheirLastLevel()
    {
        // Upgrade costs: the first quick upgrade takes 2 stars (6 to 4), converting takes 2 more
        // (4 to 2, one charm), and the next upgrade is refused at 2 stars.
        MapTests.PlayToMap(p => p.SavePersistentResourceCount("Stars", 6));
        Assert.Equal(("6", "0"), (Indicator("StarsCount"), Indicator("QuickLevel")));
        Click("Upgrades", "UpgradeQuick");
        Assert.Equal(("4", "1"), (Indicator("StarsCount"), Indicator("QuickLevel")));
        Click("Upgrades", "Convert");
        Assert.Equal(("2", "1"), (Indicator("StarsCount"), Indicator("CharmCount")));
        Click("Upgrades", "UpgradeQuick");
        Assert.Equal(("2", "1"), (Indicator("StarsCount"), Indicator("QuickLevel")));
        Assert.Contains("Error: No stars", Host.Log);

        // With 10 stars the second level costs 3 (10 to 7), and the click after that is refused
        // because level 2 is the last.
        ActiveProfile.SavePersistentResourceCount("Stars", 10);
        Click("Upgrades", "UpgradeQuick");
        Click("Upgrades", "UpgradeQuick");
        Assert.Equal(7f, ActiveProfile.GetPersistentResourceCount("Stars"));
        Assert.Equal(2f, ActiveProfile.GetPersistentResourceCount("AbilityQuick"));
        Assert.Contains("Error: Max level ability", Host.Log);
    }
}
