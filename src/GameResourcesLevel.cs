using System.Collections.Generic;

/// <summary>
/// Per-resource level curves; MakeLevel evaluates them at one level.
/// </summary>
public class GameResourcesLevel : Dictionary<ResourceType, lfloat>
{
    public GameResourcesLevel()
    {
    }

    /// <summary>
    /// A null curve adds no entry for that type.
    /// </summary>
    public GameResourcesLevel(lfloat wood, lfloat crystal, lfloat gold)
    {
        if (wood != null) Add(ResourceType.Wood, wood);
        if (crystal != null) Add(ResourceType.Crystal, crystal);
        if (gold != null) Add(ResourceType.Gold, gold);
    }

    public ResourceSpeed MakeLevel(int level)
    {
        var result = new ResourceSpeed();
        foreach (var pair in this)
        {
            result[pair.Key] = pair.Value.GetValue(level);
        }
        return result;
    }
}
