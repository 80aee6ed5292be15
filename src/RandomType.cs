/// <summary>
/// Random modes; Disabled, value zero, is an unset field's default.
/// </summary>
public enum RandomType
{
    Disabled = 0, Float, Integer, Weight
}
