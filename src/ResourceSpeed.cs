using System.Collections.Generic;

/// <summary>
/// Fractional amount per resource type; a missing type reads as 0.
/// </summary>
public class ResourceSpeed : Dictionary<ResourceType, float>
{
    public new float this[ResourceType type]
    {
        get
        {
            float value;
            TryGetValue(type, out value);
            return value;
        }
        set { base[type] = value; }
    }

    /// <summary>
    /// Adds Wood and Crystal with 0 when missing; existing values (leftover fractions) are kept.
    /// </summary>
    public void FillDefault()
    {
        foreach (var type in new[] { ResourceType.Wood, ResourceType.Crystal })
        {
            if (!ContainsKey(type))
            {
                Add(type, 0);
            }
        }
    }

    public void Increase(ResourceSpeed other)
    {
        foreach (var pair in other)
        {
            this[pair.Key] += pair.Value;
        }
    }

    public ResourceSpeed Clone()
    {
        var copy = new ResourceSpeed();
        copy.Increase(this);
        return copy;
    }
}
