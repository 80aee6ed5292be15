/*
 * Static tables list, per race, the monster kinds and spell kinds placed at tiers 1 to 4, with at
 * most two kinds per tier. GetSpells and GetMonsters stream every kind whose tier is at most
 * maxTier. The other methods search the lists to turn a kind back into its tier or a slot number.
 * Every method indexes the outer table by race, so a race that is not listed throws
 * KeyNotFoundException. The same kind may sit under more than one race, and lookups search only
 * the given race.
 */
using System.Collections.Generic;
using System.Linq;

public static class TiersSetup
{
    public static readonly Dictionary<Race, Dictionary<int, List<MonsterKind>>> Monsters = new Dictionary<Race, Dictionary<int, List<MonsterKind>>>()
    {
        {
            Race.Human, new Dictionary<int, List<MonsterKind>>()
            {
                { 1, new List<MonsterKind>() { MonsterKind.RevoGirl, MonsterKind.Hammer } },
                { 2, new List<MonsterKind>() { MonsterKind.SawMachine, MonsterKind.SteamoCopter } },
                { 3, new List<MonsterKind>() { MonsterKind.Cannon, MonsterKind.SteamTank } },
                { 4, new List<MonsterKind>() { MonsterKind.Airship } },
            }
        },
        {
            Race.Nature, new Dictionary<int, List<MonsterKind>>()
            {
                { 1, new List<MonsterKind>() { MonsterKind.ElfArcher, MonsterKind.Scorpion } },
                { 2, new List<MonsterKind>() { MonsterKind.Mastadont, MonsterKind.Eagle } },
                { 3, new List<MonsterKind>() { MonsterKind.Ent, MonsterKind.Druid } },
                { 4, new List<MonsterKind>() { MonsterKind.Dragon } },
            }
        },
        {
            Race.Aliens, new Dictionary<int, List<MonsterKind>>()
            {
                { 1, new List<MonsterKind>() { MonsterKind.AlienWithGun, MonsterKind.WalkingMine } },
                { 2, new List<MonsterKind>() { MonsterKind.Interceptor, MonsterKind.ElfArcher } },
                { 3, new List<MonsterKind>() { MonsterKind.Disenergizer, MonsterKind.MindController } },
                { 4, new List<MonsterKind>() { MonsterKind.Ufo } },
            }
        }
    };

    public static readonly Dictionary<Race, Dictionary<int, List<SpellKind>>> Spells = new Dictionary<Race, Dictionary<int, List<SpellKind>>>()
    {
        {
            Race.Human, new Dictionary<int, List<SpellKind>>()
            {
                { 1, new List<SpellKind>() { SpellKind.SteamShot, SpellKind.JetPack } },
                { 2, new List<SpellKind>() { SpellKind.Grenade, SpellKind.SmokeGrenade } },
                { 3, new List<SpellKind>() { SpellKind.FlameThrower, SpellKind.Follow } },
                { 4, new List<SpellKind>() { SpellKind.CallTheBomb } },
            }
        },
        {
            Race.Nature, new Dictionary<int, List<SpellKind>>()
            {
                { 1, new List<SpellKind>() { SpellKind.Lightning, SpellKind.ChainLightning } },
                { 2, new List<SpellKind>() { SpellKind.BallLightning, SpellKind.Tornado } },
                { 3, new List<SpellKind>() { SpellKind.Blizzard, SpellKind.Earthquake } },
                { 4, new List<SpellKind>() { SpellKind.VolcanoEruption } },
            }
        },
        {
            Race.Aliens, new Dictionary<int, List<SpellKind>>()
            {
                { 1, new List<SpellKind>() { SpellKind.AlienShot, SpellKind.StealUnit } },
                { 2, new List<SpellKind>() { SpellKind.Replicate, SpellKind.InstantReinforcements } },
                { 3, new List<SpellKind>() { SpellKind.ReverseTeleportation, SpellKind.EnergyWall } },
                { 4, new List<SpellKind>() { SpellKind.VolcanoEruption } },
            }
        }
    };

    /// <summary>
    /// Being an iterator, it runs, and throws for an unknown race, only once enumerated. The
    /// default maxTier yields every tier, and maxTier 0 yields nothing.
    /// </summary>
    public static IEnumerable<SpellKind> GetSpells(Race race, int maxTier = int.MaxValue)
    {
        foreach (var tier in Spells[race])
        {
            if (tier.Key <= maxTier)
            {
                foreach (var spell in tier.Value)
                {
                    yield return spell;
                }
            }
        }
    }

    public static IEnumerable<MonsterKind> GetMonsters(Race race, int maxTier = int.MaxValue)
    {
        foreach (var tier in Monsters[race])
        {
            if (tier.Key <= maxTier)
            {
                foreach (var monster in tier.Value)
                {
                    yield return monster;
                }
            }
        }
    }

    /// <summary>
    /// Numbers monsters by slot, assuming two per tier: (tier - 1) * 2 + index + 1. Human
    /// SteamoCopter (tier 2, index 1) gives 4, and Airship (tier 4, index 0) gives 7. A result of 0
    /// means the kind is not in that race.
    /// </summary>
    public static int GetMonsterNr(Race race, MonsterKind monsterKind)
    {
        foreach (var group in Monsters[race])
        {
            if (group.Value.Contains(monsterKind))
            {
                return (group.Key - 1) * 2 + group.Value.IndexOf(monsterKind) + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the tier of the first list containing the kind, or 0. Nature ElfArcher gives 1, but
    /// Aliens ElfArcher gives 2.
    /// </summary>
    public static int GetMonsterTier(Race race, MonsterKind monsterKind)
    {
        foreach (var group in Monsters[race])
        {
            if (group.Value.Contains(monsterKind))
            {
                return group.Key;
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs the same search over spells, returning 0 when the race lacks the spell. For example,
    /// VolcanoEruption is tier 4 for Nature and Aliens but 0 for Human.
    /// </summary>
    internal static int GetSpellTier(Race race, SpellKind spellKind)
    {
        foreach (var group in Spells[race])
        {
            if (group.Value.Contains(spellKind))
            {
                return group.Key;
            }
        }
        return 0;
    }
}
