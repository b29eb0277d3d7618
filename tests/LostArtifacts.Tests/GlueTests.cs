/*
 * Plays level 1 with the tutorial resource at 0 and checks how level objects, states, tasks,
 * trigger zones, resources and per-unit render cameras work together, all through world clicks and
 * frame ticks. States switch child objects, particles and scale, some with a delay, and start
 * follow-up states on other objects, which the tests check by ticking exact frame counts. Tasks
 * are read from TaskManager's queue, resources from the level's counts.
 */
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using GameLevel = Belmera.Game.Level.Level;

public class GlueTests : GameTest
{
    private static void PlayLevel()
    {
        // Sets the profile's tutorial resource to 0 before the level opens.
        LevelTests.PlayLevel("Level 1", p => p.SavePersistentResourceCount("tutorial", 0));
        LevelTests.StartLevel();
    }

    [Fact]
    public void StatesEnableHideAndDelayTheirObjects()
    {
        PlayLevel();
        Assert.False(Find("Fountain", "FountainWater").activeSelf);
        Host.ClickWorld(Scenes.Fountain);
        Assert.True(Host.TickUntil(() => State("Fountain") == "Flowing"));
        Assert.True(Find("Fountain", "FountainWater").activeSelf);
        Assert.True(Find<ParticleSystem>("Fountain", "Spray").isPlaying);
        // The flowing fountain is scaled to 1.2 on every axis.
        Assert.Equal(Vector3.one * 1.2f, GameObject.Find("Fountain").transform.localScale);
        // The lamp turns on only 40 ticks after the fountain starts flowing.
        Host.Tick(40);
        Assert.True(Find("Decor", "Light1").activeSelf);

        // After 3 more seconds at 60 ticks each the fountain is dry and the gate is open; the
        // water hides 36 ticks later and a butterfly spawns 36 ticks after that.
        Host.Tick(60 * 3);
        Assert.Equal("Dry", State("Fountain"));
        Assert.False(Find<ParticleSystem>("Fountain", "Spray").isPlaying);
        Assert.Equal("Open", State("Gate"));
        Assert.True(Find("Gate", "GateLamp").activeSelf);
        Host.Tick(36);
        Assert.False(Find("Fountain", "FountainWater").activeSelf);
        Host.Tick(36);
        Assert.True(GameObject.Find("Butterfly(Clone)"));
        Assert.Equal("Open", State("Gate"));
        // The gate must start closing within 60 ticks and close within 70 more.
        Assert.True(Host.TickUntil(() => State("Gate") == "Closing", 60));
        Assert.True(Host.TickUntil(() => State("Gate") == "Closed", 70));

        // The reference is taken before the click, because GameObject.Find cannot find the rubble
        // once it is inactive.
        LevelObject rubble = GameObject.Find("Rubble").GetComponent<LevelObject>();
        Host.ClickWorld(Scenes.Rubble);
        Assert.True(Host.TickUntil(() => !rubble.gameObject.activeSelf));
        // The hidden rubble keeps the state name Rubble.
        Assert.Equal("Rubble", rubble.CurrentStateName);
    }

    [Fact]
    public void TasksAreSentAndCountedByTheComponentsThatWatchThem()
    {
        PlayLevel();
        Host.ClickWorld(Scenes.Fountain);
        Assert.True(Host.TickUntil(() => GameLevel.Instance.GetResourceCount(Levels.Asset<Resource>("Water")) > 0f));
        Assert.Equal("Off", State("Fountain"));
        Assert.Equal(1f, Count("Water"));
        Assert.True(Host.TickUntil(() => State("Fountain") == "Dry"));
        // Once the fountain is dry, RefillFountain is the only queued task.
        Assert.Equal("RefillFountain", TaskManager.Instance.Queue.Single().Task.name);
        Assert.True(Host.TickUntil(() => State("Fountain") == "Flowing"));
        // The refill raises water from 1 to 3.
        Assert.Equal(3f, Count("Water"));

        Host.ClickWorld(Scenes.Rubble);
        // Clearing the rubble is staffed while the gate stays open.
        Assert.True(Host.TickUntil(() => TaskManager.Instance.Queue.Any(t => t.Task.name == "ClearRubble" && t.Workers.Count > 0)));
        Assert.Equal("Open", State("Gate"));
    }

    [Fact]
    public void ColliderZonesActOnTheWorkersThatPass()
    {
        PlayLevel();
        SpriteRenderer worker = GameObject.Find("Worker1").GetComponent<SpriteRenderer>();
        Host.ClickWorld(Scenes.Farm);
        Assert.True(Host.TickUntil(() => State("Gate") == "Open"));
        // The gate opens when the unit reaches x of about 0.3, and the unit is hidden at about x =
        // 3.5.
        Assert.InRange(GameObject.Find("Worker1").transform.position.x, 0.2f, 0.4f);
        Assert.True(Host.TickUntil(() => !worker.enabled));
        Assert.InRange(GameObject.Find("Worker1").transform.position.x, 3.4f, 3.6f);
        Assert.True(Host.TickUntil(() => worker.enabled));
        Assert.True(Host.TickUntil(() => State("Gate") == "Closed"));
        Assert.True(Host.TickUntil(() => State("Worker1") == "AtBase"));
        Assert.True(worker.enabled);
    }

    [Fact]
    public void ResourcesHideAndAnimateTheObjectsThatWatchThem()
    {
        PlayLevel();
        Assert.True(Find("FoodSigns", "Sign1").activeSelf);
        // Reads RiverAnimator's private material field by reflection, to check the shader value it
        // sets.
        var river = (Material)typeof(RiverAnimator).GetField("material", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameObject.Find("FoodSigns").GetComponent<RiverAnimator>());
        LevelTests.Collect("Wood", 1);
        Host.Tick(30);
        Assert.True(Find("FoodSigns", "Sign1").activeSelf);
        // Collecting wood leaves the sign shown and sets _Flow1 to 1; collecting food hides the
        // sign.
        Assert.Equal(1f, river.GetFloat("_Flow1"), 2);
        LevelTests.Collect("Food", 1);
        Assert.False(Find("FoodSigns", "Sign1").activeSelf);
    }

    [Fact]
    public void EachUnitIsDrawnByItsOwnCameraOfTheRenderScene()
    {
        PlayLevel();
        RendererCamera[] cameras = Object.FindObjectsOfType<RendererCamera>();
        // Each of the two units has its own busy render camera, whose texture is the one its
        // sprite material shows.
        Assert.Equal(2, cameras.Length);
        Assert.All(cameras, c => Assert.False(c.IsFree));
        Texture[] textures = new[] { "Worker1", "Worker2 Antigone" }.Select(w => GameObject.Find(w).GetComponent<SpriteRenderer>().material.GetTexture("RenTexture2D")).ToArray();
        Assert.Equal(cameras.Select(c => c.GetTexture()).OrderBy(t => t.name), textures.OrderBy(t => t.name));
        // Child 1 of each camera is the unit's model clone, compared after sorting by name.
        Assert.Equal(new[] { "Worker1Model(Clone)", "Worker2 AntigoneModel(Clone)" }, cameras.Select(c => c.transform.GetChild(1).name).OrderBy(n => n));

        // The hammer on Worker1's model is hidden until the unit works, and its parent animator is
        // then in the Work state.
        GameObject hammer = cameras.Select(c => c.transform.GetChild(1)).First(m => m.name.StartsWith("Worker1")).Find("Hammer").gameObject;
        Assert.False(hammer.activeSelf);
        Host.ClickWorld(Scenes.Farm);
        Assert.True(Host.TickUntil(() => State("Worker1") == "Work"));
        Assert.True(hammer.activeSelf);
        Assert.Equal("Work", hammer.transform.parent.GetComponent<Animator>().CurrentState);
    }
}
