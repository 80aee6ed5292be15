/// <summary>
/// None is 0, the default; Blocked is 1 and Destroyed 2.
/// </summary>
public enum WalkResult
{
    None = 0, Blocked, Destroyed
}
