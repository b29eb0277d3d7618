/*
 * Plays the first level through the test host to check how clicks on level objects become paid
 * orders that workers carry out. Each test loads the level and starts it, then clicks world
 * positions taken from Scenes and waits on object states, resource counts and the TaskManager
 * queue. The first test builds the full win: pay for the farm repair, watch the worker run, work
 * and return, then harvest twice. The other two check refused orders, which cost nothing and leave
 * the queue empty, and queued orders that wait for a free worker or are cancelled with a refund.
 */
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Level;
using Level.ContextMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameLevel = Belmera.Game.Level.Level;

public class OrderTests : GameTest
{
    /// <summary>
    /// Reads the number shown on the HUD, as text, for a resource such as "Food".
    /// </summary>
    private static string Counter(string resource) => Find<TextMeshProUGUI>("Hud", resource + "Count").text;

    /// <summary>
    /// Counts instances of a prefab under a drawer by the "(Clone)" suffix that Unity adds to
    /// instantiated objects' names; it overloads the single-argument Shown that the test base
    /// provides.
    /// </summary>
    private static int Shown(string drawer, string prefab)
    {
        return GameObject.Find(drawer).GetComponentsInChildren<Transform>().Count(t => t.name == prefab + "(Clone)");
    }

    [Fact]
    public void WorkersCarryOutTheOrdersAndWinTheLevel()
    {
        LevelTests.PlayLevel();
        LevelTests.StartLevel();
        // The level starts with 0 food and 5 wood.
        Assert.Equal(("0", "5"), (Counter("Food"), Counter("Wood")));

        // Hovering the farm shows its "Repair the farm" hint and raises the highlight value on its
        // material above 0.
        Host.MoveMouse(Camera.main.WorldToScreenPoint(Scenes.Farm));
        Host.Tick(30);
        Assert.Contains(Host.VisibleTexts(), t => t.StartsWith("Repair the farm"));
        Assert.True(GameObject.Find("Farm").GetComponent<SpriteRenderer>().material.GetFloat("_hl_value") > 0f);
        Host.ClickWorld(Scenes.Farm);
        Host.Tick();
        // The repair is paid as soon as it is ordered, taking all 5 wood before any worker moves.
        Assert.Equal("0", Counter("Wood"));
        // The task mark stays only until a worker takes the order and starts to run.
        Assert.Equal(1, Shown("TaskMarks", "TaskMark"));
        Host.Tick(30);
        Assert.Equal("Run", State("Worker1"));
        Assert.Equal(0, Shown("TaskMarks", "TaskMark"));
        // The second worker's HUD entry appears only after Worker1 is back at base.
        Assert.False(Find("Hud", "Worker2").activeSelf);
        Assert.True(Host.TickUntil(() => State("Worker1") == "Work"));
        Assert.Equal(new Vector3(6f, -2f), GameObject.Find("Worker1").transform.position);
        Host.Tick(60);
        WorkProgress bar = GameObject.Find("ProgressDrawer").GetComponentInChildren<WorkProgress>();
        // 60 ticks into the work, the fill of the progress bar must lie between 0.3 and 0.4.
        Assert.InRange(bar.GetComponentsInChildren<Image>().First(i => i.name == "Fill").fillAmount, 0.3f, 0.4f);
        Assert.True(Host.TickUntil(() => State("Farm") == "Growing"));
        Host.Tick(30);
        // The progress bar is still there 30 ticks after the farm starts growing.
        Assert.NotNull(GameObject.Find("ProgressDrawer").GetComponentInChildren<WorkProgress>());
        Assert.True(Host.TickUntil(() => State("Worker1") == "AtBase"));
        Assert.True(Find("Hud", "Worker2").activeSelf);

        Assert.True(Host.TickUntil(() => State("Farm") == "Ripe"));
        Order(Scenes.Farm, "Farm", "Harvested");
        Assert.Equal(0f, Count("Food"));
        // Food is credited only when the harvest ends, not when it is ordered.
        Assert.True(Host.TickUntil(() => Count("Food") == 5f));
        Assert.Equal("5", Counter("Food"));
        Assert.Contains(Host.VisibleTexts(), t => t.Contains("+<sprite=\"Food\" index=0>5"));

        Assert.True(Host.TickUntil(() => State("Farm") == "Ripe"));
        Order(Scenes.Farm, "Farm", "Harvested");
        // The second harvest brings the food to 10, which wins the level and marks Level 1
        // complete in the profile.
        Assert.True(Host.TickUntil(() => Shown("WinMenu")));
        Assert.Equal(10f, Count("Food"));
        Assert.True(ActiveProfile.GetLevelResult("Level 1").Complete);
    }

    [Fact]
    public void AnOrderThatCannotBePaidOrReachedIsRefusedAndSaysWhy()
    {
        // The profile's "tutorial" count is set to 0 before the level loads.
        LevelTests.PlayLevel("Level 1", p => p.SavePersistentResourceCount("tutorial", 0));
        LevelTests.StartLevel();
        Host.ClickWorld(Scenes.Statue);
        Host.Tick();
        ContextMenuItem[] items = Object.FindObjectsOfType<ContextMenuItem>();
        Assert.Equal(2, items.Length);
        // Of the two statue menu items, only one has a sprite set.
        Assert.Equal("ButtonNormal", items.Single(i => i.GetComponent<Image>().sprite != null).GetComponent<Image>().sprite.name);
        TextMeshProUGUI wood = Find<TextMeshProUGUI>("Hud", "WoodCount");
        Color normal = wood.color;
        // The first item is refused because the wood cannot pay for it: a message appears, the
        // wood counter changes colour, and neither the count nor the queue changes.
        Host.Click(items[0].gameObject);
        Host.Tick(6);
        Assert.Contains(Host.VisibleTexts(), t => t.StartsWith("Not enough resources!"));
        Assert.NotEqual(normal, wood.color);
        Assert.Equal(5f, Count("Wood"));
        Assert.Empty(Belmera.Game.TaskManagement.TaskManager.Instance.Queue);

        Host.Click(items[1].gameObject);
        Assert.Single(Belmera.Game.TaskManagement.TaskManager.Instance.Queue);
        // The second item is accepted and queued, and it raises the wood from 5 to 7.
        Assert.True(Host.TickUntil(() => Count("Wood") == 7f));

        Host.ClickWorld(Scenes.Chest);
        Host.Tick();
        // An unreachable target is refused before anything is queued.
        Assert.Contains("The way there is blocked!", Host.VisibleTexts());
        Assert.Empty(Belmera.Game.TaskManagement.TaskManager.Instance.Queue);
        Host.Tick(25);
        // 25 ticks after the refusal, the drawer shows the path with 6 free marks, 1 cross and 5
        // blocked marks.
        Assert.Equal((6, 1, 5), (Shown("BlockedPathDrawer", "PathFree"), Shown("BlockedPathDrawer", "PathCross"), Shown("BlockedPathDrawer", "PathBlocked")));

        // Clearing the fallen tree adds 5 wood, from 7 to 12, and opens the way to the chest,
        // whose opening adds 10 more.
        Order(Scenes.Tree, "FallenTree", "Cleared");
        Assert.True(Host.TickUntil(() => Count("Wood") == 12f));
        Order(Scenes.Chest, "Chest", "Opened");
        Assert.Equal(22f, Count("Wood"));
    }

    [Fact]
    public void OrdersWaitForAFreeWorkerAndACancelledOrderGivesItsCostBack()
    {
        LevelTests.PlayLevel("Level 1", p => p.SavePersistentResourceCount("tutorial", 0));
        LevelTests.StartLevel();
        var tasks = Belmera.Game.TaskManagement.TaskManager.Instance;
        Host.ClickWorld(Scenes.Farm);
        Host.Tick();
        Host.ClickWorld(Scenes.Tree);
        Host.Tick(30);
        // With two orders placed, each of the two workers runs to one of them.
        Assert.Equal(("Run", "Run"), (State("Worker1"), State("Worker2 Antigone")));
        Host.ClickWorld(Scenes.Farm);
        Host.Tick(30);
        Assert.Equal("The way there is blocked!", Host.VisibleTexts().First());
        // A second click on the farm, now under repair, shows the blocked message and adds no
        // task.
        Assert.Equal(2, tasks.Queue.Count);
        Host.ClickWorld(Scenes.Chest);
        Host.Tick(30);
        Assert.Equal("The way there is blocked!", Host.VisibleTexts().First());
        Host.ClickWorld(Scenes.Statue);
        Host.Tick();
        Host.Click(Object.FindObjectsOfType<ContextMenuItem>()[1].gameObject);
        Host.Tick(30);
        Assert.Equal(3, tasks.Queue.Count);
        // The statue task waits in the queue with no worker, and its mark stays shown while it
        // waits.
        Assert.Empty(tasks.Queue[2].Workers);
        Assert.Equal(1, Shown("TaskMarks", "TaskMark"));
        // Once the tree task is done, a freed worker takes the statue task, so two tasks remain,
        // each with one worker.
        Assert.True(Host.TickUntil(() => tasks.Queue.Count == 2 && tasks.Queue.All(t => t.Workers.Count == 1)));
        Assert.Equal("Statue", tasks.Queue[1].Initiator.name);

        float wood = Count("Wood");
        Assert.Equal("Farm", tasks.Queue[0].Initiator.name);
        tasks.CancelTask(tasks.Queue[0]);
        // Cancelling the farm repair refunds its 5 wood and puts the farm back to Ruined, and a
        // worker then returns to base.
        Assert.Equal(wood + 5f, Count("Wood"));
        Assert.Equal("Ruined", State("Farm"));
        Assert.True(Host.TickUntil(() => State("Worker1") == "AtBase" || State("Worker2 Antigone") == "AtBase"));
    }
}
