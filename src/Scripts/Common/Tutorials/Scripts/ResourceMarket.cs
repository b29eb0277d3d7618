/*
 * Static helpers that read, write and exchange resource counts, routing each Resource by its
 * Persistent flag. Persistent resources live in the active player profile under the asset's name,
 * and the others in the current level. Convert reads both sides, checks the cost, writes both new
 * totals and then dispatches one resource value event so listeners refresh.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ResourceMarket : MonoBehaviour
{
    /// <summary>
    /// value defaults to 1, so HaveResource(r) asks whether at least one unit is held.
    /// </summary>
    public static bool HaveResource(Resource resource, int value = 1)
    {
        int resourceCount = 0;

        if (resource.Persistent)
        {
            resourceCount = GetPersistentResource(resource);          

        }
        else
        {
            resourceCount = GetResourceInGame(resource);
            
        }

        return resourceCount >= value;
    }

	public static bool HavePersistentResource(string resourceName, int value = 1)
	{
		return GetPersistentResource(resourceName) >= value;
	}

	public static int GetPersistentResource(Resource resource)
    {
        return GetPersistentResource(resource.name);
    }
    public static int GetResource(Resource resource)
    {
        int resourceCount = 0;

        if (resource.Persistent)
        {
            resourceCount = GetPersistentResource(resource);

        }
        else
        {
            resourceCount = GetResourceInGame(resource);

        }
        return resourceCount;
    }
    /// <summary>
    /// Uses a different profile method from GetPersistentResource below and returns its result
    /// without a cast.
    /// </summary>
    public static int GetPersistentResources(string resourceName)
    {
        return SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourcesCount(resourceName);
    }
    public static int GetPersistentResource(string resourceName)
	{
        // The cast to int truncates whatever the profile returns.
        return (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount(resourceName);
	}

    public static int GetResourceInGame(Resource resource)
    {
        // With no level instance, every non-persistent count reads as 0, so HaveResource fails for
        // any positive value.
        if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null)
        {
            return 0;
        }
        return (int)SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(resource);
    }

    public static void SavePersistentResource(string resourceName, int value)
	{
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
            .SavePersistentResourceCount(resourceName, value);
    }

    /// <summary>
    /// Persistent resources get value stored under the asset name, and non-persistent ones pass it
    /// to the level's ModifyResourceCount; Convert below passes new totals to both branches.
    /// </summary>
    public static void SaveResource(Resource resource, int value)
    {
        if (resource.Persistent)
        {
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                .SavePersistentResourceCount(resource.name, value);
        }
        else
        {
            SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resource, value);
        }
    }

    /// <summary>
    /// Only A's count is checked. With A at 10, aValue 3, B at 2 and bValue 1, A is saved as 7 and
    /// B as 3, and the result is true. With A at 2, it returns false before anything is written.
    /// </summary>
    public static bool Convert(Resource resourceA, int aValue, Resource resourceB, int bValue)
    {
        int resourceACount = 0;
        int resourceBCount = 0;


        if (resourceA.Persistent)
        {
            resourceACount = GetPersistentResource(resourceA);
        }
        else
        {
            resourceACount = GetResourceInGame(resourceA);
        }

        if (resourceB.Persistent)
        {
            resourceBCount = GetPersistentResource(resourceB);
        }
        else
        {
            resourceBCount = GetResourceInGame(resourceB);
        }

        if (resourceACount < aValue)
        {
            return false;
        }

        resourceACount -= aValue;
        resourceBCount += bValue;

        SaveResource(resourceA, resourceACount);
        SaveResource(resourceB, resourceBCount);

        // The event carries an empty ResourceValue, so it only signals that something changed.
        SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ModifyResource, new ResourceValue()));


        return true;
    }


}
