/*
 * Runs the level of a scene: Init copies the config's starting resources, subscribes to condition
 * events and starts every win condition. Update then ticks level time while the level is started,
 * unpaused and not complete. Count changes reach OnLevelConditionEvent, which marks the level won
 * once all win conditions are met. OnDestroy undoes Init's setup only when a config was present.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.Level
{
    /// <summary>
    /// The level being played: its config, resources, time and bonuses. It listens for its goals and is won when all are met.
    /// A scene without a level config (the map) has no level: the one made there on demand goes at once.
    /// </summary>
    public class Level : SceneSingleton<Level>
    {
        [SerializeField]
        private LevelConfig _levelConfig;

        private readonly Dictionary<Resource, float> _resources = new Dictionary<Resource, float>();
        // The level's bonuses with a duration, each with the timer that removes it.
        private readonly Dictionary<Bonus, Coroutine> _bonuses = new Dictionary<Bonus, Coroutine>();
        private float _levelTime;
        private bool _started;

        public LevelConfig LevelConfig => _levelConfig;

        public bool Started
        {
            get { return _started; }
            set
            {
                // STARTED is dispatched only on a false-to-true change: setting true twice
                // dispatches once, but false then true again dispatches again.
                bool starts = value && !_started;
                _started = value;
                if (starts)
                {
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(LevelEventType.STARTED, this));
                }
            }
        }

        public bool Paused { get; set; }

        public bool IgnoreMouse { get; set; }

        public bool Complete { get; private set; }

        public float CurrentLevelTime
        {
            get { return _levelTime; }
            // Clamped at 0, so a LevelTimeBonus taking 0.1 at a time of 0.05 leaves 0, not -0.05.
            set { _levelTime = Mathf.Max(0f, value); }
        }

        public IEnumerable<LevelObject.LevelObject> LevelObjects => FindObjectsOfType<LevelObject.LevelObject>();

        protected override void Init()
        {
            // A scene without a config keeps no Level: it is destroyed before any listener or
            // condition is set up, which is why OnDestroy checks the config too.
            if (_levelConfig == null)
            {
                DestroyImmediate(gameObject);
                return;
            }
            foreach (ResourceValue resourceValue in _levelConfig.OnLevelResources)
            {
                _resources[resourceValue.Resource] = resourceValue.Count;
            }
            // Subscribed before the conditions start listening, so count changes they report from
            // then on reach the level.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            foreach (LevelCondition condition in _levelConfig.WinConditions)
            {
                condition.StartListen();
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(LevelEventType.LEVEL_LOADED, this));
        }

        private void Update()
        {
            if (_started && !Paused && !Complete)
            {
                // Time stops once the level is complete, so the winning time is kept.
                _levelTime += Time.deltaTime;
            }
        }

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            // Dialogs, tutorials and other conditions raise the same event, so only a win
            // condition can complete the level, and only when every win condition is met; with no
            // win conditions the level is never won here.
            if (Complete || !_levelConfig.WinConditions.Contains(levelConditionEvent.Target) || !_levelConfig.WinConditions.All(c => c.IsComplete))
            {
                return;
            }
            Complete = true;
            foreach (CancelableLevelCondition goal in _levelConfig.WinConditions.OfType<CancelableLevelCondition>())
            {
                goal.StopListen();
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(LevelEventType.WinLevel, this));
        }

        public float GetResourceCount(Resource resource)
        {
            return resource != null && _resources.TryGetValue(resource, out float count) ? count : 0f;
        }

        public void ModifyResourceCount(Resource resource, float value)
        {
            // Adds value to the current count, so a negative value spends: 5 with -2 gives 3, and
            // the event carries the new total 3, not the change.
            float count = GetResourceCount(resource) + value;
            _resources[resource] = count;
            // Persistent resources are also added to the active player profile, keyed by the
            // resource's asset name, by the change rather than the total.
            if (resource.Persistent)
            {
                PlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PlayerProfile>();
                profile.SavePersistentResourceCount(resource.name, profile.GetPersistentResourceCount(resource.name) + value);
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ModifyResource, new ResourceValue { Resource = resource, Count = count }));
        }

        public void ModifyResourceCount(ResourceValue resourceValue)
        {
            ModifyResourceCount(resourceValue.Resource, resourceValue.Count);
        }

        // A bonus with a duration stays among the level's bonuses for that time from its last use; one without is applied once.
        public void AddBonus(Bonus bonus)
        {
            // Apply runs on every activation, so a timed bonus used twice applies its effect twice
            // while its timer restarts.
            bonus.Apply(this);
            // A bonus without a positive duration never enters _bonuses, so GetBonuses never lists
            // it and RemoveBonus ignores it.
            if (bonus.Duration > 0f)
            {
                if (_bonuses.TryGetValue(bonus, out Coroutine timer))
                {
                    StopCoroutine(timer);
                }
                _bonuses[bonus] = StartCoroutine(RemoveBonusLater(bonus));
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new BonusEvent(BonusEventType.Applied, bonus));
        }

        private IEnumerator RemoveBonusLater(Bonus bonus)
        {
            yield return new WaitForSeconds(bonus.Duration);
            RemoveBonus(bonus);
        }

        public void RemoveBonus(Bonus bonus)
        {
            // Removed is dispatched only for a bonus still held, so a second call, or one for an
            // untimed bonus, does nothing.
            if (_bonuses.Remove(bonus, out Coroutine timer))
            {
                StopCoroutine(timer);
                SceneSingleton<EventManager>.Instance.DispatchEvent(new BonusEvent(BonusEventType.Removed, bonus));
            }
        }

        public IEnumerable<T> GetBonuses<T>() where T : Bonus
        {
            // Copied to a list, so callers such as producers reading speed bonuses each frame get
            // a snapshot that later adds and removes do not change.
            return _bonuses.Keys.OfType<T>().ToList();
        }

        // The level objects that carry all the tags; none for no tags.
        public void GetLevelObjectsByTags(TagCollection tags, ref List<LevelObject.LevelObject> result)
        {
            // result is replaced with a new list rather than filled, and LevelObjects searches the
            // scene on each call.
            result = tags.Tags.Any() ? LevelObjects.Where(o => o.TagCollection.Contains(tags.Tags)).ToList() : new List<LevelObject.LevelObject>();
        }

        protected override void OnDestroy()
        {
            // Mirrors Init's early return: a Level destroyed for lacking a config has nothing to
            // unsubscribe or close.
            if (_levelConfig != null)
            {
                SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
                foreach (LevelCondition condition in _levelConfig.WinConditions)
                {
                    condition.StopListen();
                }
                SceneSingleton<EventManager>.Instance?.DispatchEvent(new LevelEvent(LevelEventType.LevelClosed, this));
            }
            base.OnDestroy();
        }
    }
}
