// The host's part for the small components a level's objects carry: a fountain whose states enable, hide and delay
// things, a task sent by itself and one that counts its start, a door on the path and the gate it opens (its lamp lit
// once it has opened), signs that go
// with the first food, and the units drawn as 3D models by the cameras of the "RenderScene" that the level loads.
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Level;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;

public static partial class Scenes
{
    /// <summary>
    /// World positions of three of the objects BuildGlue places; the door is put at (1.5, -2),
    /// straight under the gate at (1.5, -0.5).
    /// </summary>
    public static readonly Vector2 Fountain = new Vector2(0f, 2f);
    public static readonly Vector2 Rubble = new Vector2(-1.5f, 2f);
    public static readonly Vector2 Gate = new Vector2(1.5f, -0.5f);

    /// <summary>
    /// Each call makes a new UnityEvent holding just this one listener, so two components never
    /// share an event or each other's listeners.
    /// </summary>
    private static UnityEvent Event(UnityAction action)
    {
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(action);
        return unityEvent;
    }

    /// <summary>
    /// Adds one T to target, then sets the pairs in order, so a later pair for the same field
    /// overwrites an earlier one; with no pairs it only adds the component, which is returned so
    /// callers can wire it further.
    /// </summary>
    private static T With<T>(GameObject target, params (string field, object value)[] fields) where T : Component
    {
        var component = target.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Host.SetField(component, field, value);
        }
        return component;
    }

    /// <summary>
    /// Returns object rather than StateActionPair, so callers cast it back before putting it in a
    /// typed list.
    /// </summary>
    private static object Pair(string state, UnityEvent action)
    {
        return new StateActionPair { State = state, UnityEvent = action };
    }

    /// <summary>
    /// The gate is built first because the fountain's Switch, the door's event and the rubble's
    /// SwitcherComponent all point at it; the door's event is set only once BuildDecor has returned
    /// the ball's animation.
    /// </summary>
    private static void BuildGlue(GameObject prefabs, Camera camera)
    {
        GameObject signs = new GameObject("FoodSigns");
        new GameObject("Sign1").transform.SetParent(signs.transform);
        // The signs object is both holder and target: its first child, Sign1, is the only object
        // listed, against a Food value of 1.
        With<DisableByResourceEvent>(signs, ("targetResourceValue", Levels.Value("Food", 1f)), ("targetObjects", new List<GameObject> { signs.transform.GetChild(0).gameObject }));
        With<RiverAnimator>(signs, ("riverResources", new List<Resource> { Levels.Asset<Resource>("Wood") }), ("material", new Material(null) { name = "River" }));

        LevelObject gate = LevelObject("Gate", Gate, State("Closed"), State("Open"), State("Closing"));
        // Kept in a local so the door's event can later put the gate into Open through it.
        var setter = gate.gameObject.AddComponent<LevelObjectPublicSetter>();
        With<EnableByObjectState>(gate.gameObject, ("targetState", "Open"), ("targetObject", gate), ("objects", new List<GameObject> { Child(gate, "GateLamp", false) }));
        // Structs builds the exact list type of DelayComponent's stateDelays through reflection:
        // Open 2, Closing 1, Closed 0.
        Host.SetField(gate.gameObject.AddComponent<DelayComponent>(), "stateDelays", Structs(typeof(DelayComponent), "stateDelays",
            new (string, object)[] { ("State", "Open"), ("Delay", 2f) }, new (string, object)[] { ("State", "Closing"), ("Delay", 1f) }, new (string, object)[] { ("State", "Closed"), ("Delay", 0f) }));
        var door = new GameObject("Door", typeof(BoxCollider2D)).AddComponent<Door>();
        door.transform.position = new Vector2(1.5f, -2f);

        GameObject water = new GameObject("FountainWater");
        var spray = new GameObject("Spray").AddComponent<ParticleSystem>();
        // Kept in a local because it is both the Dry state's task and the task AssignTask is
        // given; Levels.Task caches by name, so both refer to one asset.
        Task refill = Levels.Task("RefillFountain", 1f, "Flowing", Levels.Value("WorkerResource", 1f));
        LevelObject fountain = LevelObject("Fountain", Fountain, State("Off", Levels.Task("StartFountain", 1f, "Flowing", Levels.Value("WorkerResource", 1f))), State("Flowing"), State("Dry", refill));
        Work(fountain);
        // Parented with worldPositionStays false and started inactive; the two ActionOnState
        // components below switch it.
        water.transform.SetParent(fountain.transform, false);
        water.SetActive(false);
        spray.transform.SetParent(fountain.transform, false);
        // One DelayComponentPro entry: the fountain stays 3 in Flowing, then goes to Dry.
        Delays(fountain, ("Flowing", 3f, "Dry"));
        // Dry hides the water after 0.5 and Flowing shows it at once; because BuildDecor hangs
        // ActionOnEnable and ActionOnDisable on the water, these toggles also light the lamps and
        // spawn the butterfly.
        With<ActionOnState>(fountain.gameObject, ("targetState", "Dry"), ("delay", 0.5f), ("_event", Event(() => water.SetActive(false))));
        With<ActionOnState>(fountain.gameObject, ("targetState", "Flowing"), ("delay", 0f), ("_event", Event(() => water.SetActive(true))));
        // spray.Play and spray.Stop are passed as method groups, so the particles start on Flowing
        // and stop on Dry.
        With<ParticlesComponent>(fountain.gameObject, ("playStatePairs", new List<StateActionPair> { (StateActionPair)Pair("Flowing", Event(spray.Play)) }), ("stopStatePairs", new List<StateActionPair> { (StateActionPair)Pair("Dry", Event(spray.Stop)) }));
        With<AssignTask>(fountain.gameObject, ("targetState", "Dry"), ("task", refill), ("taskInitiator", fountain));
        With<WorkTrigger>(fountain.gameObject, ("resource", Levels.Asset<Resource>("Water")));
        With<ScalableObject>(fountain.gameObject, ("targetState", "Flowing"), ("targetScale", Vector3.one * 1.2f));
        // When the fountain reaches Dry, the gate is sent to Open.
        Switch(fountain, gate, ("Dry", "Open"));

        With<ScriptableLevelObject>(fountain.gameObject, ("state1", "Flowing"), ("resource", Levels.Asset<Resource>("Water")));
        // BuildDecor takes the water to hang the decor's actions on it, and the camera for its
        // post-processing components.
        AnimationByCurve roll = BuildDecor(prefabs, water, camera);
        // The lambda captures setter and roll, so the door opens the gate through the setter and
        // starts the ball in one call.
        Host.SetField(door, "unityEvent", Event(() =>
        {
            setter.SetState("Open");
            roll.Play();
        }));

        LevelObject rubble = LevelObject("Rubble", Rubble, State("Rubble", Levels.Task("ClearRubble", 1f, "Cleared", Levels.Value("WorkerResource", 1f))), State("Cleared"));
        Work(rubble);
        With<DisableInState>(rubble.gameObject, ("targetState", "Cleared"), ("initialState", "Rubble"));
        With<ClickableObject>(gate.gameObject, ("clickableState", "Closed"), ("targetState", "Open"));
        // turnOff is the same ClearRubble asset as the rubble's own task, since Levels.Asset
        // returns the cached instance for a name.
        With<SwitcherComponent>(rubble.gameObject, ("turnOff", Levels.Asset<Task>("ClearRubble")), ("state", "Open"), ("targetObject", gate));
    }

    // What decorates a level: lights lit one by one and a butterfly let out when the fountain runs and stops, a ball that
    // rolls when the gate opens, a rope between two posts, zones that hide the workers, switches of the cheats.
    private static AnimationByCurve BuildDecor(GameObject prefabs, GameObject water, Camera camera)
    {
        GameObject decor = new GameObject("Decor");
        // Range(1, 2) yields 1 and 2, so Light1 and Light2 are made, both inactive until
        // EnableObjects turns them on.
        var lights = Enumerable.Range(1, 2).Select(i =>
        {
            var light = new GameObject("Light" + i);
            light.transform.SetParent(decor.transform, false);
            light.SetActive(false);
            return light;
        }).ToList();
        var enabler = With<EnableObjects>(decor, ("objects", lights), ("delayBeforeEnable", 0.5f));
        GameObject butterfly = new GameObject("Butterfly");
        // The butterfly hangs under prefabs rather than decor; the spawner only gets it as its
        // prefab.
        butterfly.transform.SetParent(prefabs.transform, false);
        var spawner = With<Spawner>(decor, ("prefab", butterfly));
        With<ActionOnEnable>(water, ("_event", Event(enabler.EnableObject)), ("delay", 0f));
        With<ActionOnDisable>(water, ("_event", Event(spawner.Spawn)));
        var ball = new GameObject("Ball", typeof(Animator));
        ball.transform.SetParent(decor.transform, false);
        // The one Animator serves as both animator and parentAnimator; the curve runs linearly
        // from (0, 0) to (1, 1).
        var roll = With<AnimationByCurve>(ball, ("curve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("animator", ball.GetComponent<Animator>()), ("parentAnimator", ball.GetComponent<Animator>()));
        // Three trigger zones at y -2, each 0.2 wide and 1 high: a Hide zone at x 4.3 between Show
        // zones at 3.3 and 5.3; Unity throws if a tag is not defined in its tag manager.
        foreach (var (zone, tag, x) in new[] { ("ShowZone", "Show", 3.3f), ("HideZone", "Hide", 4.3f), ("ShowZone", "Show", 5.3f) })
        {
            Zone(zone, new Vector2(x, -2f), new Vector2(0.2f, 1f), tag);
        }
        var rope = new GameObject("Rope").AddComponent<LineRenderer>();
        // Post1 stays at the origin and Post2 moves to (1, 0), so the rope's two points are one
        // unit apart.
        var posts = Enumerable.Range(1, 2).Select(i => new GameObject("Post" + i).transform).ToArray();
        posts[1].position = Vector2.right;
        With<LineRendererEditor>(rope.gameObject, ("point0", posts[0]), ("point1", posts[1]));
        GameObject particles = new GameObject("Particles");
        particles.transform.SetParent(decor.transform, false);
        With<DecorativeParticles>(decor, ("particlesContainer", particles));
        new GameObject("OldShaderEffect").AddComponent<DisableOnOldShaders>();
        With<MaskSwitcher>(new GameObject("Mist", typeof(SpriteRenderer)), ("nums", new List<int> { 1 }));
        With<SequenceSelector>(new GameObject("Bird", typeof(Animator)), ("direction", Vector2.left));
        new GameObject("Horse").AddComponent<WoodenHorse>();
        var sprites = Levels.Asset<ScriptableSpriteList>("Birds");
        // The cached Birds asset gets its sprite list replaced on every call.
        sprites.SpriteList = new List<Sprite> { Blank("Bird") };
        // The URP camera data is added before SwitchPostProcessing on the same camera.
        camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        camera.gameObject.AddComponent<SwitchPostProcessing>();
        return roll;
    }

    // The type of a script's private serialized field.
    private static System.Type FieldType(System.Type owner, string field) => owner.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType;

    // A value of one of the scripts' [Serializable] types, with its fields as the scene file holds them.
    private static object Struct(System.Type type, params (string name, object value)[] values)
    {
        // For a struct type, value is a boxed copy and SetValue writes into that box, which is
        // what gets returned; GetField without flags finds only public fields, so each name must
        // be a public field or the call fails on null.
        object value = System.Activator.CreateInstance(type);
        foreach (var (name, v) in values)
        {
            type.GetField(name).SetValue(value, v);
        }
        return value;
    }

    // A list of one of the scripts' private [Serializable] structs (state delays, state pairs), as the scene file holds it.
    private static object Structs(System.Type owner, string field, params (string name, object value)[][] entries)
    {
        // FieldType gives the private field's declared List<T>, so the list made here can be
        // assigned to that field as is; its item type is the first generic argument.
        var list = (System.Collections.IList)System.Activator.CreateInstance(FieldType(owner, field));
        System.Type item = list.GetType().GetGenericArguments()[0];
        foreach (var entry in entries)
        {
            list.Add(Struct(item, entry));
        }
        return list;
    }

    // A DelayComponentPro: the object stays that long in the first state of each, then goes to the second.
    private static void Delays(LevelObject levelObject, params (string from, float delay, string to)[] delays)
    {
        // Each tuple becomes one entry of State1, Delay and State2; the fountain's one tuple gives
        // Flowing, 3, Dry.
        Host.SetField(levelObject.gameObject.AddComponent<DelayComponentPro>(), "stateDelays", Structs(typeof(DelayComponentPro), "stateDelays",
            delays.Select(d => new (string, object)[] { ("State1", d.from), ("Delay", d.delay), ("State2", d.to) }).ToArray()));
    }

    // A StateSwitcher: when the object enters the first state of a pair, the target goes to the second.
    private static void Switch(LevelObject levelObject, LevelObject target, params (string from, string to)[] pairs)
    {
        // Each (from, to) tuple becomes one entry with State1 and State2, in the order given.
        With<StateSwitcher>(levelObject.gameObject, ("targetObject", target), ("pairsStates", Structs(typeof(StateSwitcher), "pairsStates",
            pairs.Select(p => new (string, object)[] { ("State1", p.from), ("State2", p.to) }).ToArray())));
    }

    // A trigger zone of the world, of a tag when one is given.
    private static GameObject Zone(string name, Vector2 position, Vector2 size, string tag = "Untagged")
    {
        var zone = new GameObject(name).AddComponent<BoxCollider2D>();
        zone.isTrigger = true;
        zone.size = size;
        zone.tag = tag;
        zone.transform.position = position;
        return zone.gameObject;
    }

    // A worker drawn as a 3D model: the model, its tool shown while it works, rendered by a camera of the RenderScene.
    private static void RenderedUnit(LevelObject unit, GameObject prefabs)
    {
        // The model is named after the unit, so a unit named Worker gets WorkerModel, and it is
        // kept under prefabs.
        GameObject model = new GameObject(unit.name + "Model", typeof(Animator));
        model.transform.SetParent(prefabs.transform, false);
        GameObject tool = new GameObject("Hammer");
        tool.transform.SetParent(model.transform, false);
        var rotator = new GameObject("Body", typeof(Animator)).AddComponent<Rotator>();
        rotator.transform.SetParent(model.transform, false);
        // The body rotates in AtBase, while the hammer is the only object the model shows in its
        // Work state.
        Host.SetField(rotator, "states", new[] { "AtBase" });
        var stated = model.AddComponent<Stated3DObject>();
        Host.SetField(stated, "states", new[] { "Work" });
        Host.SetField(stated, "_targetObjects", new List<GameObject> { tool });
        // The unit must already carry a SpriteRenderer; its material is swapped for a new one
        // named RenderedUnit.
        unit.GetComponent<SpriteRenderer>().material = new Material(null) { name = "RenderedUnit" };
        With<RenderedUnit>(unit.gameObject, ("sprite", unit.GetComponent<SpriteRenderer>()), ("prefab", model), ("levelObject", unit));
    }

    private static void BuildRenderScene()
    {
        var pool = new GameObject("RendererCameraPool").AddComponent<RendererCameraPool>();
        // Two holders, RendererCamera1 at x 100 and RendererCamera2 at x 200, far from the level
        // and from each other; each camera draws into its own 256 by 256 texture with a 16-bit
        // depth buffer, and both holders start inactive.
        Host.SetField(pool, "cameras", Enumerable.Range(1, 2).Select(i =>
        {
            var holder = new GameObject("RendererCamera" + i);
            holder.transform.SetParent(pool.transform, false);
            holder.transform.position = new Vector3(100f * i, 0f);
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.targetTexture = new RenderTexture(256, 256, 16) { name = "UnitTexture" + i };
            camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
            camera.transform.SetParent(holder.transform, false);
            holder.SetActive(false);
            return holder.AddComponent<RendererCamera>();
        }).ToList());
    }
}
