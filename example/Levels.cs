// The level assets the scenes share, made once a run as Unity loads them from the project: the levels' configs.
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Level;
using Level.Dialogs;
using UnityEngine;

public static class Levels
{
    private static readonly Dictionary<string, LostArtifactsLevelConfig> _configs = new Dictionary<string, LostArtifactsLevelConfig>();
    private static readonly Dictionary<string, ScriptableObject> _assets = new Dictionary<string, ScriptableObject>();

    public static void Reset()
    {
        _configs.Clear();
        _assets.Clear();
    }

    // The asset of that name (a resource, a task, a trigger...), made with its name the first time.
    public static T Asset<T>(string name) where T : ScriptableObject
    {
        if (!_assets.TryGetValue(name, out ScriptableObject asset))
        {
            asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            _assets[name] = asset;
        }
        return (T)asset;
    }

    // A sound: a short clip of that name.
    public static AudioData Sound(string name)
    {
        var sound = Asset<AudioData>(name);
        return Host.SetField(sound, "_clip", AudioClip.Create(name, 44100, 1, 44100, false));
    }

    // The config of "Level n" or "Bonus Level n".
    public static LostArtifactsLevelConfig Config(string scene)
    {
        if (!_configs.TryGetValue(scene, out LostArtifactsLevelConfig config))
        {
            config = ScriptableObject.CreateInstance<LostArtifactsLevelConfig>();
            config.name = scene;
            bool bonus = scene.StartsWith("Bonus");
            Host.SetField(config, "_levelPrefixKey", bonus ? "bonus_level" : "level");
            Host.SetField(config, "_levelNum", scene.Substring(scene.LastIndexOf(' ') + 1));
            Host.SetField(config, "_isBonus", bonus);
            Host.SetField(config, "_winConditions", new List<LevelGoal>());
            Host.SetField(config, "_bonusTaskTrigger", new List<LevelGoal>());
            Host.SetField(config, "_restrictedBonuses", new Bonus[0]);
            Host.SetField(config, "_restrictedMomentaryBonuses", new MomentaryBonus[0]);
            Host.SetField(config, "_dialogs", new List<Dialog>());
            Host.SetField(config, "_tutorials", new List<Level.Tutorial.Tutorial>());
            _configs[scene] = config;
        }
        return config;
    }
}
