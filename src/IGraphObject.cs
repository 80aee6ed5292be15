/// <summary>
/// Something on the graph that answers when a traveler walks it.
/// </summary>
public interface IGraphObject
{
    GraphPosition GraphPosition { get; }
    WalkResult OnWalked(GraphTraveler walker);
}
