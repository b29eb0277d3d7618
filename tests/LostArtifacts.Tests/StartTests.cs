/*
 * Starts the game from the ScreenCheck scene and follows the splash logos, the preloader and the
 * main menu that comes up with no player. StartToFirstSplash is shared, including by
 * SplashConfigTests, whose Game override builds a game folder of its own with a hand-written logo
 * config of one live line. Splashes are told apart by texture size, so the checks compare sizes
 * rather than names. One test checks a click that skips a splash, and one runs the start under a
 * culture whose decimal separator is a comma.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Belmera.Common.Profiles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    // Starts the game and plays until the splash logo shows its first image.
    internal static Image StartToFirstSplash()
    {
        Host.Start("ScreenCheck");
        Assert.True(Host.TickUntil(() => ActiveScene == "Splash"));
        Image logo = Object.FindObjectOfType<SplashManager>().GetComponentInChildren<Image>();
        Assert.True(Host.TickUntil(() => logo.sprite != null));
        return logo;
    }

    // The sizes of the splash images in the order the logo shows them, until the main menu is loaded.
    private static List<(int, int)> SplashesShown()
    {
        Image logo = StartToFirstSplash();
        var shown = new List<(int, int)>();
        Host.TickUntil(() =>
        {
            // The truth test on logo uses Unity's check for destroyed objects, so reading the
            // sprite stops once the splash scene is unloaded; each size is recorded once however
            // many ticks it stays on screen.
            if (logo && !shown.Contains((logo.sprite.texture.width, logo.sprite.texture.height)))
            {
                shown.Add((logo.sprite.texture.width, logo.sprite.texture.height));
            }
            return ActiveScene == "Main";
        });
        return shown;
    }

    [Fact]
    public void StartShowsTheSplashesThenTheMainMenu()
    {
        Assert.Equal(new[] { (4, 3), (2, 2) }, SplashesShown());

        Image bar = Preloader.Instance.GetComponentInChildren<Image>(true);
        float filled = 0f;
        // The highest fill seen is kept because the bar is only sampled per tick; waiting stops
        // when it has reached 1 and the preloader object is inactive.
        Host.TickUntil(() => (filled = System.Math.Max(filled, bar.fillAmount)) >= 1f && !Preloader.Instance.gameObject.activeSelf);
        Assert.Equal(1f, filled, 2);
        Assert.Equal("Lost Artifacts: Magic Book Collector's Edition", Scenes.WindowTitle());
        Assert.Contains("Lost Artifacts: Magic Book Collector's Edition", Host.VisibleTexts());
        Assert.Contains("Play", Host.VisibleTexts());
        Assert.Equal("LogoAppear", Object.FindObjectOfType<Animator>().CurrentState);
        // A first start leaves no active player and writes an empty active-profile file.
        Assert.Equal("", ProfileManager.Instance.ActiveProfileName);
        Assert.Equal("", File.ReadAllText(Path.Combine(ProfilesFolder, "active_profile.txt")));
        Assert.True(File.Exists(Path.Combine(ProfilesFolder, ".profile")));

        Host.Tick(60);
        Assert.True(Shown("NewPlayer"));
        // The credits window hides the new-player window while it is open and brings it back when
        // closed.
        Host.Click(Object.FindObjectsOfType<Button>().Single(b => b.name == "Credits").gameObject);
        Host.Tick(30);
        GameObject credits = GameObject.Find("CreditsWindow").transform.GetChild(0).gameObject;
        Assert.True(credits.activeSelf);
        Assert.Equal(Vector3.one, credits.transform.GetChild(0).localScale);
        Host.Click(Find("CreditsWindow", "Up"));
        // Up and Down move the credits scroll position between 0.1 and 0.
        Assert.Equal(0.1f, credits.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition, 3);
        Host.Click(Find("CreditsWindow", "Down"));
        Assert.Equal(0f, credits.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition, 3);
        Assert.False(Shown("NewPlayer"));
        Host.Click(Find("CreditsWindow", "Close"));
        Host.Tick(30);
        Assert.True(Shown("NewPlayer"));
        Assert.False(credits.activeSelf);
    }

    [Fact]
    public void AClickOnTheSplashSkipsToTheNextOne()
    {
        Image logo = StartToFirstSplash();
        Host.Tick(60);
        Host.Click(GameObject.Find("Splash"));
        // After a click, the second splash (width 2) must appear within 30 ticks.
        Assert.True(Host.TickUntil(() => logo.sprite.texture.width == 2, 30));
        Host.Tick(90);
        // 90 ticks later the skipped-to logo is fully opaque.
        Assert.Equal(1f, logo.color.a);
    }
}

public class SplashConfigTests : GameTest
{
    private string _game;

    /// <summary>
    /// Builds a game folder holding only developer.png, the copied data folder and a config whose
    /// publisher line starts with '#', between blank lines, so developer.png is the first splash.
    /// </summary>
    protected override string Game
    {
        get
        {
            _game = Path.Combine(Root, "game");
            Directory.CreateDirectory(Path.Combine(_game, "logo"));
            Directory.CreateDirectory(Path.Combine(_game, "LostArtifacts_Data"));
            string shipped = Path.Combine(System.AppContext.BaseDirectory, "game");
            File.Copy(Path.Combine(shipped, "logo", "developer.png"), Path.Combine(_game, "logo", "developer.png"));
            CopyFolder(Path.Combine(shipped, "LostArtifacts_Data"), Path.Combine(_game, "LostArtifacts_Data"));
            File.WriteAllLines(Path.Combine(_game, "logo", "config.csv"), new[] { "", "# publisher.png;2;false", "developer.png;1.5;false", "" });
            return _game;
        }
    }

    [Fact]
    public void BlankAndCommentLinesOfTheLogoConfigAreSkipped()
    {
        Image logo = StartTests.StartToFirstSplash();
        Assert.Equal(2, logo.sprite.texture.width);
        Assert.True(Host.TickUntil(() => ActiveScene == "Main"));
        // The skipped lines must not have logged any exception.
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ADecimalDurationIsReadAlikeWhereTheDecimalSeparatorIsAComma()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE the comma is the decimal separator, while the config writes the duration as
        // 1.5; the splashes must still reach Main within 200 ticks.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            StartTests.StartToFirstSplash();
            Assert.True(Host.TickUntil(() => ActiveScene == "Main", 200));
        }
        finally
        {
            // The culture is restored even if an assert fails, so later tests run under the
            // culture they started with.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
