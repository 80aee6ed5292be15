/*
 * Shared scene graph. BuildGraph collects every Node in the scene, makes an Edge for each Next and
 * Next2 reference, attaches it to both ends, and then flattens each node's Links into AllLinks.
 * AddPlayer builds a hero PlayerGraph and a mob PlayerGraph per player from its default spawn to
 * its target and stores them on the player. With addSwith it also draws minimap edges and places
 * Switch objects at branching nodes, and it finally sets default directions at every mob-graph
 * node in both graphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Graph {

    /// <summary>
    /// BuildGraph does not fill this index; GetNode throws KeyNotFoundException for ids not in it.
    /// </summary>
    internal Dictionary<int, Node> index = new Dictionary<int, Node>();

    internal List<Node> nodes = new List<Node>();
    internal List<Edge> edges = new List<Edge>();

    internal void BuildGraph() {
        nodes.Clear();
        // Clearing first keeps repeated builds from duplicating entries in these lists.
        edges.Clear();

        foreach (Node node in GameObject.FindObjectsOfType(typeof (Node))) {
            node.Clear();
            nodes.Add(node);
        }

        foreach (var node in nodes) {
            if (node.Next != null) {
                AddEdge(node, node.Next);
            }
            if (node.Next2 != null) {
                AddEdge(node, node.Next2);
            }
        }

        foreach (var node in nodes) {
            foreach (var pair in node.Links) {
                node.AllLinks.AddRange(pair.Value);
            }    
        }
    }

    public void AddEdge(Node left, Node right) {
        var edge = new Edge(left, right);
        edges.Add(edge);
        left.AddEdge(edge);
        right.AddEdge(edge);
    }

    public static GraphDirection GetDirection(Vector3 from, Vector3 to) {
        // Equal x counts as Left.
        return from.x < to.x ? GraphDirection.Right : GraphDirection.Left;
    }

    public static GraphDirection GetDirection(Node from, Node to) {

    	return GetDirection(from.transform.position, to.transform.position);
    }

    public static float GetDirection(GraphDirection direction) {
        // Sign of x movement: -1 for Left and +1 for anything else.
        return (direction == GraphDirection.Left) ? -1f : 1f;
    }

    public Node GetNode(int id) {
        return index[id];
    }

    public GraphPosition GetPosition(int aId, int bId, float travel) {
        // Looks nodes up through The.Graph rather than this instance.
        Node a = The.Graph.GetNode(aId);
        Node b = The.Graph.GetNode(bId);
        return new GraphPosition(a.GetEdge(b), a, travel);
    }

    public static GraphDirection GetInversed(GraphDirection direction) {
        return direction == GraphDirection.Left ? GraphDirection.Right : GraphDirection.Left;
    }

    public void AddPlayer(PlayerClass player, bool addSwith, Transform switchPrefab) {

        PlayerGraph heroGraph = new PlayerGraph(NodeKind.Waypoint) { Graph = this, player =  player };
		heroGraph.ForHero = true;
        player.HeroGraph = heroGraph;
        heroGraph.ManualStart(player.DefaultSpawn, player.DefaultTarget);
        heroGraph.BuildGraph();



        PlayerGraph mobGraph = new PlayerGraph(NodeKind.Waypoint) { Graph = this, player = player };
        player.MobGraph = mobGraph;
        mobGraph.ManualStart(player.DefaultSpawn, player.DefaultTarget);
        mobGraph.BuildGraph();


        // A missing spawn-to-target path is only logged, and setup continues.
        if (mobGraph.GetNearestPath(player.DefaultSpawn, player.DefaultTarget) == null) {
            Debug.LogError("Cannot fidn path from " + player.DefaultSpawn + " to " + player.DefaultTarget + " for player " + player.player);
        }


        if (addSwith) {
            foreach (var edge in heroGraph.Edges) {
                edge.left.CreateMinimapEdge(edge.left.transform.position, edge.right.transform.position);
            }


            foreach (var pair in mobGraph.Nodes) {

				if (!pair.Key.AllowSwitch) {
					continue;
				}

                foreach (GraphDirection direction in Enum.GetValues(typeof (GraphDirection))) {

                    // A switch is placed only where a node branches, meaning two or more edges
                    // leave it in this direction.
                    if (pair.Value.Edges[direction].Count < 2) {
                        continue;
                    }

                    pair.Value.Switch = (UnityEngine.Object.Instantiate(switchPrefab, pair.Key.transform.position, Quaternion.identity) as Transform).GetComponent<Switch>();

                    // Every Switch under the prefab, including the root, gets both graphs along
                    // with the node and direction.
                    foreach (var sw in pair.Value.Switch.GetComponentsInChildren<Switch>()) {
                        sw.graphs = new List<PlayerGraph> {heroGraph, mobGraph};
                        sw.node = pair.Key;
                        sw.direction = direction;
                    }
                }
            }
        }

        foreach (var pair in mobGraph.Nodes) {
            foreach (GraphDirection direction in Enum.GetValues(typeof(GraphDirection))) {
                // These paths do not depend on direction, so the same pair is computed again for
                // each direction.
                var nextJunction = mobGraph.GetNearestPath(pair.Key, mobGraph.Target);
                var prevJunction = mobGraph.GetNearestPath(pair.Key, mobGraph.Spawn);

                mobGraph.ChooseDefaultDirection(pair.Key, direction, nextJunction, prevJunction);
                heroGraph.ChooseDefaultDirection(pair.Key, direction, nextJunction, prevJunction);
            }
        }
    }
}
