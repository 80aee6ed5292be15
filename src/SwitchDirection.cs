/// <summary>
/// Two directions, Up (0) and Down (1); the default is Up.
/// </summary>
public enum SwitchDirection
{
    Up, Down
}
