/*
 * ScriptableObject holding one level's settings: the localization prefix key and level number
 * string, the three star time limits, goals, dialogs, tutorials, restricted bonuses, and the
 * start, end and click-to-start triggers. The overrides expose these lists to the base Level as
 * LevelCondition sequences. LostArtifactsLevel, LevelTimer, LevelMenu and the goal UI read the
 * rest through the getters.
 */
using System.Collections.Generic;
using Level.Dialogs;
using Level.Tutorial;
using Belmera.Common.Localization;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using UnityEngine;

namespace Level
{
    [CreateAssetMenu(menuName = "LostArtifacts/LevelConfig")]
    public class LostArtifactsLevelConfig : LevelConfig
    {
        [SerializeField] [LocalizationKey] private string _levelPrefixKey;
        /// <summary>
        /// Kept as a string, but LevelMenu.ToMap parses it with int.Parse, so it must hold a whole
        /// number.
        /// </summary>
        [SerializeField] private string _levelNum;
        [SerializeField] private float _threeStarsTime;
        [SerializeField] private float _twoStarsTime;
        /// <summary>
        /// LevelTimer compares these against CurrentLevelTime and divides by the one-star time, so
        /// _oneStarTime must be nonzero.
        /// </summary>
        [SerializeField] private float _oneStarTime;
        [SerializeField] private List<LevelGoal> _winConditions;
        [SerializeField] private List<LevelGoal> _bonusTaskTrigger;


        [SerializeField] private Bonus[] _restrictedBonuses;
        [SerializeField] private MomentaryBonus[] _restrictedMomentaryBonuses;
        [SerializeField] private List<Dialog> _dialogs;
        [SerializeField] private List<Tutorial.Tutorial> _tutorials;

        [SerializeField] private BaseTrigger _levelStartTrigger;
        [SerializeField] private BaseTrigger _levelEndTrigger;
        
        [SerializeField][Space(5f)] private BaseTrigger _showClickToStartTrigger;

        [SerializeField] private bool _isBonus;

        public override bool ResourcesAreLimited => false;

        public override IEnumerable<string> CheatResourcesNames => _debugCheatResourcesNames;

        public override IEnumerable<LevelCondition> WinConditions => _winConditions;
        /// <summary>
        /// A new empty list on every access, so the level has no lose conditions.
        /// </summary>
        public override IEnumerable<LevelCondition> LooseConditions => new List<LevelCondition>();
        public override IEnumerable<LevelCondition> Dialogs => _dialogs;
        public override IEnumerable<LevelCondition> Tutorials => _tutorials;

        public override IEnumerable<LevelCondition> BonusTriggers => _bonusTaskTrigger;

        /// <summary>
        /// Ten below ThreeStarsTime; for example, 60 gives 50.
        /// </summary>
        public float FourStarsTime => ThreeStarsTime-10;
        public float ThreeStarsTime => _threeStarsTime;
        public float TwoStarsTime => _twoStarsTime;
        public float OneStarTime => _oneStarTime;

        public string LevelPrefixKey => _levelPrefixKey;
        public string LevelNum => _levelNum;

        public Bonus[] RestrictedBonuses => _restrictedBonuses;
        public MomentaryBonus[] RestrictedMomentaryBonuses => _restrictedMomentaryBonuses;

        public BaseTrigger LevelStartTrigger => _levelStartTrigger;
        public BaseTrigger LevelEndTrigger => _levelEndTrigger;

        public bool IsBonus => _isBonus;

        public BaseTrigger ShowClickToStartTrigger => _showClickToStartTrigger;

        /// <summary>
        /// Fixed resource names returned by CheatResourcesNames.
        /// </summary>
        private readonly string[] _debugCheatResourcesNames = {"Food", "Wood", "Iron", "Diamonds"};
    }
}
