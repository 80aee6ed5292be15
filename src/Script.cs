using System;
using UnityEngine;

// Most of the scirpt class should be placed here 
// as generic methods to wrapp around Unity API

/// <summary>
/// Script is the base class for all of the scripts. 
/// Its instances will be attached to corresponding game objects in Unity window.
/// To make behavior of the script, we need to override methods like Awake, Start, Update.
/// </summary>
public class Script : MonoBehaviour
{
    /// <summary>
    /// Throws with the type name instead of returning null.
    /// </summary>
    public T GetComponentAssert<T>() where T : Component
    {
        var comp = gameObject.GetComponent<T>();
        if (comp == null)
        {
            throw new Exception(string.Format("Cannot find component {0}", typeof(T).Name));
        }
        return comp;
    }

    /// <summary>
    /// Returns null when no Transform resource has that name. InstantiatePrefab then fails in
    /// Instantiate.
    /// </summary>
    public Transform GetPrefab(string name)
    {
		return Resources.Load(name, typeof(Transform)) as Transform;
    }

    public Transform InstantiatePrefab(string name)
    {
        return Instantiate(GetPrefab(name)) as Transform;
    }
}
