/*
 * Levels 1, 2, 3 and 10 are entered through the LevelTests and MapTests helpers and then driven by
 * world clicks, button clicks and ticks. The assertions read the level singleton, the task queue,
 * the profile's persistent counts and the visible texts. Most cases save the tutorial count as 0
 * in the profile setup, so no tutorial step limits what the clicks may do. The tutorial cases
 * leave that count alone. As LevelTests shows, level time moves on one second for every 60 ticks,
 * so waits are written as 60 times a number of seconds.
 */
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameLevel = Belmera.Game.Level.Level;

public class LevelExtraTests : GameTest
{
    /// <summary>
    /// Reads the window's own active flag, so a step hidden by Close and a step never shown both
    /// read false.
    /// </summary>
    private static bool TutorialShown => Find("Tutorial", "Window").activeSelf;

    [Fact]
    public void ABonusButtonAppliesItsBonusAndCoolsDownBeforeItCanBeUsedAgain()
    {
        LevelTests.PlayLevel("Level 1", p => p.SavePersistentResourceCount("tutorial", 0));
        LevelTests.StartLevel();
        Button adrenaline = Find<Button>("Bonuses", "Adrenaline");
        // Adrenaline starts disabled and becomes usable after 20 s of play, which is 1200 ticks.
        Assert.False(adrenaline.interactable);
        Host.Tick(60 * 20);
        Assert.True(adrenaline.interactable);
        float time = GameLevel.Instance.CurrentLevelTime;
        Click("Bonuses", "Adrenaline");
        // Adrenaline turns level time back by 15 s. The extra 0.5 s passes during the click
        // itself, as the ignored click below also adds exactly 0.5 s. For example, at 20.0 s the
        // clock reads 5.5 s after the click.
        Assert.Equal(time - 15f + 0.5f, GameLevel.Instance.CurrentLevelTime, 1);
        Assert.False(adrenaline.interactable);
        time = GameLevel.Instance.CurrentLevelTime;
        // While the bonus cools down, a second click changes nothing beyond the half second of the
        // click.
        Click("Bonuses", "Adrenaline");
        Assert.Equal(time + 0.5f, GameLevel.Instance.CurrentLevelTime, 1);
        Assert.True(Host.TickUntil(() => adrenaline.interactable));
        // The cooldown is measured in level time from just before the ignored click. The range
        // from 19 to 20.1 s absorbs the half-second clicks around it.
        Assert.InRange(GameLevel.Instance.CurrentLevelTime - time, 19f, 20.1f);

        // Another 10 s of ticks makes the ObjectProduce bonus usable.
        Host.Tick(60 * 10);
        Assert.True(Find<Button>("Bonuses", "ObjectProduce").interactable);
        Click("Bonuses", "ObjectProduce");
        // Using it adds exactly one producer speed bonus to the level, and that bonus is gone
        // within the next 10 s.
        Assert.Single(GameLevel.Instance.GetBonuses<ResourceValueProducerSpeedBonus>());
        Assert.False(Find<Button>("Bonuses", "ObjectProduce").interactable);
        Host.Tick(60 * 10);
        Assert.Empty(GameLevel.Instance.GetBonuses<ResourceValueProducerSpeedBonus>());

        time = GameLevel.Instance.CurrentLevelTime;
        // The sandglass is brought to Idle and clicked in the world. Level time must then drop
        // below the value read beforehand, and the sandglass ends in Idle again.
        Order(Scenes.Sandglass, "Sandglass", "Idle");
        Host.ClickWorld(Scenes.Sandglass);
        Assert.True(Host.TickUntil(() => GameLevel.Instance.CurrentLevelTime < time));
        Assert.Equal("Idle", State("Sandglass"));
    }

    [Fact]
    public void TheTasksOfALevelCountTowardsAQuestWhoseRewardIsShownAndKeptOnTheMap()
    {
        // The achievement is already complete in the profile before the level is entered.
        LevelTests.PlayLevel("Level 1", p =>
        {
            p.SavePersistentResourceCount("tutorial", 0);
            p.CompleteAchievement(Achievements.LA_THREE_STARS_LEVELS_COMPLETE_5.ToString());
        });
        LevelTests.StartLevel();
        Order(Scenes.Farm, "Farm", "Growing");
        // Repairing the farm counts one task towards quest_builder.
        Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("quest_builder"));
        Order(Scenes.Tree, "FallenTree", "Cleared");
        // Clearing the tree resets the counter to 0 and sets quest_builderstate to 1. It also pays
        // 3 Charm, and the pop-up shows +3.
        Assert.Equal(0f, ActiveProfile.GetPersistentResourceCount("quest_builder"));
        Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("quest_builderstate"));
        Assert.Equal(3f, ActiveProfile.GetPersistentResourceCount("Charm"));
        Assert.Equal("+3", Find<TextMeshProUGUI>("QuestPopUp", "Count").text);
        Host.Tick(30);
        // Half a second later the pop-up has moved right of x = -100.
        Assert.True(((RectTransform)GameObject.Find("QuestPopUp").transform).anchoredPosition.x > -100f);

        // The tutorial is switched on again before the map, where the restored-building hint text
        // is then expected.
        ActiveProfile.SavePersistentResourceCount("tutorial", 1);
        Click("Hud", "Pause");
        Click("LevelMenu", "ToMap");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Host.Tick(30);
        // On the map the quest building is in its fixed state, its progress reads 0 of 4, and
        // QuestArrow1 is active.
        Assert.Equal("fixed", GameObject.Find("QuestBuilding").GetComponent<Animator>().CurrentState);
        Assert.Equal("0 / 4", Find<TextMeshProUGUI>("QuestBuilding", "Progress").text);
        Assert.True(Find("MapCanvas", "QuestArrow1").activeSelf);
        Assert.Contains("Your achievements have restored a building: click it to see its quest.", Host.VisibleTexts());
        // Play does not leave the map at this point.
        Click("MapCanvas", "Play");
        Assert.Equal("Map", ActiveScene);
        // Clicking the building hides the arrow. Its quest window then shows the description, a
        // reward of 5 and 0 / 4.
        Click("MapCanvas", "QuestBuilding");
        Assert.False(Find("MapCanvas", "QuestArrow1").activeSelf);
        Click("QuestBuilding", "QuestButton");
        Assert.Equal(("Repair buildings: 4", "5", "0 / 4"), (Find<TextMeshProUGUI>("QuestWindow", "Description").text, Find<TextMeshProUGUI>("QuestWindow", "Reward").text, Find<TextMeshProUGUI>("QuestWindow", "ProgressText").text));
        // The achievement tutorial count stands at 2 after these steps.
        Assert.Equal(2f, ActiveProfile.GetPersistentResourceCount("AchievementTutorial"));
    }

    [Fact]
    public void AHiddenObjectIsFoundOnceAndTheMapMarkerFollows()
    {
        LevelTests.PlayLevel("Level 1", p => p.SavePersistentResourceCount("tutorial", 0));
        // Before the start, the info text reads not found and the counter reads 0/50.
        Assert.Equal("A hidden object is somewhere in this level.", Find<TextMeshProUGUI>("HiddenObjectInfo", "Text").text);
        Assert.Equal("0/50", Find<TextMeshProUGUI>("HiddenObjectCounter", "Count").text);
        LevelTests.StartLevel();
        Host.ClickWorld(Scenes.HiddenObject);
        Host.Tick(30);
        // The first click stores both the numbered amulet count and the amulet total as 1. The
        // window shows 1/6, and the object is removed from the scene.
        Assert.Equal((1f, 1f), (ActiveProfile.GetPersistentResourceCount("HOBAmulet1"), ActiveProfile.GetPersistentResourceCount("HOBAmulet")));
        Assert.Equal("1/6", Find<TextMeshProUGUI>("HiddenObjectWindow", "Count").text);
        Assert.False(GameObject.Find("HiddenObject"));
        // A second click at the same spot changes no count, because the object is gone.
        Host.ClickWorld(Scenes.HiddenObject);
        Host.Tick(30);
        Assert.Equal(1f, ActiveProfile.GetPersistentResourceCount("HOBAmulet"));

        Click("Hud", "Pause");
        // Restart returns to the briefing. The object stays removed, and the info text now reads
        // found.
        Click("LevelMenu", "Restart");
        Assert.True(Host.TickUntil(() => Shown("Briefing")));
        Assert.False(GameObject.Find("HiddenObject"));
        Assert.Equal("You have found this level's hidden object.", Find<TextMeshProUGUI>("HiddenObjectInfo", "Text").text);
        Click("Hud", "Pause");
        Click("LevelMenu", "ToMap");
        Assert.True(Host.TickUntil(() => ActiveScene == "Map"));
        Host.Tick(30);
        // On the map the hidden-object marker is off for Level 1 and still on for Level 2.
        Assert.False(Find("Level 1", "HiddenObjectIcon").activeSelf);
        Assert.True(Find("Level 2", "HiddenObjectIcon").activeSelf);
    }

    [Fact]
    public void TutorialStepsShowFromTheGameEventsRestrictTheirTasksAndHide()
    {
        // With no setup the tutorial runs. The farm step shows with its arrow and without a Close
        // button.
        LevelTests.PlayLevel();
        LevelTests.StartLevel();
        Host.Tick(30);
        Assert.True(TutorialShown);
        Assert.Contains("The old farm can feed us. Click it to send a worker to repair it.", Host.VisibleTexts());
        Assert.True(Find("Tutorial", "Arrow1").activeSelf);
        Assert.False(Find("Tutorial", "Close").activeSelf);
        // Clicking the statue, which the step does not ask for, queues no task.
        Host.ClickWorld(Scenes.Statue);
        Host.Tick(30);
        Assert.Empty(Belmera.Game.TaskManagement.TaskManager.Instance.Queue);

        // Level time has run past 1 s, and the farm order below brings it back near 0.
        Assert.True(GameLevel.Instance.CurrentLevelTime > 1f);
        Host.ClickWorld(Scenes.Farm);
        Host.Tick();
        // The farm order is queued and the clock restarts within 0.1 s. The next step then points
        // at the tree.
        Assert.Single(Belmera.Game.TaskManagement.TaskManager.Instance.Queue);
        Assert.InRange(GameLevel.Instance.CurrentLevelTime, 0f, 0.1f);
        Assert.Contains("Now clear the fallen tree on the road: click it.", Host.VisibleTexts());
        Assert.True(Find("Tutorial", "Arrow1").activeSelf);
        Assert.False(Find("Tutorial", "Close").activeSelf);
        Host.ClickWorld(Scenes.Tree);
        Host.Tick();
        // The tree order makes two queued tasks. The chest step is the first one that offers
        // Close, and Close hides the window.
        Assert.Equal(2, Belmera.Game.TaskManagement.TaskManager.Instance.Queue.Count);
        Assert.Contains("Behind the tree stands a chest: open it and see what is inside.", Host.VisibleTexts());
        Assert.True(Find("Tutorial", "Close").activeSelf);
        Click("Tutorial", "Close");
        Assert.False(TutorialShown);
    }

    [Fact]
    public void ALevelsTutorialShowsAStepWhenAnObjectsTaskCanBeDoneAndAnotherWhenItIsOrdered()
    {
        LevelTests.PlayLevel("Level 3", p => MapTests.Complete(p, "Level 2", 1));
        LevelTests.StartLevel();
        Host.Tick(30);
        Assert.Contains("Anubis guards the statue. Strike him while his shield is up!", Host.VisibleTexts());
        // The arrow stands at the screen point half a world unit above Anubis.
        Assert.Equal(Camera.main.WorldToScreenPoint(Scenes.Anubis + Vector2.up / 2), Find("Tutorial", "Arrow1").transform.position);
        // Striking Anubis moves to the next step and hides the arrow.
        Host.ClickWorld(Scenes.Anubis);
        Host.Tick();
        Assert.Contains("Well struck! Mind his hands and his head: they break the statue.", Host.VisibleTexts());
        Assert.False(Find("Tutorial", "Arrow1").activeSelf);
        Click("Tutorial", "Close");
        Assert.False(TutorialShown);
    }

    [Fact]
    public void Level2sFarmStepShowsWhenTheTreesWoodMakesItsRepairPossibleAndHidesWhenItIsOrdered()
    {
        LevelTests.PlayLevel("Level 2", p => MapTests.Complete(p, "Level 1", 1));
        LevelTests.StartLevel();
        Host.Tick(30);
        Host.ClickWorld(Scenes.Tree);
        // The farm step appears only once the tree's wood has come in, so it is polled over ticks
        // rather than read at once.
        Assert.True(Host.TickUntil(() => Host.VisibleTexts().Contains("The tree gave us wood: now the farm can be repaired. Click it.")));
        Assert.Equal(Camera.main.WorldToScreenPoint(Scenes.Farm + Vector2.up / 2), Find("Tutorial", "Arrow1").transform.position);
        // Ordering the farm moves to the fertilize step and hides the arrow.
        Host.ClickWorld(Scenes.Farm);
        Host.Tick();
        Assert.Contains("A producer works faster when it is fertilized: keep the farm growing.", Host.VisibleTexts());
        Assert.False(Find("Tutorial", "Arrow1").activeSelf);
    }

    [Fact]
    public void ABonusTutorialLocksTheOtherBonusesAndPointsAtItsOwnUntilItIsUsed()
    {
        LevelTests.PlayLevel("Level 10", p => MapTests.Complete(p, "Level 4", 1));
        LevelTests.StartLevel();
        Host.Tick(30);
        GameObject workSpeed = Find("Bonuses", "WorkSpeed");
        // The Work speed bonus stays hidden until the row at 3 is clicked.
        Assert.False(workSpeed.activeSelf);
        Host.ClickWorld(Scenes.Row(3f));
        Host.Tick(30);
        // After that click the bonus is shown and usable, while Adrenaline and ObjectProduce both
        // carry locks.
        Assert.True(workSpeed.activeSelf && workSpeed.GetComponent<Button>().interactable);
        Assert.True(Find("Adrenaline", "Lock").activeSelf && Find("ObjectProduce", "Lock").activeSelf);
        // The arrow sits 0.8 world units above the button's world point. The z from
        // ScreenToWorldPoint is dropped by rebuilding the vector from x and y.
        Vector3 button = Camera.main.ScreenToWorldPoint(workSpeed.transform.position);
        Assert.Equal(new Vector3(button.x, button.y) + 0.8f * Vector3.up, Find("Level10Bonus", "Arrow").transform.position);
        Assert.Contains("A new bonus is ready: click Work speed to hurry the work.", Host.VisibleTexts());

        // Using the bonus removes both locks and the Level10Bonus object, and it adds one producer
        // speed bonus.
        Click("Bonuses", "WorkSpeed");
        Assert.False(Find("Adrenaline", "Lock").activeSelf || Find("ObjectProduce", "Lock").activeSelf);
        Assert.False(GameObject.Find("Level10Bonus"));
        Assert.Single(GameLevel.Instance.GetBonuses<ResourceValueProducerSpeedBonus>());
        Assert.Contains("The bonus is working. Use it again when it is ready.", Host.VisibleTexts());
    }

    [Fact]
    public void WithTheTutorialOffNoStepShows()
    {
        // With tutorial at 0, the tree order is queued straight away and no step shows.
        LevelTests.PlayLevel("Level 1", p => p.SavePersistentResourceCount("tutorial", 0));
        LevelTests.StartLevel();
        Host.Tick(30);
        Host.ClickWorld(Scenes.Tree);
        Host.Tick(30);
        Assert.False(TutorialShown);
        Assert.Single(Belmera.Game.TaskManagement.TaskManager.Instance.Queue);
    }
}
