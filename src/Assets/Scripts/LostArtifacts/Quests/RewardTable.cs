/*
 * Holds a list of achievement rewards and turns it into a lookup from achievement name to reward
 * amount.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RewardTable", menuName = "LostArtifacts/RewardTable")]
public class RewardTable : ScriptableObject
{
    [SerializeField]
    private List<RewardForAchievement> rewardForAchievements;

    public List<RewardForAchievement> RewardForAchievements { get => rewardForAchievements; set => rewardForAchievements = value; }

    public Dictionary<string, float> GetDictionary()
    {
        var dict = new Dictionary<string, float>();
        foreach (var achievement in RewardForAchievements)
        {
            // Keys come from ToString on each achievement; Dictionary.Add throws ArgumentException
            // if two entries share a key.
            dict.Add(achievement.Achievement.ToString(), achievement.Reward);
        }

        return dict;
    }
}
