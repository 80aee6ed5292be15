/// <summary>
/// Three rows of five kinds, each opening with a main building, then Cage; None is zero.
/// </summary>
public enum BuildingKind
{
    None = 0,
    HumanMain, Lumbermill, CrystalMine, Boiler, Bastion,
    NatureMain, BloomingWood, CrystalTemple, PredatorFlower, ElfCamp,
    InvadersMain, WoodPowerStation, PrismaticEnergiser, PrismaticTower, WarpGate,
    Cage
}
