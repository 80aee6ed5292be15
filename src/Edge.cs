/*
 * Undirected link between two nodes, stored with left as the node of smaller x, that tracks the
 * units and graph objects currently on it and answers questions about its length and direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class Edge {
    List<GraphTraveler> Units = new List<GraphTraveler>();
    internal List<IGraphObject> objects = new List<IGraphObject>();

    public Edge(Node a, Node b) {
        // When x is equal, b becomes left and a becomes right.
        left = a.position.x < b.position.x ? a : b;
        right = a.position.x < b.position.x ? b : a;
    }

    public Node left { get; private set; }
    public Node right { get; private set; }

	public float Length {
		get { return Vector3.Distance(left.position, right.position); }
	}

	public bool AllowTouchSpells {
		get { return left.AllowTouchSpells && right.AllowTouchSpells; }
	}

	public Node GetOther(Node node) {
		return node == left ? right : left;
	}

    public void Remove(GraphTraveler graphTraveler) {
        Units.Remove(graphTraveler);
    }

    public void Add(GraphTraveler graphTraveler) {
        Units.Add(graphTraveler);
    }


    /// <summary>
    /// Returns the live list, so callers see later adds and removes.
    /// </summary>
    public IEnumerable<GraphTraveler> GetUnits() {
	    return Units;
    }


    /// <summary>
    /// Continues from the end node in the travel direction through that node's default link for the
    /// player; any other direction gives null.
    /// </summary>
    public Edge GetNext(GraphDirection direction, PlayerClass player) {
        switch (direction) {
            case GraphDirection.Left:
                return left.GetDefaultLink(direction, player);
            case GraphDirection.Right:
                return right.GetDefaultLink(direction, player);
        }
        return null;
    }

    public Node GetOriginNode() {
        return left;
    }

    public Vector3 GetOrigin() {
        return GetOriginNode().position;
    }

    /// <summary>
    /// Not normalized: its magnitude equals Length.
    /// </summary>
    public Vector3 GetDirection() {
        return right.position - GetOriginNode().position;
    }

    public override string ToString() {
        return left.name + "/" + right.name;
    }

    public void AddObject(IGraphObject value) {
        objects.Add(value);
    }

    public void RemoveObject(IGraphObject value) {
        objects.Remove(value);
    }
}
