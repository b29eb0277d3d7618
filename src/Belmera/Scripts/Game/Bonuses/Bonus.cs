using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
    public enum BonusEventType
    {
        Applied,
        Removed,
        Activate = Applied,
        BonusApplied = Applied,
        BonusesUsed = Applied
    }

    /// <summary>
    /// A bonus was applied to the level or its time ran out.
    /// </summary>
    public class BonusEvent : BaseEvent<BonusEventType, Bonus>
    {
        public BonusEvent(BonusEventType subtype, Bonus target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// A power-up (or a debuff) of the level: applied when activated, and for its duration when it has one.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonuses/Bonus")]
    public class Bonus : ScriptableObject
    {
        [SerializeField]
        private float _duration;

        public float Duration => _duration;

        public void Activate()
        {
            SceneSingleton<Level.Level>.Instance.AddBonus(this);
        }

        public void Deactivate()
        {
            SceneSingleton<Level.Level>.Instance.RemoveBonus(this);
        }

        public virtual void Apply(Level.Level level)
        {
        }
    }

    /// <summary>
    /// Takes seconds off the level's time.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonuses/LevelTimeBonus")]
    public class LevelTimeBonus : Bonus
    {
        [SerializeField]
        private float _time = 0.1f;

        public override void Apply(Level.Level level)
        {
            level.CurrentLevelTime -= _time;
        }
    }

    /// <summary>
    /// While active, the producers of the level work at a changed speed.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonuses/ResourceValueProducerSpeedBonus")]
    public class ResourceValueProducerSpeedBonus : Bonus
    {
        [SerializeField]
        private float _speedModifier = 2f;

        public float SpeedModifier => _speedModifier;
    }
}
