// The host's part: the objects of the game's scenes, as Unity would load them from the scene files.
using System;
using System.IO;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Main;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const string ProductName = "Lost Artifacts Magic Book";

    // Clears the engine and points it at the player's folders, then registers the scenes.
    public static void Setup(string persistentDataPath, bool isEditor, string game = null)
    {
        game = game ?? Path.Combine(AppContext.BaseDirectory, "game");
        Host.Reset(Path.Combine(game, "LostArtifacts_Data", "StreamingAssets"), persistentDataPath, ProductName, "1.0.0", isEditor);
        Host.RegisterScene("ScreenCheck", BuildScreenCheck);
        Host.RegisterScene("Splash", BuildSplash);
        Host.RegisterScene("Main", BuildMain);
    }

    public static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static TextMeshProUGUI Label(string name, Transform parent, string key = null)
    {
        GameObject go = Ui(name, parent);
        if (key != null)
        {
            Host.SetField(go.AddComponent<LocalizedTextMesh>(), "_localizationKey", key);
        }
        return go.GetComponent<TextMeshProUGUI>() ?? go.AddComponent<TextMeshProUGUI>();
    }

    public static Button Button(string name, Transform parent, string key, Action onClick)
    {
        var button = Ui(name, parent).AddComponent<Button>();
        Label("Text", button.transform, key);
        button.onClick.AddListener(() => onClick());
        return button;
    }

    // A window: the script on an active object, its panel (hidden) with the content as first child.
    public static T Window<T>(string name, Transform parent) where T : Window
    {
        var window = Ui(name, parent).AddComponent<T>();
        GameObject panel = Ui("Panel", window.transform, false);
        Ui("Content", panel.transform);
        Host.SetField(window, "_window", panel);
        return window;
    }

    public static Transform Content(Window window) => window.transform.GetChild(0).GetChild(0);

    private static void BuildScreenCheck()
    {
        new GameObject("ScreensizeManager").AddComponent<ScreensizeManager>();
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ProfileManager").AddComponent<ProfileManager>();
        new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        new GameObject("SceneSwitcher").AddComponent<SceneSwitcher>();
        new GameObject("PartnerSettings").AddComponent<PartnerSettings>();
        var preloader = Ui("Preloader").AddComponent<Preloader>();
        Host.SetField(preloader, "_progress", Ui("Progress", preloader.transform).AddComponent<Image>());
        Host.SetField(preloader, "_text", Label("Loaded", Ui("Canvas").transform).gameObject);
    }

    private static void BuildSplash()
    {
        var splash = Ui("Splash").AddComponent<SplashManager>();
        Host.SetField(splash, "_logo", Ui("Logo", splash.transform).AddComponent<Image>());
        splash.gameObject.AddComponent<Button>().onClick.AddListener(splash.ClickSplash);
    }

    private static void BuildMain()
    {
        GameObject canvas = Ui("Main");
        canvas.AddComponent<SoundEnable>();
        var menu = canvas.AddComponent<MainMenu>();
        Host.SetField(menu, "_version", Label("Version", canvas.transform));
        Label("Title", canvas.transform, "application_name");
        GameObject logo = Ui("Logo", canvas.transform);
        logo.AddComponent<Animator>();
        Host.SetField(logo.AddComponent<AnimatedLogo>(), "clipName", "LogoAppear");
        Button("Play", canvas.transform, "play", () => { });
        var credits = Window<Window>("Credits", canvas.transform);
        var scroll = Content(credits).gameObject.AddComponent<ScrollRect>();
        Host.SetField(Content(credits).gameObject.AddComponent<CustomScrollRect>(), "_scrollRect", scroll);
        Button("Credits", canvas.transform, "credits", credits.Show).tag = "About";
        Label("Copyright", canvas.transform).tag = "Copyright";
        Button("Quit", canvas.transform, "quit", menu.Quit);
    }
}
