/*
 * Builds a per-player view of a shared Graph and answers movement and distance queries on it.
 * BuildGraph keeps the nodes that pass Fits and the edges whose two ends were both kept. It then
 * fills each PlayerNode with all-pairs shortest distances and the first edge of each shortest
 * route, and every later query reads those tables, so BuildGraph (or BuildAllGraph) has to run
 * after Graph is set and before any walking. Positions are GraphPosition values: an edge, a start
 * node a, an end node b and a fraction travel from a toward b. GetShiftedPosition walks such a
 * position edge by edge, consulting edge objects, teleports and switches, and PlayerNode holds the
 * per-node switch state that Switch clicks rotate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class PlayerGraph
{
    /// <summary>
    /// Source graph; every node and edge of this view is taken from it.
    /// </summary>
    internal Graph Graph;
    /// <summary>
    /// Edges whose two end nodes both belong to this view, in Graph.edges order.
    /// </summary>
    internal List<Edge> Edges = new List<Edge>();
    /// <summary>
    /// Length of each kept edge; it also serves as the membership set for Own(Edge) and the
    /// distance methods.
    /// </summary>
    internal Dictionary<Edge, float> EdgeLength = new Dictionary<Edge, float>();
    /// <summary>
    /// Per-node data for the nodes that passed Fits, keyed by the shared Node.
    /// </summary>
    internal Dictionary<Node, PlayerNode> Nodes = new Dictionary<Node, PlayerNode>();
    /// <summary>
    /// Owner of this view; when null, teleports and random computer switching are off.
    /// </summary>
    internal PlayerClass player;
    /// <summary>
    /// When true, nodes open only to mobs are left out of the view.
    /// </summary>
    internal bool ForHero;
    /// <summary>
    /// When true, Fits ignores per-player access and keeps every node of GraphKind.
    /// </summary>
    internal bool AllGraph;

    /// <summary>
    /// Only nodes of this kind are taken into the view.
    /// </summary>
    internal NodeKind GraphKind;
    /// <summary>
    /// Node that GetStartPosition heads toward, by taking the first edge of the shortest route to
    /// it.
    /// </summary>
    internal Node Target;
    internal Node Spawn;

    /// <summary>
    /// Nodes with the smallest and largest world x, set by BuildGraph and used by GetGraphWidth and
    /// GetNearestPositionByX.
    /// </summary>
    internal Node Left;
    internal Node Right;

    public PlayerGraph(NodeKind graphKind)
    {
        GraphKind = graphKind;
    }

    /// <summary>
    /// Both fields are stored before the null checks, so they are set even when an exception
    /// follows.
    /// </summary>
    public void ManualStart(Node spawn, Node directionNode)
    {
        Target = directionNode;
        Spawn = spawn;
        if (spawn == null)
            throw new Exception(String.Format("Start node for player {0} is not defined", player.player));
        if (directionNode == null)
            throw new Exception(String.Format("Target node for player {0} is not defined", player.player));
    }

    /// <summary>
    /// Rebuilds nodes, edges and all-pairs shortest distances and first-step edges. Nodes, Edges
    /// and EdgeLength are cleared first, so a second call starts from scratch.
    /// </summary>
    public void BuildGraph()
    {
        Nodes.Clear();
        foreach (var node in Graph.nodes)
        {
            if (Fits(node))
            {
                PlayerNode playerNode = new PlayerNode {Node = node};
                Nodes.Add(node, playerNode);
            }
        }
        // Fewer than two kept nodes cannot form an edge, so the view is rejected.
        if (Nodes.Count < 2)
            throw new Exception(String.Format("Graph (type {0}) has only {1} nodes", GraphKind, Nodes.Count));

        // On equal x the later node in Nodes order wins, for both Left and Right.
        Left = Nodes.Keys.Aggregate((x, y) => x.transform.position.x < y.transform.position.x ? x : y);
        Right = Nodes.Keys.Aggregate((x, y) => x.transform.position.x > y.transform.position.x ? x : y);

        EdgeLength.Clear();
        Edges.Clear();
        foreach (var edge in Graph.edges)
        {
            // Edges that cross out of the view are dropped, so no route leaves the kept node set.
            if (Own(edge.left) && Own(edge.right))
            {
                Edges.Add(edge);
                Nodes[edge.left].AllEdges.Add(edge);
                Nodes[edge.right].AllEdges.Add(edge);

                // An edge is a leftward exit of its right node and a rightward exit of its left
                // node; switches choose among these per-direction lists.
                Nodes[edge.right].Edges[GraphDirection.Left].Add(edge);
                Nodes[edge.left].Edges[GraphDirection.Right].Add(edge);
                // Dictionary.Add throws on a duplicate key, so an edge listed twice in Graph.edges
                // raises an exception here.
                EdgeLength.Add(edge, edge.Length);
            }
        }

        foreach (var node in Nodes)
        {
            // An isolated node is only logged; it stays in Nodes with a distance only to itself.
            if (node.Value.AllEdges.Count == 0)
            {
                Debug.LogError(String.Format("Node {0} for player {1} has no edges", node.Key.name, player != null ? player.player.ToString() : "None"));
            }

            // Seeds the distance table with 0 to itself and the edge length to each neighbour;
            // with two edges between the same pair, the later one in AllEdges sets the value.
            node.Value.NearestDistance[node.Key] = 0;

            foreach (Edge edge in node.Value.AllEdges)
            {
                Node targetNode = edge.GetOther(node.Key);
                node.Value.NearestDistance[targetNode] = edge.Length;
            }
        }

        // Floyd–Warshall relaxation: the outer loop picks an intermediate node, and a start/end
        // pair is updated when going through it is shorter. A missing key stands for unreachable,
        // so afterwards each NearestDistance holds exactly the nodes of its connected component.
        // Example: A–B 3 and B–C 4 with no A–C edge give A→C = 7 once B is the intermediate.
        foreach (KeyValuePair<Node, PlayerNode> node in Nodes)
        {
            foreach (KeyValuePair<Node, PlayerNode> startNode in Nodes)
            {
                foreach (KeyValuePair<Node, PlayerNode> endNode in Nodes)
                {
                    if (startNode.Value.NearestDistance.ContainsKey(node.Key) && node.Value.NearestDistance.ContainsKey(endNode.Key))
                    {//possible connect
                        // Infinity stands for no known route, so any route through the
                        // intermediate beats it.
                        float currentMin = float.PositiveInfinity;
                        if (startNode.Value.NearestDistance.ContainsKey(endNode.Key))
                        {
                            currentMin = startNode.Value.NearestDistance[endNode.Key];
                        }
                        float newMin = startNode.Value.NearestDistance[node.Key] + node.Value.NearestDistance[endNode.Key];
                        if (newMin < currentMin)
                        {
                            startNode.Value.NearestDistance[endNode.Key] = newMin;
                        }
                    }
                }
            }
        }

        // Derives the first step of each shortest route: an edge to a neighbour is kept when its
        // length plus the neighbour's distance to the end matches the start's distance within
        // 0.001. When several edges match, the last in AllEdges wins. With positive edge lengths
        // the start itself never matches (0 against twice an edge length), so NearestPath has no
        // self entry.
        foreach (KeyValuePair<Node, PlayerNode> startNode in Nodes)
        {
            foreach (KeyValuePair<Node, float> endNode in startNode.Value.NearestDistance)
            {
                foreach (Edge edge in startNode.Value.AllEdges)
                {
                    Node otherNode = edge.GetOther(startNode.Key);
                    if (Math.Abs(endNode.Value - (Nodes[otherNode].NearestDistance[endNode.Key] + edge.Length)) < 0.001f)
                    {//if current edge between start and target
                        startNode.Value.NearestPath[endNode.Key] = edge;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Horizontal span between the leftmost and rightmost kept nodes; valid only after BuildGraph.
    /// </summary>
    public float GetGraphWidth()
    {
        return Right.position.x - Left.position.x;
    }

    /// <summary>
    /// Builds a view over every node of GraphKind, ignoring per-player access.
    /// </summary>
    public void BuildAllGraph(Graph graph)
    {
        Graph = graph;
        AllGraph = true;
        BuildGraph();
    }

    /// <summary>
    /// Membership test: the kind must match; then AllGraph keeps everything, otherwise the node's
    /// access for player decides, with mob-only nodes dropped from hero views.
    /// </summary>
    private bool Fits(Node node)
    {
        if (node.NodeKind != GraphKind)
        {
            return false;
        }
        if (AllGraph)
        {
            return true;
        }
        NodeAccess access = node.GetAccess(player);
        switch (access)
        {
            case NodeAccess.None:
                return false;
            case NodeAccess.OnlyMobs:
                return !ForHero;
            case NodeAccess.All:
                return true;
            default:
                throw new Exception("Unknown node access " + access);
        }
    }

    public bool Own(Node node)
    {
        return Nodes.ContainsKey(node);
    }

    /// <summary>
    /// EdgeLength holds exactly the kept edges, so it doubles as the edge set.
    /// </summary>
    public bool Own(Edge edge)
    {
        return EdgeLength.ContainsKey(edge);
    }

    /// <summary>
    /// Nodes outside this view are ignored, so one click can be broadcast to several graphs.
    /// </summary>
    public void RotateSwitch(Node node, GraphDirection direction)
    {
        if (Nodes.ContainsKey(node))
        {
            Nodes[node].RotateSwitch(direction);
        }
    }

    /// <summary>
    /// An unknown spawn falls back to the first node in Nodes with an error log. With no route to
    /// Target, the neighbour across the node's first edge sets the direction instead. The result
    /// starts at the node with travel 0, on the exit that the switch (or the single exit) gives for
    /// that direction.
    /// </summary>
    internal GraphPosition GetStartPosition(out GraphDirection outDirection, Node spawnNode)
    {
        PlayerNode playerNode;
        if (!Nodes.TryGetValue(spawnNode, out playerNode))
        {
            Debug.LogError("Cannot find start node " + spawnNode + " for player " + player);
            playerNode = Nodes.First().Value;
        }

        Node targetNode = Target;
        Node nearestPath = playerNode.GetNearestPath(targetNode);
        if (nearestPath == null)
        {
            nearestPath = playerNode.AllEdges.FirstOrDefault().GetOther(playerNode.Node);
        }

        outDirection = Graph.GetDirection(playerNode.Node, nearestPath);

        Edge edge = playerNode.GetNextEdge(outDirection);
        if (edge == null)
            throw new Exception(String.Format("Cannot find next node for player {0}", player.player));

        return new GraphPosition(edge, playerNode.Node, 0);
    }


    /// <summary>
    /// Walks with no target, traveler or teleports. A position on an edge outside this view is
    /// snapped to the nearest owned position and returned without moving.
    /// </summary>
    public GraphPosition GetShiftedPosition(GraphPosition startPosition, GraphDirection direction, float distance)
    {
        if (Own(startPosition.Edge))
        {
            bool stopedBeforeWalekdFullPath;
            return GetShiftedPosition(startPosition, direction, distance, null, false, null, out stopedBeforeWalekdFullPath);
        }
        else
        {
            return GetNearestPosition(startPosition.GetGraphPosition(), direction);
        }
    }

    /// <summary>
    /// Moves startPosition by distance world units. Without a target, the position is first flipped
    /// so that travel grows in direction; with a target, the orientation is left as given. Each
    /// loop round handles one edge: objects in the span about to be covered may block, reaching the
    /// target on this edge stops there, and crossing the end node hands over to WalkToNextEdge with
    /// the leftover distance. stoppedBeforeWalkedFullPath is true when blocked, at the target or at
    /// a dead end.
    /// </summary>
    public GraphPosition GetShiftedPosition(GraphPosition startPosition, GraphDirection direction, float distance, GraphPosition? targetPosition, bool allowTeleport, GraphTraveler graphTraveler, out bool stoppedBeforeWalkedFullPath)
    {
        GraphPosition currentPosition = startPosition;
        if (targetPosition == null && direction != startPosition.GetDirection())
        {
            currentPosition = startPosition.GetInversed();
        }

        while (true)
        {
            float edgeLength = currentPosition.GetEdgeLength();

            // Distance as a fraction of this edge, e.g. 3 units on a 10-unit edge is 0.3.
            float tickTravelDistance = distance / edgeLength;

            // A blocking object returns the position unchanged, before any travel on this edge.
            if (graphTraveler != null && CheckEdgeObjects(graphTraveler, out stoppedBeforeWalkedFullPath, currentPosition, tickTravelDistance))
            {
                return currentPosition;
            }

            if (targetPosition != null)
            {
                if (currentPosition.IsSameEdge(targetPosition.Value))
                {
                    // The target's travel counts from its own a node, so when it faces the other
                    // way it is mirrored as 1 - travel before the test against the span covered
                    // this round.
                    if ((targetPosition.Value.a == currentPosition.a && Utils.IsBetween(targetPosition.Value.travel, currentPosition.travel, currentPosition.travel + tickTravelDistance))
                        || (targetPosition.Value.a == currentPosition.b && Utils.IsBetween(1 - targetPosition.Value.travel, currentPosition.travel, currentPosition.travel + tickTravelDistance)))
                    {
                        stoppedBeforeWalkedFullPath = true;
                        return targetPosition.Value;
                    }
                }
            }

            // Example: travel 0.8 plus 0.3 overshoots, so 2 of the 3 units reach the end node and
            // 1 is carried to the next edge.
            if (currentPosition.travel + tickTravelDistance > 1)
            {
                if (WalkToNextEdge(direction, ref distance, targetPosition, allowTeleport, out stoppedBeforeWalkedFullPath, edgeLength, ref currentPosition))
                    return currentPosition;
            }
            else
            {
                currentPosition.travel += tickTravelDistance;
                break;
            }
        }

        stoppedBeforeWalkedFullPath = false;
        return currentPosition;
    }
  
    /// <summary>
    /// Walks to the end node of the current edge and goes on from there: through a teleport, or
    /// onto the next edge at travel 0. With no next edge the walker stops at the node (true).
    /// </summary>
    private bool WalkToNextEdge(GraphDirection direction, ref float distance, GraphPosition? targetPosition, bool allowTeleport, out bool stoppedBeforeWalkedFullPath, float edgeLength, ref GraphPosition currentPosition)
    {
        // Spends the rest of the current edge, e.g. (1 - 0.8) * 10 = 2.
        distance -= (1 - currentPosition.travel) * edgeLength;
        stoppedBeforeWalkedFullPath = false;
        Node node = currentPosition.b;
        // A teleport replaces the node crossing, and the remaining distance continues from the
        // teleport exit.
        if (allowTeleport && IsTeleport(node))
        {
            currentPosition = DoTeleport(node);
            return false;
        }
        Edge edge = GetNextNode(direction, targetPosition, node);
        // Dead end: parks at the end node and reports a stop.
        if (edge == null)
        {
            currentPosition.travel = 1;
            stoppedBeforeWalkedFullPath = true;
            return true;
        }
        // The end node becomes the new a node, so travel restarts from 0 in walking order.
        currentPosition = new GraphPosition(edge, node, 0);
        return false;
    }

    /// <summary>
    /// Teleports apply only to an assigned player that is neither Human nor HumanAlly, and only at
    /// nodes that have a teleport target.
    /// </summary>
    public bool IsTeleport(Node node)
    {
        return player != null
            && player.player != Player.Human
            && player.player != Player.HumanAlly
            && node.Teleport != null;
    }

    /// <summary>
    /// Lands at the target node with travel 0, on the first of its AllLinks.
    /// </summary>
    public GraphPosition DoTeleport(Node node)
    {
        Node target = node.Teleport;
        GraphPosition targetGraphPosition = new GraphPosition(target.AllLinks.First(), target, 0);
        return targetGraphPosition;
    }

    /// <summary>
    /// Runs OnWalked for each object on the edge whose aligned travel lies in the span about to be
    /// walked. Blocked stops the walk at once; Destroyed removes the object from the edge and the
    /// scan goes on. Iterating an array copy keeps those removals from disturbing the loop.
    /// </summary>
    static private bool CheckEdgeObjects(GraphTraveler graphTraveler, out bool stop, GraphPosition pos, float tickTravelDistance)
    {
        stop = false;
        foreach (IGraphObject graphObject in pos.Edge.objects.ToArray())
        {
            if (Utils.IsBetween(graphObject.GraphPosition.GetAlignedTravel(pos), pos.travel, pos.travel + tickTravelDistance))
            {
                switch (graphObject.OnWalked(graphTraveler))
                {
                    case WalkResult.Blocked:
                        stop = true;
                        return true;
                    case WalkResult.Destroyed:
                        pos.Edge.RemoveObject(graphObject);
                        break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// With a target, takes the target's edge when it is adjacent, otherwise the exit to the
    /// neighbour nearest to the target, whatever the walking direction. Without a target, or when
    /// every neighbour is at infinite distance, it falls back to the exit chosen for direction.
    /// </summary>
    private Edge GetNextNode(GraphDirection direction, GraphPosition? targetPosition, Node currentNode)
    {
        Edge edge = null;
        if (targetPosition != null)
        {
            foreach (Edge one in Nodes[currentNode].AllEdges)
            {
                if (one == targetPosition.Value.Edge)
                {
                    edge = targetPosition.Value.Edge;
                    break;
                }
            }
            if (edge == null)
            {
                float nearestByLength = float.PositiveInfinity;
                foreach (Edge one in Nodes[currentNode].AllEdges)
                {
                    float distance = GetDistanceFromNodeToGraphPosition(one.GetOther(currentNode), targetPosition.Value);
                    if (distance < nearestByLength)
                    {
                        nearestByLength = distance;
                        edge = one;
                    }
                }
            }
        }
        if (edge == null)
        {
            edge = GetNextEdge(currentNode, direction);
        }
        return edge;
    }

    /// <summary>
    /// Computer players at nodes flagged RandomComputerSwitch pick uniformly among the exits in
    /// that direction; everyone else follows the node's switch.
    /// </summary>
    internal Edge GetNextEdge(Node currentNode, GraphDirection newDirection)
    {
        if (player != null && player.Control == PlayerControl.Computer && currentNode.RandomComputerSwitch)
        {
            return Nodes[currentNode].GetRandomEdge(newDirection);
        }
        else
        {
            return Nodes[currentNode].GetNextEdge(newDirection);
        }
    }

    /// <summary>
    /// Edges whose x-span Utils.IsBetween accepts for the point compete by distance to their line;
    /// a node closer than the best edge then wins through its first edge. Travel is the length
    /// along the edge from the left node, by Pythagoras: left (0,0), right (10,0) and point (4,3)
    /// give a line distance of 3, sqrt(25 - 9) = 4, so travel 0.4.
    /// </summary>
    public GraphPosition GetNearestPosition(Vector3 position, GraphDirection direction)
    {
        Edge nearestEdge = null;
        float nearestDistance = float.PositiveInfinity;
        foreach (Edge edge in Edges)
        {
            Node leftNode = edge.left;
            Node rightNode = edge.right;

            if (Utils.IsBetween(position.x, leftNode.position.x, rightNode.position.x))
            {
                Ray ray = new Ray(leftNode.position, rightNode.position - leftNode.position);
                float lineDistance = Utils.DistanceToLine(ray, position);
                if (lineDistance < nearestDistance)
                {
                    nearestEdge = edge;
                    nearestDistance = lineDistance;
                }
            }
        }

        foreach (var pair in Nodes)
        {
            var key = pair.Key;
            float distance = Vector3.Distance(key.position, position);
            if (distance < nearestDistance && pair.Value.AllEdges.Count > 0)
            {
                nearestEdge = pair.Value.AllEdges.First();
                nearestDistance = distance;
            }
        }

        if (nearestEdge == null)
        {
            throw new Exception("Cannot find nearest graph position for " + position);
        }

        // Max(0, …) keeps rounding from giving a negative value under the root.
        float calculatedLength = Mathf.Sqrt(Mathf.Max(0,(position - nearestEdge.left.position).sqrMagnitude - nearestDistance * nearestDistance));
        float travel = calculatedLength / nearestEdge.Length;

        // Walking left to right keeps the left node as a; otherwise the position is expressed from
        // the right node with 1 - travel.
        if (direction == Graph.GetDirection(nearestEdge.left, nearestEdge.right))
        {
            return new GraphPosition(nearestEdge, nearestEdge.left, travel);
        }
        else
        {
            return new GraphPosition(nearestEdge, nearestEdge.right, 1-travel);
        }
    }

    /// <summary>
    /// On one edge this is the straight line between the two positions. Otherwise both are turned
    /// to face from a toward b, and the result is a's remaining part plus the node distance plus
    /// b's walked part: a at 0.75 on an 8-unit edge leaves 2, b at 0.5 on a 4-unit edge adds 2, and
    /// 10 between the nodes gives 14.
    /// </summary>
    public float GetMeleeDistance(GraphPosition a, GraphPosition b)
    {
        if (a.IsSameEdge(b))
        {
            return Vector3.Distance(a.GetGraphPosition(), b.GetGraphPosition());
        }

        GraphDirection toCommon = Graph.GetDirection(a.GetGraphPosition(), b.GetGraphPosition());
        if (a.GetDirection() != toCommon)
        {
            a = a.GetInversed();
        }
        if (b.GetDirection() != toCommon)
        {
            b = b.GetInversed();
        }

        if (!Own(a.b))
        {
            return float.PositiveInfinity;
        }

        // When a.b equals b.a no route is needed (the self distance is 0); any other pair with no
        // first step is unreachable.
        if (a.b != b.a && !Nodes[a.b].NearestPath.ContainsKey(b.a))
        {
            return float.PositiveInfinity;
        }
        
        return Nodes[a.b].NearestDistance[b.a] + (1 - a.travel) * a.GetEdgeLength() + b.travel * b.GetEdgeLength();
    }

    /// <summary>
    /// Collects aiming candidates, each paired with its distance to the ray's line and sorted
    /// nearest first: every node within maxRange of the caster, each edge's closest approach to the
    /// ray when it lies on the edge and within range, and the points where the range circle crosses
    /// an edge. Throws when nothing qualifies.
    /// </summary>
    public List<KeyValuePair<GraphPosition, float>> GetNearesetPositionToRay(Ray ray, Vector3 casterPosition, float maxRange)
    {
        var list = new List<KeyValuePair<GraphPosition, float>>();
        foreach (var node in Nodes)
        {
            var distance = Utils.DistanceToLine(ray, node.Key.position);
            if (Vector3.Distance(node.Key.position, casterPosition) <= maxRange)
            {
                var nodePositionCasted = new GraphPosition(node.Value.AllEdges.First(), node.Key, 0);
                list.Add(new KeyValuePair<GraphPosition, float>(nodePositionCasted, distance));
            }
           
        }
        foreach (Edge edge in Edges)
        {
            Vector3 origin = edge.GetOrigin();
            Vector3 direction = edge.GetDirection();
            float time = Utils.ClosestTimeOfApproach(ray.origin, ray.direction, origin, direction);

            // time is a fraction of the edge, since the point is origin + time * direction;
            // outside [0, 1] the closest point lies off the edge.
            if (time >= 0 && time <= 1)
            {
                Vector3 nearestPoint = origin + time * direction;
                float distance = Utils.DistanceToLine(ray, nearestPoint);
                var edgePosition = new GraphPosition(edge, edge.GetOriginNode(), time);
                if (Vector3.Distance(edgePosition.GetGraphPosition(), casterPosition) <= maxRange)
                    list.Add(new KeyValuePair<GraphPosition, float>(edgePosition, distance));
            }

            //Now let's check if circle's borders cut this edge
            float outInScaledTimeMin;
            float outInScaledTimeMax;

            float distanceFromDirNodeAlongDirectionIfCuts = float.NaN;

            Utils.CrossLineSegmentAndCircle(origin, direction, casterPosition, maxRange, out outInScaledTimeMin, out outInScaledTimeMax);
            // NaN means no crossing; the lower crossing is preferred when both exist. These
            // crossing points skip the range check.
            if (!float.IsNaN(outInScaledTimeMin) && !float.IsNaN(outInScaledTimeMax))
            {
                distanceFromDirNodeAlongDirectionIfCuts = outInScaledTimeMin;
            }
            else if (!float.IsNaN(outInScaledTimeMax))
            {
                distanceFromDirNodeAlongDirectionIfCuts = outInScaledTimeMax;
            }
            else if (!float.IsNaN(outInScaledTimeMin))
            {
                distanceFromDirNodeAlongDirectionIfCuts = outInScaledTimeMin;
            }

            if (!float.IsNaN(distanceFromDirNodeAlongDirectionIfCuts))
            {
                var graphPositionOfIntersecion = new GraphPosition(edge, edge.GetOriginNode(), distanceFromDirNodeAlongDirectionIfCuts);
                float distanceFromRay = Utils.DistanceToLine(ray, graphPositionOfIntersecion.GetGraphPosition());

                list.Add(new KeyValuePair<GraphPosition, float>(graphPositionOfIntersecion, distanceFromRay));
            }

        }
        if (list.Count == 0)
        {
            throw new Exception(string.Format("Cannot find nearest graph position to ray {0}", ray));
        }

        // Ascending by ray distance; List.Sort is unstable, so equal distances keep no set order.
        list.Sort(delegate(KeyValuePair<GraphPosition, float> x, KeyValuePair<GraphPosition, float> y)
        {
            if(x.Value > y.Value)
            {
                return 1;
            }
            else if(x.Value < y.Value)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        });
        return list;
    }

    /// <summary>
    /// Null when node is outside the view, equals targetNode or can't reach it.
    /// </summary>
    public Node GetNearestPath(Node node, Node targetNode)
    {
        if (Nodes.ContainsKey(node))
        {
            if (Nodes[node].NearestPath.ContainsKey(targetNode))
            {
                return Nodes[node].NearestPath[targetNode].GetOther(node);
            }
        }
        return null;
    }

    /// <summary>
    /// Infinity stands for outside the view or unreachable; a node to itself gives 0.
    /// </summary>
    public float GetNearestPathDistance(Node node, Node targetNode)
    {
        if (Nodes.ContainsKey(node))
        {
            if (Nodes[node].NearestDistance.ContainsKey(targetNode))
            {
                return Nodes[node].NearestDistance[targetNode];
            }
        }
        return float.PositiveInfinity;
    }

    /// <summary>
    /// Acts only where at least two exits leave node in direction d. Preference is the exit to
    /// nearestPath, then the exit to nearestPath2, then the exit whose far node is highest in y (on
    /// equal y, the later one).
    /// </summary>
    public void ChooseDefaultDirection(Node node, GraphDirection d, Node nearestPath, Node nearestPath2)
    {
        if (Nodes.ContainsKey(node))
        {
            PlayerNode playerNode = Nodes[node];
            if (playerNode.Edges[d].Count >= 2)
            {
                Edge setTo = playerNode.Edges[d].FirstOrDefault(x => x.GetOther(node) == nearestPath);
                if (setTo == null)
                {
                    setTo = playerNode.Edges[d].FirstOrDefault(x => x.GetOther(node) == nearestPath2);
                }
                if (setTo == null)
                {
                    setTo = playerNode.Edges[d].Aggregate((x, y) =>
                    {
                        if (x.GetOther(node).position.y > y.GetOther(node).position.y)
                        {
                            return x;
                        }
                        else
                        {
                            return y;
                        }
                    });
                }
                playerNode.SetSwitchTo(setTo, d);
            }
        }
    }

    /// <summary>
    /// NaN or an x left of Left clamps to Left, and an x right of Right clamps to Right, each at
    /// travel 0 on its first link. Otherwise the first edge whose span Utils.IsBetween accepts is
    /// used, with travel linear in x: left at 2, right at 12 and x = 5 give 0.3.
    /// </summary>
    public GraphPosition GetNearestPositionByX(float x)
    {
        if (float.IsNaN(x) || x < Left.position.x)
        {
            return new GraphPosition(Left.AllLinks.First(), Left, 0);
        }
        else if (x > Right.position.x)
        {
            return new GraphPosition(Right.AllLinks.First(), Right, 0);
        }
        else
        {
            foreach (Edge edge in Edges)
            {
                if (Utils.IsBetween(x, edge.left.position.x, edge.right.position.x))
                {
                    return new GraphPosition(edge, edge.left, (x - edge.left.position.x) / (edge.right.position.x - edge.left.position.x));
                }
            }
        }

        throw new Exception(String.Format("Cannot find GetNearestPositionByX for position {0}", x));
    }

    /// <summary>
    /// Reaches the point from either end and keeps the shorter. When the route from a starts by
    /// crossing to b, the a side is replaced by the b side, and the same test runs for b. Example:
    /// length 10, travel 0.3, a is 5 from n, and b is 12 away routing via a: both candidates come
    /// to 5 + 3 = 8. Infinity when neither end has a route or the edge is outside the view.
    /// </summary>
    public float GetDistanceFromNodeToGraphPosition(Node n, GraphPosition pos)
    {
        Node nearestPathA = GetNearestPath(pos.a, n);
        Node nearestPathB = GetNearestPath(pos.b, n);
        if (nearestPathA == null && nearestPathB == null)
        {
            return float.PositiveInfinity;
        }
        float nearestPathDistanceA = GetNearestPathDistance(pos.a, n);
        float nearestPathDistanceB = GetNearestPathDistance(pos.b, n);
        if (!EdgeLength.ContainsKey(pos.Edge))
        {
            return float.PositiveInfinity;
        }
        float shiftedDistance;
        if (nearestPathA == pos.b)
        {
            shiftedDistance = nearestPathDistanceB + EdgeLength[pos.Edge] * (1 - pos.travel);
        }
        else
        {
            shiftedDistance = nearestPathDistanceA + EdgeLength[pos.Edge] * pos.travel;
        }

        if (nearestPathB == pos.a)
        {
            shiftedDistance = Mathf.Min(shiftedDistance, nearestPathDistanceA + EdgeLength[pos.Edge] * pos.travel);
        }
        else
        {
            shiftedDistance = Mathf.Min(shiftedDistance, nearestPathDistanceB + EdgeLength[pos.Edge] * (1 - pos.travel));
        }

        return shiftedDistance;
    }

    /// <summary>
    /// Forward leaves through b: the remaining part of the edge plus b's distance to the target.
    /// </summary>
    public float GetDistanceToTargetGoindForward(GraphPosition graphPosition, GraphPosition target)
    {
        float distance = GetDistanceFromNodeToGraphPosition(graphPosition.b, target);
        return distance + EdgeLength[graphPosition.Edge] * (1 - graphPosition.travel);
    }

    /// <summary>
    /// Back leaves through a: the walked part of the edge plus a's distance to the target.
    /// </summary>
    public float GetDistanceToTargetGoingBack(GraphPosition graphPosition, GraphPosition target)
    {
        float distance = GetDistanceFromNodeToGraphPosition(graphPosition.a, target);
        return distance + EdgeLength[graphPosition.Edge] * graphPosition.travel;
    }

    /// <summary>
    /// Shorter of the two ways out; infinity when the target's edge is outside the view.
    /// </summary>
    public float GetDistance(GraphPosition graphPosition, GraphPosition target)
    {
        if(!Own(target.Edge))
        {
            return float.PositiveInfinity;
        }
        return Mathf.Min(GetDistanceToTargetGoindForward(graphPosition, target), GetDistanceToTargetGoingBack(graphPosition, target));
    }

    /// <summary>
    /// Node-target variants: the chosen end's route distance plus the edge part up to that end,
    /// infinity when unreachable.
    /// </summary>
    public float GetDistanceToTargetGoingBack(GraphPosition graphPosition, Node traget)
    {
        return GetNearestPathDistance(graphPosition.a, traget) + EdgeLength[graphPosition.Edge] * graphPosition.travel;
    }

    public float GetDistanceToTargetGoindForward(GraphPosition graphPosition, Node traget)
    {
        // Logs context when the edge is not in this view; the dictionary lookup below then throws
        // KeyNotFoundException.
        if (!EdgeLength.ContainsKey(graphPosition.Edge))
        {
            Debug.Log(player.player);
            Debug.Log(ForHero);
            Debug.Log(graphPosition);
        }
        return GetNearestPathDistance(graphPosition.b, traget) + EdgeLength[graphPosition.Edge] * (1 - graphPosition.travel);
    }
}

/// <summary>
/// Per-node state within one PlayerGraph: exits split by direction, the switch choice per
/// direction, and the route tables filled by BuildGraph.
/// </summary>
class PlayerNode
{
    internal Node Node;
    internal Dictionary<GraphDirection, List<Edge>> Edges = new Dictionary<GraphDirection, List<Edge>> { { GraphDirection.Left, new List<Edge>() }, { GraphDirection.Right, new List<Edge>() } };
    internal Switch Switch;
    /// <summary>
    /// First edge of the shortest route to each reachable node other than this one.
    /// </summary>
    internal Dictionary<Node, Edge> NearestPath = new Dictionary<Node, Edge>();
    /// <summary>
    /// Shortest distance to each reachable node, including 0 to itself.
    /// </summary>
    internal Dictionary<Node, float> NearestDistance = new Dictionary<Node, float>();
    /// <summary>
    /// Switch choice per direction; it has no entry until SetSwitchTo runs.
    /// </summary>
    internal Dictionary<GraphDirection, Edge> DefaultLink = new Dictionary<GraphDirection, Edge>();
    internal List<Edge> AllEdges = new List<Edge>();

    /// <summary>
    /// Records the choice; when a Switch is attached, its arrow points down if the chosen neighbour
    /// is lower in y than this node, else up.
    /// </summary>
    public void SetSwitchTo(Edge edge, GraphDirection direction)
    {
        DefaultLink[direction] = edge;
        if (Switch != null)
        {
            if (Node.transform.position.y > edge.GetOther(Node).transform.position.y)
            {
                Switch.RotateArrow(direction, SwitchDirection.Down);
            }
            else
            {
                Switch.RotateArrow(direction, SwitchDirection.Up);
            }
        }
    }

    /// <summary>
    /// Moves the choice to the first exit in list order that isn't the current one. With exits [A,
    /// B, C] and A chosen it picks B, and from B it picks A.
    /// </summary>
    public void RotateSwitch(GraphDirection direction)
    {
        var defaultEdge = GetDefaultEdge(direction);
        foreach (Edge edge in Edges[direction])
        {
            if (edge != defaultEdge)
            {
                SetSwitchTo(edge, direction);
                break;
            }
        }
    }

    /// <summary>
    /// Falls back to the first exit in list order, or null when there are none.
    /// </summary>
    public Edge GetDefaultEdge(GraphDirection direction)
    {
        Edge defaultEdge;
        if (DefaultLink.TryGetValue(direction, out defaultEdge))
        {
            return defaultEdge;
        }
        else
        {
            return Edges[direction].FirstOrDefault();
        }
    }

    /// <summary>
    /// A single exit (or none) is taken as is; with several, the switch choice decides.
    /// </summary>
    public Edge GetNextEdge(GraphDirection direction)
    {
        if (Edges[direction].Count <= 1)
        {
            return Edges[direction].FirstOrDefault();
        }
        else
        {
            return GetDefaultEdge(direction);
        }
    }

    public Edge GetRandomEdge(GraphDirection direction)
    {
        if (Edges[direction].Count <= 1)
        {
            return Edges[direction].FirstOrDefault();
        }
        else
        {
            // Random.Range with int bounds excludes the max, so every index is equally likely.
            return Edges[direction][UnityEngine.Random.Range(0, Edges[direction].Count)];
        }
    }

    /// <summary>
    /// Null when directionNode is this node or can't be reached.
    /// </summary>
    public Node GetNearestPath(Node directionNode)
    {
        if (NearestPath.ContainsKey(directionNode))
        {
            return NearestPath[directionNode].GetOther(Node);
        }
        return null;
    }
}
