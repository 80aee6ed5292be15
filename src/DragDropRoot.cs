using UnityEngine;

/// <summary>
/// This is a helper script to allow easy access to the DND's root object.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag & Drop Root")]
public class DragDropRoot : MonoBehaviour
{
	public static Transform root;

	void Awake()
	{
		// This is a single static field, so the last root to run Awake wins.
		root = transform;
	}
}
