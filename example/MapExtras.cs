// The host's part for the map's extras and collection: soundtracks, wallpapers, a puzzle, the collection book, the
// achievement list and the meta-currency upgrades, as the scene file of "Map" holds them.
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Resources;
using Main;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// File names of the soundtracks; this one array gives the clip names (with ".wav" stripped),
    /// the shown track names and the number of play and save buttons, so these two entries give
    /// Track1, Track2, Save1 and Save2.
    /// </summary>
    public static readonly string[] Soundtracks = { "Lost Artifacts - Main Theme.wav", "Lost Artifacts - Forest.wav" };

    /// <summary>
    /// Resource asset names of the collection's artifacts; in BuildCollection an entry's index also
    /// picks its total count and its HobKeys and HobDescKeys values, so the count array there must
    /// be at least as long as this one.
    /// </summary>
    public static readonly string[] Artifacts = { "HOBAmulet", "HOBBag" };

    // The scene's wiring of a pointer event to a method, as an EventTrigger holds it.
    private static void OnPointer(GameObject target, EventTriggerType type, Action action)
    {
        // An existing EventTrigger is reused, so several calls on one object add entries to the
        // same trigger; each artifact and achievement icon gets one PointerEnter entry and one
        // PointerExit entry on a single trigger.
        var trigger = target.GetComponent<EventTrigger>() ?? target.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        // The event data is discarded, since the action takes no arguments.
        entry.callback.AddListener(_ => action());
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Builds a confirmation window of type T and links it back to its owner through the named
    /// field. It gets a text label and a locale key, an Ok button that runs the given action and a
    /// Cancel button that closes it.
    /// </summary>
    private static T Confirmation<T>(Transform canvas, string name, object owner, string ownerField, string key, Action ok) where T : Window
    {
        var window = Window<T>(name, canvas);
        Host.SetField(window, ownerField, owner);
        Host.SetField(window, "_text", Label("Text", Content(window)));
        Host.SetField(window, "_localeKey", key);
        Button("Ok", Content(window), "ok", ok);
        Button("Cancel", Content(window), "cancel", window.Close);
        return window;
    }

    /// <summary>
    /// Builds the soundtrack and wallpaper windows with their confirmations and the extras button
    /// bar, then hands that bar to the puzzle and collection builders, which add their own buttons
    /// to it. BuildPuzzle and BuildUpgrades read a ProfileSaver from the canvas, so one must
    /// already be there when this runs.
    /// </summary>
    private static void BuildMapExtras(Transform canvas, GameObject world, GameObject prefabs, List<GameObject> mapObjects)
    {
        var tracks = Window<Soundtracks>("Soundtracks", canvas);
        Transform content = Content(tracks);
        Host.SetField(tracks, "_mainTrack", Clip("MapTheme"));
        // Clip names drop the extension: "Lost Artifacts - Forest.wav" loads the clip "Lost
        // Artifacts - Forest", while _trackNames below keeps the full file names.
        Host.SetField(tracks, "_tracks", Soundtracks.Select(t => Clip(t.Replace(".wav", ""))).ToArray());
        Host.SetField(tracks, "_trackNames", Soundtracks);
        Host.SetField(tracks, "_playPauseButtons", Soundtracks.Select((t, i) =>
        {
            // The lambda captures Select's index parameter, a separate value for each element, so
            // Track1 plays track 0 and Track2 plays track 1.
            Button button = Button("Track" + (i + 1), content, null, () => tracks.PlayPause(i));
            button.gameObject.AddComponent<Image>();
            return button;
        }).ToArray());
        for (int i = 0; i < Soundtracks.Length; i++)
        {
            // A for loop's variable is shared by all its iterations, so without this copy every
            // save button would call SaveTrack with the loop's final value 2, one past the last
            // track.
            int track = i;
            Button("Save" + (i + 1), content, "save", () => tracks.SaveTrack(track));
        }
        // Both sprite-state values are built from the field's declared type, with only
        // NormalSprite set: to the Play blank here and to the Pause blank on the next line.
        Host.SetField(tracks, "_playsSpriteState", Struct(FieldType(typeof(Soundtracks), "_playsSpriteState"), ("NormalSprite", Blank("Play"))));
        Host.SetField(tracks, "_pauseSpriteState", Struct(FieldType(typeof(Soundtracks), "_pauseSpriteState"), ("NormalSprite", Blank("Pause"))));
        Button("Close", content, "ok", tracks.Close);
        // Declared before assignment so that the Ok lambda can refer to the window it is passed
        // into; the lambda reads the variable on click, after the assignment.
        SoundtrackConfirmation trackConfirmation = null;
        trackConfirmation = Confirmation<SoundtrackConfirmation>(canvas, "SoundtrackConfirmation", tracks, "_soundtracks", "saved_to", () => trackConfirmation.Ok());
        Host.SetField(tracks, "_confirmationWindow", trackConfirmation);

        // The wallpapers window loads its images from its Awake on, so it sits on a canvas that a comic doesn't hide
        // (hiding it would stop the loads).
        Transform windows = Ui("WindowsCanvas").transform;
        var wallpapers = Window<Wallpapers>("Wallpapers", windows);
        content = Content(wallpapers);
        Host.SetField(wallpapers, "_image", Ui("Wallpaper", content).AddComponent<Image>());
        Button("Previous", content, "back", () => wallpapers.Scroll(-1));
        Button("Next", content, "next", () => wallpapers.Scroll(1));
        Button("Save", content, "save", wallpapers.SaveWallpaper);
        Button("Close", content, "ok", wallpapers.Close);
        WallpaperConfirmation wallpaperConfirmation = null;
        // The confirmation goes on the same windows canvas as its owner, and its Ok lambda reads
        // wallpaperConfirmation at click time, as with the soundtrack confirmation.
        wallpaperConfirmation = Confirmation<WallpaperConfirmation>(windows, "WallpaperConfirmation", wallpapers, "_wallpapers", "saved_to", () => wallpaperConfirmation.Ok());
        Host.SetField(wallpapers, "_confirmationWindow", wallpaperConfirmation);

        // The extras bar holds the Soundtracks and Wallpapers buttons added here, plus Puzzle from
        // BuildPuzzle and Collection from BuildCollection.
        GameObject extras = Ui("ExtrasButtons", canvas);
        Button("Soundtracks", extras.transform, "soundtracks", tracks.Show);
        Button("Wallpapers", extras.transform, "wallpapers", wallpapers.Show);

        BuildPuzzle(canvas, world, prefabs, extras.transform, mapObjects);
        BuildCollection(canvas, extras.transform);
        BuildUpgrades(canvas);
        BuildQuests(canvas);
    }

    // The quest building of the map: restored once its quest is open, its quest window, and the tutorial that shows them.
    private static void BuildQuests(Transform canvas)
    {
        // The quest window is a plain object with a QuestWindow component, so its Close button
        // deactivates the object instead of calling a window method.
        GameObject windowObject = Ui("QuestWindow", canvas, false);
        var window = windowObject.AddComponent<QuestWindow>();
        Host.SetField(window, "icon", Ui("Icon", windowObject.transform).AddComponent<Image>());
        Host.SetField(window, "progressBar", Ui("Progress", windowObject.transform).AddComponent<Image>());
        Host.SetField(window, "descriptionLabel", Label("Description", windowObject.transform));
        Host.SetField(window, "progressLabel", Label("ProgressText", windowObject.transform));
        Host.SetField(window, "rewardLabel", Label("Reward", windowObject.transform));
        Button("Close", windowObject.transform, "ok", () => windowObject.SetActive(false));

        GameObject building = Ui("QuestBuilding", canvas);
        // The building's Animator starts in the "ruined" state, and the same Animator is handed to
        // the QuestView below through GetComponent.
        building.AddComponent<Animator>().Play("ruined");
        var view = building.AddComponent<QuestView>();
        QuestTable quest = Quest("quest_builder");
        Host.SetField(view, "quest", quest);
        Host.SetField(view, "text", Label("Progress", building.transform));
        Host.SetField(view, "progressbar", Ui("ProgressBar", building.transform).AddComponent<Image>());
        Host.SetField(view, "questWindow", window);
        Host.SetField(view, "buildingAnimator", building.GetComponent<Animator>());
        Button questButton = Button("QuestButton", building.transform, null, view.ShowWindow);
        questButton.gameObject.AddComponent<Image>().sprite = Blank("QuestIcon");
        // The quest button starts hidden; the view receives its object in the button field.
        questButton.gameObject.SetActive(false);
        Host.SetField(view, "button", questButton.gameObject);

        GameObject dialogObject = Ui("QuestDialog", canvas, false);
        var dialog = dialogObject.AddComponent<DialogWindow>();
        Host.SetField(dialog, "textLabel", Label("Text", dialogObject.transform));
        var tutorial = building.AddComponent<AchievementTutorial>();
        // Three arrow objects, QuestArrow1 to QuestArrow3, made directly on the canvas.
        Host.SetField(tutorial, "arrows", Enumerable.Range(1, 3).Select(i => Ui("QuestArrow" + i, canvas, false)).ToList());
        Host.SetField(tutorial, "dialogWindow", dialog);
        Host.SetField(tutorial, "firstQuest", quest);
        Host.SetField(tutorial, "questButton", questButton.gameObject);
        Host.SetField(tutorial, "targetForTutorialFocus", (RectTransform)building.transform);
        // Tutorial steps are numbered by click: 0 for the building itself, 1 for the quest button
        // (in addition to the ShowWindow action given to Button) and 2 for Ok in the quest dialog.
        OnPointer(building, EventTriggerType.PointerClick, () => tutorial.ClickOnTarget(0));
        questButton.onClick.AddListener(() => tutorial.ClickOnTarget(1));
        Button("QuestPopupOk", dialogObject.transform, "ok", () => tutorial.ClickOnTarget(2));
    }

    // Puzzle 0: a piece a level of the map, opened by finishing it with three stars; when all are in place, its bonus level opens.
    private static void BuildPuzzle(Transform canvas, GameObject world, GameObject prefabs, Transform extras, List<GameObject> mapObjects)
    {
        GameObject puzzleCanvas = Ui("PuzzleCanvas", canvas, false);
        // The puzzle root is inactive from the start and sits at the origin, so the world
        // positions set on its pieces equal their local ones.
        GameObject puzzle = new GameObject("Puzzle0");
        puzzle.SetActive(false);
        // The piece place is built once under the prefabs object and given to every piece as
        // placePrefab.
        var place = new GameObject("PiecePlace").AddComponent<PiecePlace>();
        place.transform.SetParent(prefabs.transform, false);
        // Four piece positions at the corners of a square two units wide around the origin:
        // top-left, top-right, bottom-left and bottom-right, named 1 to 4 in that order.
        Vector2[] places = { new Vector2(-1f, 1f), new Vector2(1f, 1f), new Vector2(-1f, -1f), new Vector2(1f, -1f) };
        var pieces = places.Select((position, i) =>
        {
            var piece = new GameObject((i + 1).ToString(), typeof(SpriteRenderer), typeof(PolygonCollider2D)).AddComponent<PuzzlePiece>();
            piece.transform.SetParent(puzzle.transform, false);
            piece.transform.position = position;
            // Each piece's collider starts disabled.
            piece.GetComponent<PolygonCollider2D>().enabled = false;
            piece.GetComponent<SpriteRenderer>().sprite = Blank("Piece" + (i + 1));
            piece.GetComponent<SpriteRenderer>().material = new Material(null) { name = "PuzzleOutline" };
            Host.SetField(piece, "puzzleResourceName", "Puzzle0");
            // Every piece has the resource name Puzzle0 and a minDistance of 0.3 units.
            Host.SetField(piece, "minDistance", 0.3f);
            Host.SetField(piece, "placePrefab", place.gameObject);
            return piece.gameObject;
        }).ToArray();
        var controller = puzzle.AddComponent<PuzzleController>();
        // The controller's count is taken from the pieces array, so it follows the length of
        // places, here 4.
        Host.SetField(controller, "piecesCount", pieces.Length);
        Host.SetField(controller, "playButton", Button("PlayPuzzleLevel", puzzleCanvas.transform, "play", () => { }));
        Host.SetField(controller, "sceneName", "Bonus Level 1");
        Host.SetField(puzzle.AddComponent<PuzzleCheat>(), "puzzlePieces", pieces);
        // The opener sits on the canvas and lists the single puzzle root, which is index 0 for
        // OpenPuzzle(0) below.
        var opener = canvas.gameObject.AddComponent<PuzzleOpener>();
        Host.SetField(opener, "mapObjects", mapObjects);
        Host.SetField(opener, "puzzleObjects", new List<GameObject> { puzzle });
        Host.SetField(opener, "puzzleCanvas", puzzleCanvas);
        // Closing the puzzle also saves the profile through a second listener on the same button,
        // which needs a ProfileSaver on the canvas.
        Button("ClosePuzzle", puzzleCanvas.transform, "ok", opener.ClosePuzzle).onClick.AddListener(canvas.GetComponent<ProfileSaver>().SaveProfile);
        Button("Puzzle", extras, "puzzle", () => opener.OpenPuzzle(0));
    }

    // The collection book (MetaWindow: artifacts and achievements) and the achievement list with its opener.
    private static void BuildCollection(Transform canvas, Transform extras)
    {
        var meta = Window<MetaWindow>("MetaWindow", canvas);
        Transform content = Content(meta);
        Host.SetField(meta, "content", content);
        // No collector entries: an empty array.
        Host.SetField(meta, "collectorsContent", new GameObject[0]);
        Host.SetField(meta, "artifacts", Artifacts.Select((name, i) =>
        {
            GameObject icon = Ui(name, content);
            var artifact = icon.AddComponent<Artifact>();
            Host.SetField(artifact, "fillImage", Ui("Fill", icon.transform).AddComponent<Image>());
            Host.SetField(artifact, "hobResource", Levels.Asset<Resource>(name));
            // Totals by index: HOBAmulet (index 0) gets 6 and HOBBag (index 1) gets 8, and the
            // same index is cast to HobKeys and HobDescKeys.
            Host.SetField(artifact, "totalCount", new[] { 6, 8 }[i]);
            Host.SetField(artifact, "hobKey", (HobKeys)i);
            Host.SetField(artifact, "hobDescKey", (HobDescKeys)i);
            OnPointer(icon, EventTriggerType.PointerEnter, artifact.OnPointerEnter);
            OnPointer(icon, EventTriggerType.PointerExit, artifact.OnPointerExit);
            // A TopPanelArtifact on the Found label tracks the same resource as the artifact.
            Host.SetField(Label("Found", icon.transform).gameObject.AddComponent<TopPanelArtifact>(), "resource", Levels.Asset<Resource>(name));
            // GetComponentInChildren searches the icon and its children, and the only
            // TopPanelArtifact there is the one just added to Found, so that one receives maxCount
            // 60.
            Host.SetField(icon.GetComponentInChildren<TopPanelArtifact>(), "maxCount", 60);
            return artifact;
        }).ToArray());
        // The two achievements used by the book, the list and the views; in the book the index
        // picks description 1 for the first and 8 for the second.
        Achievements[] earned = { Achievements.LA_THREE_STARS_LEVELS_COMPLETE_5, Achievements.LA_COMPLETE_LEVEL_10 };
        Host.SetField(meta, "achievements", earned.Select((achievement, i) =>
        {
            GameObject icon = Ui(achievement.ToString(), content);
            // Icons start with the gray sprite, and completeSprite holds the gold one.
            icon.AddComponent<Image>().sprite = Blank("AchievementGray");
            var view = icon.AddComponent<AchievementUI>();
            Host.SetField(view, "achievement", achievement);
            Host.SetField(view, "descriptions", new[] { AchievementsDescriptions.UI_achieve1_desc, AchievementsDescriptions.UI_achieve8_desc }[i]);
            Host.SetField(view, "completeSprite", Blank("AchievementGold"));
            OnPointer(icon, EventTriggerType.PointerEnter, view.OnPointerEnter);
            OnPointer(icon, EventTriggerType.PointerExit, view.OnPointerExit);
            return view;
        }).ToArray());
        GameObject menuTooltip = Ui("MenuTooltip", content);
        Label("Text", menuTooltip.transform);
        Host.SetField(menuTooltip.AddComponent<MenuTooltip>(), "metaRectTransform", (RectTransform)content);
        Host.SetField(Ui("HOBIcons", content).AddComponent<HOBIcons>(), "levelsObj", content);
        Button("Close", content, "ok", meta.Close);
        Button("Collection", extras, "collection", meta.Show);

        GameObject listObject = Ui("AchievementList", canvas, false);
        var list = listObject.AddComponent<AchievementList>();
        // The loaded Rewards table has its achievement rewards replaced: each of the two
        // achievements is paired with a reward of 5, and any earlier entries are dropped.
        var rewards = Levels.Asset<RewardTable>("Rewards");
        rewards.RewardForAchievements = earned.Select(a => new RewardForAchievement { Achievement = a, Reward = 5 }).ToList();
        Host.SetField(list, "rewardTable", rewards);
        // One row per achievement; the list stores whatever SetField returns for the last field it
        // sets.
        Host.SetField(list, "achievementLists", earned.Select(a =>
        {
            GameObject row = Ui("Row" + a, listObject.transform);
            var inList = row.AddComponent<AchievementInList>();
            Host.SetField(inList, "cupImage", Ui("Cup", row.transform).AddComponent<Image>());
            Host.SetField(inList, "text", Label("Text", row.transform));
            Host.SetField(inList, "goldCupSprite", Blank("GoldCup"));
            return Host.SetField(inList, "grayCupSprite", Blank("GrayCup"));
        }).ToList());
        Button("CloseList", listObject.transform, "ok", () => listObject.SetActive(false));
        GameObject views = Ui("Achievements", canvas);
        var opener = views.AddComponent<AchievementListOpener>();
        Host.SetField(opener, "AchievementList", list);
        // One view per achievement, starting with the locked sprite; here too the list holds
        // SetField's return value.
        Host.SetField(opener, "achievementViews", earned.Select(a =>
        {
            GameObject icon = Ui("View" + a, views.transform);
            icon.AddComponent<Image>().sprite = Blank("AchievementLocked");
            var view = icon.AddComponent<AchievementView>();
            Host.SetField(view, "achievement", a);
            return Host.SetField(view, "unlockedSprite", Blank("AchievementUnlocked"));
        }).ToList());
        Button("AchievementListButton", views.transform, "achievements", opener.ShowList);
    }

    // The meta currency (the stars earned in the levels): ability upgrades and a conversion, with their indicators.
    private static void BuildUpgrades(Transform canvas)
    {
        GameObject panel = Ui("Upgrades", canvas);
        var upgrades = panel.AddComponent<AbilitiesUpgrade>();
        Resource quick = Levels.Asset<Resource>("AbilityQuick");
        // The ability, stars and charm resources are all marked persistent before they are used.
        Host.SetField(quick, "_persistent", true);
        // One upgradable ability, AbilityQuick, with the prices 2 and 3; moneyResource is set to
        // the stars resource below.
        Host.SetField(upgrades, "abilities", new List<AbilitiesUpgrade.UpgradableAbility> { new AbilitiesUpgrade.UpgradableAbility { Resource = quick, Prices = new List<int> { 2, 3 } } });
        Resource stars = Levels.Asset<Resource>("Stars");
        Host.SetField(stars, "_persistent", true);
        Host.SetField(upgrades, "moneyResource", stars);
        // Requires a ProfileSaver already on the canvas; each button below saves the profile after
        // its change.
        var saver = canvas.GetComponent<ProfileSaver>();
        // Upgrade runs before SaveProfile, so the save comes after the upgrade.
        Button("UpgradeQuick", panel.transform, "upgrade", () => { upgrades.Upgrade(quick); saver.SaveProfile(); });
        Host.SetField(Label("StarsCount", panel.transform).gameObject.AddComponent<PersistentResourceIndicator>(), "_resource", stars);
        Host.SetField(Label("QuickLevel", panel.transform).gameObject.AddComponent<PersistentResourceIndicator>(), "_resource", quick);
        Resource charm = Levels.Asset<Resource>("Charm");
        Host.SetField(charm, "_persistent", true);
        // The button is made with an empty action, and its work is added as two listeners that run
        // in order: Convert, then SaveProfile.
        Button convert = Button("Convert", panel.transform, "convert", () => { });
        var converter = convert.gameObject.AddComponent<ConvertResource>();
        convert.onClick.AddListener(converter.Convert);
        convert.onClick.AddListener(saver.SaveProfile);
        // Stars are resourceA and charm is resourceB, with factor 2 and value 1.
        Host.SetField(converter, "resourceA", stars);
        Host.SetField(converter, "resourceB", charm);
        Host.SetField(converter, "factor", 2);
        Host.SetField(converter, "value", 1);
        Host.SetField(Label("CharmCount", panel.transform).gameObject.AddComponent<PersistentResourceIndicator>(), "_resource", charm);
        // The money cheat gets the same stars and charm resources.
        var cheat = panel.AddComponent<MoneyCheat>();
        Host.SetField(cheat, "moneyResource", stars);
        Host.SetField(cheat, "persistentCharmResource", charm);
    }
}
