/*
 * A graph vertex placed in the scene. It holds designer-set neighbours, a teleport link, per-side
 * access, a speed factor and camera settings, plus runtime edge lists grouped by direction. Clear
 * must run before AddEdge, GetEdge or GetDefaultLink, because it creates those collections. Ids
 * come from a static counter on the side that calls SyncronizeId; they are registered in
 * The.Graph's index and sent to peers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Node : Script {

  [SerializeField]
  public Node Next;

  [SerializeField]
  public Node Next2;

  public Node Teleport;

  public NodeAccess HumanAccess;
  public NodeAccess ComputerAccess;
  public bool AllowSwitch = true;
  public bool AllowTouchSpells = true;
  public bool RandomComputerSwitch;
  /// <summary>
  /// Interpolated along an edge by GraphPosition.GetSpeedK to scale travel speed.
  /// </summary>
  public float SpeedK = 1f;
  public NodeKind NodeKind;

  public float CameraFollowK;
  public Vector3 CameraFollowBias;

  public float CameraSize;
  public Vector3 CameraAngle;

  internal Slot slot;

  internal int Id { get; private set; }
 
  public Vector3 position { get { return this.transform.position; } }

  // FEATURES
  // Dictionary<GraphDirection, Dictionary<Player, Link (Edge) >>
  private Dictionary<GraphDirection, Dictionary<PlayerClass, Edge>> DefaultLink;
  internal Dictionary<GraphDirection, List<Edge>> Links;

  internal List<Edge> AllLinks;

  void Awake() {
    this.slot = GetComponent<Slot>();
  }

  public void Clear() {
    AllLinks = new List<Edge>();
    DefaultLink = new Dictionary<GraphDirection, Dictionary<PlayerClass, Edge>>(){
      {GraphDirection.Left, new Dictionary<PlayerClass, Edge>()},
      {GraphDirection.Right, new Dictionary<PlayerClass, Edge>()},
    };
    Links = new Dictionary<GraphDirection, List<Edge>>(){
      {GraphDirection.Left, new List<Edge>()},
      {GraphDirection.Right, new List<Edge>()},
    };
  }

  /// <summary>
  /// Shared across all nodes, so the first id handed out is 1.
  /// </summary>
  static int indexer;

  public void SyncronizeId() {
    Id = ++indexer;
    The.Graph.index.Add(Id, this);
    networkView.RPC("ReceiveId", RPCMode.Others, Id);
  }
  
  [RPC]
  void ReceiveId(int id) {
    Id = id;
    The.Graph.index.Add(Id, this);
  }

  public void CreateMinimapEdge(Vector3 a, Vector3 b) {
    var edge = new GameObject(){name = "Edge"};
    edge.transform.parent = this.transform;
  }

  public Edge GetEdge(Node toNode) {
    // Throws if no edge in AllLinks reaches toNode, as First does when nothing matches.
    return AllLinks.First(x => x.GetOther(this) == toNode);
  }

  public void AddEdge(Edge edge) {
    Node other = edge.GetOther(this);
    // Files the edge under the direction from this node to its other end. AllLinks is not touched
    // here.
    GraphDirection direction = Graph.GetDirection(this, other);
    Links[direction].Add(edge);
  }

  public Edge GetDefaultLink(GraphDirection direction, PlayerClass player) {
    if (!DefaultLink[direction].ContainsKey(player)) {
      return null;
    }
    return DefaultLink[direction][player];
  }
  
  public NodeAccess GetAccess(PlayerClass player) {
    // Any player value outside the listed cases throws.
    switch (player.player) {
    case Player.Human:
    case Player.Network1:
    case Player.HumanAlly:
      return HumanAccess;
    case Player.Computer:
    case Player.Network2:
    case Player.ComputerAlly:
      return ComputerAccess;
    case Player.Neutral:
    case Player.AgainstAll:
      return NodeAccess.All;
    default:
      throw new Exception("Unknown access for player " + player.player);
    }
  }

  public Edge GetAnyEdge() {
    return AllLinks.FirstOrDefault();
  }

  public GraphPosition GetAnyGraphPosition() {
    // With no edges this yields a position without an edge, whose b is null.
    return new GraphPosition(GetAnyEdge(), this, 0f);
  }

  public Edge GetAnyEdge(GraphDirection direction) {
    return Links[direction].FirstOrDefault();
  }
} 
