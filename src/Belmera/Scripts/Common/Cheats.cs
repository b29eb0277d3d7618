/*
 * A static flag, Enabled, readable and settable anywhere, false until set.
 */
namespace Belmera.Common
{
    public static class Cheats
    {
        public static bool Enabled { get; set; }
    }
}
