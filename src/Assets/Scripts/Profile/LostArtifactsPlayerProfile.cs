/*
 * Holds one player's saved progress: per-level results, named numeric resources, completed
 * achievement names, a spent-star tally and several gameplay counters, layered on the shared
 * PlayerProfile base. The static Initialize picks a save folder for the current platform, hands it
 * to ProfileManager and makes sure an active profile of this type exists. Map components also call
 * Initialize from Awake before they read the active profile. Every lookup is a linear scan over a
 * list. GetLevelResult appends a new entry for an unknown name, so reading progress can also grow
 * the level list. ResetAllResults clears progress but keeps the game mode.
 */
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Profile
{
    [Serializable]
    public class LostArtifactsPlayerProfile : PlayerProfile
    {
        /// <summary>
        /// Appended as the last segment of the save folder in every platform branch of Initialize.
        /// </summary>
        private const string postfix = "CE";
        /// <summary>
        /// Raised only by ConsumeStars and cleared only by the constructor and ResetAllResults. It
        /// is kept apart from TotalStarsCount, which is recomputed from the level results on each
        /// read.
        /// </summary>
        private int _starsConsumed;

        /// <summary>
        /// Starts as Profile.GameMode.NORMAL. ResetAllResults leaves it untouched.
        /// </summary>
        private int _gameMode;

        /// <summary>
        /// One entry per level name, created on demand by GetLevelResult, which matches names
        /// exactly and case-sensitively.
        /// </summary>
        private List<LevelResult> _levelResults;
        /// <summary>
        /// Name/count pairs. SavePersistentResourceCount overwrites the first entry with the same
        /// name, or appends one if no name matches.
        /// </summary>
        private List<PeristentResource> _peristentResources;
        /// <summary>
        /// Names of completed achievements. CompleteAchievement skips names already present.
        /// </summary>
        private List<string> _achievements;

        private int _enemiesKilledBeast;

        private int _enemiesKilledTentacles;

        private int _enemiesKilledGoblin;

        private int _enemiesKilledHermit;

        private int _hiddenObjectsFound;

        private int _sandglassUsed;

        private int _completedBonusLevels;

        private int _bonusesUsed;

        private int _hardLevelsComplete;

        /// <summary>
        /// Static, so it is shared by all instances. It is set only after the folder and the active
        /// profile are in place; every later Initialize call then returns at once.
        /// </summary>
        private static bool _initialized;

        public int EnemiesKilledBeast
        {
            get { return _enemiesKilledBeast; }
            set { _enemiesKilledBeast = value; }
        }

        public int EnemiesKilledTentacles
        {
            get { return _enemiesKilledTentacles; }
            set { _enemiesKilledTentacles = value; }
        }

        public int EnemiesKilledGoblin
        {
            get { return _enemiesKilledGoblin; }
            set { _enemiesKilledGoblin = value; }
        }

        public int EnemiesKilledHermit
        {
            get { return _enemiesKilledHermit; }
            set { _enemiesKilledHermit = value; }
        }

        public int HiddenObjectsFound
        {
            get { return _hiddenObjectsFound; }
            set { _hiddenObjectsFound = value; }
        }
        
        public int HardLevelsComplete
        {
            get { return _hardLevelsComplete; }
            set { _hardLevelsComplete = value; }
        }

        /// <summary>
        /// Unity calls this on load, and map components call it again from Awake. The _initialized
        /// flag turns those repeat calls into no-ops.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            var gameName = "Lost Artifacts 6 Magic Book";


            // Desktop default: ApplicationData joined with fixed vendor folders, the game name and
            // the postfix.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("solroZo", Path.Combine("TaldaRex", Path.Combine(gameName, postfix))));
            // On Android and iOS the folder becomes persistentDataPath/saved/postfix, built with
            // forward slashes instead of Path.Combine.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    folder = $"{Application.persistentDataPath}/saved{"/" + postfix}";
                }            
            else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                    // The macOS player and the editor both use MyDocuments/Library/Application
                    // Support, followed by the same vendor, game and postfix segments.
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Library", "Application Support", Path.Combine("solroZo", Path.Combine("TaldaRex", gameName, postfix)));
            }


            // Set before the active-profile query below, so ProfileManager already has the folder
            // when that query runs.
            ProfileManager.ProfilesPath = folder;

            // If no profile of this type is active, one is activated under an empty name.
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>() == null)
            {
                SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>("");
            }
            // Set last, so if any step above throws, the next call runs the setup again.
            _initialized = true;
        }

        public int TotalStarsCount
        {
            get
            {
                var totalStarsCount = 0;
                // Sums StarsCount over every stored result, including levels that are not
                // complete. Reading the property walks the whole list each time.
                foreach (var levelResult in _levelResults)
                {
                    totalStarsCount += levelResult.StarsCount;
                }
                return totalStarsCount;
            }
        }

        public int StarsConsumed
        {
            get
            {
                return _starsConsumed;
            }
        }

        public int GameMode
        {
            get
            {
                return _gameMode;
            }
            set
            {
                _gameMode = value;
            }
        }

        public int SandglassUsed
        {
            get
            {
                return _sandglassUsed;
            }
            set
            {
                _sandglassUsed = value;
            }
        }

        public int CompletedBonusLevels
        {
            get
            {
                return _completedBonusLevels;
            }
            set
            {
                _completedBonusLevels = value;
            }
        }

        public int BonusesUsed
        {
            get
            {
                return _bonusesUsed;
            }
            set
            {
                _bonusesUsed = value;
            }
        }


        /// <summary>
        /// A fresh profile starts in NORMAL mode, with empty lists and every counter at zero.
        /// </summary>
        public LostArtifactsPlayerProfile()
        {
            _gameMode = Profile.GameMode.NORMAL;
            _starsConsumed = 0;
            _achievements = new List<string>();
            _peristentResources = new List<PeristentResource>();
            _levelResults = new List<LevelResult>();

            _enemiesKilledBeast = 0;

            _enemiesKilledTentacles = 0;

            _enemiesKilledGoblin = 0;

            _enemiesKilledHermit = 0;

            _hiddenObjectsFound = 0;

            _sandglassUsed = 0;

            _completedBonusLevels = 0;

            _bonusesUsed = 0;

            _hardLevelsComplete = 0;
        }

        /// <summary>
        /// Swaps in new list instances instead of clearing the old ones. Lists handed out earlier
        /// by GetLevelResults keep their old contents, and _gameMode is left as it was.
        /// </summary>
        public void ResetAllResults()
        {
            _starsConsumed = 0;
            _achievements = new List<string>();
            _peristentResources = new List<PeristentResource>();
            _levelResults = new List<LevelResult>();

            _enemiesKilledBeast = 0;

            _enemiesKilledTentacles = 0;

            _enemiesKilledGoblin = 0;

            _enemiesKilledHermit = 0;

            _hiddenObjectsFound = 0;

            _sandglassUsed = 0;

            _completedBonusLevels = 0;

            _bonusesUsed = 0;

            _hardLevelsComplete = 0;
        }

        /// <summary>
        /// Returns the live list, not a copy, so any change a caller makes also changes the
        /// profile.
        /// </summary>
        public List<LevelResult> GetLevelResults()
        {
            return _levelResults;
        }

        /// <summary>
        /// Returns completed levels with at least `stars` stars. For example, stars = 0 returns
        /// every completed level, and stars = 3 returns only the three-star ones.
        /// </summary>
        public List<LevelResult> GetLevelResults(int stars)
        {
            var list = new List<LevelResult>();
            foreach (var levelResult in _levelResults)
            {
                if (!levelResult.Complete)
                {
                    continue;
                }

                if (levelResult.StarsCount >= stars)
                {
                    list.Add(levelResult);
                }
            }

            return list;
        }

        /// <summary>
        /// A level counts as bonus when its lowercased name contains "bonus", so both "Bonus 2" and
        /// "level_bonus" match. Completion and the star threshold are then checked as in
        /// GetLevelResults.
        /// </summary>
        public List<LevelResult> GetBonusLevelResults(int stars)
        {
            var list = new List<LevelResult>();
            foreach (var levelResult in _levelResults)
            {
                if (!levelResult.Complete)
                {
                    continue;
                }

                if (!levelResult.LevelName.ToLower().Contains("bonus"))
                {
                    continue;
                }

                if (levelResult.StarsCount >= stars)
                {
                    list.Add(levelResult);
                }
            }

            return list;
        }

        /// <summary>
        /// Same filter as the overload above, but with no star threshold.
        /// </summary>
        public List<LevelResult> GetBonusLevelResults()
        {
            var list = new List<LevelResult>();
            foreach (var levelResult in _levelResults)
            {
                if (!levelResult.Complete)
                {
                    continue;
                }

                if (!levelResult.LevelName.ToLower().Contains("bonus"))
                {
                    continue;
                }
                list.Add(levelResult);
            }

            return list;
        }

        /// <summary>
        /// Never returns null. An unknown name gets a new LevelResult appended and returned, so
        /// checking a level that was never played still adds an entry.
        /// </summary>
        public LevelResult GetLevelResult(string levelName)
        {
            foreach (var levelResult in _levelResults)
            {
                if (levelResult.LevelName == levelName)
                {
                    return levelResult;
                }
            }

            var newLevelResult = new LevelResult
            {
                LevelName = levelName
            };
            _levelResults.Add(newLevelResult);
            return newLevelResult;
        }

        /// <summary>
        /// Returns the count of the first entry with exactly this name, or 0 if there is none.
        /// Callers compare the result against float.Epsilon, so a missing entry and a stored zero
        /// are treated alike.
        /// </summary>
        public override float GetPersistentResourceCount(string resourceName)
        {
            foreach (var peristentResource in _peristentResources)
            {
                if (peristentResource.Name == resourceName)
                {
                    return peristentResource.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Matches by substring and truncates each count before adding it. For example, "comics"
        /// matches both "comics" and "comicsLevel 5"; counts of 1.0 and 2.7 give 1 + 2 = 3.
        /// </summary>
        public int GetPersistentResourcesCount(string resourceName)
        {
            var count = 0;
            foreach (var peristentResource in _peristentResources)
            {
                if (peristentResource.Name.Contains(resourceName))
                {
                    count += (int) peristentResource.Count;
                }
            }

            return count;
        }

        /// <summary>
        /// Adds the value as given, so a negative count lowers the tally.
        /// </summary>
        public void ConsumeStars(int count)
        {
            _starsConsumed += count;
        }

        public override void SavePersistentResourceCount(string resourceName, float resourceCount)
        {
            var found = false;
            foreach (var resource in _peristentResources)
            {
                if (resource.Name != resourceName)
                {
                    continue;
                }

                resource.Count = resourceCount;
                found = true;
                break;
            }

            if (!found)
            {
                _peristentResources.Add(new PeristentResource(resourceName, resourceCount));
            }
        }

        public int GetAchievementsCount()
        {
            return _achievements.Count;
        }

        public bool IsAchievementComplete(string achievementName)
        {
            return _achievements.Contains(achievementName);
        }

        /// <summary>
        /// Compares by the enum member's name, so this overload and the string overload read the
        /// same stored names.
        /// </summary>
        public bool IsAchievementComplete(Achievements achievement)
        {
            return _achievements.Contains(achievement.ToString());
        }

        /// <summary>
        /// Idempotent: completing the same achievement twice leaves a single entry.
        /// </summary>
        public void CompleteAchievement(string achievementName)
        {
            if (!_achievements.Contains(achievementName))
            {
                _achievements.Add(achievementName);
            }
        }
    }
}
