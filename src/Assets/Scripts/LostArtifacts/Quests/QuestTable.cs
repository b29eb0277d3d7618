/*
 * Describes a staged quest as a ScriptableObject. targetCount and reward are parallel lists
 * indexed by stage, while the current count and stage live in the active
 * LostArtifactsPlayerProfile as persistent resources keyed by questName and questName + "state".
 * AddCount is the entry point for progress: finishing a stage pays that stage's reward into the
 * money resource, raises QuestHandler and advances the stage. Progress only counts while
 * IsUnlocked finds every listed achievement complete. The remaining getters read the same profile
 * values for display.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Quest table", menuName = "Quest table")]
public class QuestTable : ScriptableObject
{
    /// <summary>
    /// Static, so one subscriber list serves every quest asset; it receives the reward amount and
    /// the paying quest's icon.
    /// </summary>
    public static Action<int, Sprite> QuestHandler; 
 
    [SerializeField]
    private string questName;
    [SerializeField]
    private List<Achievements> achievements;
    [SerializeField]
    private Belmera.Game.Resources.Resource moneyResource;
    [SerializeField]
    private List<int> targetCount;
    [SerializeField]
    private List<int> reward;
    [SerializeField]
    private Sprite icon;

    public string QuestName { get => questName; private set => questName = value; }
    public List<int> TargetCount { get => targetCount; private set => targetCount = value; }
    public List<int> Reward { get => reward; private set => reward = value; }
    public Sprite Icon { get => icon; set => icon = value; }

    private LostArtifactsPlayerProfile profile;

    /// <summary>
    /// Returns the reward paid by this call, or 0. Example with targetCount [5, 10] and reward
    /// [100, 300], at stage 0 with count 3: AddCount(4) reaches 7, which is not below 5, so the
    /// count resets to 0, 100 is paid and returned, and the stage becomes 1. Any excess beyond the
    /// target is dropped.
    /// </summary>
    public int AddCount(int delta = 1)
    {
        if (!IsUnlocked())
        {
            return 0;
        }
        int count = (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(questName);
        int _currentState = GetState();
        int _reward = 0;

        if (count + delta < targetCount[_currentState])
        {
            count += delta;
        }
        else
        {
            count = 0;
            _reward = reward[_currentState];
            GiveMoney(_currentState);
            NextState();
        }
        // Saved after NextState, so a finished stage leaves count 0 under the new stage.
        ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SavePersistentResourceCount(questName, count);
        return _reward;
    }

    public int GetCount()
    {
        return (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(questName);
    }

    public int GetState()
    {
        return (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(questName + "state");
    }


    public float GetProgress()
    {
        float _count = ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(questName);
        int _currentState = GetState();
        // Float division: a count of 3 against a target of 5 gives 0.6, the range an Image fill
        // amount expects.
        return _count / targetCount[_currentState];
    }

    public int GetTargetCount()
    {
        int _currentState = GetState();
        return targetCount[_currentState];
    }
    
    public int GetReward()
    {
        int _currentState = GetState();
        return reward[_currentState];
    }

    public string GetStringState()
    {
        int _count = (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(questName);
        int _currentState = GetState();
        return _count.ToString() + " / " + targetCount[_currentState].ToString();
    }

    public void NextState()
    {
        int newState = (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(questName + "state");
        // The stage stops at the last index, so completing the final stage repeats it and pays its
        // reward again.
        if (newState < targetCount.Count - 1)
        {
            newState++;
        } 
        ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SavePersistentResourceCount(questName+ "state", newState);
    }

    public void GiveMoney(int state)
    {
        Debug.LogError("GiveMoney " + reward[state].ToString());
        // Money is kept in the profile under the money resource's asset name.
        int oldMoney = (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(moneyResource.name);
        ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SavePersistentResourceCount(moneyResource.name, oldMoney + reward[state]);
        QuestHandler?.Invoke(reward[state], icon);
    }

    public int GetUnlockedAchievementsCount()
    {
        int _count = 0;
        foreach (var achievementName in achievements)
        {
            if (ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().IsAchievementComplete(achievementName.ToString()))
            {
                _count++;
            }
        }
        return _count;
    }

    public bool IsUnlocked()
    {
        var count = 0;
        foreach (var achievementName in achievements)
        {
            if (ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().IsAchievementComplete(achievementName.ToString()))
            {
                count++;
            }
        }
        // An empty achievements list gives 0 == 0, so such a quest is always unlocked.
        return count == achievements.Count;
    }
}
