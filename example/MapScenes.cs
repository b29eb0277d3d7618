// The host's part for the world maps: the objects of the scenes "Map" and "MapCE", as Unity would load them from the scene files.
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.SceneManagement;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Common;
using Main;
using Map;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The map's levels in unlock order, with the bonus level last. BuildMap makes chained buttons
    /// for every entry but the last and places the bonus separately, while WalkthroughWindow makes
    /// a toggle and a Levels.Config for all seven, so adding a level here changes both.
    /// </summary>
    public static readonly string[] MapLevels = { "Level 1", "Level 2", "Level 3", "Level 4", "Level 10", "Level 40", "Bonus Level 1" };

    /// <summary>
    /// A 1×1 texture whose name is the given name, cut into a sprite covering the whole texture
    /// with a centred pivot. The name is the only thing that tells these sprites apart, for example
    /// "Stars0" to "Stars3" or a resource's own name in Levels.Asset.
    /// </summary>
    public static Sprite Blank(string name) => Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));

    private static Camera MainCamera()
    {
        // The "MainCamera" tag is what Unity's Camera.main looks for, so the map scripts can find
        // this camera that way.
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        return camera;
    }

    private static Level.Tooltip Tooltip(Transform canvas)
    {
        // The tooltip gets a background image, a text child and an empty chest task list, so
        // nothing in it starts out null.
        GameObject tooltip = Ui("Tooltip", canvas);
        tooltip.AddComponent<Image>();
        Label("Text", tooltip.transform);
        return Host.SetField(tooltip.AddComponent<Level.Tooltip>(), "_chestTasks", new List<Task>());
    }

    private static T Tip<T>(GameObject target, string key) where T : MonoBehaviour
    {
        // Adds a T to the target and sets its "localizationKey" field, so the same helper serves
        // both MenuItemWithTooltip and TooltipArea.
        return Host.SetField(target.AddComponent<T>(), "localizationKey", key);
    }

    // A map button of a level: its stars from the profile, unlocked after another level.
    private static LevelButton LevelButton(string scene, string activeAfter, Transform parent, float x)
    {
        // The button is named after its scene and sits at the given x inside the map image. It
        // starts with the locked sprite, and its stars sprites are meant to replace it.
        GameObject go = Ui(scene, parent);
        go.transform.localPosition = new Vector3(x, 0f);
        go.AddComponent<Image>().sprite = Blank("LevelLocked");
        go.AddComponent<Button>();
        var button = go.AddComponent<LevelButton>();
        Host.SetField(button, "_levelScene", scene);
        Host.SetField(button, "_activeAfterLevel", activeAfter);
        // Fills _stars0Sprite to _stars3Sprite, one sprite for each star count from 0 to 3. The CE
        // bonus button below uses five instead.
        for (int stars = 0; stars < 4; stars++)
        {
            Host.SetField(button, $"_stars{stars}Sprite", Blank($"Stars{stars}"));
        }
        Host.SetField(button, "_bonusLevelNum", 1);
        return button;
    }

    // The strategy guide: a toggle a level of the map, each with its screenshot and text.
    public static Walkthrough WalkthroughWindow(Transform canvas, bool inLevel)
    {
        var walkthrough = Window<Walkthrough>("Walkthrough", canvas);
        Transform content = Content(walkthrough);
        Host.SetField(walkthrough, "_levelImage", Ui("Screenshot", content).AddComponent<Image>());
        Host.SetField(walkthrough, "_levelDescription", Label("Description", content));
        var list = Ui("Levels", content).AddComponent<ScrollRect>();
        // The scroll rect is its own viewport, and its content is the "List" child that the
        // toggles are added to.
        list.viewport = (RectTransform)list.transform;
        list.content = (RectTransform)Ui("List", list.transform).transform;
        // The toggles share this group, which in Unity lets only one of them be on at a time, so
        // only one level's screenshot and text are selected.
        var group = list.content.gameObject.AddComponent<ToggleGroup>();
        Host.SetField(walkthrough, "_scrollRect", list);
        Host.SetField(walkthrough, "_walkthroughLevels", MapLevels.Select((scene, i) =>
        {
            Toggle toggle = Toggle(scene, list.content, group, walkthrough.ShowSelectedLevel);
            var level = Host.SetField(toggle.gameObject.AddComponent<WalkthroughLevel>(), "_levelConfig", Levels.Config(scene));
            // The first level has no prerequisite, the bonus level follows "Level 2", and every
            // other level follows the entry before it. For example, "Level 10" at index 4 follows
            // "Level 4".
            return Host.SetField(level, "_activateAfterLevel", i == 0 ? "" : scene.StartsWith("Bonus") ? "Level 2" : MapLevels[i - 1]);
        }).ToArray());
        // The cast gives the conditional a delegate type, since two method groups have none.
        // Inside a level the window closes with CloseInGame, and on the map with Close.
        Button("Close", content, "ok", inLevel ? (Action)walkthrough.CloseInGame : walkthrough.Close);
        return walkthrough;
    }

    private static void BuildMap()
    {
        Camera camera = MainCamera();
        GameObject world = new GameObject("WorldMap");
        // Only the world object is sized to fit the camera. The canvas is not in this list.
        Host.SetField(camera.gameObject.AddComponent<MapCameraSetCorrectSize>(), "affectedObjects", new[] { world.transform });
        GameObject prefabs = Ui("Prefabs", null, false);
        GameObject canvas = Ui("MapCanvas");
        MapMusic(camera);

        var scroll = Ui("MapScroll", canvas.transform).AddComponent<ScrollRect>();
        GameObject image = Ui("MapImage", scroll.transform);
        ((RectTransform)image.transform).sizeDelta = new Vector2(3840f, 1080f);
        scroll.content = (RectTransform)image.transform;
        var buttons = new List<LevelButton>();
        // The loop stops before the last entry, the bonus level. For i from 0 to 5, x runs -1200,
        // -800, -400, 0, 400, 800, and each button follows the previous scene. Only the first one
        // passes its own scene, "Level 1".
        for (int i = 0; i < MapLevels.Length - 1; i++)
        {
            buttons.Add(LevelButton(MapLevels[i], i == 0 ? MapLevels[0] : MapLevels[i - 1], image.transform, -1200f + 400f * i));
        }
        // Only the first level's button gets a CollectorObject.
        buttons[0].gameObject.AddComponent<CollectorObject>();
        LevelButton bonus = LevelButton("Bonus Level 1", "Level 2", image.transform, 1200f);
        buttons.Add(bonus);
        string[] hobs = { "HOBAmulet", "HOBBag", "HOBChain", "HOBOrb", "HOBBook", "HOBRing", "HOBStaff", "HOBSword" };
        // Hidden-object icons go on the first two buttons only. Level 1 gets HOBAmulet and level 2
        // gets HOBBag, and Levels.Asset makes both persistent because their names start with
        // "HOB". Each icon still gets all eight sprites.
        for (int level = 1; level <= 2; level++)
        {
            var hob = Ui("HiddenObjectIcon", buttons[level - 1].transform).AddComponent<HiddenObjectIcon>();
            hob.gameObject.AddComponent<Image>();
            // Each icon has a child with a SpriteMask.
            new GameObject("Mask").AddComponent<SpriteMask>().transform.SetParent(hob.transform, false);
            Host.SetField(hob, "objectResource", Levels.Asset<Resource>(hobs[level - 1]));
            Host.SetField(hob, "spritesList", hobs.Select(Blank).ToList());
            Host.SetField(hob, "level", level);
        }

        GameObject selector = Ui("Selector", image.transform);
        var selected = Ui("SelectedLevel", selector.transform).AddComponent<Image>();
        var trail = new GameObject("SelectorTrail").AddComponent<ParticleSystem>();
        trail.gameObject.AddComponent<ParticleSystemRenderer>();
        trail.transform.SetParent(selector.transform, false);
        var map = canvas.AddComponent<Map.Map>();
        Host.SetField(map, "_levelButtons", buttons);
        Host.SetField(map, "_selectedLevelImage", selected);
        Host.SetField(map, "_selectorTrailPS", trail);
        // MapFocus sits on the scroll rect and moves the map image to the selector or to any
        // transform it is given, as the bonus levels button does.
        var focus = scroll.gameObject.AddComponent<MapFocus>();
        Host.SetField(focus, "selector", (RectTransform)selector.transform);
        Host.SetField(focus, "mapImage", (RectTransform)image.transform);
        scroll.scrollSensitivity = 10f;
        // There are two scroller buttons, and their x direction is -1 to scroll left and +1 to
        // scroll right.
        foreach ((string name, float direction) in new[] { ("ScrollLeft", -1f), ("ScrollRight", 1f) })
        {
            Host.SetField(Host.SetField(Ui(name, canvas.transform).AddComponent<Map.MapScrollerButton>(), "_mapScrollRect", scroll), "_scrollDirection", new Vector2(direction, 0f));
        }
        Button("Play", canvas.transform, "play", map.PlayLevel);
        Tooltip(canvas.transform);

        // The empty click action is needed only because Button takes one. The button starts
        // non-interactable with the locked tooltip key, ToMapCEButton holds the key for when it is
        // enabled, and SceneSwitchingButton loads "MapCE".
        Button toMapCE = Button("MapCE", canvas.transform, "map_ce", () => { });
        toMapCE.interactable = false;
        Tip<MenuItemWithTooltip>(toMapCE.gameObject, "UI_map_ce_locked");
        Host.SetField(toMapCE.gameObject.AddComponent<ToMapCEButton>(), "keyIfEnabled", "UI_map_ce");
        Host.SetField(toMapCE.gameObject.AddComponent<SceneSwitchingButton>(), "_sceneName", "MapCE");
        Button bonusLevels = Button("BonusLevels", canvas.transform, "bonus_levels", () => focus.FocusOn((RectTransform)bonus.transform));
        // StarsCheck is given 6 as the number of stars that activates this button.
        Host.SetField(bonusLevels.gameObject.AddComponent<StarsCheck>(), "_starsToActivate", 6);
        bonusLevels.gameObject.AddComponent<BonusMapButton>();
        var saver = canvas.AddComponent<ProfileSaver>();
        // The main menu button saves the profile through ProfileSaver, and its
        // SceneSwitchingButton loads "Main".
        Button toMenu = Button("MainMenu", canvas.transform, "main_menu", saver.SaveProfile);
        Host.SetField(toMenu.gameObject.AddComponent<SceneSwitchingButton>(), "_sceneName", "Main");
        var hover = toMenu.gameObject.AddComponent<HoverEffect>();
        Host.SetField(hover, "UIGlowNormal", Ui("GlowNormal", toMenu.transform));
        Host.SetField(hover, "UIGlowHover", Ui("GlowHover", toMenu.transform, false));
        GameObject extras = Ui("ExtrasPanel", canvas.transform);
        var move = extras.AddComponent<UIMove>();
        // The extras panel starts where UIMove starts, at x = -300. Extras calls Forward to move
        // it toward x = 0 at speed 600.
        Host.SetField(move, "startPos", new Vector2(-300f, 0f));
        Host.SetField(move, "endPos", new Vector2(0f, 0f));
        Host.SetField(move, "speed", 600f);
        ((RectTransform)extras.transform).anchoredPosition = new Vector2(-300f, 0f);
        Button("Extras", canvas.transform, "extras", move.Forward);
        Tip<TooltipArea>(Ui("Stars", extras.transform), "UI_stars_area");

        BuildMapExtras(canvas.transform, world, prefabs, new List<GameObject> { world, scroll.gameObject });
        // The map's own guide uses inLevel false, so closing it calls Close.
        Walkthrough walkthrough = WalkthroughWindow(canvas.transform, false);
        Tip<MenuItemWithTooltip>(Button("WalkthroughButton", canvas.transform, "walkthrough", walkthrough.Show).gameObject, "UI_walkthrough");

        var mapTutorial = canvas.AddComponent<MapTutorial>();
        GameObject tutorial1 = Ui("MapTutorial1", canvas.transform, false);
        var window1 = tutorial1.AddComponent<MapTutorialWindow1>();
        // Four arrows are made and only Arrow1 is active, so the first step shows its first arrow.
        Host.SetField(window1, "_arrows", Enumerable.Range(1, 4).Select(i => Ui("Arrow" + i, tutorial1.transform, i == 1)).ToArray());
        Host.SetField(window1, "_dialogs", Enumerable.Range(1, 4).Select(i => Label("Dialog" + i, tutorial1.transform, "map_tutorial_" + i).gameObject).ToArray());
        // The arrows are children 0 to 3 and the dialogs 4 to 7, so these calls hide dialogs 2 to
        // 4 and leave the first one visible. Adding a child earlier would shift these indices.
        tutorial1.transform.GetChild(5).gameObject.SetActive(false);
        tutorial1.transform.GetChild(6).gameObject.SetActive(false);
        tutorial1.transform.GetChild(7).gameObject.SetActive(false);
        Host.SetField(window1, "sound", Levels.Sound("TutorialPopup"));
        Button("Next", tutorial1.transform, "next", window1.OnPointerClick);
        Button("Close", tutorial1.transform, "ok", mapTutorial.Close);
        GameObject tutorial2 = Ui("MapTutorial2", canvas.transform, false);
        var window2 = tutorial2.AddComponent<MapTutorialWindow2>();
        Host.SetField(window2, "sound", Levels.Sound("TutorialPopup"));
        Label("Text", tutorial2.transform, "map_tutorial_ce");
        // Ok does two things: it tells window2 about the click and then hides the second tutorial
        // itself.
        Button("Ok", tutorial2.transform, "ok", () => { window2.OnPointerClick(); tutorial2.SetActive(false); });
        Host.SetField(mapTutorial, "_tutorial1Window", tutorial1);
        Host.SetField(mapTutorial, "_tutorial2Window", tutorial2);

        GameObject comicsCanvas = Ui("ComicsCanvas");
        var comics = Window<ComicsWindowLA>("Comics", comicsCanvas.transform);
        Transform content = Content(comics);
        Host.SetField(comics, "mapCanvas", canvas);
        Host.SetField(comics, "map", world);
        Host.SetField(comics, "comicSlot", Ui("ComicSlot", content).transform);
        Host.SetField(comics, "textField", Label("Caption", content));
        Host.SetField(comics, "counter", Label("Counter", content));
        Host.SetField(comics, "backButton", Button("Back", content, "back", comics.Back));
        Host.SetField(comics, "nextButton", Button("Next", content, "next", comics.Next));
        Host.SetField(comics, "closeButton", Button("Close", content, "ok", comics.Hide));
        // Only the first two comics are given level numbers, 0 and 1, and prefabs, each of which
        // has a Page child with an Animator under the prefabs root.
        Host.SetField(comics, "levelNList", new[] { 0, 1 });
        Host.SetField(comics, "comics", Enumerable.Range(0, 2).Select(i =>
        {
            GameObject comic = Ui("Comic" + i, prefabs.transform);
            Ui("Page", comic.transform).AddComponent<Animator>();
            return comic.transform;
        }).ToArray());
        // Sets the fields textKeys0 to textKeys7. Only comics 0 and 1 get captions, for example
        // textKeys1 holds "comic1_1" and "comic1_2", and the rest get empty arrays.
        for (int i = 0; i < 8; i++)
        {
            Host.SetField(comics, "textKeys" + i, i < 2 ? new[] { $"comic{i}_1", $"comic{i}_2" } : new string[0]);
        }
        // The Button helper's empty action is kept, and ShowComic is added as a second listener,
        // which opens comic 1 for level 1.
        GameObject icon = Button("ComicIcon", canvas.transform, "comics", () => { }).gameObject;
        var comicIcon = icon.AddComponent<ComicIcon>();
        Host.SetField(comicIcon, "comicWindow", comics);
        Host.SetField(comicIcon, "comicNumber", 1);
        Host.SetField(comicIcon, "levelNumber", 1);
        icon.GetComponent<Button>().onClick.AddListener(comicIcon.ShowComic);
        icon.AddComponent<ComicsButton>();
    }

    // The map's theme, on the camera, which a comic doesn't hide.
    private static void MapMusic(Camera camera)
    {
        // Both maps call this. It adds the music component once and then finds the same component
        // again with GetComponent to set its volume to 1.
        Host.SetField(camera.gameObject.AddComponent<CustomSceneMusic>(), "_musicClip", Clip("MapTheme"));
        Host.SetField(camera.GetComponent<CustomSceneMusic>(), "_musicVolume", 1f);
    }

    private static void BuildMapCE()
    {
        Camera camera = MainCamera();
        // The CE map uses its own camera sizing component and has no world object or affected
        // objects to set.
        camera.gameObject.AddComponent<MapCameraSetCorrectSizeCE>();
        MapMusic(camera);
        GameObject prefabs = Ui("Prefabs", null, false);
        GameObject canvas = Ui("MapCanvas");
        GameObject image = Ui("MapImage", canvas.transform);
        // The CE chain goes "Level 40", then "Level 41" at x = -300, then "Level 42" at x = 300.
        var buttons = new List<LevelButton> { LevelButton("Level 41", "Level 40", image.transform, -300f), LevelButton("Level 42", "Level 41", image.transform, 300f) };
        GameObject bonus = Ui("Bonus Level 2", image.transform);
        bonus.AddComponent<Image>();
        bonus.AddComponent<Button>();
        // The CE bonus button is a BonusLevelButton tied to the "BonusKey" resource. It is not in
        // _levelButtons, so its SceneSwitchingButton loads "Bonus Level 2" itself.
        var bonusButton = Host.SetField(bonus.AddComponent<BonusLevelButton>(), "_levelScene", "Bonus Level 2");
        Host.SetField(bonusButton, "_metaResource", Levels.Asset<Resource>("BonusKey"));
        // Fills five sprites, _stars0Sprite to _stars4Sprite.
        for (int stars = 0; stars < 5; stars++)
        {
            Host.SetField(bonusButton, $"_stars{stars}Sprite", Blank($"BonusStars{stars}"));
        }
        Host.SetField(bonus.AddComponent<SceneSwitchingButton>(), "_sceneName", "Bonus Level 2");
        GameObject selector = Ui("Selector", image.transform);
        var trail = new GameObject("SelectorTrail").AddComponent<ParticleSystem>();
        trail.gameObject.AddComponent<ParticleSystemRenderer>();
        trail.transform.SetParent(selector.transform, false);
        var map = canvas.AddComponent<Map.Map>();
        Host.SetField(map, "_levelButtons", buttons);
        Host.SetField(map, "_selectedLevelImage", Ui("SelectedLevel", selector.transform).AddComponent<Image>());
        Host.SetField(map, "_selectorTrailPS", trail);
        Button("Play", canvas.transform, "play", map.PlayLevel);
        Button toMap = Button("ToMap", canvas.transform, "map", () => { });
        Host.SetField(toMap.gameObject.AddComponent<SceneSwitchingButton>(), "_sceneName", "Map");
        Tooltip(canvas.transform);

        GameObject comicsCanvas = Ui("ComicsCanvas");
        var comics = Window<ComicsWindow>("Comics", comicsCanvas.transform);
        Transform content = Content(comics);
        Host.SetField(comics, "_comicsImage", Ui("Picture", content).AddComponent<Image>());
        Host.SetField(comics, "_text", Label("Caption", content));
        // The comics window is given the same "MapTheme" clip that MapMusic plays.
        Host.SetField(comics, "_mainTheme", Clip("MapTheme"));
        Host.SetField(comics, "_mapCanvas", canvas);
        GameObject prefab = Ui("ComicCE", prefabs.transform);
        // The prefab holds two step objects, and MegaraComics.Comics is given them as its steps.
        var steps = Enumerable.Range(1, 2).Select(i => Ui("Step" + i, prefab.transform)).ToArray();
        Host.SetField(prefab.AddComponent<MegaraComics.Comics>(), "_steps", steps);
        var frames = Enumerable.Range(1, 2).Select(i =>
        {
            var frame = new ComicsFrame();
            Host.SetField(frame, "_sprite", Blank("ComicCE" + i));
            return Host.SetField(frame, "_localizationKey", "comic_ce_" + i);
        }).ToArray();
        var comic = new Map.Comics();
        Host.SetField(comic, "_comicsFrames", frames);
        // The one CE comic has two frames, each with a sprite and a caption key, and it is shown
        // after "Level 40".
        Host.SetField(comic, "_showAfterLevel", "Level 40");
        Host.SetField(comic, "_comicsPrefab", prefab);
        // When the prefab is enabled, its ActionOnEnable calls comics.PlaySound with no delay,
        // which plays the comic's own sound set on the next line.
        With<ActionOnEnable>(prefab, ("_event", Event(comics.PlaySound)), ("delay", 0f));
        Host.SetField(comic, "_sound", Levels.Sound("ComicCE"));
        Host.SetField(comics, "_comicses", new[] { comic });
        Button("Next", content, "next", comics.NextStep);
        Button("Skip", content, "skip", comics.Skip);
    }
}
