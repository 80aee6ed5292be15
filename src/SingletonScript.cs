/*
 * Keeps one registered instance per concrete type. The first caller of RegisterSingleton is
 * stored, marked Master, kept across scene loads and moved to the root. Later instances of that
 * type destroy their GameObject, and only the registering call returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingletonScript : Script
{
    protected static Dictionary<System.Type, SingletonScript> singletons =
            new Dictionary<System.Type, SingletonScript>();
    
    public bool Master = false;
    
    protected bool RegisterSingleton()
    {
        // Look for master among all instances
        if (Master)
        {
            // A repeat call on an instance that is already Master changes nothing.
            return false;
        }
        if (singletons.ContainsKey(GetType()))
        {
            Destroy(gameObject);
            return false;
        }
        Master = true;
        singletons[GetType()] = this;
        DontDestroyOnLoad(gameObject);
        transform.parent = null;
        return true;
    }

    protected virtual void ManualInit()
    {
    }
}
