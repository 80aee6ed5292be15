/*
 * Represents a point on a graph edge as an ordered pair of end nodes, from a to b, plus travel,
 * the fraction of the way from a (0) to b (1). Either end can describe the same world point.
 * Inverting swaps the ends and mirrors travel. Comparisons use interpolated world positions with a
 * 0.0001 tolerance.
 */
using UnityEngine;

public struct GraphPosition {
  
  internal const float float_epsilon = 0.0001f;

  Edge _edge;
  Node _a;
  Node _b;
  public float travel;

  public GraphPosition(GraphPosition origin) {
    this.travel = origin.travel;
    this._edge = origin._edge;
    this._a = origin._a;
    this._b = origin._b;
  }

  public GraphPosition(Edge edge, Node origin, float _travel = 0) {
    this.travel = _travel;
    this._edge = edge;
    this._a = origin;
    if (edge != null) {
      this._b = edge.GetOther(origin);
    }
    else {
      this._b = null;
    }
  }

  public Edge Edge {
    get {
      return _edge;
    }
    private set {
      _edge = value; }
  }

  public Node a {
    get {
      return _a;
    }
    private set {
      _a = value;
    }
  }

  public Node b {
    get {
      return _b;
    }
    private set {
      _b = value;
    }
  }

   /// <summary>
   /// Mirrors travel so the world point stays put, e.g. 0.3 along a-&gt;b becomes 0.7 along
   /// b-&gt;a.
   /// </summary>
   public GraphPosition GetInversed() {
    return new GraphPosition(){ Edge = this.Edge, a = this.b, b = this.a, travel = 1 - this.travel};
  }

  public bool IsEqual(GraphPosition other) {
    return Vector3.Distance(GetGraphPosition(), other.GetGraphPosition()) < float_epsilon;
  }
  public Vector3 GetGraphPosition() {
    return Vector3.Lerp(a.transform.position, b.transform.position, travel);
  }

  public Vector3 GetRealDirection() {
    return (b.transform.position - a.transform.position).normalized;
  }

  public float GetEdgeLength() {
    return Edge.Length;
  }

  public GraphDirection GetDirection() {
    return Graph.GetDirection(a.transform.position, b.transform.position);
  }

  public bool IsSameEdge(GraphPosition other) {
    return this.Edge == other.Edge;
  }

  /// <summary>
  /// Measures this travel from pos's starting node. It assumes both lie on the same edge, since any
  /// other a is treated as the far end.
  /// </summary>
  public float GetAlignedTravel(GraphPosition pos) {
    if (pos.a == a) {
      return travel;
    }
    else {
      return 1 - travel;
    }
  }

  public float GetSpeedK() {
    return Mathf.Lerp(a.SpeedK, b.SpeedK, travel);
  }

  public override string ToString() {
    return string.Format("{0}->{1} {2:0.}%", this.a.name, this.b.name, travel * 100);
  }

  public bool IsAtNode(Node node) {
    // True when the position sits within epsilon of the given node at either end, e.g. travel
    // 0.99995 counts as being at b.
    return a == node && travel < float_epsilon || b == node && travel > 1f-float_epsilon;
  }

  public GraphPosition LookTo(GraphDirection direction) {
    if (this.GetDirection() != direction) {
      return GetInversed();
    }
    return this;
  }
}
