/// <summary>
/// Two values: _2D is zero and _3D is one.
/// </summary>
public enum GameDimenstion
{
    _2D,
    _3D
}
