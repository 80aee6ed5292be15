/*
 * Scene object for a track switch: a click rotates the same node's switch in every PlayerGraph
 * listed in graphs, and PlayerNode.SetSwitchTo calls RotateArrow to show the choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class Switch : MonoBehaviour
{
    /// <summary>
    /// Views sharing this node; a view that doesn't contain it ignores the click.
    /// </summary>
    internal List<PlayerGraph> graphs;
    internal Node node;
    public GraphDirection direction;
    internal Transform Arrow;

    void Awake()
    {
        // Expects a child SignGroup with a child Arrow.
        Arrow = transform.FindChild("SignGroup").FindChild("Arrow");
    }

    public void OnMouseDown()
    {
        foreach (PlayerGraph graph in graphs)
        {
            graph.RotateSwitch(node, direction);
        }
    }

    /// <summary>
    /// Mirrors the object on x for left, then tilts the arrow ±25 degrees about y for down or up.
    /// </summary>
    public void RotateArrow(GraphDirection HorizontalDirection, SwitchDirection VerticalDirection)
    {
        Arrow.localEulerAngles = new Vector3(0, 0, 0);
        if (HorizontalDirection == GraphDirection.Left)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        if (VerticalDirection == SwitchDirection.Down)
        {
            Arrow.localEulerAngles = new Vector3(0, -25, 0);
        }
        else
        {
            Arrow.localEulerAngles = new Vector3(0, 25, 0);
        }
    }
}
