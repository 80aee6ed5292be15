/*
 * Static multiplayer tables: scene names per mode, the units and spells each race may use, its
 * hero unit, starting resources and starting spells. It also builds a localized list of mode names
 * and picks a random race. Field initializers run first, then the static constructor fills
 * MultiplayerTypeStrings. Because the class has an explicit static constructor, the first access
 * to any member triggers that localization lookup. Every field is public static and mutable except
 * the two readonly spell tables, and even their inner maps can still be changed in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal static class MultiplayerSetup
{
    /// <summary>
    /// Each mode maps to the scene names it may load: Skirmish has five, Deathmatch and Cooperative
    /// one each.
    /// </summary>
    public static Dictionary<MultiplayerKind, string[]> ScenesSets = new Dictionary<MultiplayerKind, string[]> {
        { MultiplayerKind.Skirmish, new [] { "AllYouNeed", "AllYouNeedGreen", "AppleOfDiscord", "Small", "Large" } },
        { MultiplayerKind.Deathmatch, new [] { "AllYouNeed" } },
        { MultiplayerKind.Cooperative, new [] { "Cooperative" } }
    };

    /// <summary>
    /// The Skirmish set without Small.
    /// </summary>
    public static string[] RandomScenes = new[] { "AllYouNeed", "AllYouNeedGreen", "AppleOfDiscord", "Large" };

    /// <summary>
    /// Filled once by the static constructor, in the order of GlobalSetup.MultiplayerTypes.
    /// </summary>
    public static string[] MultiplayerTypeStrings;

    public static Race DefaultRace = Race.Human;

    /// <summary>
    /// Every MonsterKind in each inner Map is paired with 1. Human lists eight kinds, Nature nine
    /// and Aliens eight, and each race's HeroMonster kind is among them.
    /// </summary>
    public static Dictionary<Race, Map<MonsterKind, int>> AllowedMobs = new Dictionary<Race, Map<MonsterKind, int>>
    {
        { Race.Human, new Map<MonsterKind, int> {  { MonsterKind.SteamHero, 1 },
                                                   { MonsterKind.Hammer, 1 },
                                                   { MonsterKind.RevoGirl, 1 }, 
                                                   { MonsterKind.SawMachine, 1 }, 
                                                    
                                                   { MonsterKind.SteamoCopter, 1 }, 
                                                   { MonsterKind.SteamTank, 1 }, 
                                                    
                                                   { MonsterKind.Cannon, 1 }, 
                                                   { MonsterKind.Airship, 1 },
                                                 } },
        { Race.Nature, new Map<MonsterKind, int> { {MonsterKind.Elf, 1 },
                                                   { MonsterKind.ElfArcher, 1 },
                                                   { MonsterKind.Scorpion, 1 },
                                                   { MonsterKind.Mastadont, 1 },
                                                   
                                                   { MonsterKind.Eagle, 1 },
                                                   { MonsterKind.Ent, 1 },
                                                   { MonsterKind.Druid, 1 },
                                                   { MonsterKind.Dragon, 1 },
                                                   { MonsterKind.GiantAnt, 1 },
                                                 } },


        { Race.Aliens, new Map<MonsterKind, int> { {MonsterKind.AlienHero, 1 },
                                                   { MonsterKind.AlienWithGun, 1 },
                                                   { MonsterKind.WalkingMine, 1 },
                                                   { MonsterKind.Interceptor, 1 },
                                                   
                                                   { MonsterKind.MindController, 1 },
                                                   { MonsterKind.Disenergizer, 1 },
                                                   { MonsterKind.ElfArcher, 1 },
                                                   { MonsterKind.Ufo, 1 },
                                                 } },
    };

    /// <summary>
    /// readonly fixes only the dictionary reference. Human lists eight spells and Nature and Aliens
    /// seven each, and each race's InitialSpells entries appear among its spells here.
    /// </summary>
    public static readonly Dictionary<Race, Map<SpellKind, int>> AllowedSpells = new Dictionary<Race, Map<SpellKind, int>>
    {
        { Race.Human, new Map<SpellKind,int> { {SpellKind.SteamReload, 1 },
                                               { SpellKind.SteamShot, 1 },
                                               { SpellKind.JetPack, 1 },
                                               { SpellKind.Grenade, 1 },
                                               
                                               { SpellKind.SmokeGrenade, 1 },
                                               { SpellKind.FlameThrower, 1 },
                                               { SpellKind.Follow, 1 },
                                               { SpellKind.CallTheBomb, 1 },
                                             } },
        { Race.Nature, new Map<SpellKind,int> { {SpellKind.Lightning, 1 },
                                                { SpellKind.ChainLightning, 1 },
                                                { SpellKind.BallLightning, 1 },
                                                { SpellKind.Tornado, 1 },
                                                
												{ SpellKind.VolcanoEruption, 1 },
                                                { SpellKind.Blizzard, 1 },
                                                { SpellKind.Earthquake, 1 },
                                              } },

        { Race.Aliens, new Map<SpellKind,int> { { SpellKind.AlienShot, 1},
                                                { SpellKind.StealUnit, 1},
                                                { SpellKind.Replicate, 1},
                                                { SpellKind.InstantReinforcements, 1},
                                                
                                                { SpellKind.VolcanoEruption, 1},
                                                { SpellKind.ReverseTeleportation, 1},
                                                { SpellKind.Earthquake, 1},
                                              } },
    };



    /// <summary>
    /// Each hero kind here also appears in that race's AllowedMobs.
    /// </summary>
    public static Dictionary<Race, MonsterKind> HeroMonster = new Dictionary<Race, MonsterKind>
    {
        { Race.Human, MonsterKind.SteamHero },
        { Race.Nature, MonsterKind.Elf },
        { Race.Aliens, MonsterKind.AlienHero }
    };

    /// <summary>
    /// 200 in the first of the four GameResources slots and 0 in the rest, the same as
    /// SkirmishSetup's Normal human start.
    /// </summary>
    public static GameResources InitialResources = new GameResources(200, 0, 0, 0);

    /// <summary>
    /// One or two starting spells per race, each also listed in AllowedSpells. For Aliens it is
    /// AlienShot, the entry flagged DefaultAttack in AlienHeroSpells.
    /// </summary>
    public static readonly Dictionary<Race, Map<SpellKind, int>> InitialSpells = new Dictionary<Race, Map<SpellKind, int>>
    {
        { Race.Human, new Map<SpellKind,int> { {SpellKind.SteamReload, 1 },
                                               { SpellKind.SteamShot, 1 },
        } },
        { Race.Nature, new Map<SpellKind,int> { { SpellKind.Lightning, 1 },
        } },
        { Race.Aliens, new Map<SpellKind,int> { { SpellKind.AlienShot, 1 },
        } },
    };

    /// <summary>
    /// Runs once, after all the field initializers above and before the first use of any static
    /// member.
    /// </summary>
    static MultiplayerSetup()
    {
        // Each mode's ToString name goes through Localization.Localize, so the strings follow the
        // language active when the class first loads. Nothing shown reassigns them later.
        MultiplayerTypeStrings = GlobalSetup.MultiplayerTypes.Select(x => Localization.Localize(x.ToString())).ToArray();
    }

    public static Race GetRandomRace()
    {
        // Random is UnityEngine.Random, since no System namespace is imported. Its int overload of
        // Range excludes the upper bound, so with three races the index is 0, 1 or 2, each equally
        // likely. Count() is the LINQ extension, called once per pick.
        return GlobalSetup.RandomRaces[Random.Range(0, GlobalSetup.RandomRaces.Count()) ];
    }
}
