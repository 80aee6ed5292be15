/// <summary>
/// A flag set of dialog buttons: None is zero and Close is its single bit.
/// </summary>
[System.Flags]
public enum DialogButton
{
    None = 0,
    Close = 1
}
