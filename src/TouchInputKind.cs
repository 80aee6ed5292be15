/// <summary>
/// Four kinds; None is 0, so an unset field of this type reads as None.
/// </summary>
public enum TouchInputKind
{
    None = 0,
    AbsolutePosition,
    GraphPosition,
    Attackable
}
