/// <summary>
/// A graph node's role: an ordinary waypoint, the zero default, or a camera node.
/// </summary>
public enum NodeKind
{
    Waypoint = 0, Camera
}
