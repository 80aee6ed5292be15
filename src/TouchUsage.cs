/// <summary>
/// Free and Nothing share 0, the default; the rest count up from 1.
/// </summary>
public enum TouchUsage
{
    Free = 0,
    Nothing = Free,
    GUI,
    Scroll,
    TwoFingerScroll,
    MinimapScroll,
    SignSwitch,
    HeroMove,
    HeroMoveByJoystick,
    HeroShoot,
    Spell,
    CustomTouch
}
