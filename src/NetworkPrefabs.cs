/*
 * Keeps an inspector-editable list of prefab Transforms, which is empty until one is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkPrefabs : MonoBehaviour
{
	public List<Transform> prefabLibrary = new List<Transform> ();
}
