namespace Profile
{
    // The game mode is an int in the profile; these classes hold its values under the names the files use.
    public static class GameMode
    {
        /// <summary>
        /// These ints are stored in the profile, so changing a value changes what saved profiles
        /// mean.
        /// </summary>
        public const int EASY = 0;
        public const int NORMAL = 1;
        public const int HARD = 2;
    }

    public static class GameModes
    {
        public const int EASY = GameMode.EASY;
        public const int HARD = GameMode.HARD;
    }

    // Easy levels are played without the timer.
    public static class GameModeType
    {
        public const int QUICK_SESSION = GameMode.EASY;
    }
}

namespace Services.Localization
{
    public class LocalData
    {
        public static class GameMode
        {
            /// <summary>
            /// Slow and Fast are the same ints as EASY and HARD, so either name compares equal.
            /// </summary>
            public const int Slow = Profile.GameMode.EASY;
            public const int Fast = Profile.GameMode.HARD;
        }
    }
}
