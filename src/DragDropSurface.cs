/*
 * Turns a dropped drag item into a copy of its prefab at the point where the UI ray hit this
 * surface. Drops without a DragDropItem are ignored.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Drag & Drop Surface")]
public class DragDropSurface : MonoBehaviour
{
	public bool rotatePlacedObject = false;

	void OnDrop(GameObject go)
	{
		DragDropItem item = go.GetComponent<DragDropItem>();

		if (item != null)
		{
			GameObject copy = NGUITools.AddChild(gameObject, item.prefab);
			Transform t = copy.transform;	
			t.position = UICamera.lastHit.point;
			
			if (rotatePlacedObject)
			{
				// Aligns the copy with the surface normal, then tilts it 90 degrees about x.
				t.rotation = Quaternion.LookRotation(UICamera.lastHit.normal) * Quaternion.Euler(90f, 0f, 0f);
			}

			// Destroy the item
			UnityEngine.Object.Destroy(go);
		}
	}
}
