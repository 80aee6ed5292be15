/// <summary>
/// A cloneable condition checked against a session player, with display text and type.
/// </summary>
public interface IRequirement
{
    bool Fits(SessionPlayer player);
    IRequirement Clone();
    string GetText();
    RequirementType GetRequirementType();
    bool IsAffectedByGeneric<T>(T kind, int currentLevel);
}
