/*
 * Puts a trigger on the local hero's graph at an offset from a given position and passes every
 * walk-over to a parent object, so the parent reacts at a second spot on the track.
 */
using UnityEngine;

public class TriggerProxyObject : Script, IGraphObject
{
    public GraphDirection offsetDirection;
    public float offsetDistance;
    public GraphPosition GraphPosition { get; set; }
    private IGraphObject parent;

    public WalkResult OnWalked(GraphTraveler walker)
    {
        return parent.OnWalked(walker);
    }

    public void ManualStart(GraphPosition graphPosition, IGraphObject parent)
    {
        // The offset is walked along the hero graph from graphPosition before the trigger
        // registers on the resulting edge.
        GraphPosition = The.Players.Local.HeroGraph.GetShiftedPosition(graphPosition, offsetDirection, offsetDistance);
        GraphPosition.Edge.AddObject(this);
        this.parent = parent;
    }
}
