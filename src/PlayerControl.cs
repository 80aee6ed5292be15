/// <summary>
/// Who drives a side: a local human, the computer, or the network.
/// </summary>
public enum PlayerControl
{
    Human, Computer, Network
}
