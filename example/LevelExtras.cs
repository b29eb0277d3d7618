// The host's part for what a level holds beside the orders: bonus buttons, the sandglass, hidden objects and their popups,
// the gem popup, the quest counters with their reward popup, the levels' tutorial steps and what they point at. The hidden
// object of Level 41 is the key of Bonus Level 2.
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Tags;
using Level.Bonuses;
using Level.Tutorial;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static readonly Vector2 Sandglass = new Vector2(-3f, 3f);
    public static readonly Vector2 HiddenObject = new Vector2(7.5f, 3.5f);

    private static Button BonusButton(Transform bonuses, string name)
    {
        Button button = Button(name, bonuses, "bonus_" + name, () => { });
        Host.SetField(button.gameObject.AddComponent<BonusButtonLock>(), "panel", Ui("Lock", button.transform, false));
        return button;
    }

    // A bonus button that applies its bonus, then cools down.
    private static BonusButton TimedBonusButton(Transform bonuses, string name, Bonus bonus, float cooldown)
    {
        Button button = BonusButton(bonuses, name);
        var bonusButton = button.gameObject.AddComponent<BonusButton>();
        button.onClick.AddListener(bonusButton.Activate);
        Host.SetField(bonusButton, "_bonus", bonus);
        Host.SetField(bonusButton, "_cooldown", cooldown);
        Host.SetField(bonusButton, "_button", button);
        Host.SetField(bonusButton, "_barImage", Ui("Cooldown", button.transform).AddComponent<Image>());
        return Host.SetField(bonusButton, "_activateSound", Levels.Sound("BonusActivated"));
    }

    // Adrenaline takes time off the clock; ObjectProduce and WorkSpeed make the producers work twice as fast for a while.
    private static BonusButton BuildBonuses(Transform hud)
    {
        GameObject bonuses = Ui("Bonuses", hud);
        var time = Levels.Asset<LevelTimeBonus>("Adrenaline");
        Host.SetField(time, "_time", 15f);
        BonusButton bonus = TimedBonusButton(bonuses.transform, "Adrenaline", time, 20f);

        Button produce = BonusButton(bonuses.transform, "ObjectProduce");
        var momentary = produce.gameObject.AddComponent<BonusButtonMomentary>();
        produce.onClick.AddListener(momentary.Activate);
        var faster = Bonus<ResourceValueProducerSpeedBonus>("ProduceFaster", 10f);
        var produceBonus = Levels.Asset<MomentaryBonus>("ProduceBonus");
        Host.SetField(produceBonus, "_bonuses", new List<Bonus> { faster });
        Host.SetField(momentary, "bonus", produceBonus);
        Host.SetField(momentary, "cooldown", 30f);
        Host.SetField(momentary, "button", produce);
        Host.SetField(momentary, "barImage", Ui("Cooldown", produce.transform).AddComponent<Image>());
        Host.SetField(momentary, "activateSound", Levels.Sound("BonusActivated"));
        Host.SetField(momentary, "readySound", Levels.Sound("BonusReady"));
        TimedBonusButton(bonuses.transform, "WorkSpeed", Bonus<ResourceValueProducerSpeedBonus>("WorkSpeed", 10f), 30f);
        Ui("BonusArrow", bonuses.transform, false).AddComponent<BonusArrow>();
        return bonus;
    }

    private static void BuildLevelExtras(string scene, Transform canvas, Transform hud, GameObject prefabs)
    {
        Task turn = Levels.Task("TurnSandglass", 1f, "Turned", Levels.Value("WorkerResource", 1f));
        LevelObject sandglass = LevelObject("Sandglass", Sandglass, State("Idle", turn), State("Turned"));
        var sandglassWork = new GameObject("Waypoint").AddComponent<Belmera.Game.NavGraph.NavGraphPoint>();
        sandglassWork.transform.SetParent(sandglass.transform, false);
        sandglassWork.transform.localPosition = Vector2.down * 5f;
        Host.SetField(sandglass.gameObject.AddComponent<Belmera.Game.LevelObject.Components.Work.WorkComponent>(), "_waypoints", new List<Belmera.Game.NavGraph.NavGraphPoint> { sandglassWork });
        var sandglassBonus = Levels.Asset<LevelTimeBonus>("Sandglass");
        Host.SetField(sandglassBonus, "_time", 30f);
        Host.SetField(sandglass.gameObject.AddComponent<global::Sandglass>(), "sandglassBonus", sandglassBonus);
        Host.SetField(sandglass.GetComponent<global::Sandglass>(), "targetState", "Turned");

        Host.RegisterResource("HOB_PS", Prefab(prefabs, "HOB_PS"));
        string[] hobs = { "HOBAmulet", "HOBBag" };
        if (!scene.StartsWith("Bonus"))
        {
            var hob = new GameObject("HiddenObject", typeof(SpriteRenderer), typeof(BoxCollider2D)).AddComponent<MetaObject>();
            hob.transform.position = HiddenObject;
            Host.SetField(hob, "hobResource", Levels.Asset<Resource>(scene == "Level 41" ? "BonusKey" : hobs[(int.Parse(scene.Split(' ')[1]) - 1) % 2]));
            Host.SetField(hob, "sound", Levels.Sound("HiddenObjectFound"));
        }
        GameObject popup = Ui("HiddenObjectWindow", canvas);
        ((RectTransform)popup.transform).anchoredPosition = new Vector2(-225f, 0f);
        var window = popup.AddComponent<HiddenObjectWindow>();
        Host.SetField(window, "speed", 10f);
        Host.SetField(window, "delay", 1f);
        Host.SetField(window, "sprites", Artifacts.Concat(new[] { "HOBBook", "HOBChain", "HOBOrb", "HOBRing", "HOBStaff", "HOBSword" }).Select(Blank).ToList());
        Host.SetField(window, "_image", Ui("Icon", popup.transform).AddComponent<Image>());
        Host.SetField(window, "_count", Label("Count", popup.transform));
        GameObject info = Ui("HiddenObjectInfo", hud);
        var label = Ui("Label", info.transform).AddComponent<HiddenObjectLabel>();
        Host.SetField(label, "label", Label("Text", label.transform));
        Host.SetField(label, "resourceName", "HOBAmulet");
        Host.SetField(label, "foundKey", "hob_found");
        Host.SetField(label, "notFoundKey", "hob_not_found");
        Host.SetField(info.AddComponent<HOBInfoDetector>(), "hobLabel", label.gameObject);
        var counter = Ui("HiddenObjectCounter", info.transform).AddComponent<HiddenObjectCounter>();
        Host.SetField(counter, "counter", Label("Count", counter.transform));
        Host.SetField(counter, "resourceName", "HOB");

        GameObject gem = Ui("GemWindow", canvas);
        ((RectTransform)gem.transform).anchoredPosition = new Vector2(-225f, 100f);
        var gems = gem.AddComponent<GemWindow>();
        Label("Text", gem.transform);
        Host.SetField(gems, "speed", 10f);
        Host.SetField(gems, "delay", 1f);
        Host.SetField(gems, "tasks", new List<Task> { Levels.Asset<Task>("OpenChest") });
        Host.SetField(gems, "sprites", new List<Sprite> { Blank("Emerald") });
        Host.SetField(gems, "_image", Ui("Icon", gem.transform).AddComponent<Image>());

        QuestTable builder = Quest("quest_builder");
        var tasks = new GameObject("QuestTasks").AddComponent<QuestController>();
        Host.SetField(tasks, "quest", builder);
        Host.SetField(tasks, "acceptableTasks", new List<Task> { Levels.Asset<Task>("RepairFarm"), Levels.Asset<Task>("ClearTree") });
        var bonusQuest = tasks.gameObject.AddComponent<QuestControllerBonuses>();
        Host.SetField(bonusQuest, "quest", Quest("quest_bonuses"));
        Host.SetField(bonusQuest, "acacceptableBonuses", new List<Bonus> { Levels.Asset<LevelTimeBonus>("Adrenaline") });
        var food = tasks.gameObject.AddComponent<QuestControllerResources>();
        Host.SetField(food, "quest", Quest("quest_food"));
        Host.SetField(food, "targetResource", Levels.Asset<Resource>("Food"));
        GameObject reward = Ui("QuestPopUp", canvas);
        ((RectTransform)reward.transform).anchoredPosition = new Vector2(-260f, -100f);
        var rewardPopup = reward.AddComponent<QuestPopUpWindow>();
        Host.SetField(rewardPopup, "speed", 10f);
        Host.SetField(rewardPopup, "delay", 1f);
        Host.SetField(rewardPopup, "icon", Ui("Icon", reward.transform).AddComponent<Image>());
        Host.SetField(rewardPopup, "countLabel", Label("Count", reward.transform));

        var antigone = new GameObject("AntigonePoint").AddComponent<AntigonePoint>();
        antigone.transform.position = Statue + Vector2.down;
        antigone.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        Host.SetField(antigone, "targetObject", GameObject.Find("Statue").GetComponent<LevelObject>());
        Host.SetField(antigone, "targetState", "Repaired");
        Host.SetField(antigone, "pause", 1f);
    }

    // A quest of the map's buildings, opened by an achievement and counted in the levels; its reward is paid in charms.
    public static QuestTable Quest(string name)
    {
        var quest = Levels.Asset<QuestTable>(name);
        Host.SetField(quest, "questName", name);
        Achievements opener = name == "quest_builder" ? Achievements.LA_THREE_STARS_LEVELS_COMPLETE_5 : name == "quest_bonuses" ? Achievements.LA_COMPLETE_LEVEL_10 : Achievements.LA_SPECIAL_COLLECT_100_RES;
        Host.SetField(quest, "achievements", new List<Achievements> { opener });
        Host.SetField(quest, "moneyResource", Levels.Asset<Resource>("Charm"));
        Host.SetField(quest, "targetCount", new List<int> { 2, 4 });
        Host.SetField(quest, "reward", new List<int> { 3, 5 });
        Host.SetField(quest, "icon", Blank(name));
        return quest;
    }

    // The levels' tutorials. The first level's: the farm's repair when the farm can be repaired; then the fallen tree, until
    // the player clicks it; then the chest, until the player closes the step. The others: a step each time the game tells that
    // a tagged object's task can be done or has been ordered, that a bonus tutorial points at its bonus or a bonus is used, or
    // that the druid casts or the mouse eats the cheese.
    // A step told as its own object's work ends has no arrow: the end of a task on an object hides the arrows over it.
    public static List<Level.Tutorial.Tutorial> Tutorials(string scene)
    {
        switch (scene)
        {
            case "Level 1":
                var farm = Step(scene, 1, Levels.Asset<TutorialRestoreTomatoesFarmAvailableTrigger>("FarmAvailable"), "TutorialLevel2TomatoesFarm", Levels.Asset<Task>("RepairFarm"));
                var tree = Step(scene, 2, AfterStep(0), "TutorialLevel5Tentacles");
                Host.SetField(tree, "_closeTrigger", Levels.Asset<TutorialKillTentacleAssignTrigger>("TreeAssigned"));
                return new List<Level.Tutorial.Tutorial> { farm, tree, Step(scene, 3, AfterStep(1), null) };
            case "Level 2":
                return Steps(scene, On<TutorialKillTentacleAvailableTrigger>("TutorialLevel5Tentacles"), On<TutorialRemoveSpearTrapAvailableTrigger>("TutorialLevel1SpearTrap"),
                    On<TutorialIncreaseProducerSpeedAssignTrigger>(), On<TutorialUpgradeSawmillAvailableTrigger>("TutorialLevel15Sawmill"));
            case "Level 3":
                return Steps(scene, On<TutorialKillBeastAvailableTrigger>("TutorialLevel8Beast"), On<TutorialKillBeastAssignTrigger>(), On<TutorialBuildDruidHutAvailableTrigger>("TutorialLevel5DruidHut"),
                    On<Level.DruidTrigger>(), On<Level.MouseTrigger>());
            case "Level 4":
                return Steps(scene, On<TutorialPushLeverAvailableTrigger>("TutorialLevel6Lever"), On<TutorialPushButton1AvailableTrigger>("TutorialLevel4Button1"),
                    On<TutorialPushButton2AvailableTrigger>("TutorialLevel4Button2"));
            case "Level 10":
                return Steps(scene, On<TutorialBuildHunterHouseAvailableTrigger>("TutorialLevel8HunterBase"), On<TutorialArrowPositionChangedTrigger>(), On<TutorialBonusActivatedTrigger>(),
                    On<TutorialBuildHouseInThicket2AvailableTrigger>(), On<TutorialBuildHouseInThicket2AssignTrigger>());
            case "Level 40":
                return Steps(scene, On<TutorialBuildAltarSpiritsAvailableTrigger>("TutorialLevel15AltarSpirits"), On<TutorialArrowPositionChangedTrigger>(), On<TutorialBonusActivatedTrigger>(),
                    On<TutorialRestoreAncientAsh2AvailableTrigger>(), On<TutorialRestoreAncientAsh2AssignTrigger>());
            case "Level 41":
                return Steps(scene, On<TutorialRemoveDiamondBlockAvailableTrigger>("TutorialLevel24DiamondBlock"));
            case "Level 42":
                return Steps(scene, On<TutorialRepairPortalAvailableTrigger>("TutorialLevel24Portal"));
        }
        return new List<Level.Tutorial.Tutorial>();
    }

    // A step's trigger, and the tag of the objects its arrows point at (none: the step has its close button).
    private static (Belmera.Common.Triggers.BaseTrigger trigger, string tag) On<T>(string tag = null) where T : Belmera.Common.Triggers.BaseTrigger => (Levels.Asset<T>(typeof(T).Name), tag);

    private static List<Level.Tutorial.Tutorial> Steps(string scene, params (Belmera.Common.Triggers.BaseTrigger trigger, string tag)[] steps)
    {
        return steps.Select((step, i) => Step(scene, i + 1, step.trigger, step.tag)).ToList();
    }

    private static TutorialTrigger AfterStep(int index)
    {
        return Levels.Trigger<TutorialTrigger>("AfterTutorial" + index, t =>
        {
            Host.SetField(t, "_eventSubtype", TutorialEventType.Hide);
            Host.SetField(t, "_tutorialIndex", index);
        });
    }

    private static Level.Tutorial.Tutorial Step(string scene, int number, Belmera.Common.Triggers.BaseTrigger trigger, string tag, params Task[] restrictedTasks)
    {
        var step = Levels.Asset<Level.Tutorial.Tutorial>(scene + " Tutorial " + number);
        Host.SetField(step, "_trigger", trigger);
        Host.SetField(step, "_text", $"tutorial_{scene.Split(' ')[1]}_{number}");
        Host.SetField(step, "_speakerText", "speaker_antigone");
        Host.SetField(step, "_position", number % 2 == 1 ? Position.Left : Position.Right);
        Host.SetField(step, "_tagCollection", tag == null ? new TagCollection() : new TagCollection(tag));
        return Host.SetField(step, "_restrictedTasks", restrictedTasks);
    }

    // What the tutorials point at: the tags and available-marks of the objects that raise their steps, a torch of the
    // fourth level for each of its cycle levers, lit when a lever of the maze goes down; the bonus tutorials of levels 2,
    // 10 and 40 with their arrows, and the house in the thicket and the ancient ash that levels 10 and 40 restore in two orders.
    private static void BuildTutorialObjects(string scene)
    {
        switch (scene)
        {
            case "Level 2":
                AvailableMark(Tagged("FallenTree"));
                AvailableMark(Tagged("Chest", "TutorialLevel1SpearTrap"));
                Tagged("Farm", "TutorialLevel15Sawmill");
                BonusTutorial<Level5Bonus>();
                break;
            case "Level 3":
                AvailableMark(Tagged("Anubis", "TutorialLevel8Beast"));
                AvailableMark(Tagged("Cheese", "TutorialLevel5DruidHut"));
                break;
            case "Level 4":
                AvailableMark(Tagged("Lever0", "TutorialLevel6Lever"));
                for (int torch = 1; torch <= 2; torch++)
                {
                    With<Torch>(GameObject.Find("Lever" + (torch - 1)), ("enabledStates", new List<string> { "Down" }), ("ID", torch));
                    AvailableMark(Tagged("CycleLever" + (char)('A' + torch - 1), "TutorialLevel4Button" + torch), torch);
                }
                break;
            case "Level 10":
                BonusTutorial<Level10Bonus>(("task", TwoOrders("HouseInThicket", new[] { "Idle", "Idle 2", "Built" }, new[] { "ClearThicket", "BuildHouse" }, "TutorialLevel8HunterBase", "TutorialLevel3HouseInThicket")));
                break;
            case "Level 40":
                BonusTutorial<Level7Bonus>(("tasks", new[] { TwoOrders("AncientAsh", new[] { "State1", "State2", "State3" }, new[] { "RestoreAsh", "RestoreAsh2" }, "TutorialLevel15AltarSpirits", "TutorialLevel3AncientAsh") }));
                break;
            case "Level 41":
                AvailableMark(Tagged("Rubble", "TutorialLevel24DiamondBlock"));
                break;
            case "Level 42":
                AvailableMark(Tagged("Fountain", "TutorialLevel24Portal"));
                break;
        }
    }

    // The level object of that name, with these tags added to its own.
    private static LevelObject Tagged(string name, params string[] tags)
    {
        var levelObject = GameObject.Find(name).GetComponent<LevelObject>();
        return Host.SetField(levelObject, "_tagCollection", new TagCollection(levelObject.TagCollection.Tags.Concat(tags).ToArray()));
    }

    // An object the player restores in two orders, from its first state through the second to the last; the first order.
    private static Task TwoOrders(string name, string[] states, string[] tasks, params string[] tags)
    {
        Task first = Levels.Task(tasks[0], 2f, states[1], Levels.Value("WorkerResource", 1f));
        LevelObject levelObject = LevelObject(name, Row(3f), State(states[0], first), State(states[1], Levels.Task(tasks[1], 3f, states[2], Levels.Value("WorkerResource", 1f))), State(states[2]));
        Work(levelObject);
        Host.SetField(levelObject, "_tagCollection", new TagCollection(tags));
        AvailableMark(levelObject);
        return first;
    }

    // A bonus tutorial with its arrow, which it puts over its bonus button.
    private static void BonusTutorial<T>(params (string field, object value)[] fields) where T : Component
    {
        var tutorial = new GameObject(typeof(T).Name);
        With<T>(tutorial, fields.Append(("arrow", Child(tutorial.transform, "Arrow", true, typeof(SpriteRenderer)).transform)).ToArray());
    }
}
