// The host's part: the objects of the game's scenes, as Unity would load them from the scene files.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using GameCursor;
using Main;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The product name passed to Host.Reset; Program also uses it as the last folder of the
    /// player's data path.
    /// </summary>
    public const string ProductName = "Lost Artifacts Magic Book";

    // Clears the engine and points it at the player's folders, then registers the scenes.
    public static void Setup(string persistentDataPath, bool isEditor, string game = null)
    {
        // With no game folder given, a folder named "game" next to the running program is used,
        // e.g. <base>/game/LostArtifacts_Data/StreamingAssets.
        game = game ?? Path.Combine(AppContext.BaseDirectory, "game");
        Host.Reset(Path.Combine(game, "LostArtifacts_Data", "StreamingAssets"), persistentDataPath, ProductName, "1.0.0", isEditor);
        // ScreenCheck is the scene StartToMainMenu opens first, and its builder creates the
        // application managers, so it stays registered under this name.
        Host.RegisterScene("ScreenCheck", BuildScreenCheck);
        Host.RegisterScene("Splash", BuildSplash);
        Host.RegisterScene("Main", BuildMain);
        Host.RegisterScene("Map", BuildMap);
        Host.RegisterScene("MapCE", BuildMapCE);
        RegisterLevels();
        Host.RegisterScene("RenderScene", BuildRenderScene);
        Levels.Reset();
    }

    // Starts the game and plays until the main menu is up and the preloader gone, then a second more; false when it never came.
    public static bool StartToMainMenu()
    {
        Host.Start("ScreenCheck");
        // The && means Preloader.Instance is only read once the Main scene is active. Both
        // conditions must hold: the menu scene loaded and the preloader object switched off.
        bool up = Host.TickUntil(() => SceneManager.GetActiveScene().name == "Main" && !Preloader.Instance.gameObject.activeSelf);
        // These 60 ticks run whether or not the wait succeeded, and the returned flag reflects
        // only the wait.
        Host.Tick(60);
        return up;
    }

    [DllImport("user32.dll")]
    private static extern int GetWindowTextA(IntPtr hwnd, StringBuilder text, int size);

    // The title of the player's window, as the window system has it.
    public static string WindowTitle()
    {
        // The buffer has room for 256 characters. Its capacity is passed as the size, so
        // GetWindowTextA copies at most 255 characters plus the terminator, and any longer title
        // is cut.
        var title = new StringBuilder(256);
        GetWindowTextA((IntPtr)1, title, title.Capacity);
        return title.ToString();
    }

    public static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        // Every UI object gets a RectTransform at creation, as UI layout needs.
        var go = new GameObject(name, typeof(RectTransform));
        // worldPositionStays is false, so local values are kept as set. A null parent leaves the
        // object at the scene's root.
        go.transform.SetParent(parent, false);
        // Objects built with active false, such as a window's Panel, stay hidden until something
        // activates them.
        go.SetActive(active);
        return go;
    }

    public static TextMeshProUGUI Label(string name, Transform parent, string key = null)
    {
        GameObject go = Ui(name, parent);
        if (key != null)
        {
            // The key is written into the LocalizedTextMesh's private field before the text
            // component is fetched. With no key, the label gets plain, unlocalized text.
            Host.SetField(go.AddComponent<LocalizedTextMesh>(), "_localizationKey", key);
        }
        // An existing TextMeshProUGUI on the object is reused; otherwise one is added.
        return go.GetComponent<TextMeshProUGUI>() ?? go.AddComponent<TextMeshProUGUI>();
    }

    public static Button Button(string name, Transform parent, string key, Action onClick)
    {
        var button = Ui(name, parent).AddComponent<Button>();
        // The caption child is always named "Text". A null key, as for the credits Up and Down
        // buttons, leaves the caption unlocalized.
        Label("Text", button.transform, key);
        button.onClick.AddListener(() => onClick());
        return button;
    }

    // A window: the script on an active object, its panel (hidden) with the content as first child.
    public static T Window<T>(string name, Transform parent) where T : Window
    {
        // The window script sits on the active outer object; only the Panel below it starts
        // inactive.
        var window = Ui(name, parent).AddComponent<T>();
        GameObject panel = Ui("Panel", window.transform, false);
        Ui("Content", panel.transform);
        // Content relies on this layout: the Panel is the window's first child and Content is the
        // Panel's first child. Children added later get higher indexes; the Opener under the
        // difficulty window is child 1, so the Panel stays child 0.
        Host.SetField(window, "_window", panel);
        return window;
    }

    public static Toggle Toggle(string name, Transform parent, ToggleGroup group = null, Action onChange = null)
    {
        var toggle = Ui(name, parent).AddComponent<Toggle>();
        Label("Label", toggle.transform);
        toggle.group = group;
        // The new toggle state is dropped and only the callback runs, and only when one was given.
        // The difficulty toggles use this to refresh the description on every change.
        toggle.onValueChanged.AddListener(_ => onChange?.Invoke());
        return toggle;
    }

    public static Slider Slider(string name, Transform parent, Action<float> onChange)
    {
        var slider = Ui(name, parent).AddComponent<Slider>();
        // The slider's new value is passed straight through, e.g. dragging to 0.5 calls
        // options.OnSoundChange(0.5).
        slider.onValueChanged.AddListener(v => onChange(v));
        return slider;
    }

    /// <summary>
    /// 44100 * 60 = 2,646,000 samples per channel at 44100 Hz gives a 60-second stereo clip,
    /// created without streaming.
    /// </summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 44100 * 60, 2, 44100, false);

    /// <summary>
    /// Index 0 twice follows the window layout built by Window: window, then Panel, then Content.
    /// </summary>
    public static Transform Content(Window window) => window.transform.GetChild(0).GetChild(0);

    private static void BuildScreenCheck()
    {
        new GameObject("ScreensizeManager").AddComponent<ScreensizeManager>();
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ProfileManager").AddComponent<ProfileManager>();
        new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        new GameObject("SceneSwitcher").AddComponent<SceneSwitcher>();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        var cursors = new GameObject("CursorManager").AddComponent<CursorManager>();
        // Both cursor textures are 32 by 32 and are told apart only by name.
        Host.SetField(cursors, "_normalCursor", new Texture2D(32, 32) { name = "NormalCursor" });
        Host.SetField(cursors, "_activeCursor", new Texture2D(32, 32) { name = "ActiveCursor" });
        new GameObject("PartnerSettings").AddComponent<PartnerSettings>();
        var preloader = Ui("Preloader").AddComponent<Preloader>();
        Host.SetField(preloader, "_progress", Ui("Progress", preloader.transform).AddComponent<Image>());
        // The preloader's text label hangs under a separate Canvas root, not under the preloader
        // object.
        Host.SetField(preloader, "_text", Label("Loaded", Ui("Canvas").transform).gameObject);
    }

    private static void BuildSplash()
    {
        var splash = Ui("Splash").AddComponent<SplashManager>();
        Host.SetField(splash, "_logo", Ui("Logo", splash.transform).AddComponent<Image>());
        // A Button on the whole splash object makes a click anywhere on it call ClickSplash.
        splash.gameObject.AddComponent<Button>().onClick.AddListener(splash.ClickSplash);
        var music = splash.gameObject.AddComponent<CustomSceneMusic>();
        Host.SetField(music, "_musicClip", Clip("SplashTheme"));
        // Volume 1 is full volume for the splash theme.
        Host.SetField(music, "_musicVolume", 1f);
    }

    private static void BuildMain()
    {
        GameObject canvas = Ui("Main");
        canvas.AddComponent<SoundEnable>();
        // The MainMenu script sits on the canvas root, and the Quit button at the end calls its
        // Quit.
        var menu = canvas.AddComponent<MainMenu>();
        Host.SetField(menu, "_version", Label("Version", canvas.transform));
        Label("Title", canvas.transform, "application_name");
        GameObject logo = Ui("Logo", canvas.transform);
        logo.AddComponent<Animator>();
        Host.SetField(logo.AddComponent<AnimatedLogo>(), "clipName", "LogoAppear");
        Host.SetField(canvas.AddComponent<SceneMusic>(), "_music", Clip("MainTheme"));
        canvas.AddComponent<PauseMusic>();
        canvas.AddComponent<ContinueMusic>();
        var click = ScriptableObject.CreateInstance<AudioData>();
        Host.SetField(click, "_clip", Clip("Click"));
        // The Play button's own listener does nothing. The switch to Map comes from the
        // SceneSwitchingButton added next, which hooks the same Button in its Awake.
        Button play = Button("Play", canvas.transform, "play", () => { });
        Host.SetField(play.gameObject.AddComponent<SceneSwitchingButton>(), "_sceneName", "Map");
        // One Click AudioData object serves as the Play button's click sound.
        Host.SetField(play.gameObject.AddComponent<ButtonClickSound>(), "_audioData", click);
        play.gameObject.AddComponent<CursorButton>();
        var credits = Window<Window>("CreditsWindow", canvas.transform);
        var scroll = Content(credits).gameObject.AddComponent<ScrollRect>();
        // The ScrollRect and CustomScrollRect share the Content object. SetField's return value is
        // used as the component it filled, here for the Up and Down buttons.
        var creditsScroll = Host.SetField(Content(credits).gameObject.AddComponent<CustomScrollRect>(), "_scrollRect", scroll);
        Button("Up", Content(credits), null, creditsScroll.ScrollUp);
        Button("Down", Content(credits), null, creditsScroll.ScrollDown);
        Button("Close", Content(credits), "ok", credits.Close);
        Button("Credits", canvas.transform, "credits", credits.Show).tag = "About";
        Label("Copyright", canvas.transform).tag = "Copyright";
        GameObject easyBadge = Label("EasyMode", canvas.transform, "easy").gameObject;
        easyBadge.AddComponent<HardModeObject>();

        var difficulty = Window<Difficulty>("Difficulty", canvas.transform);
        Transform content = Content(difficulty);
        var modes = content.gameObject.AddComponent<ToggleGroup>();
        // The field names are set with their spelling as the Difficulty script declares them. Both
        // toggles share one ToggleGroup, so only one mode is on at a time.
        Host.SetField(difficulty, "_easyTogggle", Toggle("Easy", content, modes, difficulty.UpdateDescription));
        Host.SetField(difficulty, "_normalTogggle", Toggle("Normal", content, modes, difficulty.UpdateDescription));
        Host.SetField(difficulty, "_descriptionText", Label("Description", content));
        Host.SetField(difficulty, "_easyDescriptionKey", "easy_description");
        Host.SetField(difficulty, "_normalDescriptionKey", "normal_description");
        var saver = content.gameObject.AddComponent<ProfileSaver>();
        // Apply runs before SaveProfile in the same click, so the profile is written after the
        // difficulty is applied.
        Button("Apply", content, "apply", () => { difficulty.Apply(); saver.SaveProfile(); });

        var newPlayer = Window<NewPlayerWindow>("NewPlayer", canvas.transform);
        content = Content(newPlayer);
        var input = Ui("Name", content).AddComponent<TMP_InputField>();
        input.onValueChanged.AddListener(_ => newPlayer.OnInputChange());
        Host.SetField(newPlayer, "_inputField", input);
        Host.SetField(newPlayer, "_okButton", Button("Ok", content, "ok", newPlayer.CreatePlayer));
        Host.SetField(newPlayer, "_cancelButton", Button("Cancel", content, "cancel", newPlayer.Close));
        // The new-player window holds the difficulty window in this field.
        Host.SetField(newPlayer, "_difficultWIndow", difficulty);

        var profiles = Window<Profiles>("Profiles", canvas.transform);
        content = Content(profiles);
        var players = content.gameObject.AddComponent<ToggleGroup>();
        var strings = new GameObject[5];
        // Five toggles, Player0 to Player4, are built in one ToggleGroup and handed to Profiles as
        // an array.
        for (int i = 0; i < strings.Length; i++)
        {
            strings[i] = Toggle("Player" + i, content, players).gameObject;
        }
        Host.SetField(profiles, "_playerStrings", strings);
        Host.SetField(profiles, "_toggleGroup", players);
        Host.SetField(profiles, "_addPlayer", Button("Add", content, "add_player", newPlayer.Show));
        Host.SetField(profiles, "_deletePlayer", Button("Delete", content, "delete_player", profiles.DeleteSelectedPlayer));
        Button("Select", content, "ok", profiles.ChangeSelectedPlayer);
        Button("Close", content, "cancel", profiles.Close);

        var error = Window<ProfileErrorWindow>("ProfileError", canvas.transform);
        Host.SetField(error, "_text", Label("Text", Content(error)));
        Host.SetField(error, "_textKey", "profile_corrupted");
        Button("Ok", Content(error), "ok", error.Close);

        GameObject hello = Ui("PlayerName", canvas.transform);
        hello.AddComponent<TextMeshProUGUI>();
        // Clicking the player-name text opens the profiles window.
        hello.AddComponent<Button>().onClick.AddListener(profiles.Show);
        Host.SetField(hello.AddComponent<PlayerName>(), "_helloTextKey", "hello_player");
        Host.SetField(hello.GetComponent<PlayerName>(), "_changePlayerTextKey", "change_player");

        Options options = OptionsWindow(canvas.transform);
        content = Content(options);
        // Activated by the button, the opener shows the difficulty window and goes out again, ready for the next time.
        GameObject opener = Ui("Opener", difficulty.transform, false);
        // A delay of 0 passes no wait value to ActionOnEnable. The Opener is created inactive, so
        // it only acts once something enables it.
        With<ActionOnEnable>(opener, ("_event", Event(() => { opener.SetActive(false); difficulty.Show(); })), ("delay", 0f));
        // This button's own listener does nothing. OpenWindowChangeDifficult gets the inactive
        // Opener in its windowChangeDifficult field.
        Host.SetField(Button("Difficulty", content, "difficulty", () => { }).gameObject.AddComponent<OpenWindowChangeDifficult>(), "windowChangeDifficult", opener);
        // The progress reset and the profile save run together in one click, reset first.
        Button("Reset", content, "reset_progress", () => { options.ResetProfileProgress(); saver.SaveProfile(); });
        Button("Options", canvas.transform, "options", options.Show);
        Button("Quit", canvas.transform, "quit", menu.Quit);
    }

    // The options window of the menu and of the levels: volumes, fullscreen, tutorial and cursor.
    public static Options OptionsWindow(Transform canvas)
    {
        // The window is built under whichever canvas is passed, so the menu and the levels get the
        // same layout.
        var options = Window<Options>("OptionsWindow", canvas);
        Transform content = Content(options);
        Host.SetField(options, "_soundSlider", Slider("Sound", content, options.OnSoundChange));
        Host.SetField(options, "_musicSlider", Slider("Music", content, options.OnMusicChange));
        Host.SetField(options, "_fullscreenToggle", Toggle("Fullscreen", content, null, options.OnFullscreenChange));
        Host.SetField(options, "_tutorialToggle", Toggle("Tutorial", content, null, options.OnTutorialChange));
        Host.SetField(options, "_cursorToggle", Toggle("Cursor", content, null, options.OnCursorChange));
        // Ok calls CloseWithEnabledTutor and Cancel calls Discard; the two buttons take different
        // paths out of the window.
        Button("Ok", content, "ok", options.CloseWithEnabledTutor);
        Button("Cancel", content, "cancel", options.Discard);
        return options;
    }
}
