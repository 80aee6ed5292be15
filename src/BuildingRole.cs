/// <summary>
/// Roles a building can fill; Undefined has the same value as None.
/// </summary>
public enum BuildingRole
{
    None = 0,
    Undefined = None,
    Main, WoodGenerator, CrystalGenerator, DefenseTower, RallyPoint
}
