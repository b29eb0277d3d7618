// The host's part for the enemies, animals and special units of "Level 3" and the puzzles and epic events of "Level 4",
// as their scene files wire them: each enemy acts when a unit comes into its sight or its state says so, the puzzles answer
// the orders and clicks of the player, and the epic events switch their objects.
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Tags;
using Level;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static readonly Vector2 Anubis = new Vector2(6f, 2f);
    public static readonly Vector2 Explorer = new Vector2(-4.5f, 2f);
    public static readonly Vector2 BatCave = new Vector2(9f, -5f);

    private static LevelObject[] Workers => WorkerNames.Select(w => GameObject.Find(w).GetComponent<LevelObject>()).ToArray();

    // What an enemy sees: a unit that runs into the zone wakes the enemy from the state it rests in to that state.
    private static void Sight(LevelObject enemy, Vector2 position, string state)
    {
        // The enemy's state at build time is read once and kept as its resting state; a later
        // change to the enemy's state does not update it.
        string rest = enemy.CurrentStateName;
        // Each enemy gets its own zone named after it, such as "BeholderSight", sized 0.2 by 1 at
        // the given position. The Door on that zone is handed the closure below in its unityEvent
        // field.
        With<Door>(Zone(enemy.name + "Sight", position, new Vector2(0.2f, 1f)), ("unityEvent", Event(() =>
        {
            // A unit entering the zone only has an effect while the enemy is still in its resting
            // state. For the beholder, which rests in Idle, an entry while it is Idle sets Fire;
            // an entry while it is already in Fire does nothing.
            if (enemy.CurrentStateName == rest)
            {
                enemy.SetState(state);
            }
        })));
    }

    /// <summary>
    /// SetParent with false keeps the new object's local transform at zero, so the child sits on
    /// its parent's origin rather than at the world origin. The component types are attached when
    /// the object is created, and the active flag is applied only after parenting.
    /// </summary>
    private static GameObject Child(Component parent, string name, bool active = true, params System.Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// The asset comes back from Host.SetField with _duration already written. For example,
    /// Bonus&lt;Bonus&gt;("Slow", 5f) returns the Slow asset with _duration 5, and BuildBaseSwitch
    /// uses the same call to set RunToNewBase to 0.
    /// </summary>
    private static T Bonus<T>(string name, float duration) where T : Bonus => Host.SetField(Levels.Asset<T>(name), "_duration", duration);

    /// <summary>
    /// The Anubis health bar is built for every scene; any scene name other than "Level 3" or
    /// "Level 4" gets the bar alone.
    /// </summary>
    private static void BuildEpics(string scene, Transform hud, GameObject prefabs)
    {
        GameObject health = Ui("AnubisHealth", hud);
        // The bar reads the AnubisHealth resource, the same one BuildAnubis lowers by 1 on each
        // Hurt.
        With<HealthBar>(Ui("Fill", health.transform).AddComponent<Image>().gameObject, ("resource", Levels.Asset<Resource>("AnubisHealth")));
        if (scene == "Level 3")
        {
            // BuildEnemies looks up hud.Find("Bonuses"), so the Bonuses panel that BuildBonuses
            // creates under the same HUD has to exist before this call.
            BuildEnemies(hud, prefabs);
        }
        else if (scene == "Level 4")
        {
            // Level 4's levers and cycle levers are created here by name, and BuildTutorialObjects
            // later finds Lever0, Lever1, CycleLeverA and CycleLeverB with GameObject.Find. That
            // lookup only succeeds after this call.
            BuildPuzzles(prefabs);
        }
    }

    // Level 3: the beholder and the druid catch the units they see, Autolycus casts debuffs, Anubis attacks, marauders
    // stop the farm, the forest god wakes, a goat hops between haystacks, a mouse steals the cheese, a bat meets the
    // net; the helicopter rescues an explorer, portals hurry the units on.
    private static void BuildEnemies(Transform hud, GameObject prefabs)
    {
        // A single shield asset, with _duration 10, is both the button's bonus (cooldown 8) and
        // every worker's shieldBonus in the loop below.
        var shield = Bonus<Bonus>("AntigoneShield", 10f);
        TimedBonusButton(hud.Find("Bonuses"), "AntigoneShield", shield, 8f);
        // Slow and Weak each get _duration 5. Each worker's DebuffableComponent receives them, and
        // Autolycus receives them again in his bonuses list together with Drought.
        Bonus slow = Bonus<Bonus>("Slow", 5f), weak = Bonus<Bonus>("Weak", 5f);
        var drought = Bonus<ResourceValueProducerSpeedBonus>("Drought", 5f);
        // Drought's _speedModifier of 0.5 goes with the same asset to the farm's
        // DebuffableProductionBuilding and to Autolycus.
        Host.SetField(drought, "_speedModifier", 0.5f);
        // A single Stone object under prefabs is shared as stonePrefab by all the workers.
        GameObject stone = Child(prefabs.transform, "Stone", true, typeof(SpriteRenderer));
        foreach (LevelObject worker in Workers)
        {
            // Each worker gets its own trigger circle, which is passed to its BeholderTarget as
            // circleCollider.
            var shadow = Child(worker, "Shadow", true, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
            shadow.isTrigger = true;
            // isNotTarget is false only for the worker named "Worker1"; every other worker is
            // marked true.
            var target = With<BeholderTarget>(worker.gameObject, ("isNotTarget", worker.name != "Worker1"), ("states", new List<string> { "Run", "Work" }), ("shieldBonus", shield),
                ("circleCollider", shadow), ("stonePrefab", stone));
            // target is declared inside the loop body, so each worker's Caught action calls
            // DoStone on that worker's own BeholderTarget, one second after the Caught state is
            // reached.
            With<ActionOnState>(worker.gameObject, ("targetState", "Caught"), ("delay", 1f), ("_event", Event(target.DoStone)));
            // Both particle children start inactive, and Caught is listed in
            // restrictedStatesForParticles.
            With<DebuffableComponent>(worker.gameObject, ("moveDebuff", slow), ("workDebuff", weak), ("moveParticle", Child(worker, "SlowRun", false)), ("workParticle", Child(worker, "SlowWork", false)),
                ("restrictedStatesForParticles", new List<string> { "Caught" }));
            worker.gameObject.AddComponent<PortalableUnit>();
        }
        // Only PortalIn, at (-1.2, -2), gets the PortalFlash particle. PortalOut sits 0.8 to its
        // left with a plain Portal, and PortalFog is a wider 0.4 zone carrying PortalFilled.
        With<Portal>(Zone("PortalIn", new Vector2(-1.2f, -2f), new Vector2(0.2f, 1f)), ("particle", Child(prefabs.transform, "PortalFlash", true, typeof(ParticleSystem)).GetComponent<ParticleSystem>()));
        Zone("PortalOut", new Vector2(-2f, -2f), new Vector2(0.2f, 1f)).AddComponent<Portal>();
        Zone("PortalFog", new Vector2(-4.8f, -5f), new Vector2(0.4f, 1f)).AddComponent<PortalFilled>();

        // The same pray task is placed on both the Cursed and Blessed states of the idol. The
        // bat's HauntIdol task in BuildPests leads the idol back to Cursed.
        Task pray = Levels.Task("PrayIdol", 1f, "Blessed", Levels.Value("WorkerResource", 1f));
        LevelObject idol = LevelObject("Idol", Row(6f), State("Cursed", pray), State("Blessed", pray));
        // Food 2 is tied to the Blessed state.
        Work(idol, ("Blessed", new[] { Levels.Value("Food", 2f) }));
        LevelObject beholder = LevelObject("Beholder", new Vector2(4.5f, -6f), State("Idle"), State("Fire"));
        With<Beholder>(beholder.gameObject, ("radius", 1.5f));
        Delays(beholder, ("Fire", 2f, "Idle"));
        // The beholder rests in Idle. A unit entering at (4.2, -5) sets Fire, and the Delays entry
        // pairs Fire with 2 and Idle.
        Sight(beholder, new Vector2(4.2f, -5f), "Fire");

        Task gather = Levels.Task("GatherHay", 2f, "Free", Levels.Value("WorkerResource", 1f));
        // The index i names the stacks Haystack1 at x -6 and Haystack2 at x 3. Each stack is
        // marked free for the goat, and their transforms become the goat's jumpPoints in this
        // order.
        var haystacks = new[] { -6f, 3f }.Select((x, i) =>
        {
            LevelObject haystack = LevelObject("Haystack" + (i + 1), Row(x), State("Free", gather), State("WaitWorker", gather), State("Goated"), State("Occupied"));
            Work(haystack, ("Free", new[] { Levels.Value("Food", 1f) }));
            haystack.gameObject.AddComponent<GoatPoint>().IsFree = true;
            return haystack.transform;
        }).ToList();
        // The goat starts at Row(-6), the same x as Haystack1.
        LevelObject goat = LevelObject("Goat", Row(-6f), State("Grounded"), State("Check"), State("Teleporting"), State("Teleported"), State("Jump"), State("Charmed"));
        // The goat carries the "Bull" tag and a trigger collider, alongside the BullStone
        // component on the boulder below.
        goat.tag = "Bull";
        goat.GetComponent<BoxCollider2D>().isTrigger = true;
        With<Goat>(goat.gameObject, ("isCyclic", true), ("jumpPoints", haystacks));
        // Read as state, delay and next state: Grounded goes to Check after 4, Teleporting goes to
        // Teleported after 1, and Charmed goes back to Grounded after 4. The sight zone at (1.9,
        // -5) also sets Check.
        Delays(goat, ("Grounded", 4f, "Check"), ("Teleporting", 1f, "Teleported"), ("Charmed", 4f, "Grounded"));
        Sight(goat, new Vector2(1.9f, -5f), "Check");
        LevelObject boulder = LevelObject("Boulder", new Vector2(3.6f, -4.6f), State("Intact"), State("Final"));
        boulder.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        boulder.gameObject.AddComponent<BullStone>();

        LevelObject druid = LevelObject("Druid", new Vector2(-4.5f, -6.5f), State("Idle"), State("Processing"), State("Fire"), State("Fired"));
        // The druid's tag collection is replaced with "Gizborn" alone, not appended to.
        Host.SetField(druid, "_tagCollection", new TagCollection("Gizborn"));
        With<DruidComponent>(druid.gameObject, ("AttackWorkers", true), ("_processingTime", 1.5f));
        // Processing has no Delays entry here; its duration is given to DruidComponent as
        // _processingTime 1.5. Fire goes to Fired after 0.5.
        Delays(druid, ("Fire", 0.5f, "Fired"));
        Sight(druid, new Vector2(-4.2f, -5f), "Processing");

        Task chase = Levels.Task("ChaseAutolycus", 1f, "Idle", Levels.Value("WorkerResource", 1f));
        // The chase task is offered only in Idle and leads back to Idle. Each of the three cast
        // states pairs 1.5 with a return to Idle.
        LevelObject autolycus = LevelObject("Autolycus", Row(-3f), State("Idle", chase), State("Cast1"), State("Cast2"), State("Cast3"));
        Work(autolycus);
        With<Autolycus>(autolycus.gameObject, ("idleTime", 1f), ("startCastTime", 0.5f), ("bonuses", new List<Bonus> { slow, weak, drought }));
        Delays(autolycus, ("Cast1", 1.5f, "Idle"), ("Cast2", 1.5f, "Idle"), ("Cast3", 1.5f, "Idle"));
        // The scene must already hold an object named "Farm" with a LevelObject. The same farm is
        // passed on to BuildRaiders and BuildPests.
        LevelObject farm = GameObject.Find("Farm").GetComponent<LevelObject>();
        With<DebuffableProductionBuilding>(farm.gameObject, ("debuff", drought), ("particles", Child(farm, "Drought", false)));

        // BuildPests needs the idol created above, so it cannot run before BuildEnemies reaches
        // this point.
        BuildAnubis(prefabs, hud);
        BuildRaiders(farm, prefabs);
        BuildPests(idol, farm, prefabs);
    }

    // Anubis breaks the statue when a unit comes at him or passes his head, loses health to strikes, drops his shield at
    // the first one and calls his jackals and the desert storm.
    private static void BuildAnubis(GameObject prefabs, Transform hud)
    {
        // The strike task leads to Hurt, Hurt is tied to AnubisHealth -1, and Hurt returns to Idle
        // after 0.5, so each strike lowers the health the HUD bar shows by one.
        Task strike = Levels.Task("StrikeAnubis", 1f, "Hurt", Levels.Value("WorkerResource", 1f));
        LevelObject anubis = LevelObject("Anubis", Anubis, State("Idle", strike), State("HandAttack"), State("HeadAttack"), State("Hurt"), State("Prepare"));
        Work(anubis);
        Delays(anubis, ("HandAttack", 1f, "Idle"), ("HeadAttack", 1f, "Idle"), ("Hurt", 0.5f, "Idle"));
        Produces(anubis, "Hurt", Levels.Value("AnubisHealth", -1f));
        // The hand zone is a 0.2 by 1 strip at (4.5, 1); the head zone is a smaller 0.2 square at
        // (3.5, 0).
        With<AnubisHandAttack>(Zone("AnubisHand", new Vector2(4.5f, 1f), new Vector2(0.2f, 1f)), ("anubis", anubis.gameObject));
        With<AnubisHeadAttack>(Zone("AnubisHead", new Vector2(3.5f, 0f), new Vector2(0.2f, 0.2f)), ("anubis", anubis.gameObject));
        // Both attack states switch the scene's "Statue" to Broken, so that object must exist
        // before this runs.
        Switch(anubis, GameObject.Find("Statue").GetComponent<LevelObject>(), ("HandAttack", "Broken"), ("HeadAttack", "Broken"));

        // Jackal1 is placed at (8.5, 1) and Jackal2 at (8.5, -0.5).
        var jackals = new[] { 1f, -0.5f }.Select((y, i) => LevelObject("Jackal" + (i + 1), new Vector2(8.5f, y), State("Idle"), State("Prepare"))).ToList();
        LevelObject storm = LevelObject("DesertStorm", new Vector2(0f, 7f), State("Calm"), State("Storm"));
        var epic = With<EpicLevel45>(new GameObject("Epic45"), ("jackals", jackals), ("prepareAnubisState", "Prepare"), ("idleAnubisState", "Idle"), ("desertStorm", storm),
            ("stormStartState", "Storm"), ("stormStopState", "Calm"), ("stormTime", 3f), ("castTime", 2f), ("timeBetweenStorms", 5f));
        // ActionOnDisable on the Shield child calls epic.StartEpic, so whatever disables the
        // Shield object starts the jackals and storm epic. ShieldWielder is given the same strike
        // task and that shield.
        GameObject shield = Child(anubis, "Shield");
        With<ShieldWielder>(anubis.gameObject, ("task", strike), ("shield", shield));
        With<ActionOnDisable>(shield, ("_event", Event(epic.StartEpic)));
    }

    // The marauders' camp raids the farm when a unit passes by; the forest god wakes when one goes to the explorer, whom
    // the helicopter rescues to the landing point.
    private static void BuildRaiders(LevelObject farm, GameObject prefabs)
    {
        // The farm's scene tag is overwritten with BuildingProduction.
        farm.tag = "BuildingProduction";
        LevelObject camp = LevelObject("MarauderCamp", new Vector2(8.5f, -2.5f), State("Quiet"), State("Raid"));
        var raiders = Child(camp, "Raiders", true, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        // The world position is set after parenting, so the raiders' collider sits at (6.9, -1)
        // wherever the camp is.
        raiders.transform.position = new Vector2(6.9f, -1f);
        raiders.size = new Vector2(0.4f, 0.4f);
        raiders.isTrigger = true;
        // The collider starts disabled. Raid enables it and Quiet disables it, so with Raid paired
        // with 3 and Quiet, it is live only for the length of a raid.
        raiders.enabled = false;
        raiders.gameObject.AddComponent<MarauderComponent>();
        Delays(camp, ("Raid", 3f, "Quiet"));
        With<ActionOnState>(camp.gameObject, ("targetState", "Raid"), ("delay", 0f), ("_event", Event(() => raiders.enabled = true)));
        With<ActionOnState>(camp.gameObject, ("targetState", "Quiet"), ("delay", 0f), ("_event", Event(() => raiders.enabled = false)));
        Sight(camp, new Vector2(2.6f, -2f), "Raid");

        // The helicopter has the same five states as the bat in BuildPests, and its trigger
        // collider is set the same way.
        LevelObject helicopter = LevelObject("Helicopter", Base, State("AtBase"), State("Run"), State("Work"), State("RunToBase"), State("Canceled"));
        helicopter.GetComponent<BoxCollider2D>().isTrigger = true;
        Host.SetField(helicopter.gameObject.AddComponent<WorkerComponent>(), "_workerResource", Levels.Asset<WorkerResource>("WorkerHelicopter"));
        helicopter.GetComponent<NavGraphAgent>().Speed = 4f;
        // The rescue is paid with a WorkerHelicopter value rather than the WorkerResource value
        // used by the other tasks here.
        Task rescue = Levels.Task("RescueExplorer", 1f, "Rescued", Levels.Value("WorkerHelicopter", 1f));
        With<HelicopterComponent>(helicopter.gameObject, ("collectVictimTask", rescue));
        LevelObject explorer = LevelObject("Explorer", Explorer, State("Stranded", rescue), State("Rescued"), State("RunToBase"));
        Work(explorer);
        // The object initializer sets the tag first, then the position is moved to (-1, -3).
        new GameObject("LandingPoint") { tag = "LandingPoint" }.transform.position = new Vector2(-1f, -3f);

        LevelObject god = LevelObject("ForestGod", new Vector2(-6f, 5f), State("Idle"), State("Agro1"), State("Stun1"), State("Agro2"), State("Idle2"), State("AgroBeforeAttack"),
            State("Attack2"), State("Attack3"), State("Stun2"), State("Agro3"));
        // The wake chain reads Agro1 to Stun1 after 2, Stun1 to Agro2 after 3, and Agro2 to Idle2
        // after 2, seven in all. AgroBeforeAttack, Stun2 and Agro3 have no Delays entry.
        Delays(god, ("Agro1", 2f, "Stun1"), ("Stun1", 3f, "Agro2"), ("Agro2", 2f, "Idle2"), ("Attack2", 1.5f, "Idle2"), ("Attack3", 1.5f, "Idle2"));
        Sight(god, new Vector2(-3.5f, 1f), "Agro1");
        farm.gameObject.AddComponent<LevelObjectPublicSetter>();
        // WaterBall is placed one unit above Farm in world space first. SetParent without false
        // then keeps that world position under the farm.
        LevelObject waterBall = LevelObject("WaterBall", Farm + Vector2.up, State("Idle"), State("Fall"));
        waterBall.transform.SetParent(farm.transform);
        waterBall.tag = "WaterBall";
        LevelObject totem = LevelObject("Totem", new Vector2(-7.5f, 5f), State("Idle"), State("Broken"));
        Work(totem);
        LevelObject waterfall = LevelObject("Waterfall", new Vector2(-7.5f, 6.5f), State("Flow"), State("Fall"));
        // Only the TotemSpirit child starts inactive; obj2 and obj3 are the totem and the
        // waterfall objects themselves.
        var pair = new ForestGod.PairObjects { obj1 = Child(god, "TotemSpirit", false), obj2 = totem.gameObject, obj3 = waterfall.gameObject };
        With<ForestGod>(god.gameObject, ("stunState1", "Stun1"), ("stunState2", "Stun2"), ("agro1state", "Agro1"), ("agro2state", "Agro2"), ("agro3state", "Agro3"),
            ("attack2state", "Attack2"), ("attack3state", "Attack3"), ("buildingDestroyState", "Destroyed"), ("spirits1", new List<GameObject> { Child(god, "Spirit1", false) }),
            ("spirits2", new List<GameObject> { Child(god, "Spirit2", false) }), ("spiritsTotems", new List<ForestGod.PairObjects> { pair }), ("onLevelResources", new List<Resource>()));

        LevelObject thorns = LevelObject("Thorns", new Vector2(-3f, 1.4f), State("Active"), State("Disabled"));
        thorns.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        thorns.gameObject.AddComponent<CancelTask>();
        // A click moves the thorns from Active to Disabled; CancelTask is added to the same
        // object.
        With<ClickableObject>(thorns.gameObject, ("clickableState", "Active"), ("targetState", "Disabled"));
        LevelObject bush = LevelObject("Bush", new Vector2(-6f, 3f), State("Thick"), State("Finish"));
        // BushWorker loads AntigoneShield by name instead of reusing the shield variable from
        // BuildEnemies.
        With<BushWorker>(bush.gameObject, ("numInQueue", 2), ("particlesPrefab", Child(prefabs.transform, "Leaves")), ("antigoneBonus", Levels.Asset<Bonus>("AntigoneShield")));
    }

    // The mouse wakes when the cheese is pressed and eats it from the pallet, unless a worker has taken it; the bat that
    // haunts the idol when the farm ripens is turned back by the net, and the cave sends another, or caught when it is set.
    private static void BuildPests(LevelObject idol, LevelObject farm, GameObject prefabs)
    {
        LevelObject mouse = LevelObject("Mouse", new Vector2(-0.5f, -6.5f), State("Ready"), State("Eating"), State("Idle"), State("RunToNextPoint"), State("RunFinished"));
        mouse.tag = "Mouse";
        Task take = Levels.Task("TakeCheese", 1f, "Taken", Levels.Value("WorkerResource", 1f));
        // The cheese sits one unit below the press, which is also at Row(-1.5).
        LevelObject cheese = LevelObject("Cheese", Row(-1.5f) + Vector2.down, State("Unripe"), State("Ready", take), State("Taken"));
        cheese.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        cheese.gameObject.AddComponent<MouseTarget>();
        With<UpgradableComponent>(cheese.gameObject, ("_upgradeState", "Taken"), ("_upgradedPrefab", Child(prefabs.transform, "EmptyPallet")));
        LevelObject press = LevelObject("CheesePress", Row(-1.5f), State("Idle", Levels.Task("PressCheese", 1f, "Pressing", Levels.Value("WorkerResource", 1f))), State("Pressing"), State("Pressed"));
        // The pallet is the first NavGraphPoint found beneath what Work(press) returns. The same
        // point becomes the cheese's only waypoint, the press's _outPosition and the mouse's
        // waypoint.
        NavGraphPoint pallet = Work(press).GetComponentInChildren<NavGraphPoint>();
        // Taking the cheese yields Food 3. The cheese's _waypoints list is replaced with the
        // pallet alone.
        Host.SetField(Work(cheese, ("Taken", new[] { Levels.Value("Food", 3f) })), "_waypoints", new List<NavGraphPoint> { pallet });
        With<ObjectProducerComponent>(press.gameObject, ("_produceStates", new List<string> { "Pressing" }), ("_producedState", "Pressed"), ("_produceTime", 3f), ("_outPosition", pallet));
        press.gameObject.AddComponent<PalletController>();
        // A worker moves the press from Idle to Pressing; Pressing sets the mouse to Idle. The
        // producer then pairs Pressing with 3 and Pressed, and Pressed sets the cheese to Ready,
        // which is the state that offers TakeCheese.
        Switch(press, cheese, ("Pressed", "Ready"));
        Switch(press, mouse, ("Pressing", "Idle"));
        // The mouse is slowed by factor 3 through the MouseTrap resource and waits with idleTime
        // 6.
        With<Mouse>(mouse.gameObject, ("idleTime", 6f), ("slowingFactor", 3f), ("waypoint", pallet), ("slowableItemResource", Levels.Asset<Resource>("MouseTrap")));
        Delays(mouse, ("Eating", 1f, "Idle"), ("RunToNextPoint", 1f, "RunFinished"));

        LevelObject bat = LevelObject("Bat", BatCave, State("AtBase"), State("Run"), State("Work"), State("RunToBase"), State("Canceled"));
        bat.tag = "Smth";
        bat.GetComponent<BoxCollider2D>().isTrigger = true;
        bat.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        With<WorkerComponent>(bat.gameObject, ("_workerResource", Levels.Asset<WorkerResource>("WorkerBat")), ("_baseTag", "BatCave"));
        bat.GetComponent<NavGraphAgent>().Speed = 1.5f;
        // The copy is made only after the bat's tag, collider, WorkerComponent and speed are set,
        // so the spawner's prefab carries them all. Moving this line up would copy a bare bat. The
        // scene bat itself stays in place.
        With<Spawner>(GameObject.FindGameObjectWithTag("BatCave"), ("prefab", Object.Instantiate(bat.gameObject, prefabs.transform)));
        // When the farm reaches Ripe, HauntIdol is assigned with the idol as initiator; it is paid
        // in WorkerBat and sets the idol to Cursed.
        With<AssignTask>(farm.gameObject, ("targetState", "Ripe"), ("task", Levels.Task("HauntIdol", 1f, "Cursed", Levels.Value("WorkerBat", 1f))), ("taskInitiator", idol));
        LevelObject net = LevelObject("Net", new Vector2(7.5f, -4.6f), State("Off"), State("On"), State("Final"));
        net.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.5f);
        net.gameObject.AddComponent<CancelTask>();
        With<Net>(net.gameObject, ("speed", 0.5f));
        // A click turns the net from Off to On.
        With<ClickableObject>(net.gameObject, ("clickableState", "Off"), ("targetState", "On"));
    }

    // Level 4: levers to pull in order that raise the lift and its passenger, a combination lock of three wheels that
    // moves the islands and hides its wheels once solved, gems that let the laser through the dark wall and free a firefly
    // in a bubble, a pawn to lead over the board, columns that build the bridge to a new base and go with their levers,
    // the pyramid that opens to the amulet's owner or swallows the units, a money box.
    private static void BuildPuzzles(GameObject prefabs)
    {
        foreach (LevelObject worker in Workers)
        {
            worker.gameObject.AddComponent<SwitchBaseComponent>();
            // Worker1 gets hold ID 1 and every other worker gets ID 2. The firefly takes 3 and the
            // lift's passenger takes 4, matching the targetID values of Bubble and Epic50.
            Holable(worker, worker.name == "Worker1" ? 1 : 2);
        }

        Task pull = Levels.Task("PullLever", 1f, "Down", Levels.Value("WorkerResource", 1f));
        // Levers are named from i without an offset, giving Lever0, Lever1 and Lever2 at x -6,
        // -4.5 and -3. Each one's num is its index, and each reports Down as its target.
        var levers = new[] { -6f, -4.5f, -3f }.Select((x, i) =>
        {
            LevelObject lever = LevelObject("Lever" + i, Row(x), State("Up", pull), State("Down"));
            Work(lever);
            With<LeversMaze>(lever.gameObject, ("targetState", "Down"), ("initialState", "Up"), ("num", i));
            return new EpicLift.ObjectState { TargetObject = lever, TargetState = "Down" };
        }).ToList();
        LevelObject elevator = LevelObject("Elevator", new Vector2(-4.5f, -7f), State("Down"), State("Up"));
        // targetCount 3 matches the three levers. The lift's epic object is the elevator in its Up
        // state.
        With<EpicLift>(new GameObject("EpicLift"), ("targets", levers), ("targetCount", 3), ("resourceForTrigger", Levels.Asset<Resource>("Lift")),
            ("epicLevelObject", new EpicLift.ObjectState { TargetObject = elevator, TargetState = "Up" }));
        // With useOnlyTargerID and targetID 4, the ride is set to the passenger's ID rather than a
        // worker's.
        var ride = With<Epic50>(elevator.gameObject, ("myTransform", elevator.transform), ("useOnlyTargerID", true), ("targetID", 4), ("childrensLayerName", "Epic"));
        Holable(Child(elevator, "Passenger", true, typeof(Belmera.Game.Sorting.SimpleYSorter)).transform, 4);
        Delays(elevator, ("Up", 3f, "Down"));
        // Up calls ride.Fall and Down calls ride.Release; the Delays entry pairs Up with 3 and
        // Down.
        With<ActionOnState>(elevator.gameObject, ("targetState", "Up"), ("delay", 0f), ("_event", Event(ride.Fall)));
        With<ActionOnState>(elevator.gameObject, ("targetState", "Down"), ("delay", 0f), ("_event", Event(ride.Release)));
        // This boulder takes the name "Boulder" also used in Level 3; only one of the two branches
        // in BuildEpics runs for a scene.
        With<MovableObjects>(LevelObject("Boulder", new Vector2(-1.5f, -7f), State("Idle")).gameObject, ("moveResourceValue", Levels.Value("Lift", 1f)), ("moveBackResourceValue", Levels.Value("Return", 1f)));

        var lockAnimator = new GameObject("CombinationLock", typeof(Animator)).GetComponent<Animator>();
        lockAnimator.transform.position = new Vector2(-4f, 7f);
        var combinationLock = lockAnimator.gameObject.AddComponent<CombinationLock>();
        // Wheel1 to Wheel3 sit at x -6, -4 and -2. A click moves a wheel to Turned, which is
        // paired with 0.3 and Idle, and Turned is each NumberSwitcher's incState, ranging from 0
        // to 3.
        var wheels = new[] { -6f, -4f, -2f }.Select((x, i) =>
        {
            LevelObject wheel = LevelObject("Wheel" + (i + 1), new Vector2(x, 5f), State("Idle"), State("Turned"));
            With<ClickableObject>(wheel.gameObject, ("clickableState", "Idle"), ("targetState", "Turned"));
            Delays(wheel, ("Turned", 0.3f, "Idle"));
            return With<NumberSwitcher>(wheel.gameObject, ("incState", "Turned"), ("startNum", 0), ("maxNum", 3), ("minNum", 0), ("combinationLock", combinationLock));
        }).ToList();
        // Matched against the switchers in list order, Wheel1 must read 2, Wheel2 0 and Wheel3 1;
        // from startNum 0 that means Wheel2 is left alone.
        Host.SetField(combinationLock, "combination", new[] { 2, 0, 1 });
        Host.SetField(combinationLock, "resource", Levels.Asset<Resource>("Riddle"));
        // ToList has already created the wheels, each holding combinationLock, before its fields
        // are written here.
        Host.SetField(combinationLock, "switchers", wheels);
        Host.SetField(combinationLock, "animator", lockAnimator);
        // Once Riddle reaches 1, the listed wheel objects are the ones disabled.
        With<DisableByResourceEvent>(lockAnimator.gameObject, ("targetResourceValue", Levels.Value("Riddle", 1f)), ("targetObjects", wheels.Select(w => w.gameObject).ToList()));
        var islandsAnimator = new GameObject("Islands", typeof(Animator)).GetComponent<Animator>();
        islandsAnimator.Play("Idle");
        Host.AddStateMachineBehaviour(islandsAnimator, ScriptableObject.CreateInstance<AnimStateLogger>());
        // x 8 is below 9 and becomes IslandA; x 9.5 becomes IslandB.
        var islands = new[] { 8f, 9.5f }.Select(x => LevelObject(x < 9f ? "IslandA" : "IslandB", new Vector2(x, -7f), State("Idle")).gameObject).ToList();
        // This reads the same Riddle resource as the lock, so solving the lock moves the islands
        // through the Move state.
        With<MovableIslands>(islandsAnimator.gameObject, ("resource", Levels.Asset<Resource>("Riddle")), ("firstObjects", new List<GameObject> { islands[0] }),
            ("secondObjects", new List<GameObject> { islands[1] }), ("animator", islandsAnimator), ("animatorStateName", "Move"));

        GameObject lasers = new GameObject("Lasers");
        lasers.transform.position = new Vector2(2f, 7f);
        // All seven rays start inactive. Index 5 is "ray6", which alone gets a trigger collider
        // and the Light tag at (7.2, 5), just left of the dark wall at x 8.
        var rays = new[] { "ray1", "ray2", "ray3", "ray4", "ray5", "ray6", "ray3b" }.Select(r => Child(lasers.transform, r, false)).ToList();
        var light = rays[5].AddComponent<BoxCollider2D>();
        light.isTrigger = true;
        light.size = new Vector2(0.4f, 0.4f);
        rays[5].tag = "Light";
        rays[5].transform.position = new Vector2(7.2f, 5f);
        var controller = lasers.AddComponent<LaserController>();
        for (int i = 0; i < rays.Count; i++)
        {
            // Each ray is written to a LaserController field named exactly like it, "ray3b"
            // included, so renaming a ray also changes which field it fills.
            Host.SetField(controller, rays[i].name, rays[i]);
        }
        // Gems are named from the enum, such as "GemFirst", and sit at y 5 from x 0 to 6. Each
        // click turns a gem from Off to On.
        foreach (var (gem, x) in new[] { (LaserGem.First, 0f), (LaserGem.Central, 2f), (LaserGem.Left, 4f), (LaserGem.Right, 6f) })
        {
            LevelObject gemObject = LevelObject("Gem" + gem, new Vector2(x, 5f), State("Off"), State("On"));
            With<ClickableObject>(gemObject.gameObject, ("clickableState", "Off"), ("targetState", "On"));
            With<LaserSwitcher>(gemObject.gameObject, ("gem", gem), ("state1", "Off"), ("state2", "On"), ("controller", controller));
        }
        LevelObject darkWall = LevelObject("DarkWall", new Vector2(8f, 5f), State("Initial"), State("Final"));
        darkWall.gameObject.AddComponent<DarkBlocker>();
        var firefly = new GameObject("Firefly", typeof(Belmera.Game.Sorting.SimpleYSorter));
        firefly.transform.position = new Vector2(9f, 5f);
        Holable(firefly.transform, 3);
        // Both this ID and the firefly's hold ID are 3. myTransform is filled after With, using
        // the bubble's own transform.
        var bubble = With<Bubble>(new GameObject("Bubble"), ("useOnlyTargerID", true), ("targetID", 3), ("childrensLayerName", "Epic"));
        Host.SetField(bubble, "myTransform", bubble.transform);
        // When the dark wall reaches Final, Fall runs at once and Drop follows 2 later.
        With<ActionOnState>(darkWall.gameObject, ("targetState", "Final"), ("delay", 0f), ("_event", Event(bubble.Fall)));
        With<ActionOnState>(darkWall.gameObject, ("targetState", "Final"), ("delay", 2f), ("_event", Event(bubble.Drop)));

        LevelObject raft = LevelObject("Raft", new Vector2(-6f, 7f), State("Sunk"), State("Afloat"));
        var deck = Child(raft, "Deck", true, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        With<Island>(raft.gameObject, ("targetState", "Afloat"), ("colliders", new Collider2D[] { deck }));
        Task move = Levels.Task("MovePawn", 1f, "RunFinished", Levels.Value("WorkerResource", 1f));
        LevelObject pawn = LevelObject("Pawn", Row(-1.5f), State("Idle", move), State("RunFinished"), State("Attack", move), State("Ready"));
        Work(pawn);
        // Square1 to Square3 become the waypoints; only the middle one, Square2, carries
        // PawnsTarget.
        var squares = Enumerable.Range(1, 3).Select(i => Child(pawn, "Square" + i)).ToList();
        squares[1].AddComponent<PawnsTarget>();
        With<ChessPawn>(pawn.gameObject, ("waypoints", squares), ("targetObject", raft), ("targetState", "Afloat"));

        Task cycle = Levels.Task("CycleLever", 1f, "Ready", Levels.Value("WorkerResource", 1f));
        // Column1 to Column3 stand at x 1.5, 3 and 4.5. Each one's _id is the number that the
        // cycle levers list.
        for (int i = 1; i <= 3; i++)
        {
            LevelObject column = LevelObject("Column" + i, new Vector2(1.5f * i, -7f), State("Down"), State("Up"));
            With<EpicColumn>(column.gameObject, ("_id", i), ("state1", "Down"), ("state2", "Up"));
        }
        // CycleLeverA covers columns 1 and 2, and CycleLeverB covers column 3. Both share the
        // cycle task, which is offered in Ready and leads back to Ready.
        foreach (var (name, x, ids) in new[] { ("CycleLeverA", 1.5f, new List<int> { 1, 2 }), ("CycleLeverB", 3f, new List<int> { 3 }) })
        {
            LevelObject cycleLever = LevelObject(name, Row(x), State("Ready", cycle));
            Work(cycleLever);
            With<CycleResourceModifier>(cycleLever.gameObject, ("columnsIDList", ids), ("cycleLeverTask", cycle), ("winResource", Levels.Asset<Resource>("Bridge")));
        }
        // BuildBaseSwitch finds CycleLeverA and CycleLeverB by name, so it must run after the loop
        // above.
        BuildBaseSwitch(prefabs);

        Task open = Levels.Task("OpenPyramid", 1f, "Check", Levels.Value("WorkerResource", 1f));
        LevelObject pyramid = LevelObject("Pyramid", Row(6f), State("Closed", open), State("Check"), State("Open"), State("Trapped"));
        // pyramidWork is the first NavGraphPoint beneath what Work(pyramid) returns.
        // SandCastle2WorkPoints pairs it with PyramidSide at (5.5, -5).
        Transform pyramidWork = Work(pyramid).GetComponentInChildren<NavGraphPoint>().transform;
        With<Pyramid>(pyramid.gameObject, ("checkState", "Check"), ("openState", "Open"), ("closeState", "Trapped"), ("rightResource", Levels.Asset<Resource>("HOBAmulet")),
            ("wrongResource", Levels.Asset<Resource>("Curse")), ("rightDialogResource", Levels.Asset<Resource>("PyramidOpened")), ("wrongDialogResource", Levels.Asset<Resource>("PyramidTrapped")));
        var hole = With<Hole>(pyramid.gameObject, ("myTransform", pyramid.transform));
        // Half a unit after the pyramid reaches Trapped, the hole's Fall runs.
        With<ActionOnState>(pyramid.gameObject, ("targetState", "Trapped"), ("delay", 0.5f), ("_event", Event(hole.Fall)));
        var newPoint = new GameObject("PyramidSide").transform;
        newPoint.position = new Vector2(5.5f, -5f);
        With<SandCastle2WorkPoints>(pyramid.gameObject, ("task2", open), ("taskAV", pyramidWork), ("newPoint", newPoint));
        var spot = new GameObject("GemSpot");
        spot.transform.position = new Vector2(6f, -6f);
        // The Emerald object is created under prefabs and handed to the spot with the same open
        // task.
        With<GemSpot>(spot, ("gem", Child(prefabs.transform, "Emerald", true, typeof(SpriteRenderer))), ("task", open));

        LevelObject box = LevelObject("MoneyBox", Row(4.5f), State("Locked", Levels.Task("BreakBox", 1f, "Final", Levels.Value("WorkerResource", 1f))), State("Final"));
        Work(box);
        LevelObject coin = LevelObject("Coin", Vector2.zero, State("Hidden"), State("Lying"));
        // The coin is kept under prefabs at the origin as the money box's spawnable prefab; Lying
        // is tied to Charm 1.
        coin.transform.SetParent(prefabs.transform);
        Produces(coin, "Lying", Levels.Value("Charm", 1f));
        var coinPoint = Child(box, "CoinPoint").transform;
        // The point is set in local space, 2.5 below the box, because Child parented it with its
        // local transform kept at zero.
        coinPoint.localPosition = Vector2.down * 2.5f;
        With<MoneyBox>(box.gameObject, ("spawnablePrefabs", new List<SpawnablePrefab> { new SpawnablePrefab { Prefab = coin.gameObject, SpawnPoint = coinPoint, State = "Lying" } }),
            ("particles", Child(prefabs.transform, "Coins")));

        new GameObject("Fort", typeof(Animator)).AddComponent<FortEpic>().transform.position = new Vector2(0f, 7f);
        // The Farm object must exist. WRSwap is given the RepairFarm task and the WorkerResource
        // asset.
        With<WRSwap>(GameObject.Find("Farm"), ("targetResource", Levels.Asset<WorkerResource>("WorkerResource")), ("task", Levels.Asset<Task>("RepairFarm")));
    }

    // A unit whose body and shadow an epic object can hold.
    private static void Holable(Component unit, int id)
    {
        // The ID is what an epic object's targetID is matched against. The Body and ShadowSprite
        // children both start at the unit's origin.
        var holable = unit.gameObject.AddComponent<HolableUnit>();
        holable.ID = id;
        holable.BodySprite = Child(unit, "Body", true, typeof(SpriteRenderer)).transform;
        holable.ShadowSprite = Child(unit, "ShadowSprite", true, typeof(SpriteRenderer)).transform;
    }

    // The bridge built moves the base down to the lower path: the units run there, faster for a while, under a fade.
    private static void BuildBaseSwitch(GameObject prefabs)
    {
        // MainBase2 stands one unit below Row(0) with the "Main Base" tag and starts inactive.
        // GameObject.Find cannot reach it, so it is passed to LevelSwitcher directly.
        var newBase = new GameObject("MainBase2").AddComponent<NavGraphPoint>();
        newBase.tag = "Main Base";
        newBase.transform.position = Row(0f) + Vector2.down;
        newBase.gameObject.SetActive(false);
        var fade = new GameObject("Fade", typeof(Animator)).GetComponent<Animator>();
        // bases1 holds the scene's active "MainBase" and objects1 holds the two cycle levers.
        // Bridge 1 and Return 1 are resourceValue1 and resourceValue2, the Return1 trigger watches
        // Return, and the run-to-base bonus has _duration 0.
        With<LevelSwitcher>(new GameObject("LevelSwitcher"), ("speedBonus", Bonus<Bonus>("RunToNewBase", 0f)), ("bases1", new List<GameObject> { GameObject.Find("MainBase") }),
            ("bases2", new List<GameObject> { newBase.gameObject }), ("objects1", new List<GameObject> { GameObject.Find("CycleLeverA"), GameObject.Find("CycleLeverB") }), ("objects2", new List<GameObject>()), ("objects3", new List<GameObject>()),
            ("objects4", new List<GameObject>()), ("pauseBeforeTransition1", 0.5f), ("pauseAfterSwitchingBase", 0.5f), ("runToNewBaseTime", 2f),
            ("resourceValue1", Levels.Value("Bridge", 1f)), ("resourceValue2", Levels.Value("Return", 1f)), ("animator", fade),
            ("trigger", Levels.Trigger<ResourceValueTrigger>("Return1", t => Host.SetField(t, "_resource", Levels.Asset<Resource>("Return")))), ("resourceFinal", Levels.Asset<Resource>("Ankh")));
    }
}
