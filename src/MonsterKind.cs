/// <summary>
/// Numbers are prefab/scene-bound and sent over the network; 0 means no unit.
/// </summary>
public enum MonsterKind
{
    None = 0,
    /// <summary>
    /// NONE and Zero are aliases of 0, so ToString of 0 may print any of the three names.
    /// </summary>
    NONE = None,
    Zero = None,
    /// <summary>
    /// Airship pins 1 and every later name counts up by one, so inserting a name anywhere shifts
    /// all the numbers after it.
    /// </summary>
    Airship = 1, AlienHero, AlienWithGun, Atara, Cannon, CannonBoss, CannonSmall, DeathBall, Disenergizer, Dragon,
    Druid, Eagle, EagleBoss, EagleSmall, Elf, ElfArcher, ElfArcherBoss, EnergyWall, Ent, EntBoss,
    EntSmall, GiantAnt, GiantAntSmall, Hammer, HammerBoss, Interceptor, LightningBall, Mastadont, MastadontBoss, MastadontSmall,
    MindController, RevoGirl, RevoGirlSmall, RootTrap, SawMachine, SawMachineBoss, SawMachineCrystal, SawMachineSmall, Scorpion, ScorpionBoss,
    ScorpionSmall, SteamHero, SteamHeroEnemy, SteamTank, SteamTankBoss, SteamTankSmall, SteamoCopter, SteamoCopterBoss, Tornado, Ufo,
    WalkingMine, WallPlant
}
