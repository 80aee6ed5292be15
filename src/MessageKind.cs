/// <summary>
/// Messages.Draw puts Tool at the top and Centred, then SubCentred, in the vertical middle.
/// </summary>
public enum MessageKind
{
    Centred,
    SubCentred,
    Tool
}
