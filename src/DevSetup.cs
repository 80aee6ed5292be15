/*
 * Static setup values for a game session: the difficulty level, one starting progress profile per
 * race, starting wood and crystal, and per-race starting spells for multiplayer. Each profile
 * lists hero spells and monster kinds, every one at level 1. HumanPlayer and ComputerPlayer take
 * the Human and Nature profiles when the class initializes. AutoResearch later reads the keys of
 * each player's spell and monster level maps and researches them.
 */
using System.Xml.Serialization;
using col = System.Collections.Generic;

static public class DevSetup {
    /// <summary>
    /// Starts at Easy; it is a mutable static field, so any code can change it while the game runs.
    /// </summary>
    public static DifficultyLevel DifficultyLevel = DifficultyLevel.Easy;
    /// <summary>
    /// Eight hero spells and seven monster kinds, each at level 1.
    /// </summary>
    public static InitialProgress HumanRace = new InitialProgress {
        Race = Race.Human,
        HeroMonster = MonsterKind.SteamHero,
        SessionProgress = new SessionProgress {
            HeroSpellLevel = new Map<SpellKind, pint> {
				{ SpellKind.SteamShot, 1 },
				{ SpellKind.SteamReload, 1 },
				{ SpellKind.Grenade, 1 },
				{ SpellKind.CallTheBomb, 1 },
				{ SpellKind.SmokeGrenade, 1 },
				{ SpellKind.JetPack, 1 },
				{ SpellKind.Follow, 1 },
				{ SpellKind.FlameThrower, 1 },
            },
            MonsterLevel = new Map<MonsterKind, pint> {
                { MonsterKind.RevoGirl, 1 },
                { MonsterKind.SawMachine, 1 },
                { MonsterKind.Hammer, 1 },
                { MonsterKind.SteamoCopter, 1 },
                { MonsterKind.SteamTank, 1 },
                { MonsterKind.Cannon, 1 },
                { MonsterKind.Airship, 1 }
            },
        },
    };

    /// <summary>
    /// Seven hero spells and seven monster kinds, each at level 1.
    /// </summary>
    public static InitialProgress NatureRace = new InitialProgress {
        Race = Race.Nature,
        HeroMonster = MonsterKind.Elf,
        SessionProgress = new SessionProgress {
            HeroSpellLevel = new Map<SpellKind, pint> {
				{ SpellKind.Lightning, 1 },
				{ SpellKind.ChainLightning, 1 },
				{ SpellKind.BallLightning, 1 },
				{ SpellKind.Tornado, 1 },
				{ SpellKind.VolcanoEruption, 1 },
				{ SpellKind.Blizzard, 1 },
				{ SpellKind.Earthquake, 1 },
            },
            MonsterLevel = new Map<MonsterKind, pint> {
                { MonsterKind.Scorpion, 1 },
                { MonsterKind.Druid, 1 },
                { MonsterKind.Mastadont, 1 },
                { MonsterKind.Dragon, 1 },
                { MonsterKind.Eagle, 1 },
                { MonsterKind.ElfArcher, 1 },
                { MonsterKind.Ent, 1 }
            },
        },
    };

    /// <summary>
    /// C# runs static field initializers in text order, so these two fields must stay below
    /// HumanRace and NatureRace. Placed above them, they would read the fields before those are
    /// assigned. Reassigning HumanRace afterwards does not change HumanPlayer.
    /// </summary>
    public static InitialProgress HumanPlayer = HumanRace;
    public static InitialProgress ComputerPlayer = NatureRace;

    /// <summary>
    /// Starting stockpile of 5000 wood and 10000 crystal.
    /// </summary>
    public static GameResources InitialResources = new GameResources {
        { ResourceType.Wood, 5000 },
        { ResourceType.Crystal, 10000 },
    };

    //
    //	MultiPlayer settings
    //

    public static readonly col::Dictionary<Race, Map<SpellKind, int>> InitialSpells = new col::Dictionary<Race, Map<SpellKind, int>> {
        { Race.Human, new Map<SpellKind, int> {
				{ SpellKind.SteamReload, 1 },
				{ SpellKind.SteamShot, 1 },
			}
		},
        { Race.Nature, new Map<SpellKind, int> {
				{ SpellKind.Lightning, 1 },
			}
		},

        { Race.Aliens, new Map<SpellKind, int> {
				{ SpellKind.AlienShot, 1 },
			}
		},
    };

    /// <summary>
    /// Researches, for the human player first and then the computer, every spell kind and monster
    /// kind that is a key in that player's level maps. The.Players and both players must already
    /// exist when this is called.
    /// </summary>
    public static void AutoResearch() {
        The.Players.Human.ResearchSpells(The.Players.Human.HeroSpellLevel.Keys);
        The.Players.Human.ResearchMonsters(The.Players.Human.MonsterLevel.Keys);
        The.Players.Computer.ResearchSpells(The.Players.Computer.HeroSpellLevel.Keys);
        The.Players.Computer.ResearchMonsters(The.Players.Computer.MonsterLevel.Keys);
    }
}
