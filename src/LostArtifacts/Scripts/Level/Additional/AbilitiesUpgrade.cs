/*
 * Sells ability levels for a persistent money resource. Upgrade finds the configured entry for a
 * resource and reads the current level and balance from the active LostArtifactsPlayerProfile. It
 * then charges the price of the next level and saves both counts back. Last, it dispatches a
 * VALUE_CHANGED ResourceValueEvent so listeners such as ConvertResource recheck their state.
 */
using System;
using System.Collections.Generic;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class AbilitiesUpgrade : MonoBehaviour
{
    /// <summary>
    /// One purchasable ability. Its stored resource count is its level, and Prices[n] is the cost
    /// of going from level n to n+1, so the number of prices is the maximum level.
    /// </summary>
    [Serializable]
    public struct UpgradableAbility
    {
        public Resource           Resource;
        public List<int>          Prices;
    }

    [SerializeField] private List<UpgradableAbility> abilities;
    [SerializeField]          private Resource       moneyResource;

    private int money;

    private void Start()
    {
    }

    public void Upgrade(Resource abilityResource)
    {
        // If no entry matches abilityResource, the first configured entry is upgraded instead.
        var ability = abilities[0];
        foreach (var resource in abilities)
        {
            if (resource.Resource == abilityResource)
            {
                ability = resource;
                break;
            }
        }

        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();

        money = (int)profile.GetPersistentResourceCount(moneyResource.name);
        var currentAbilityLevel = (int)profile.GetPersistentResourceCount(ability.Resource.name);
        // Example: with Prices {10, 20}, a stored level of 2 is the maximum, so nothing is
        // charged.
        if (currentAbilityLevel >= ability.Prices.Count)
        {
            Debug.LogError("Max level ability");

            return;
        }

        var price = ability.Prices[currentAbilityLevel];
        if (money >= price)
        {
            money -= price;
            profile.SavePersistentResourceCount(moneyResource.name, money);

            profile.SavePersistentResourceCount(ability.Resource.name, currentAbilityLevel + 1);

            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.VALUE_CHANGED, new ResourceValue()));

            Debug.LogError("Ability upgraded");
        }
        else
        {
            Debug.LogError("No stars");
        }
    }
}
