/*
 * Places minimap icons along a horizontal strip and draws clickable switch signs over the minimap.
 * UpdateSwitches caches the switchable nodes of the local player's MobGraph, and
 * DrawMinimapSwitches reads that cache with immediate-mode GUI. A sign only shows after
 * UpdateSwitches has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MinimapPanel : MonoBehaviour
{
	public UISprite MapScreen;
	public UISprite Arrow;
	public UISprite Line;
	public GameObject MinimapObjectPrefab;

	List<Transform> iconList = new List<Transform>();

	/// <summary>
	/// Holds one direction per node, rebuilt by UpdateSwitches. When both directions qualify, the
	/// later one replaces the earlier.
	/// </summary>
	Dictionary<PlayerNode, GraphDirection> switches = new Dictionary<PlayerNode, GraphDirection>();

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void Resize()
	{
		Line.transform.localScale = new Vector2(GuiBase.screenWidth / GuiBase.resizeKoef, 15f / GuiBase.resizeKoef);
	}

	public Transform AddIcon(string iconName)
	{
		var icon = NGUITools.AddChild(The.ui.minimap.minimapPanel.gameObject, MinimapObjectPrefab).transform;
		icon.FindChild("Image").GetComponent<UISprite>().spriteName = iconName;
		icon.name = iconName;
		icon.localPosition = new Vector3(0, -30, 0);
		iconList.Add(icon);
		return icon;
	}

	public void UpdateIconPosition(Transform icon, Transform graphTraveler)
	{
		if (icon != null)
			icon.localPosition = new Vector3(The.ui.MinimapCamera.WorldToScreenPoint(graphTraveler.position).x - GuiBase.ScreenWidthDiv2,
				icon.localPosition.y, icon.localPosition.z);
	}

	public void UpdateIconVisibility(Transform icon, LivingCreature livingCreature)
	{
		// Calls SetActive only when the state differs.
		if (icon != null && icon.gameObject.activeSelf != livingCreature.IsVisible())
			NGUITools.SetActive(icon.gameObject, livingCreature.IsVisible());
	}

	internal void UpdateSwitches()
	{
		switches.Clear();

		foreach (var kvNode in The.Players.Local.MobGraph.Nodes)
		{
			foreach (GraphDirection dir in Enum.GetValues(typeof(GraphDirection)))
			{
				// Needs at least two edges in this direction and a key that allows switching.
				if (kvNode.Value.Edges[dir].Count >= 2 && kvNode.Key.AllowSwitch)
				{
					switches[kvNode.Value] = dir;
				}
			}
		}
	}

	public void DrawMinimapSwitches()
	{
		if (The.ui.MinimapEnabled)
		{
			var minimapRect = The.ui.minimap.GetMinimapRect();
			var min = The.ui.MinimapCamera.WorldToScreenPoint(new Vector2(minimapRect.xMin, minimapRect.yMin));
			var max = The.ui.MinimapCamera.WorldToScreenPoint(new Vector2(minimapRect.xMin + minimapRect.width, minimapRect.yMin + minimapRect.height));
			// WorldToScreenPoint counts y from the bottom; subtracting from screenHeight gives
			// top-based GUI y.
			min.y = GuiBase.screenHeight - min.y;
			max.y = GuiBase.screenHeight - max.y;

			var posY = 30 * GuiBase.resizeKoef; // sign image height
			var icoHeight = 30 * GuiBase.resizeKoef;

			// The backdrop is twice the minimap width and starts one width to its left. For
			// example, min.x 100 and max.x 300 give x = -100 - ScreenWidthDiv2 and a scale of 400.
			MapScreen.transform.localPosition = new Vector2(min.x - (max.x - min.x) - GuiBase.ScreenWidthDiv2, icoHeight - posY / 2 - posY);
			MapScreen.transform.localScale = new Vector2((max.x - min.x) * 2, posY);


			if (The.Players.Local != null)
			{
				foreach (var sw in switches)
				{
					var node = sw.Key;
					var dir = sw.Value;

					var nodePos = The.ui.MinimapCamera.WorldToScreenPoint(node.Node.transform.position + new Vector3(0, 0, 0));
					nodePos.y = GuiBase.screenHeight - nodePos.y;
					var swPosX = nodePos.x;
					var swPosY = icoHeight;

					var defEdge = node.GetDefaultEdge(dir);
					var pivotPoint = new Vector2(swPosX, swPosY);
					foreach (var edge in node.Edges[dir])
					{
						if (!ReferenceEquals(edge, defEdge))
						{
							var otherNode = edge.GetOther(node.Node);
							// Only the first non-default edge sets the angle: Right uses 0 or 90
							// and Left uses 270 or 180, depending on whether this node is higher.
							if (node.Node.transform.position.y > otherNode.transform.position.y)
							{
								switch (dir)
								{
									case GraphDirection.Right:
										GUIUtility.RotateAroundPivot(0, pivotPoint);
										break;
									case GraphDirection.Left:
									default:
										GUIUtility.RotateAroundPivot(270, pivotPoint);
										break;
								}
							}
							else
							{
								switch (dir)
								{
									case GraphDirection.Right:
										GUIUtility.RotateAroundPivot(90, pivotPoint);
										break;
									case GraphDirection.Left:
									default:
										GUIUtility.RotateAroundPivot(180, pivotPoint);
										break;
								}
							}
							break;
						}
					}

					var transparentButton = GUI.skin.GetStyle("transparentbutton");

					if (GUI.Button(new Rect(swPosX - 21, swPosY - 21, 42, 42),
						PrefabLibrary.GetFace("map_sign"), transparentButton))
					{
						// The same switch is rotated in both graphs.
						The.Players.Local.HeroGraph.RotateSwitch(node.Node, dir);
						The.Players.Local.MobGraph.RotateSwitch(node.Node, dir);
					}
					// Clears the rotation so it doesn't carry into the next sign.
					GUI.matrix = Matrix4x4.identity;
				}
			}
		}
	}
}
