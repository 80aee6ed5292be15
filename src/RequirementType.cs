/// <summary>
/// The category that IRequirement.GetRequirementType reports: building, monster, spell, or Any.
/// </summary>
public enum RequirementType
{
    Building, Monster, Spell, Any
}
