/*
 * Listens to game events during a level and completes achievements on the active profile. Task,
 * resource, hidden-object and level-completed events update the profile counters. Each threshold
 * they cross goes through CompleteAchievement, which enqueues newly completed keys. When the level
 * finishes, the queue and the star count go to the achievement window controller, which shows one
 * window per key before the win menu.
 */
using System.Collections.Generic;
using System.Linq;
using Level;
using Level.Bonuses;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using Task = Belmera.Game.TaskManagement.Task;

public class AchievementCounter : MonoBehaviour
{
	[SerializeField] [Space(10)] private List<Task> killEnemyTasks;
	[SerializeField] private Task             removeCursedTree2Task;

	[SerializeField] private Resource         leverResource;
	[SerializeField] private List<Resource>   collectableResources;
	/// <summary>
	/// Holds only the keys completed during this level, in completion order. The queue object
	/// itself is handed to the window controller.
	/// </summary>
	private                  Queue<string>    completedAchievements;
	private                  LostArtifactsPlayerProfile profile;
	private                  LostArtifactsLevelConfig   levelConfig;

	private int cesarUsedCounter;
	private int leverUsedLvl13;
	private int leverUsedLvl10;

	void Start()
	{
		profile     = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
		// The null-conditional allows a scene with no level instance, but then levelConfig is
		// null, and handlers that read it would throw.
		levelConfig = SceneSingleton<Belmera.Game.Level.Level>.Instance?.LevelConfig as LostArtifactsLevelConfig;
		completedAchievements = new Queue<string>();

		SceneSingleton<EventManager>.Instance.AddEventListener<BonusButtonEvent>(OnBonusEvent);
		SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
		SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);

		SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueChanged);

		MetaObject.HiddenObjectFoundHandler    += OnObjectFound;
		// These are static events, so they outlive this object and must be detached in OnDestroy.
		LostArtifactsLevel.LevelCompletedHandler += OnLevelCompleted;
	}

	private void OnLevelEvent(LevelEvent obj)
	{
		var levelId = levelConfig.LevelNum;
	}

	/// <summary>
	/// In easy mode the reported star count is forced to 3. Three-star thresholds count profile
	/// results with 3 stars: 5, 15 and 60. Level ids are compared as strings, so only exact matches
	/// such as "10" complete a level achievement.
	/// </summary>
	private void OnLevelCompleted(int starsCount)
	{
		profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
		if(profile.GameMode == GameModes.EASY) starsCount = 3;
		var levelId = levelConfig.LevelNum;
		if (levelConfig.IsBonus) profile.CompletedBonusLevels++;
			
		if (profile.GetLevelResults(3).Count()  >= 5) CompleteAchievement(Achievements.LA_THREE_STARS_LEVELS_COMPLETE_5.ToString());
		if (profile.GetLevelResults(3).Count()  >= 15) CompleteAchievement(Achievements.LA_THREE_STARS_LEVELS_COMPLETE_15.ToString());
		if (profile.GetLevelResults(3).Count()  >= 60) CompleteAchievement(Achievements.LA_THREE_STARS_LEVELS_COMPLETE_ALL.ToString());
			
		if (levelId == "10")CompleteAchievement(Achievements.LA_COMPLETE_LEVEL_10.ToString());
		if (levelId == "20") CompleteAchievement(Achievements.LA_COMPLETE_LEVEL_20.ToString());
		if (levelId == "30")CompleteAchievement(Achievements.LA_COMPLETE_LEVEL_30.ToString());
			
		if (levelId == "39") CompleteAchievement(Achievements.LA_COMPLETE_LEVEL_39.ToString());
		if (levelId == "40") CompleteAchievement(Achievements.LA_COMPLETE_LEVEL_40.ToString());
			
		if (levelId == "49")CompleteAchievement(Achievements.LA_COMPLETE_LEVEL_49.ToString());
		if (levelId == "59")CompleteAchievement(Achievements.LA_COMPLETE_LEVEL_59.ToString());
			
		if (levelId == "60")CompleteAchievement(Achievements.LA_COMPLETE_LEVEL_60.ToString());
			
		// Sets the active profile again by its own player name before the windows are opened.
		SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
			
		FindObjectOfType<AchievementWindowsController>().ShowAchievements(completedAchievements, starsCount);
	}

	/// <summary>
	/// Counts how many hidden-object categories have reached their own threshold, then completes
	/// the tiered achievements. For example, HOBAmulet at 6 and HOBBag at 8 with the rest below
	/// their thresholds gives a count of 2, which completes only the tier-1 achievement.
	/// </summary>
	private void OnObjectFound(string name)
	{
		profile.HiddenObjectsFound++;
		var count = 0;
		if(profile.GetPersistentResourceCount("HOBAmulet")>= 6) count++; 
		if(profile.GetPersistentResourceCount("HOBBag")>= 8) count++; 
		if(profile.GetPersistentResourceCount("HOBBook")>= 7) count++; 
		if(profile.GetPersistentResourceCount("HOBChain")>= 9) count++; 
		if(profile.GetPersistentResourceCount("HOBOrb")>= 7) count++; 
		if(profile.GetPersistentResourceCount("HOBRing")>= 7) count++; 
		if(profile.GetPersistentResourceCount("HOBStaff")>= 7) count++; 
		if(profile.GetPersistentResourceCount("HOBSword")>= 9) count++; 
		
		if(count >= 1) CompleteAchievement(Achievements.LA_HIDDEN_OBJECTS_FOUND_1.ToString());
		if(count >= 3) CompleteAchievement(Achievements.LA_HIDDEN_OBJECTS_FOUND_3.ToString());
		if(count >= 5) CompleteAchievement(Achievements.LA_HIDDEN_OBJECTS_FOUND_5.ToString());
		if(count >= 8) CompleteAchievement(Achievements.LA_HIDDEN_OBJECTS_FOUND_8.ToString());
	}

	private void OnTaskEvent(TaskInQueueEvent obj)
	{
		// Only executed tasks count. Kill tasks are matched by position, so killEnemyTasks needs
		// four entries: beast, tentacles, goblin, hermit.
		if (obj.EventSubtype != TaskManagerEventType.TaskExecuted) return;
		
		if (obj.Target.Task == killEnemyTasks[0])
		{
			profile.EnemiesKilledBeast++;
			// The per-type kill counters live on the profile, so progress toward the threshold of
			// 10 carries across levels.
			if (profile.EnemiesKilledBeast >= 10) CompleteAchievement(Achievements.LA_ENEMIES_KILLED_BEAST.ToString());
		}
		if (obj.Target.Task == killEnemyTasks[1])
		{
			profile.EnemiesKilledTentacles++;
			if (profile.EnemiesKilledTentacles >= 10) CompleteAchievement(Achievements.LA_ENEMIES_KILLED_TENTACLES.ToString());
		}
		if (obj.Target.Task == killEnemyTasks[2])
		{
			profile.EnemiesKilledGoblin++;
			if (profile.EnemiesKilledGoblin >= 10) CompleteAchievement(Achievements.LA_ENEMIES_KILLED_GOBLIN.ToString());
		}
		if (obj.Target.Task == killEnemyTasks[3])
		{
			profile.EnemiesKilledHermit++;
			if (profile.EnemiesKilledHermit >= 10) CompleteAchievement(Achievements.LA_ENEMIES_KILLED_HERMIT.ToString());
		}
		if (obj.Target.Task == removeCursedTree2Task) CompleteAchievement(Achievements.LA_SPECIAL_SAVE_TREE.ToString());
	}

	private void OnBonusEvent(BonusButtonEvent obj)
	{
	}
	private void OnResourceValueChanged(ResourceValueEvent obj)
	{
		// The gates achievement applies only on level "40", when the lever resource count reaches
		// 2.
		if (levelConfig.LevelNum == "40")
		{
			if (obj.Target.Resource == leverResource && obj.Target.Count >= 2) CompleteAchievement(Achievements.LA_SPECIAL_OPEN_GATES.ToString());
		}
		
		if (collectableResources.Contains(obj.Target.Resource))
		{
			// This checks the current count of any single collectable resource, not a sum across
			// resources.
			if(obj.Target.Count >= 100) CompleteAchievement(Achievements.LA_SPECIAL_COLLECT_100_RES.ToString());
		}
	}

	/// <summary>
	/// Keys already complete on the profile return early. This keeps duplicates out of the queue
	/// when a threshold is crossed again by later events.
	/// </summary>
	private void CompleteAchievement(string key)
	{
		if (profile.IsAchievementComplete(key)) return;

		profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
		completedAchievements.Enqueue(key);
		profile.CompleteAchievement(key);
		Debug.Log($"Achievement {key} completed!");
	}

	void OnDestroy()
	{
		// The null-conditional covers the event manager already being destroyed when this object
		// is torn down.
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusButtonEvent>(OnBonusEvent);
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueChanged);
			
		MetaObject.HiddenObjectFoundHandler      -= OnObjectFound;
		LostArtifactsLevel.LevelCompletedHandler -= OnLevelCompleted;
	}
}
