// The gems a laser switcher turns the rays to.
public enum LaserGem
{
    First,
    Central,
    Left,
    Right
}
