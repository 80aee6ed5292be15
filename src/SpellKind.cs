/// <summary>
/// Numbers live in prefabs, Mecanim controllers and spellMatch fields; 0 means no spell.
/// </summary>
public enum SpellKind
{
    None = 0,
    /// <summary>
    /// An alias: NONE and None are the same value, 0.
    /// </summary>
    NONE = None,
    /// <summary>
    /// The members after None take consecutive values from 1 in declaration order, so inserting or
    /// reordering one shifts every stored number after it.
    /// </summary>
    ActivateFlamethrower, AirCrash, AirShipShot, AlienShield, AlienShot, ArcherAttack, BallLightning, BallLightningShot, BearAttack, Bite,
    Blast, Blizzard, BuildUnit, BuildUnitOnSlot, CallTheBomb, CannonShot, CannonSiege, Cannonball, ChainLightning, Charge,
    CopterReload, CopterShot, CustomSpell, DefaultMeleeAttack, DefaultRangedAttack, Destroyer, Destruction, Disenergize, DropTheBomb, DruidHeal,
    Earthquake, EmptySpell, EnergyWall, Explore, FireWindAir, FlameThrower, Follow, FuriousHit, Fury, GiantAntPoison,
    GlobalLightning, Grenade, GrenadeLauncher, Healing, InstantReinforcements, JetPack, Lightning, MageEquipment, MindControl, MineExplode,
    RepairStation, Replicate, ReverseTeleportation, Rocket, SkyFall, SmokeGrenade, SpawnAnt, StealUnit, SteamReload, SteamShot,
    TankShot, Thunderbolt, Tornado, TornadoAttack, UltimateShot, VolcanoEruption, WaveOfSteam, Whirlwind, WindfallBoost
}
