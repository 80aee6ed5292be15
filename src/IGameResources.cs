/*
 * A resource store indexed by ResourceType. It checks whether a requirement dictionary fits,
 * optionally for a caster or for one resource, and reports success when consuming. It increases or
 * decreases by one type or a whole dictionary, and totals every resource.
 */
using System.Collections.Generic;

public interface IGameResources
{
    int this[ResourceType key] { get; set; }
    bool Fits(Dictionary<ResourceType, int> requirements, Attackable caster = null);
    bool Fits(Dictionary<ResourceType, int> requirements, Attackable caster, HashSet<ResourceType> whatIsLacking);
    bool Fits(Dictionary<ResourceType, int> requirements, ResourceType checkResource);
    bool Consume(ResourceType type, int amount);
    bool Consume(Dictionary<ResourceType, int> requirements);
    void Increase(ResourceType type, int amount);
    void Decrease(ResourceType type, int amount);
    void Increase(Dictionary<ResourceType, int> gameResources);
    void Decrease(Dictionary<ResourceType, int> gameResources);
    int GetTotalResources();
}
