using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Version of UIAnchor that when running in game, instead of doing the processing continuously uses event rubscription
/// creates far less garbage, and because of that it's much faster than continuously running updates.
/// </summary>
[ExecuteInEditMode]
public class UIOptimizedAnchor : UIAnchor
{
	private static List<UIOptimizedAnchor> foundAnchors = new List<UIOptimizedAnchor>();

	private void Start()
	{
		base.Start();

		// In a player or in play mode, the anchor registers and disables itself, so it only
		// repositions when OnResize is called. In edit mode it keeps updating every frame.
		if (!Application.isEditor || Application.isPlaying)
		{
			foundAnchors.Add(this);
			enabled = false;
		}
	}

	private void OnDestroy()
	{
		foundAnchors.Remove(this);
	}

	internal static void OnResize()
	{
		foreach (UIAnchor anchor in foundAnchors)
		{
			// Each anchor is enabled just for one Start pass, then disabled again so no per-frame
			// update follows.
			anchor.enabled = true;
			anchor.Start();
			anchor.enabled = false;
		}
	}
}
