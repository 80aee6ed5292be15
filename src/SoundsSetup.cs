using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores all sounds that needs to be linked to each other
/// </summary>
public class SoundsSetup : MonoBehaviour
{
    /// <summary>
    /// One entry per race, each with its own advisor sound pools.
    /// </summary>
    public List<RacePrefabConfig> Advisor;
}
