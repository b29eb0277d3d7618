using Belmera.Game.Level;

namespace Utils
{
    // The old name of the dialog positions: Position is the one enum.
    public static class DialogPosition
    {
        public const Position STANDARD = Position.STANDARD;
    }
}
