/*
 * Whether the cursor has moved onto a button or off it.
 */
namespace GameCursor
{
    public enum CursorButtonEventType
    {
        MouseOver,
        MouseOut
    }
}
