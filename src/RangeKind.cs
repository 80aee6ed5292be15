/// <summary>
/// Two range reference points; Edge, value zero, is the default.
/// </summary>
public enum RangeKind
{
    Edge, Center
}
