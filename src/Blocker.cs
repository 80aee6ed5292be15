/*
 * Graph object that returns Blocked to walkers heading in blockDirection. When a GraphTraveler
 * sits on the same object, Start places this blocker offsetDistance along offsetDirection from
 * that traveler on its player's hero graph and registers it on that edge. Category and friendship
 * filters decide which walkers it stops.
 */
using UnityEngine;

public class Blocker : Script, IGraphObject {

    public UnitCategory skipCategory;
    public UnitCategory includeCategory;
    public GraphDirection offsetDirection;
    public float offsetDistance;
	public GraphDirection blockDirection;
	public bool blockFriendlies;
	
	GraphTraveler graphTraveler;

    public WalkResult OnWalked(GraphTraveler walker) {
        // A walker that has every bit of skipCategory passes through.
        if (skipCategory != UnitCategory.Unclassified && (walker.config.Category & skipCategory) == skipCategory) {
            return WalkResult.None;
        }
        if (!blockFriendlies && graphTraveler != null && graphTraveler.player.IsFriend(walker.player)) {
            return WalkResult.None;	
        }
        
        // A walker missing some include bit is still blocked only when an owner exists, is not a
        // friend, and blockFriendlies is off.
        if (includeCategory == UnitCategory.Unclassified || (walker.config.Category & includeCategory) != includeCategory) {
			if (blockFriendlies || graphTraveler == null || graphTraveler.player.IsFriend(walker.player)) {
            	return WalkResult.None;		
			} 
        }
        var direction = walker.graphPosition.GetDirection();
        return direction == blockDirection ? WalkResult.Blocked : WalkResult.None;
    }

	public GraphPosition GraphPosition { get; set; }

    void OnDestroy() {
        if (GraphPosition.Edge != null)
            GraphPosition.Edge.RemoveObject(this);
    }

    public void Start() {
        graphTraveler = GetComponent<GraphTraveler>();
        if (graphTraveler != null) {
            var graph = graphTraveler.player.HeroGraph;
            GraphPosition = graph.GetShiftedPosition(graphTraveler.graphPosition, offsetDirection, offsetDistance);

            GraphPosition.Edge.AddObject(this);
        }
    }
}
