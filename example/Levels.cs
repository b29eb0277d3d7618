// The assets the scenes share, made once a run as Unity loads them from the project: the levels' configs, resources,
// triggers, goals, dialogs, tasks and sounds.
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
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
            if (asset is Resource)
            {
                Host.SetField(asset, "_sprite", new[] { Scenes.Blank(name) });
                Host.SetField(asset, "_persistent", name.StartsWith("HOB"));
            }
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

    // The config of "Level n" or "Bonus Level n": its goal (10 food), two dialogs after the briefing, the click to start
    // after the last one, and the win when the goals are met. Level 2 starts without wood: the fallen tree's wood pays the farm's repair.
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
            Host.SetField(config, "_threeStarsTime", 60f);
            Host.SetField(config, "_twoStarsTime", 120f);
            Host.SetField(config, "_oneStarTime", 180f);
            var resources = new List<ResourceValue> { Value("Food", 0f), Value("Wood", scene == "Level 2" ? 0f : 5f), Value("WorkerResource", 2f) };
            if (scene == "Level 3")
            {
                resources.AddRange(new[] { Value("AnubisHealth", 3f), Value("WorkerHelicopter", 1f) });
            }
            Host.SetField(config, "_onLevelResources", resources);
            Host.SetField(config, "_winConditions", new List<LevelGoal> { Goal(scene + " Goal", "goal_food", Trigger<ResourceValueTrigger>("Food10", t =>
            {
                Host.SetField(t, "_resource", Asset<Resource>("Food"));
                Host.SetField(t, "_resourceCount", 10f);
            })) });
            Host.SetField(config, "_bonusTaskTrigger", new List<LevelGoal>());
            Host.SetField(config, "_restrictedBonuses", new Bonus[0]);
            Host.SetField(config, "_restrictedMomentaryBonuses", new MomentaryBonus[0]);
            Host.SetField(config, "_dialogs", new List<Dialog> { Dialog(scene, 1, Position.Left), Dialog(scene, 2, Position.Right) });
            Host.SetField(config, "_tutorials", Scenes.Tutorials(scene));
            Host.SetField(config, "_levelStartTrigger", Asset<StartGameButtonTrigger>("StartGameButton"));
            Host.SetField(config, "_levelEndTrigger", Trigger<LevelEventTrigger>("LevelWon", t => Host.SetField(t, "_eventSubtype", LevelEventType.WinLevel)));
            Host.SetField(config, "_showClickToStartTrigger", Trigger<DialogTrigger>("LastDialogHidden", t =>
            {
                Host.SetField(t, "_eventSubtype", DialogEventType.Hide);
                Host.SetField(t, "_dialogIndex", 1);
            }));
            _configs[scene] = config;
        }
        return config;
    }

    // A task: what it costs (a worker resource is the number of workers), its time and the state it leaves the object in.
    public static Task Task(string name, float workTime, string targetState, params ResourceValue[] costs)
    {
        var task = Asset<Task>(name);
        Host.SetField(task, "_taskDescription", "task_" + name);
        Host.SetField(task, "_workTime", workTime);
        Host.SetField(task, "_targetState", targetState);
        return Host.SetField(task, "_taskCostsNew", costs.Select(c =>
        {
            var cost = new TaskCost();
            Host.SetField(cost, "_resource", c.Resource);
            return Host.SetField(cost, "_resourceCount", c.Count);
        }).ToList());
    }

    public static ResourceValue Value(string resource, float count) => new ResourceValue { Resource = resource.StartsWith("Worker") ? Asset<WorkerResource>(resource) : Asset<Resource>(resource), Count = count };

    // A trigger asset, set up the first time it is asked for.
    public static T Trigger<T>(string name, Action<T> setup) where T : BaseTrigger
    {
        bool made = _assets.ContainsKey(name);
        var trigger = Asset<T>(name);
        if (!made)
        {
            setup(trigger);
        }
        return trigger;
    }

    public static LevelGoal Goal(string name, string description, BaseTrigger trigger, int count = 1)
    {
        var goal = Asset<LevelGoal>(name);
        Host.SetField(goal, "_goalDescription", description);
        Host.SetField(goal, "_neededCount", count);
        return Host.SetField(goal, "_trigger", trigger);
    }

    private static Dialog Dialog(string scene, int number, Position position)
    {
        var dialog = Asset<Dialog>($"{scene} Dialog {number}");
        Host.SetField(dialog, "_text", "dialog_" + number);
        Host.SetField(dialog, "_image", Scenes.Blank("Speaker" + number));
        dialog.Position = position;
        return dialog;
    }
}
