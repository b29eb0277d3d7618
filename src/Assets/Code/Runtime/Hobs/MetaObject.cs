/*
 * Clickable hidden object in a level. On Start it publishes its resource name through a static
 * field and removes itself if it was already collected on this level, unless told to stay. A click
 * while the level is running spawns the "HOB_PS" effect, plays the sound and saves the per-level
 * flag. It then bumps the overall count for that object, raises the static found event and
 * destroys the object.
 */
using System;
using Level;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using GameLevel = Belmera.Game.Level.Level;

public class MetaObject : MonoBehaviour
{
    /// <summary>
    /// Static, so subscribers receive finds from every MetaObject. It carries the resource name
    /// without the level number.
    /// </summary>
    public static Action<string> HiddenObjectFoundHandler;
    public static string CurrentHobResourseName;

    [SerializeField] private Resource hobResource;
    [SerializeField] private bool dontDissapearIfCollected;
    [SerializeField] private AudioData sound;

    private string levelNum;
    private string fullName;

    private void Start()
    {
        levelNum = (SceneSingleton<GameLevel>.Instance.LevelConfig as LostArtifactsLevelConfig).LevelNum;
        // The per-level key, for example "HOBRing" with LevelNum "3" gives "HOBRing3".
        fullName = hobResource.name + levelNum;
        CurrentHobResourseName = hobResource.name;
        if (ResourceMarket.HavePersistentResource(fullName, 1) && !dontDissapearIfCollected)
        {
            Destroy(gameObject);
        }
    }

    private void OnMouseDown()
    {
        // Clicks before the level starts, after it is complete or while it is paused are ignored.
        if (!SceneSingleton<GameLevel>.Instance.Started) 
            return;
        if (SceneSingleton<GameLevel>.Instance.Complete) 
            return;
        if (SceneSingleton<GameLevel>.Instance.Paused)
            return;
            

        Instantiate(Resources.Load<GameObject>("HOB_PS"), transform.position, Quaternion.identity);
        // A failing sound call is only logged, so collection still goes ahead.
        try
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, sound);
        }
        catch
        {
            Debug.LogError("Sound is null" + gameObject.name, gameObject);
        }

        ResourceMarket.SavePersistentResource(fullName, 1);
        // The plain resource name holds a running total across levels, raised by one per
        // collection.
        int hobCount = ResourceMarket.GetPersistentResource(hobResource.name);
        ResourceMarket.SavePersistentResource(hobResource.name, hobCount + 1);

        HiddenObjectFoundHandler?.Invoke(hobResource.name);
        Destroy(gameObject);
    } 
}
