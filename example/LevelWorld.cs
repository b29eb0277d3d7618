// The host's part for a level's world: the nav graph, the base and its workers, the level objects the player gives orders
// on, and the HUD that follows the orders (counters, progress bars, marks, context menu, tooltips, sounds).
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Tooltip;
using Belmera.Game.LevelObject.Components.UIElementsPositions;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Sorting;
using Belmera.Game.Resources;
using Belmera.Game.State;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Common;
using Level;
using Level.Bonuses;
using Level.ContextMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vector2Int = Belmera.Utils.Vector2Int;

public static partial class Scenes
{
    // Where the things of a level stand in the world.
    public static readonly Vector2 Base = new Vector2(0f, -2f);
    /// <summary>
    /// Each object's nav node in BuildWorld is its position plus Vector2.down, e.g. Farm (6, -1)
    /// gives node (6, -2), the same point where Work's waypoint at local (0, -1) lands.
    /// </summary>
    public static readonly Vector2 Farm = new Vector2(6f, -1f);
    public static readonly Vector2 Statue = new Vector2(3f, 2f);
    public static readonly Vector2 Tree = new Vector2(-3f, -1f);
    public static readonly Vector2 Chest = new Vector2(-6f, -1f);

    /// <summary>
    /// One worker is built for each name; the free-worker HUD likewise makes two views, Worker1 and
    /// Worker2.
    /// </summary>
    private static readonly string[] WorkerNames = { "Worker1", "Worker2 Antigone" };

    /// <summary>
    /// params makes the task list empty, not null, when no tasks are passed, and ToList copies the
    /// array into the state's own list.
    /// </summary>
    public static State State(string name, params Task[] tasks)
    {
        var state = new State();
        Host.SetField(state, "_name", name);
        // The result of SetField is returned as the State, the same chaining the other builders
        // here use.
        return Host.SetField(state, "_tasks", tasks.ToList());
    }

    // A level object the mouse can click, in the first of its states.
    public static LevelObject LevelObject(string name, Vector2 position, params State[] states)
    {
        // The constructor adds the sprite renderer, box collider and animator at creation; the 1.5
        // by 1.5 collider box is the area that takes clicks.
        var go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator));
        go.transform.position = position;
        go.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        var levelObject = go.AddComponent<LevelObject>();
        Host.SetField(levelObject, "_states", states.ToList());
        // The object starts in states[0]; called with no states, this indexing throws
        // IndexOutOfRangeException.
        return Host.SetField(levelObject, "_currentStateName", states[0].Name);
    }

    // The work place of an object: a waypoint under it on the graph, and what the workers bring back from each state.
    // A place of the row under the base, whose work place is on the lower path.
    public static Vector2 Row(float x) => new Vector2(x, -4f);

    /// <summary>
    /// Adds a WorkComponent with a single waypoint child one unit below the object and one
    /// WorkResult per (state, resources) pair; with no pairs, as for the chest, _workResults is an
    /// empty list.
    /// </summary>
    private static WorkComponent Work(LevelObject levelObject, params (string state, ResourceValue[] resources)[] results)
    {
        var waypoint = new GameObject("Waypoint").AddComponent<NavGraphPoint>();
        waypoint.transform.SetParent(levelObject.transform, false);
        // For the unscaled fallen tree at (-3, -1), local (0, -1) puts the waypoint at (-3, -2),
        // which is graph node 4.
        waypoint.transform.localPosition = new Vector3(0f, -1f);
        var work = levelObject.gameObject.AddComponent<WorkComponent>();
        Host.SetField(work, "_waypoints", new List<NavGraphPoint> { waypoint });
        return Host.SetField(work, "_workResults", results.Select(r =>
        {
            var result = new WorkResult();
            Host.SetField(result, "_stateName", r.state);
            return Host.SetField(result, "_resources", r.resources.ToList());
        }).ToList());
    }

    /// <summary>
    /// Lays out the nav graph, the base and bat cave points, both workers, and the farm, statue,
    /// fallen tree and chest with their tasks and components.
    /// </summary>
    private static void BuildWorld(GameObject prefabs)
    {
        var graph = new GameObject("NavGraph").AddComponent<NavGraph>();
        // The lower path (under the base, to the bat cave) and the ways to Anubis and to the explorer are walked in levels 3 and 4.
        Host.SetField(graph, "_nodes", new[] { Base, Base + Vector2.right * 3f, Farm + Vector2.down, Statue + Vector2.down, Tree + Vector2.down, Chest + Vector2.down, Fountain + Vector2.down, Rubble + Vector2.down,
            Row(0f) + Vector2.down, Row(-3f) + Vector2.down, Row(-6f) + Vector2.down, Row(3f) + Vector2.down, Row(6f) + Vector2.down, Anubis + Vector2.down, Explorer + Vector2.down, BatCave });
        // Each pair indexes the node array: 0 is the base, 1 the point three units right of it, 2
        // to 5 the farm, statue, tree and chest nodes, and 8 to 12 the row points. The 15 edges
        // join all 16 nodes as a tree rooted at the base; e.g. the statue is reached by 0-1-3,
        // Anubis by 3-13, the bat cave by 12-15.
        var edges = new[] { (0, 1), (1, 2), (1, 3), (0, 4), (4, 5), (0, 6), (6, 7), (0, 8), (8, 9), (9, 10), (8, 11), (11, 12), (3, 13), (7, 14), (12, 15) }.Select(e => new NavGraphEdge(e.Item1, e.Item2)).ToList();
        Host.SetField(graph, "_edges", edges);
        var settings = ScriptableObject.CreateInstance<NavGraphSettings>();
        // Eight entries of 45 degrees, which sum to 360.
        Host.SetField(settings, "_possibleDirections", Enumerable.Repeat(45f, 8).ToArray());
        Host.SetField(graph.gameObject.AddComponent<NavGraphAnglesToDirections>(), "navGraphSettings", settings);

        var basePoint = new GameObject("MainBase").AddComponent<NavGraphPoint>();
        // The context menu's _baseTag and its UnitBase use this same tag.
        basePoint.tag = "Main Base";
        basePoint.transform.position = Base;
        basePoint.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        basePoint.gameObject.AddComponent<CircleGizmo>();
        // The bat cave comes before the decor, so that its spawner (level 3) is the one the net finds.
        var cave = new GameObject("BatCave").AddComponent<NavGraphPoint>();
        cave.tag = "BatCave";
        cave.transform.position = BatCave;
        foreach (string name in WorkerNames)
        {
            // Each worker is an ordinary LevelObject at the base, starting in AtBase, the first of
            // its six states.
            LevelObject worker = LevelObject(name, Base, State("AtBase"), State("Run"), State("Work"), State("RunToBase"), State("Caught"), State("Canceled"));
            worker.GetComponent<BoxCollider2D>().isTrigger = true;
            Host.SetField(worker.gameObject.AddComponent<WorkerComponent>(), "_workerResource", Levels.Asset<WorkerResource>("WorkerResource"));
            worker.GetComponent<NavGraphAgent>().Speed = 3f;
            worker.gameObject.AddComponent<SimpleYSorter>();
            worker.gameObject.AddComponent<HeroInvisibility>();
            worker.gameObject.AddComponent<InvisibleUnit>();
            RenderedUnit(worker, prefabs);
            // The resource icon is a separate sprite child of the worker, handed to its
            // ResourceIcon component.
            var icon = new GameObject("ResourceIcon").AddComponent<SpriteRenderer>();
            icon.transform.SetParent(worker.transform, false);
            Host.SetField(worker.gameObject.AddComponent<ResourceIcon>(), "spriteRenderer", icon);
        }

        // The call passes a name, a number, a state name and resource values; here RepairFarm
        // names Growing and lists 5 Wood and 1 WorkerResource.
        Task repairFarm = Levels.Task("RepairFarm", 3f, "Growing", Levels.Value("Wood", 5f), Levels.Value("WorkerResource", 1f));
        Task harvest = Levels.Task("Harvest", 2f, "Harvested", Levels.Value("WorkerResource", 1f));
        Task fertilize = Levels.Task("Fertilize", 1f, "Growing", Levels.Value("WorkerResource", 1f));
        // The farm offers repairFarm when Ruined or Destroyed, fertilize when Growing or
        // Harvested, harvest when Ripe, and nothing in StopWorking.
        LevelObject farm = LevelObject("Farm", Farm, State("Ruined", repairFarm), State("Growing", fertilize), State("Harvested", fertilize), State("Ripe", harvest), State("StopWorking"), State("Destroyed", repairFarm));
        // Work done in the Harvested state yields 5 Food.
        Work(farm, ("Harvested", new[] { Levels.Value("Food", 5f) }));
        Host.SetField(farm, "_tagCollection", new Belmera.Utils.Tags.TagCollection("TutorialLevel2TomatoesFarm"));
        // The producer's states are Growing and Harvested, its produced state is Ripe with
        // _produceTime 4, and its output point is the waypoint that Work added, found by
        // GetComponentInChildren, so Work must run before this.
        var producer = farm.gameObject.AddComponent<ObjectProducerComponent>();
        Host.SetField(producer, "_produceStates", new List<string> { "Growing", "Harvested" });
        Host.SetField(producer, "_producedState", "Ripe");
        Host.SetField(producer, "_produceTime", 4f);
        Host.SetField(producer, "_outPosition", farm.GetComponentInChildren<NavGraphPoint>());
        var speedUp = farm.gameObject.AddComponent<IncreaseProducerSpeed>();
        Host.SetField(speedUp, "increaseProducerSpeedState", "Growing");
        Host.SetField(speedUp, "increaseProducerSpeedTask", fertilize);
        // In Growing the fertilize task is linked to a speed modifier of 2 on the producer.
        Host.SetField(speedUp, "speedModifier", 2f);
        Host.SetField(farm.gameObject.AddComponent<Highlight>(), "_highlightMaterial", new Material(null) { name = "Highlight" });
        // No torch id is passed, so the mark is lit from the start.
        Host.SetField(AvailableMark(farm), "finalStateName", "Final");
        var positions = farm.gameObject.AddComponent<UIElementsPositionsComponent>();
        var barPosition = new UIElementPosition();
        // The bar template is the WorkProgress object that BuildLevel creates before calling
        // BuildWorld.
        Host.SetField(barPosition, "_prefab", prefabs.transform.Find("WorkProgress").gameObject);
        // The bar is placed 1.2 units above the farm.
        Host.SetField(barPosition, "_elementPosition", new Vector3(0f, 1.2f));
        Host.SetField(positions, "_positions", new List<UIElementPosition> { barPosition });

        Task repairStatue = Levels.Task("RepairStatue", 5f, "Repaired", Levels.Value("Wood", 50f), Levels.Value("WorkerResource", 1f));
        Task cleanStatue = Levels.Task("CleanStatue", 1f, "Broken", Levels.Value("WorkerResource", 1f));
        // Broken offers both tasks; Repaired offers none.
        LevelObject statue = LevelObject("Statue", Statue, State("Broken", repairStatue, cleanStatue), State("Repaired"));
        // Work done while Broken returns 2 Wood, so 25 such results match the 50 Wood that
        // RepairStatue lists.
        Work(statue, ("Broken", new[] { Levels.Value("Wood", 2f) }));
        var glow = statue.gameObject.AddComponent<AdvancedHighlight>();
        Host.SetField(glow, "_highlightMaterial", new Material(null) { name = "Highlight" });
        Host.SetField(glow, "_advancedMaterial", new Material(null) { name = "Glow" });
        // The glow is bounded by the statue's own sprite renderer.
        Host.SetField(glow, "_boundingRenderer", statue.GetComponent<SpriteRenderer>());
        var circle = new GameObject("UpgradeCircle").AddComponent<SpriteRenderer>();
        circle.transform.SetParent(statue.transform, false);
        var arrow = new GameObject("UpgradeArrow").AddComponent<SpriteRenderer>();
        arrow.transform.SetParent(statue.transform, false);
        var upgrade = statue.gameObject.AddComponent<UpgradeAvailableComponent>();
        Host.SetField(upgrade, "circleSpriteRenderer", circle);
        Host.SetField(upgrade, "arrowSpriteRenderer", arrow);
        Host.SetField(upgrade, "grayIcon", Blank("UpgradeGray"));
        Host.SetField(upgrade, "yellowIcon", Blank("UpgradeYellow"));
        // upgradeTask is the same repairStatue instance that the Broken state holds.
        Host.SetField(upgrade, "upgradeTask", repairStatue);

        // Fallen offers ClearTree, naming Cleared; work in Cleared yields 5 Wood.
        LevelObject tree = LevelObject("FallenTree", Tree, State("Fallen", Levels.Task("ClearTree", 2f, "Cleared", Levels.Value("WorkerResource", 1f))), State("Cleared"));
        Work(tree, ("Cleared", new[] { Levels.Value("Wood", 5f) }));
        Host.SetField(tree, "_tagCollection", new Belmera.Utils.Tags.TagCollection("TutorialLevel5Tentacles"));
        // edges[4] is the (4, 5) edge from the tree's node to the chest's; it is the chest's only
        // link to the graph, and it gets the tree as its obstacle with Fallen as its blocking
        // state.
        Host.SetField(edges[4], "_obstacle", tree);
        Host.SetField(edges[4], "_blockingStates", new List<string> { "Fallen" });
        // The state view is a child of the tree that points back at it.
        var view = new GameObject("StateView").AddComponent<LevelObjectView>();
        view.transform.SetParent(tree.transform, false);
        Host.SetField(view, "levelObject", tree);

        LevelObject chest = LevelObject("Chest", Chest, State("Closed", Levels.Task("OpenChest", 1f, "Opened", Levels.Value("WorkerResource", 1f))), State("Opened"));
        // The chest gets its waypoint but no work results; its wood comes from Produces below, 10
        // Wood on entering Opened.
        Work(chest);
        var tooltipState = new TooltipState();
        Host.SetField(tooltipState, "_stateName", "Opened");
        Host.SetField(tooltipState, "_tooltipText", "tooltip_chest_opened");
        // The tooltip has one entry, shown in the Opened state with the text key
        // tooltip_chest_opened.
        Host.SetField(chest.gameObject.AddComponent<TooltipComponent>(), "_states", new List<TooltipState> { tooltipState });
        Produces(chest, "Opened", Levels.Value("Wood", 10f));
        var quest = chest.gameObject.AddComponent<QuestObjectComponent>();
        // The quest mark is hidden once the chest is Opened and sits one unit above it.
        Host.SetField(quest, "hideInStates", new List<string> { "Opened" });
        Host.SetField(quest, "offset", Vector3.up);
    }

    // The mark over an object whose task a worker can do now; in the dark until the torch of that id is lit, when one is given.
    private static CheckTaskAvailable AvailableMark(LevelObject levelObject, int torch = 0)
    {
        var available = new GameObject("TaskAvailable").AddComponent<SpriteRenderer>();
        available.transform.SetParent(levelObject.transform, false);
        // Example: AvailableMark(obj, 3) sets isLighted false and torchID 3, while the default
        // torch of 0 gives isLighted true and torchID 0.
        return With<CheckTaskAvailable>(levelObject.gameObject, ("spriteRenderer", available), ("spriteAvailable", Blank("TaskAvailable")), ("spriteNoResources", Blank("TaskNoResources")),
            ("specialWorkerResourceNeeded", true), ("workerResource", Levels.Asset<WorkerResource>("WorkerResource")), ("isLighted", torch == 0), ("torchID", torch));
    }

    // A ResourceValueProducerComponent: the level gets these resources each time the object enters the state.
    private static void Produces(LevelObject levelObject, string state, params ResourceValue[] resources)
    {
        // A single StateResourceValues entry pairs the state name with the copied list of
        // resources.
        var values = new StateResourceValues();
        Host.SetField(values, "_stateName", state);
        Host.SetField(values, "_resourceValues", resources.ToList());
        With<ResourceValueProducerComponent>(levelObject.gameObject, ("_states", new List<StateResourceValues> { values }));
    }

    private static GameObject IconPrefab(GameObject prefabs, string name)
    {
        // An icon template is a cached template with an Image component added.
        GameObject prefab = Prefab(prefabs, name);
        prefab.AddComponent<Image>();
        return prefab;
    }

    // The HUD of the orders: resource counters, free workers, flying resources, progress bars, task marks, blocked paths,
    // quest marks, the context menu and the sounds of orders refused.
    private static void BuildOrdersHud(Transform canvas, Transform hud, GameObject prefabs, BonusButton bonusButton)
    {
        // One counter label per resource, FoodCount and WoodCount, each bound to its Resource
        // asset; the same two resources form the flying drawer's white list below.
        foreach (string resource in new[] { "Food", "Wood" })
        {
            Host.SetField(Label(resource + "Count", hud).gameObject.AddComponent<ResourceIndicator>(), "_resource", Levels.Asset<Resource>(resource));
        }
        var workers = Ui("FreeWorkers", hud).AddComponent<AvailableWorkerController>();
        Host.SetField(workers, "workerName", "Worker");
        // Range(1, 2) yields Worker1 and Worker2 as views under FreeWorkers.
        Host.SetField(workers, "views", Enumerable.Range(1, 2).Select(i => Ui("Worker" + i, workers.transform)).ToList());

        GameObject item = Prefab(prefabs, "ResourceValueDrawerItem");
        item.AddComponent<TextMeshProUGUI>();
        // Each flying item template is a cached TextMeshProUGUI label with a MoveDelta of 50.
        item.AddComponent<ResourceValueDrawerItem>().MoveDelta = 50f;
        var flying = Ui("ResourceValueDrawer", canvas).AddComponent<ResourceValueDrawer>();
        // Flights last 0.5 and resources are spaced 0.1 apart.
        Host.SetField(flying, "_flightDuration", 0.5f);
        Host.SetField(flying, "_secondsBetweenResources", 0.1f);
        Host.SetField(flying, "_whiteList", new[] { Levels.Asset<Resource>("Food"), Levels.Asset<Resource>("Wood") });
        Host.SetField(flying, "_resourceValueDrawerItemPrefab", item);
        // The BonusButton passed in from BuildBonuses in BuildLevel.
        Host.SetField(flying, "bonusButton", bonusButton);

        var progress = Ui("ProgressDrawer", canvas).AddComponent<ProgressDrawer>();
        // The same WorkProgress template that the farm's bar position uses.
        GameObject bar = prefabs.transform.Find("WorkProgress").gameObject;
        Host.SetField(progress, "progressPrefab", bar);
        Host.SetField(progress, "waitingUnits", new List<string>());
        GameObject selected = Ui("WorkProgressDrawer", canvas);
        var selectedDrawer = selected.AddComponent<WorkProgressDrawer>();
        // _workProgress is the drawer's own object, with the Bar image as its child.
        Host.SetField(selectedDrawer, "_workProgress", selected);
        Host.SetField(selectedDrawer, "_bar", Ui("Bar", selected.transform).AddComponent<Image>());
        Host.SetField(Ui("TaskMarks", canvas).AddComponent<TaskMarkDrawer>(), "_checkIcon", IconPrefab(prefabs, "TaskMark"));
        var blocked = Ui("BlockedPathDrawer", canvas).AddComponent<BlockedPathDrawer>();
        Host.SetField(blocked, "_blockedIcon", IconPrefab(prefabs, "PathBlocked"));
        Host.SetField(blocked, "_crossIcon", IconPrefab(prefabs, "PathCross"));
        Host.SetField(blocked, "_freeIcon", IconPrefab(prefabs, "PathFree"));
        GameObject indicator = IconPrefab(prefabs, "UpgradeIndicator");
        var upgradeIndicator = indicator.AddComponent<UpgradeIndicator>();
        // _image is the Image that IconPrefab added to the same template.
        Host.SetField(upgradeIndicator, "_image", indicator.GetComponent<Image>());
        Host.SetField(Ui("UpgradeIndicators", canvas).AddComponent<UpgradeIndicatorDrawer>(), "_icon", indicator);
        Host.SetField(Ui("QuestMarks", canvas).AddComponent<QuestMarkDrawer>(), "questIcon", IconPrefab(prefabs, "QuestMark"));
        GameObject ui = Prefab(prefabs, "ObjectsUi");
        ui.AddComponent<Canvas>();
        // The ObjectsUi template carries its own Canvas and is given to the UILoader.
        Host.SetField(Ui("UILoader", canvas).AddComponent<UILoader>(), "_prefabForUi", ui);

        // The level canvas gets its Canvas component here, after the drawers above were parented
        // under it.
        canvas.gameObject.AddComponent<Canvas>();
        GameObject menu = Ui("ContextMenu", canvas);
        var contextMenu = menu.AddComponent<Level.ContextMenu.ContextMenu>();
        GameObject buttons = Ui("Buttons", menu.transform);
        buttons.AddComponent<CircleLayoutGroup>();
        GameObject menuItem = IconPrefab(prefabs, "ContextMenuItem");
        menuItem.AddComponent<ContextMenuItem>();
        // Four offsets, each 100.
        Host.SetField(contextMenu, "offsets", new[] { 100f, 100f, 100f, 100f });
        // The only button look: hover, normal and pressed sprites and a task list holding the
        // CleanStatue asset.
        var look = new ContextMenuButton { hover = Blank("ButtonHover"), normal = Blank("ButtonNormal"), pressed = Blank("ButtonPressed"), tasks = new List<Task> { Levels.Asset<Task>("CleanStatue") } };
        Host.SetField(contextMenu, "contextMenuButtons", new List<ContextMenuButton> { look });
        // Matches the Main Base tag set on the base point in BuildWorld.
        Host.SetField(contextMenu, "_baseTag", "Main Base");
        Host.SetField(contextMenu, "unitsBases", new List<UnitBase> { new UnitBase { baseTag = "Main Base", workerResource = Levels.Asset<WorkerResource>("WorkerResource") } });
        Host.SetField(contextMenu, "TaskUnavailableSound", Levels.Sound("TaskUnavailable"));
        Host.SetField(contextMenu, "_levelObjectClick", Levels.Sound("LevelObjectClick"));
        Host.SetField(contextMenu, "_contextMenuItemPrefab", menuItem);
        Host.SetField(contextMenu, "_buttonsContainer", buttons.transform);
        // The Exit button calls contextMenu.Clear and is stored as exitButton.
        Host.SetField(contextMenu, "exitButton", Button("Exit", menu.transform, "cancel", contextMenu.Clear).gameObject);

        // The sound components sit on a root object of their own, outside the canvas.
        GameObject sounds = new GameObject("Sounds");
        Host.SetField(sounds.AddComponent<TaskSound>(), "sound", Levels.Sound("TaskAdded"));
        Host.SetField(sounds.AddComponent<NoPathSound>(), "_noPathSound", Levels.Sound("NoPath"));
        Host.SetField(sounds.AddComponent<NoResoureSound>(), "_noResourceSound", Levels.Sound("NoResource"));
        var mask = new GameObject("TooltipMask").AddComponent<SpriteMask>();
        // The mask starts disabled; TooltipSpriteMask holds both it and the tooltip object.
        mask.enabled = false;
        var tooltipMask = mask.gameObject.AddComponent<TooltipSpriteMask>();
        // Transform.Find with a plain name searches only direct children, so a Tooltip object must
        // sit right under the level canvas; BuildLevel calls Tooltip before this method.
        Host.SetField(tooltipMask, "tooltip", canvas.Find("Tooltip").gameObject);
        Host.SetField(tooltipMask, "spriteMask", mask);
    }

    private static GameObject WorkProgressPrefab(GameObject prefabs)
    {
        GameObject bar = Ui("WorkProgress", prefabs.transform);
        var progress = bar.AddComponent<WorkProgress>();
        // Fill, Frame and Icon become _bar, _image1 and _image2 of the bar's WorkProgress
        // component.
        Host.SetField(progress, "_bar", Ui("Fill", bar.transform).AddComponent<Image>());
        Host.SetField(progress, "_image1", Ui("Frame", bar.transform).AddComponent<Image>());
        Host.SetField(progress, "_image2", Ui("Icon", bar.transform).AddComponent<Image>());
        return bar;
    }
}
