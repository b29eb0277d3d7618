/*
 * Drives the main menu through a test host to check the difficulty window and the options window
 * for a newly created player. Each test starts to the main menu, creates a player, and acts
 * through clicks or by setting control values directly. Three of the four tests then run setup
 * again over the same data folder and start to the main menu once more, so their last asserts can
 * only pass from what the active profile kept. The options tests also read the AudioManager's
 * audio sources, the host's cursor texture and the screen state.
 */
using System.IO;
using System.Linq;
using Belmera.Common.Audio;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DifficultyTests : GameTest
{
    [Fact]
    public void TheChosenDifficultyIsSavedAndShowsItsObjects()
    {
        StartToMainMenu();
        CreatePlayer("Anna");
        // A new player starts on Normal, and the menu has no "Easy mode" text until Easy is
        // applied.
        Assert.True(Find<Toggle>("Difficulty", "Normal").isOn);
        Assert.Equal("Normal: finish quickly to earn all the stars.", Find<TextMeshProUGUI>("Difficulty", "Description").text);
        Assert.DoesNotContain("Easy mode", Host.VisibleTexts());
        Click("Difficulty", "Easy");
        Assert.False(Find<Toggle>("Difficulty", "Normal").isOn);
        Assert.Equal("Relaxed: no timer, every level gives three stars.", Find<TextMeshProUGUI>("Difficulty", "Description").text);
        Click("Difficulty", "Apply");
        Assert.False(Shown("Difficulty"));

        // Setup over the same data folder, then a fresh start, is how the test shows that Easy was
        // stored and is not just held in memory.
        Scenes.Setup(Path.Combine(Root, "data"), true);
        StartToMainMenu();
        Assert.Equal(GameMode.EASY, ActiveProfile.GameMode);
        Assert.Contains("Easy mode", Host.VisibleTexts());
    }

    [Fact]
    public void OnlyPlayersAboveEasyCanReopenTheDifficulty()
    {
        StartToMainMenu();
        CreatePlayer("Anna");
        Click("Difficulty", "Easy");
        Click("Difficulty", "Apply");
        Click("Main", "Options");
        Click("OptionsWindow", "Difficulty");
        Assert.False(Shown("Difficulty"));
        // The mode is set directly on the profile because an Easy player cannot reopen the window
        // through the UI, as the click just before shows.
        ActiveProfile.GameMode = GameMode.NORMAL;
        // Two passes show that the window opens again after an Apply has closed it, each time with
        // Normal selected and the inner panel at full scale.
        for (int i = 0; i < 2; i++)
        {
            Click("OptionsWindow", "Difficulty");
            Host.Tick(30);
            Assert.True(Shown("Difficulty") && Find<Toggle>("Difficulty", "Normal").isOn);
            Assert.Equal(Vector3.one, GameObject.Find("Difficulty").transform.GetChild(0).GetChild(0).localScale);
            Click("Difficulty", "Apply");
            Host.Tick(30);
        }
    }
}

public class OptionsTests : GameTest
{
    /// <summary>
    /// Single throws unless exactly one source plays the named clip, so a bare call, as after
    /// MusicContinue, works as an assert.
    /// </summary>
    private static AudioSource Playing(string clip)
    {
        return AudioManager.Instance.GetComponents<AudioSource>().Single(s => s.clip != null && s.clip.name == clip && s.isPlaying);
    }

    [Fact]
    public void OptionsAreSavedAndApplied()
    {
        StartToMainMenu();
        CreatePlayer("Anna");
        Click("Difficulty", "Apply");
        // A new player's music plays at full volume.
        Assert.Equal(1f, Playing("MainTheme").volume);
        Click("Main", "Options");
        Assert.True(Find<Toggle>("OptionsWindow", "Fullscreen").isOn && Find<Toggle>("OptionsWindow", "Tutorial").isOn && Find<Toggle>("OptionsWindow", "Cursor").isOn);
        Assert.Equal("NormalCursor", Host.CursorTexture.name);
        // Hovering a button swaps the cursor to the active texture, and leaving it swaps back.
        Host.PointerEnter(Find("Main", "Play"));
        Assert.Equal("ActiveCursor", Host.CursorTexture.name);
        Host.PointerExit(Find("Main", "Play"));
        Assert.Equal("NormalCursor", Host.CursorTexture.name);

        Find<Slider>("OptionsWindow", "Sound").value = 0.3f;
        Find<Slider>("OptionsWindow", "Music").value = 0.4f;
        Click("OptionsWindow", "Fullscreen");
        Click("OptionsWindow", "Tutorial");
        Click("OptionsWindow", "Cursor");
        // Turning the Cursor toggle off clears the host's cursor texture, which the profile later
        // records as SystemCursor true.
        Assert.Null(Host.CursorTexture);
        Assert.False(Screen.fullScreen);
        // Leaving fullscreen is checked through the screen size and the first two entries of
        // WindowRect.
        Assert.Equal((1365, 768, 277, 156), (Screen.width, Screen.height, WindowRect()[0], WindowRect()[1]));
        // The music slider takes effect at once, compared to three decimal places.
        Assert.Equal(0.4f, Playing("MainTheme").volume, 3);
        Click("OptionsWindow", "Ok");
        Assert.False(Shown("OptionsWindow"));

        Object.FindObjectOfType<PauseMusic>().MusicPause();
        Assert.DoesNotContain(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "MainTheme");
        Object.FindObjectOfType<ContinueMusic>().MusicContinue();
        Playing("MainTheme");
        Host.Click(Find("Main", "Play"));
        // The sound slider value reaches the click effect started by pressing Play.
        Assert.Equal(0.3f, Playing("Click").volume, 3);

        Scenes.Setup(Path.Combine(Root, "data"), true);
        StartToMainMenu();
        LostArtifactsPlayerProfile profile = ActiveProfile;
        // The tutorial count is 0 because the Tutorial toggle was switched off before Ok.
        Assert.Equal((0.3f, 0.4f, false, true, 0f), (profile.SoundVolume, profile.MusicVolume, profile.Fullscreen, profile.SystemCursor, profile.GetPersistentResourceCount("tutorial")));
        Assert.False(Screen.fullScreen);
        Assert.Null(Host.CursorTexture);
        // The music volume is only checked after 120 ticks, once the restarted menu has had time
        // to play the theme.
        Host.Tick(120);
        Assert.Equal(0.4f, Playing("MainTheme").volume, 3);
    }

    [Fact]
    public void CancelPutsTheOptionsBackAndResetClearsTheProgress()
    {
        StartToMainMenu();
        CreatePlayer("Anna");
        Click("Difficulty", "Apply");
        ActiveProfile.GetLevelResult("Level 1").Complete = true;
        Click("Main", "Options");
        Find<Slider>("OptionsWindow", "Sound").value = 0.2f;
        Click("OptionsWindow", "Fullscreen");
        // Cancel must undo both the slider value and the fullscreen change that was already
        // applied to the screen.
        Click("OptionsWindow", "Cancel");
        Assert.Equal(1f, ActiveProfile.SoundVolume);
        Assert.True(ActiveProfile.Fullscreen && Screen.fullScreen);
        Click("Main", "Options");
        // Reset clears the level results at once, and the restart after Ok shows that the cleared
        // list was saved.
        Click("OptionsWindow", "Reset");
        Assert.Empty(ActiveProfile.GetLevelResults());
        Click("OptionsWindow", "Ok");
        Scenes.Setup(Path.Combine(Root, "data"), true);
        StartToMainMenu();
        Assert.Empty(ActiveProfile.GetLevelResults());
    }
}
