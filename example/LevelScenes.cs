// The host's part for the levels: the objects of a "Level n" scene, as Unity would load them from the scene files.
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.SceneManagement;
using Belmera.Game.Bonuses;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Level;
using Level.Bonuses;
using Level.Dialogs;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each name is both the key registered with Host and the value BuildLevel passes to
    /// Levels.Config, BuildLevelExtras, BuildEpics and BuildTutorialObjects, so renaming an entry
    /// changes what all of those receive; the array's order is only the order of registration.
    /// </summary>
    public static readonly string[] LevelScenes = { "Level 1", "Level 2", "Level 3", "Level 4", "Level 10", "Level 40", "Bonus Level 1", "Level 41", "Level 42", "Bonus Level 2" };

    private static void RegisterLevels()
    {
        foreach (string scene in LevelScenes)
        {
            // The lambda captures the loop variable, and since C# 5 a foreach variable is fresh on
            // each pass, so each of the ten builders builds its own scene and not the last name in
            // the array; BuildLevel runs only when Host invokes the builder, not here.
            Host.RegisterScene(scene, () => BuildLevel(scene));
        }
    }

    /// <summary>
    /// Templates made through this helper sit under the shared Prefabs root and carry a
    /// CachablePrefab component; IconPrefab and the timer, goal, drawer-item and objects-UI
    /// templates are all created this way.
    /// </summary>
    private static GameObject Prefab(GameObject prefabs, string name)
    {
        GameObject prefab = Ui(name, prefabs.transform);
        prefab.AddComponent<CachablePrefab>();
        return prefab;
    }

    /// <summary>
    /// Builds the whole object tree of one level scene. Order matters in places: the WorkProgress
    /// template must exist before BuildWorld and BuildOrdersHud look it up by name, and the Tooltip
    /// call must come before BuildOrdersHud, which finds a canvas child named Tooltip.
    /// </summary>
    private static void BuildLevel(string scene)
    {
        Camera camera = MainCamera();
        // Root for the templates, created with the same false flag that is later given to the
        // briefing goals, TwoGoals and DevTime; Prefab parents each template under it.
        GameObject prefabs = Ui("Prefabs", null, false);
        new GameObject("SceneLoader").AddComponent<SceneLoader>();
        var level = new GameObject("Level").AddComponent<LostArtifactsLevel>();
        // The level component receives the config that Levels.Config looks up by this scene's
        // name, the only scene-dependent step before the calls at the end of this method.
        Host.SetField(level, "_levelConfig", Levels.Config(scene));
        GameObject canvas = Ui("LevelCanvas");
        Host.SetField(canvas.AddComponent<CustomSceneMusic>(), "_musicClip", Clip("LevelTheme"));
        // GetComponent returns the CustomSceneMusic added on the line above, so the clip and the
        // volume of 1 are set on the same component.
        Host.SetField(canvas.GetComponent<CustomSceneMusic>(), "_musicVolume", 1f);
        Tooltip(canvas.transform);
        Ui("BlackRect", canvas.transform).AddComponent<BlackRect>();

        // Must run before BuildWorld and BuildOrdersHud: both fetch
        // prefabs.transform.Find("WorkProgress"), and if it were missing Find would return null
        // and the .gameObject access would throw.
        WorkProgressPrefab(prefabs);
        BuildWorld(prefabs);
        BuildGlue(prefabs, camera);
        GameObject hud = Ui("Hud", canvas.transform);
        var number = hud.AddComponent<LevelNumberText>();
        Host.SetField(number, "_prefix", Label("Prefix", hud.transform, "level"));
        Host.SetField(number, "_number", Label("Number", hud.transform));
        BuildTimer(hud.transform, prefabs);
        var goals = Ui("Goals", hud.transform).AddComponent<LevelGoalsContainer>();
        // One LevelGoal template, with an Animator and a Description label, goes to the goals
        // container as _levelGoal; the container's List and its one- and two-goal images are
        // siblings under Goals.
        GameObject goal = Prefab(prefabs, "LevelGoal");
        goal.AddComponent<Animator>();
        Label("Description", goal.transform);
        Host.SetField(goal.AddComponent<LevelGoalUI>(), "_completeSound", Levels.Sound("GoalComplete"));
        Host.SetField(goals, "_levelGoal", goal);
        Host.SetField(goals, "_container", (RectTransform)Ui("List", goals.transform).transform);
        Host.SetField(goals, "_oneGoalsImage", Ui("OneGoal", goals.transform));
        // TwoGoals gets the false flag, while OneGoal is created without it.
        Host.SetField(goals, "_twoGoalsImage", Ui("TwoGoals", goals.transform, false));

        var briefing = Window<Briefing>("Briefing", canvas.transform);
        Transform content = Content(briefing);
        Host.SetField(briefing, "title", Label("Title", content));
        // Range(1, 3) yields 1, 2 and 3, making Goal1 to Goal3 under the content. Each lambda
        // returns what Host.SetField returns for the view, so the array stored in goals holds the
        // three BriefingGoal components in that order.
        Host.SetField(briefing, "goals", Enumerable.Range(1, 3).Select(i =>
        {
            GameObject briefingGoal = Ui("Goal" + i, content, false);
            var view = briefingGoal.AddComponent<BriefingGoal>();
            Host.SetField(view, "image", Ui("Icon", briefingGoal.transform).AddComponent<Image>());
            return Host.SetField(view, "text", Label("Text", briefingGoal.transform));
        }).ToArray());
        // The dev-time view is a child of the content, with its own Text label, and the briefing
        // holds it as briefingDevTime.
        var devTime = Ui("DevTime", content, false).AddComponent<BriefingDevTime>();
        Host.SetField(devTime, "text", Label("Text", devTime.transform));
        Host.SetField(briefing, "briefingDevTime", devTime);
        Host.SetField(briefing, "briefingResource", Levels.Asset<Resource>("Briefing"));
        // The Close button calls briefing.Close directly; the other window buttons below follow
        // the same Button(name, parent, text key, action) pattern.
        Button("Close", content, "ok", briefing.Close);

        GameObject dialogs = Ui("Dialogs", canvas.transform);
        var dialogsUi = dialogs.AddComponent<DialogsUI>();
        GameObject window = Ui("Window", dialogs.transform);
        Host.SetField(dialogsUi, "_window", window);
        // Speaker images, bubbles and texts are all built from the same Left, Right order, so
        // index 0 is the left side and index 1 the right side in all three lists.
        Host.SetField(dialogsUi, "_dialogImages", new[] { "Left", "Right" }.Select(side => Ui("Speaker" + side, window.transform).AddComponent<Image>()).ToList());
        // ToList runs the Select once; left lazy, the _dialogWindows field and the text labels
        // would each enumerate it again, call Ui again and get different bubble objects.
        var bubbles = new[] { "Left", "Right" }.Select(side => Ui("Bubble" + side, window.transform)).ToList();
        Host.SetField(dialogsUi, "_dialogWindows", bubbles);
        Host.SetField(dialogsUi, "_dialogTexts", bubbles.Select(b => Label("Text", b.transform)).ToList());
        Host.SetField(dialogsUi, "_sound", Levels.Sound("Dialog"));
        // The Hide button sits inside the dialog window and is labelled with the key next.
        Button("Hide", window.transform, "next", dialogsUi.Hide);

        var start = Window<StartButton>("StartButton", canvas.transform);
        // The start window's only button calls start.Click.
        Button("ClickToStart", Content(start), "click_to_start", start.Click);

        // The level menu keeps this options window in _optionsWindow, so it is created before the
        // menu.
        Options options = OptionsWindow(canvas.transform);
        var menu = Window<LevelMenu>("LevelMenu", canvas.transform);
        Host.SetField(menu, "_optionsWindow", options);
        content = Content(menu);
        Button("Resume", content, "resume", menu.Close);
        Button("Options", content, "options", menu.Options);
        Button("Restart", content, "restart", menu.Restart);
        // Skip binds menu.NextLevel, while ToMap and ToMainMenu bind their own menu methods.
        Button("Skip", content, "skip_level", menu.NextLevel);
        Button("ToMap", content, "map", menu.ToMap);
        Button("ToMainMenu", content, "main_menu", menu.ToMainMenu);
        // The HUD's Pause button opens the same LevelMenu and also carries an EscapeButton
        // component.
        Button("Pause", hud.transform, "pause", menu.Show).gameObject.AddComponent<EscapeButton>();
        // A walkthrough window is created under the canvas here with true as its second argument,
        // and the HUD's Guide button calls its ShowFromLevel.
        Button("Guide", hud.transform, "walkthrough", WalkthroughWindow(canvas.transform, true).ShowFromLevel);

        BuildFinish(canvas.transform, dialogsUi);
        // BuildBonuses is evaluated as an argument first, so the bonus HUD exists before
        // BuildOrdersHud hands its BonusButton to the flying-resource drawer.
        BuildOrdersHud(canvas.transform, hud.transform, prefabs, BuildBonuses(hud.transform));
        BuildTutorial(canvas.transform);
        // These three receive the scene name, unlike the builders above, which take none.
        BuildLevelExtras(scene, canvas.transform, hud.transform, prefabs);
        BuildEpics(scene, hud.transform, prefabs);
        BuildTutorialObjects(scene);
        canvas.AddComponent<Screenshoter>();
    }

    // The in-level tutorial's popup: a speaker, a title and a text for each position, arrows, and its close button.
    private static void BuildTutorial(Transform canvas)
    {
        GameObject root = Ui("Tutorial", canvas);
        var tutorial = root.AddComponent<Level.Tutorial.TutorialUI>();
        GameObject window = Ui("Window", root.transform);
        Host.SetField(tutorial, "_window", (RectTransform)window.transform);
        // Speaker0 to Speaker2 are the window's first three children, so GetChild(i) on the next
        // two lines returns the speaker of the same index; adding another child to the window
        // before them would put titles and texts under the wrong objects.
        Host.SetField(tutorial, "_images", Enumerable.Range(0, 3).Select(i => Ui("Speaker" + i, window.transform).AddComponent<Image>()).ToList());
        Host.SetField(tutorial, "_speakerTitles", Enumerable.Range(0, 3).Select(i => Label("SpeakerTitle" + i, window.transform.GetChild(i))).ToList());
        Host.SetField(tutorial, "_texts", Enumerable.Range(0, 3).Select(i => Label("Text" + i, window.transform.GetChild(i))).ToList());
        // Arrow1 to Arrow4 are parented to the tutorial root, not to the window, and stored as an
        // array.
        Host.SetField(tutorial, "_arrows", Enumerable.Range(1, 4).Select(i => (RectTransform)Ui("Arrow" + i, root.transform).transform).ToArray());
        foreach (string arrow in new[] { "_arrowResources", "_arrowGoals", "_arrowTimer", "_arrowBonus1", "_arrowBonus2", "_arrowBonus3" })
        {
            // Substring(1) drops the leading underscore, so the field _arrowTimer gets an object
            // named arrowTimer.
            Host.SetField(tutorial, arrow, Ui(arrow.Substring(1), root.transform));
        }
        // The close button is added after the speakers, so it does not change their child indices.
        Host.SetField(tutorial, "_closeButton", Button("Close", window.transform, "ok", tutorial.HideTutorial).gameObject);
        Host.SetField(tutorial, "_sound", Levels.Sound("TutorialPopup"));
    }

    private static void BuildTimer(Transform hud, GameObject prefabs)
    {
        GameObject timer = Ui("LevelTimer", hud);
        // The progress image is sized 40 wide and 600 tall by its sizeDelta on the next line.
        var bar = Ui("Bar", timer.transform).AddComponent<Image>();
        ((RectTransform)bar.transform).sizeDelta = new Vector2(40f, 600f);
        // Particles sits inside Track, which sits inside the timer, and the timer gets that
        // RectTransform as _particles.
        GameObject particles = Ui("Particles", Ui("Track", timer.transform).transform);
        GameObject star = Prefab(prefabs, "TimerStar");
        star.AddComponent<Animator>();
        var levelTimer = timer.AddComponent<LevelTimer>();
        Host.SetField(levelTimer, "_progressBar", bar);
        Host.SetField(levelTimer, "_particles", (RectTransform)particles.transform);
        Host.SetField(levelTimer, "_starPrefab", star);
        Host.SetField(levelTimer, "_timeIsUpSound", Levels.Sound("TimeIsUp"));
        Host.SetField(levelTimer, "_starOffSound", Levels.Sound("StarOff"));
        Host.SetField(levelTimer, "_levelTimeBonus", Levels.Asset<LevelTimeBonus>("TutorialTime"));
        // ThreeStarsTime is a HUD label with a LevelTimeView of type ThreeStar; the win screen's
        // YourTime label uses Current.
        Host.SetField(Label("ThreeStarsTime", hud).gameObject.AddComponent<LevelTimeView>(), "timeType", LevelTimeView.TimeType.ThreeStar);
    }

    // The end of a level: the achievement counter and windows, the win screen and its fireworks.
    private static void BuildFinish(Transform canvas, DialogsUI dialogs)
    {
        var counter = new GameObject("AchievementCounter").AddComponent<AchievementCounter>();
        // Select takes Levels.Asset<Task> as a method group, loading the four enemy tasks in the
        // order listed.
        Host.SetField(counter, "killEnemyTasks", new[] { "KillBeast", "KillTentacle", "KillGoblin", "KillHermit" }.Select(Levels.Asset<Task>).ToList());
        Host.SetField(counter, "removeCursedTree2Task", Levels.Asset<Task>("RemoveCursedTree2"));
        Host.SetField(counter, "leverResource", Levels.Asset<Resource>("Lever"));
        Host.SetField(counter, "collectableResources", new List<Resource> { Levels.Asset<Resource>("Food"), Levels.Asset<Resource>("Wood") });

        var achievement = Window<AchievementWindow>("AchievementWindow", canvas);
        Transform content = Content(achievement);
        Host.SetField(achievement, "title", Label("Title", content));
        Host.SetField(achievement, "description", Label("Description", content));
        Host.SetField(achievement, "image", Ui("Image", content).AddComponent<Image>());
        // Range(0, 22) makes Achievement0 to Achievement21, 22 sprites in index order.
        Host.SetField(achievement, "sprites", Enumerable.Range(0, 22).Select(i => Blank("Achievement" + i)).ToList());
        Host.SetField(achievement, "sound", Levels.Sound("Achievement"));
        Button("Ok", content, "ok", achievement.Close);
        // The controller on the canvas holds the achievement window as its window.
        Host.SetField(canvas.gameObject.AddComponent<AchievementWindowsController>(), "window", achievement);

        var win = Window<WinMenu>("WinMenu", canvas);
        win.gameObject.AddComponent<Animator>();
        content = Content(win);
        Host.SetField(win, "stars", Ui("Stars", content).AddComponent<Image>());
        // Four passes fill the fields stars0 to stars3 with WinStars0 to WinStars3.
        for (int stars = 0; stars < 4; stars++)
        {
            Host.SetField(win, $"stars{stars}", Blank($"WinStars{stars}"));
        }
        Host.SetField(win, "_uTime", Label("Time", content));
        Host.SetField(Label("YourTime", content).gameObject.AddComponent<LevelTimeView>(), "timeType", LevelTimeView.TimeType.Current);
        Host.SetField(win, "_hobFoundText", Label("HiddenObjects", content));
        Host.SetField(win, "_winSound", Levels.Sound("Win"));
        // The button's own action is empty; switching scenes is left to the SceneSwitchingButton
        // components added next.
        Button toMap = Button("ToMap", content, "map", () => { });
        // Two SceneSwitchingButton components share the ToMap object: the one for Map stays
        // enabled and is stored as toMap, the one for MapCE is disabled and stored as toMapCE.
        Host.SetField(win, "toMap", Host.SetField(toMap.gameObject.AddComponent<SceneSwitchingButton>(), "_sceneName", "Map"));
        var toMapCE = Host.SetField(toMap.gameObject.AddComponent<SceneSwitchingButton>(), "_sceneName", "MapCE");
        toMapCE.enabled = false;
        Host.SetField(win, "toMapCE", toMapCE);
        Button("Continue", content, "next", win.GoToTheMap);

        var fireworks = Ui("Fireworks", canvas).AddComponent<Fireworks>();
        // SetParent with false keeps the Firework's local transform values under Fireworks rather
        // than its world position.
        new GameObject("Firework").AddComponent<ParticleSystem>().transform.SetParent(fireworks.transform, false);
        Host.SetField(fireworks, "_fireworksSound", Levels.Sound("Fireworks"));
        // The fireworks component is given the same DialogsUI built in BuildLevel.
        Host.SetField(fireworks, "_dialogs", dialogs);
    }
}
