/*
 * Plays levels 3 and 4 from the map through a test host and checks their enemies, special units
 * and puzzles by state names, resource counts, bonuses, the task queue and scene objects.
 * PlayLevel marks every earlier level as finished with three stars, then opens and starts the
 * wanted level, so each test begins at that level's start. The tests act only by clicking the
 * world or the UI and by ticking frames. Most waits sit inside Assert.True(Host.TickUntil(...)),
 * so a condition that never comes true fails the test. Turn clicks one wheel of the combination
 * lock and checks that it goes to Turned and back to Idle.
 */
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameLevel = Belmera.Game.Level.Level;

// Level 3's enemies and special units, level 4's puzzles and epic events, played from the map.
public class EpicTests : GameTest
{
    /// <summary>
    /// Read again on each use, so after the unit is destroyed it yields null instead of a stale
    /// reference.
    /// </summary>
    private static GameObject Worker1 => GameObject.Find("Worker1");

    private static void PlayLevel(int level)
    {
        // The profile callback runs before the level opens, so the map treats the earlier levels
        // as done and the wanted one as reachable.
        LevelTests.PlayLevel("Level " + level, p =>
        {
            // Completes levels 1 to level-1 with three stars each; PlayLevel(4) marks levels 1, 2
            // and 3.
            for (int i = 1; i < level; i++)
            {
                MapTests.Complete(p, "Level " + i, 3);
            }
        });
        LevelTests.StartLevel();
    }

    [Fact]
    public void TheBeholderCatchesAndPetrifiesTheUnitItSeesUnlessTheShieldIsUp()
    {
        PlayLevel(3);
        // The shield is used twice, and before each click the test waits for its button to be
        // clickable again.
        Assert.True(Host.TickUntil(() => Find<Button>("Bonuses", "AntigoneShield").interactable));
        Click("Bonuses", "AntigoneShield");
        Assert.True(Host.TickUntil(() => Find<Button>("Bonuses", "AntigoneShield").interactable));
        Click("Bonuses", "AntigoneShield");
        Host.Tick(120);
        // Ordering a unit into the beholder's row makes the beholder fire at it while the shield
        // is up.
        Host.ClickWorld(Scenes.Row(6f));
        Assert.True(Host.TickUntil(() => State("Beholder") == "Fire"));
        // Waits for either outcome, so a caught unit fails on the next assertion with a clear
        // value instead of a timeout.
        Assert.True(Host.TickUntil(() => State("Idol") == "Blessed" || State("Worker1") == "Caught"));
        Assert.Equal("Blessed", State("Idol"));
        // Waits until the unit is home and no bonus is active, so the second run below happens
        // with the shield gone.
        Assert.True(Host.TickUntil(() => State("Worker1") == "AtBase" && !GameLevel.Instance.GetBonuses<Bonus>().Any()));

        // The reference is kept because Worker1 looks the unit up by name, and after destruction
        // that lookup finds nothing.
        GameObject worker = Worker1;
        Host.ClickWorld(Scenes.Row(6f));
        Assert.True(Host.TickUntil(() => State("Beholder") == "Fire"));
        // Unity's == null is true once the object is destroyed, which is how the petrified unit is
        // detected.
        Assert.True(Host.TickUntil(() => worker == null));
        Assert.Empty(TaskManager.Instance.Queue);
        Vector3 stone = GameObject.Find("Stone(Clone)").transform.position;
        // The stone left behind must lie between 1 and 1.5 units from the beholder.
        Assert.InRange(Vector2.Distance(stone, GameObject.Find("Beholder").transform.position), 1f, 1.5f);
        Assert.Equal("Blessed", State("Idol"));
    }

    [Fact]
    public void AutolycusCastsADebuffThatWearsOff()
    {
        PlayLevel(3);
        Order(Scenes.Row(-3f), "Autolycus", "Idle");
        Assert.True(Host.TickUntil(() => State("Autolycus").StartsWith("Cast")));
        // The cast state ends in a digit at index 4, right after "Cast": "Cast1" gives '1'-'1' = 0
        // and picks "Slow", "Cast3" gives 2 and picks "Drought".
        string debuff = new[] { "Slow", "Weak", "Drought" }[State("Autolycus")[4] - '1'];
        Assert.Empty(GameLevel.Instance.GetBonuses<Bonus>());
        Assert.True(Host.TickUntil(() => GameLevel.Instance.GetBonuses<Bonus>().Any()));
        Assert.Equal(debuff, GameLevel.Instance.GetBonuses<Bonus>().Single().name);
        // Slow shows the running particle and the other debuffs show the working one; Drought
        // shows neither on the unit, as the next line checks.
        string particle = debuff == "Slow" ? "SlowRun" : "SlowWork";
        Assert.Equal(debuff != "Drought", Find("Worker1", particle).activeSelf);
        Assert.Equal(debuff == "Slow", Worker1.GetComponent<Animator>().GetBool("Slow"));
        Assert.True(Host.TickUntil(() => State("Autolycus") == "Idle"));
        Assert.True(Host.TickUntil(() => !GameLevel.Instance.GetBonuses<Bonus>().Any()));
        Assert.False(Find("Worker1", particle).activeSelf);
        Assert.False(Worker1.GetComponent<Animator>().GetBool("Slow"));

        // Drought is then activated straight from its asset while the farm is growing, to check
        // that the farm shows it and hides it when the bonus ends.
        Order(Scenes.Farm, "Farm", "Growing");
        Levels.Asset<Bonus>("Drought").Activate();
        Assert.True(Find("Farm", "Drought").activeSelf);
        Assert.True(Host.TickUntil(() => !GameLevel.Instance.GetBonuses<Bonus>().Any()));
        Assert.False(Find("Farm", "Drought").activeSelf);
    }

    [Fact]
    public void AnubisAttacksTheUnitsThatComeAtHimAndLosesHealthToStrikes()
    {
        PlayLevel(3);
        Image health = Find<Image>("AnubisHealth", "Fill");
        Host.ClickWorld(Scenes.Anubis);
        Assert.True(Host.TickUntil(() => State("Anubis") == "HeadAttack"));
        Assert.True(Host.TickUntil(() => State("Anubis") == "Idle"));
        Assert.True(Host.TickUntil(() => State("Anubis") == "Hurt"));
        // After one strike Anubis has 2 health left, and the bar shows this as a fill of 2/3,
        // compared to three decimal places.
        Assert.Equal(2f, Count("AnubisHealth"));
        Assert.Equal(2f / 3f, health.fillAmount, 3);
        Assert.False(Find("Anubis", "Shield").activeSelf);
        // At least one of the two jackals must be preparing after the hurt, and one must be idle
        // once the desert storm has started.
        Assert.Contains("Prepare", new[] { State("Jackal1"), State("Jackal2") });
        Assert.True(Host.TickUntil(() => State("DesertStorm") == "Storm"));
        Assert.Contains("Idle", new[] { State("Jackal1"), State("Jackal2") });
    }

    [Fact]
    public void TheDruidCastingAtAUnitAndTheMouseEatingTheCheeseAreToldByTheTutorial()
    {
        PlayLevel(3);
        var druid = GameObject.Find("Druid").GetComponent<Level.DruidComponent>();
        // Disabling and enabling the druid's component runs its OnDisable and OnEnable callbacks
        // again, if it has them, before the scenario starts.
        druid.enabled = false;
        druid.enabled = true;
        // A MouseTarget object is placed exactly on the mouse.
        new GameObject("Crumb", typeof(MouseTarget)).transform.position = GameObject.Find("Mouse").transform.position;
        Host.ClickWorld(Scenes.Row(3f));
        // Waits until the goat has crossed x = 0 and the unit sent to row 3 is back at base.
        Assert.True(Host.TickUntil(() => GameObject.Find("Goat").transform.position.x > 0f && State("Worker1") == "AtBase"));
        Host.ClickWorld(Scenes.Row(-6f));
        Assert.True(Host.TickUntil(() => State("Druid") == "Processing"));
        Assert.Contains("The druid has seen a worker and casts a spell: keep out of his sight!", Host.VisibleTexts());
        Host.ClickWorld(Scenes.Row(-1.5f));
        Assert.True(Host.TickUntil(() => State("Cheese") == "Ready"));
        // Three orders one tick apart take up the units, so the cheese task queued last is left
        // with no unit assigned.
        foreach (Vector2 order in new[] { Scenes.Farm, Scenes.Anubis, Scenes.Row(-1.5f) + Vector2.down })
        {
            Host.ClickWorld(order);
            Host.Tick();
        }
        // The cheese task must be queued but unstaffed; once the mouse is eating, the task is gone
        // and the tutorial text explains why.
        Assert.Contains(TaskManager.Instance.Queue, t => t.Task.name == "TakeCheese" && t.Workers.Count == 0);
        Assert.True(Host.TickUntil(() => State("Mouse") == "Eating"));
        Assert.DoesNotContain(TaskManager.Instance.Queue, t => t.Task.name == "TakeCheese");
        Assert.Contains("The mouse has eaten the cheese! Take it sooner next time.", Host.VisibleTexts());
    }

    [Fact]
    public void PortalsHurryTheUnitsOnUnseen()
    {
        PlayLevel(3);
        var sprite = Worker1.GetComponent<SpriteRenderer>();
        Host.ClickWorld(Scenes.Tree);
        Assert.True(Host.TickUntil(() => !sprite.enabled));
        // While hidden inside the portal the unit moves at 15 instead of its usual 3.
        Assert.Equal(15f, Worker1.GetComponent<NavGraphAgent>().Speed);
        Assert.True(Host.TickUntil(() => sprite.enabled));
        Assert.Equal(3f, Worker1.GetComponent<NavGraphAgent>().Speed);
        // The unit comes out of the portal between x = -1.7 and -1.4.
        Assert.InRange(Worker1.transform.position.x, -1.7f, -1.4f);
        Assert.True(Host.TickUntil(() => State("Worker1") == "AtBase"));
        Assert.True(sprite.enabled);
        Assert.Equal(3f, Worker1.GetComponent<NavGraphAgent>().Speed);
    }

    [Fact]
    public void ACheeseOrderedAtOnceIsTakenBeforeTheMouseComes()
    {
        PlayLevel(3);
        Host.ClickWorld(Scenes.Row(-1.5f));
        Assert.True(Host.TickUntil(() => State("Cheese") == "Ready"));
        Host.ClickWorld(Scenes.Row(-1.5f) + Vector2.down);
        // The cheese is taken before the mouse is ready, so food reaches 3 and the tutorial
        // warning never shows, even after 60 more ticks.
        Assert.True(Host.TickUntil(() => Count("Food") == 3f));
        Assert.True(Host.TickUntil(() => State("Mouse") == "Ready"));
        Host.Tick(60);
        Assert.DoesNotContain("The mouse has eaten the cheese! Take it sooner next time.", Host.VisibleTexts());
    }

    [Fact]
    public void TheNetTurnsTheBatBackAndTheCaveSendsAnother()
    {
        PlayLevel(3);
        // SingleOrDefault returns null when no bat exists and throws if there are two, so each
        // call also checks that at most one bat is alive.
        WorkerComponent Bat() => Object.FindObjectsOfType<WorkerComponent>().SingleOrDefault(w => w.WorkerResource.name == "WorkerBat");
        WorkerComponent first = Bat();
        Order(Scenes.Farm, "Farm", "Growing");
        // The first bat must be assigned to the HauntIdol task once the farm is growing.
        Assert.True(Host.TickUntil(() => TaskManager.Instance.Queue.Any(t => t.Task.name == "HauntIdol" && t.Workers.Contains(first))));
        // Waits until the netted bat is destroyed and a new bat exists.
        Assert.True(Host.TickUntil(() => first == null && Bat() != null));
        WorkerComponent next = Bat();
        // The new bat starts at the cave's position, with z set to 0 by the Vector2 to Vector3
        // conversion.
        Assert.Equal((Vector3)Scenes.BatCave, next.transform.position);
        Host.ClickWorld(Scenes.Farm);
        Assert.True(Host.TickUntil(() => TaskManager.Instance.Queue.Any(t => t.Task.name == "HauntIdol" && t.Workers.Contains(next))));
    }

    private static void Turn(int wheel)
    {
        // Wheels sit on the row y = 5, two units apart: wheel 1 is at x = -6 and wheel 3 at x =
        // -2.
        Host.ClickWorld(new Vector2(-8f + 2f * wheel, 5f));
        Host.Tick();
        // The state is read one tick after the click, so the wheel must react at once.
        Assert.Equal("Turned", State("Wheel" + wheel));
        Assert.True(Host.TickUntil(() => State("Wheel" + wheel) == "Idle"));
    }

    [Fact]
    public void TheCombinationLockOpensOnItsCombinationOnlyAndMovesTheIslands()
    {
        PlayLevel(4);
        Animator combinationLock = GameObject.Find("CombinationLock").GetComponent<Animator>();
        Turn(1);
        Turn(3);
        // After wheels 1 and 3 the lock is not open yet: no riddle is counted and island A still
        // takes clicks.
        Assert.Equal("wheel 3 rotate 1", combinationLock.CurrentState);
        Assert.Equal(0f, Count("Riddle"));
        Assert.True(GameObject.Find("IslandA").GetComponent<Collider2D>().enabled);
        Assert.False(GameObject.Find("IslandB").GetComponent<Collider2D>().enabled);
        // Clicks wheel 1 a third time; Turn is not used because the wheels are destroyed once the
        // lock opens and its Idle check would fail.
        Host.ClickWorld(new Vector2(-6f, 5f));
        Host.Tick(30);
        Assert.Equal(1f, Count("Riddle"));
        Assert.Equal("riddle done", combinationLock.CurrentState);
        // GameObject.Find returns null for missing objects, and Unity's bool conversion makes the
        // whole expression false only if all three wheels are gone.
        Assert.False(GameObject.Find("Wheel1") || GameObject.Find("Wheel2") || GameObject.Find("Wheel3"));
        Assert.False(GameObject.Find("IslandA").GetComponent<Collider2D>().enabled);
        Assert.True(GameObject.Find("IslandB").GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void LeversPulledOutOfOrderAreResetAndAllDownRaiseTheLiftWithAUnit()
    {
        PlayLevel(4);
        // Lever 1 pulled first is out of order: the cycle lever's TaskAvailable sprite stays off
        // and lever 1 goes back up once lever 0 is pulled.
        Order(Scenes.Row(-4.5f), "Lever1", "Down");
        SpriteRenderer lit = Find<SpriteRenderer>("CycleLeverA", "TaskAvailable");
        Assert.False(lit.enabled);
        Order(Scenes.Row(-6f), "Lever0", "Down");
        Assert.True(lit.enabled);
        Assert.Equal("Up", State("Lever1"));
        Order(Scenes.Row(-4.5f), "Lever1", "Down");
        Assert.Equal("Down", State("Lever0"));
        Vector3 boulder = GameObject.Find("Boulder").transform.position;
        // The passenger's body sprite is kept so its parent can be checked before and after the
        // lift rises.
        Transform body = GameObject.Find("Passenger").GetComponent<HolableUnit>().BodySprite;
        Assert.Equal("Down", State("Elevator"));
        Order(Scenes.Row(-3f), "Lever2", "Down");
        Assert.Equal("Up", State("Elevator"));
        Assert.Equal(1f, Count("Lift"));
        // Raising the lift moves the boulder exactly 100 units to the right.
        Assert.Equal(boulder + Vector3.right * 100f, GameObject.Find("Boulder").transform.position);
        // Only the passenger's body rides the elevator; Worker1's body stays under Worker1, and
        // the passenger gets its body back when the elevator is down again.
        Assert.Same(GameObject.Find("Elevator").transform, body.parent);
        Assert.Same(Worker1.transform, Find("Worker1", "Body").transform.parent);
        Assert.True(Host.TickUntil(() => State("Elevator") == "Down"));
        Assert.Same(GameObject.Find("Passenger").transform, body.parent);
    }

    [Fact]
    public void TheColumnsBuildTheBridgeAndTheUnitsMoveToTheNewBase()
    {
        PlayLevel(4);
        Host.ClickWorld(Scenes.Row(1.5f));
        Assert.True(Host.TickUntil(() => State("Column1") == "Up"));
        // After the first click only columns 1 and 2 are up and no bridge is counted; the second
        // click raises column 3 and counts the bridge.
        Assert.Equal(("Up", "Down", 0f), (State("Column2"), State("Column3"), Count("Bridge")));
        Host.ClickWorld(Scenes.Row(3f));
        Assert.True(Host.TickUntil(() => State("Column3") == "Up"));
        Assert.Equal(1f, Count("Bridge"));
        Assert.True(Host.TickUntil(() => GameObject.Find("Fade").GetComponent<Animator>().CurrentState == "UnFadeScreen"));
        // The base tagged "Main Base" is now MainBase2, and the cycle levers of the old area are
        // gone.
        Assert.Equal("MainBase2", GameObject.FindGameObjectWithTag("Main Base").name);
        Assert.False(GameObject.Find("CycleLeverA") || GameObject.Find("CycleLeverB"));
        Assert.True(Host.TickUntil(() => Object.FindObjectsOfType<Belmera.Game.LevelObject.Components.Worker.WorkerComponent>().All(w => w.IsFree)));
        // Once they are all free, every worker stands at (0, -5).
        Assert.All(Object.FindObjectsOfType<Belmera.Game.LevelObject.Components.Worker.WorkerComponent>(), w => Assert.Equal(new Vector3(0f, -5f), w.transform.position));
        // Collecting another bridge and ticking 90 frames must not start a new fade.
        LevelTests.Collect("Bridge", 1f);
        Host.Tick(90);
        Assert.Equal("UnFadeScreen", GameObject.Find("Fade").GetComponent<Animator>().CurrentState);
    }

    [Fact]
    public void ThePyramidTrapsTheUnitsOfAPlayerWithoutTheAmulet()
    {
        PlayLevel(4);
        Order(Scenes.Row(6f), "Pyramid", "Trapped");
        // Unity's bool conversion of the found object asserts that an emerald was spawned.
        Assert.True(GameObject.Find("Emerald(Clone)"));
        // A trapped unit's body sprite is moved under the pyramid.
        Assert.True(Host.TickUntil(() => Worker1.GetComponent<HolableUnit>().BodySprite.parent == GameObject.Find("Pyramid").transform));
        Assert.Equal(1f, Count("PyramidTrapped"));
    }

    [Fact]
    public void TheMoneyBoxsCoinIsKeptInTheProfile()
    {
        PlayLevel(4);
        Order(Scenes.Row(4.5f), "MoneyBox", "Final");
        Assert.True(Host.TickUntil(() => Count("Charm") == 1f));
        // The collected charm is also saved in the profile as a persistent resource.
        Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("Charm"));
        Order(Scenes.Farm, "Farm", "Growing");
        Assert.True(Host.TickUntil(() => State("Farm") == "Ripe"));
        Host.Tick();
        // Checked one tick after the farm is ripe, the farm shows its plain TaskAvailable sprite.
        Assert.Equal("TaskAvailable", Find<SpriteRenderer>("Farm", "TaskAvailable").sprite.name);
    }

    [Fact]
    public void GemsLetTheLaserThroughTheDarkWall()
    {
        PlayLevel(4);
        // Clicks four points along y = 5 at x = 0, 2, 4 and 6, with 90 ticks after each click.
        foreach (float x in new[] { 0f, 2f, 4f, 6f })
        {
            Host.ClickWorld(new Vector2(x, 5f));
            Host.Tick(90);
        }
        Assert.True(Host.TickUntil(() => State("DarkWall") == "Final"));
        Assert.True(Find("Lasers", "ray6").activeSelf);
        Host.Tick();
        // One tick after ray6 lights, the bubble holds two children; it must empty later while the
        // firefly has none.
        Assert.Equal(2, GameObject.Find("Bubble").transform.childCount);
        Assert.True(Host.TickUntil(() => GameObject.Find("Bubble").transform.childCount == 0));
        Assert.Equal(0, GameObject.Find("Firefly").transform.childCount);
    }
}
