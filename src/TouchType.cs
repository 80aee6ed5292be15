/// <summary>
/// Finger and Touch share the value 0, so both name one case.
/// </summary>
public enum TouchType
{
    Finger = 0,
    Touch = Finger,
    MouseLeft,
    MouseRight
}
