/// <summary>
/// Direction along a graph: Left is zero and Right is one, set explicitly.
/// </summary>
public enum GraphDirection
{
    Left = 0, Right = 1
}
