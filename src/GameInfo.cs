/*
 * Accumulates one match's statistics for a player: gold tallies, per-kind counts of monsters and
 * buildings built, lost and killed, hero kills and losses, and artifacts broken or collected. Each
 * record method bumps a dictionary entry and starts it at 1 the first time a kind appears. Each
 * Total method sums a dictionary and gives 0 when it is empty. GenerateStats turns these into a
 * localized multi-line summary whose lines depend on the session's game type.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameInfo
{
    /// <summary>
    /// Both win amounts feed TotalGold and the campaign summary's bonus and reward lines.
    /// </summary>
    public int lastWinGoldOnce;
    public int lastWinGoldEveryWin;
    /// <summary>
    /// Собранное игроком золото.
    /// </summary>
    public int CollectedGold;
    public int RewardStars;
    /// <summary>
    /// Потраченное игроком золото.
    /// </summary>
    public int SpentGold;
    /// <summary>
    /// Indexed by resource type; GenerateStats reads wood and crystal for this player and for the
    /// enemy.
    /// </summary>
    internal GameResources TotalResourcesGenerated = new GameResources();

    /// <summary>
    /// Readonly references: the dictionaries are filled in place and never replaced.
    /// </summary>
    internal readonly Dictionary<MonsterKind, int> monstersKilled = new Dictionary<MonsterKind, int>();
    internal readonly Dictionary<MonsterKind, int> monstersLost = new Dictionary<MonsterKind, int>();
    internal readonly Dictionary<MonsterKind, int> monstersBuilt = new Dictionary<MonsterKind, int>();

    internal readonly Dictionary<BuildingKind, int> buildingsBuilt = new Dictionary<BuildingKind, int>();
    internal readonly Dictionary<BuildingKind, int> buildingsLost = new Dictionary<BuildingKind, int>();
    internal readonly Dictionary<BuildingKind, int> buildingsKilled = new Dictionary<BuildingKind, int>();

    /// <summary>
    /// Each entry adds a BrokenArtifact line to the summary, in list order.
    /// </summary>
    public List<Artifact> BrokenArtifacts = new List<Artifact>();

    public Dictionary<BuildingKind, int> NewBuildings = new Dictionary<BuildingKind, int>();
    public Dictionary<MonsterKind, int> NewMonsters = new Dictionary<MonsterKind, int>();
    public Dictionary<SpellKind, int> NewSpells = new Dictionary<SpellKind, int>();

    public List<Artifact> CollectedArtifacts = new List<Artifact>();

    /// <summary>
    /// Plain counters bumped by HeroKilled and HeroLost and reported only in network summaries.
    /// </summary>
    public int heroKilled;
    public int heroLost;

    public int TotalGold
    {
        get
        {
            // Net gold of the match: bonus 100, win reward 50, collected 30 and spent 20 give 160;
            // it goes negative when spending exceeds income.
            return lastWinGoldOnce + lastWinGoldEveryWin + CollectedGold - SpentGold;
        }
    }

    public int RewardStarsOld;

    internal void MonsterKilled(MonsterKind monster)
    {
        // The first kill of a kind sets 1 and later kills increment, so a kind that was never
        // killed has no entry rather than 0.
        if (monstersKilled.ContainsKey(monster))
        {
            monstersKilled[monster]++;
        }
        else
        {
            monstersKilled[monster] = 1;
        }
    }

    internal void MonsterLost(MonsterKind monster)
    {
        if (monstersLost.ContainsKey(monster))
        {
            monstersLost[monster]++;
        }
        else
        {
            monstersLost[monster] = 1;
        }
    }

    internal int TotalKilled()
    {
        int result = 0;
        // Sums over all kinds: two kinds counted 3 and 2 give 5.
        foreach (KeyValuePair<MonsterKind, int> entry in monstersKilled)
        {
            result += entry.Value;
        }

        return result;
    }

    internal int TotalLost()
    {
        int result = 0;
        foreach (KeyValuePair<MonsterKind, int> entry in monstersLost)
        {
            result += entry.Value;
        }

        return result;
    }

    internal void MonsterBuilt(MonsterKind monster, Monster theMonster)
    {
        if (monstersBuilt.ContainsKey(monster))
        {
            monstersBuilt[monster]++;
        }
        else
        {
            monstersBuilt[monster] = 1;
        }

        // Besides counting, each built monster is also reported to StatisticCollector together
        // with the instance.
        StatisticCollector.UnitBuilt(monster, theMonster);
    }

    internal int TotalBuilt()
    {
        int result = 0;
        foreach (KeyValuePair<MonsterKind, int> entry in monstersBuilt)
        {
            result += entry.Value;
        }

        return result;
    }

    internal void BuildingBuilt(BuildingKind kind)
    {
        if (buildingsBuilt.ContainsKey(kind))
        {
            buildingsBuilt[kind]++;
        }
        else
        {
            buildingsBuilt[kind] = 1;
        }
    }

    internal int TotalBuildingsBuilt()
    {
        int result = 0;
        foreach (KeyValuePair<BuildingKind, int> entry in buildingsBuilt)
        {
            result += entry.Value;
        }

        return result;
    }

    internal void BuildingLost(BuildingKind kind)
    {
        if (buildingsLost.ContainsKey(kind))
        {
            buildingsLost[kind]++;
        }
        else
        {
            buildingsLost[kind] = 1;
        }
    }

    internal int TotalBuildingsLost()
    {
        int result = 0;
        foreach (KeyValuePair<BuildingKind, int> entry in buildingsLost)
        {
            result += entry.Value;
        }

        return result;
    }

    /// <summary>
    /// Same pattern as MonsterKilled, into its own dictionary.
    /// </summary>
    internal void BuildingKilled(BuildingKind kind)
    {
        if (buildingsKilled.ContainsKey(kind))
        {
            buildingsKilled[kind]++;
        }
        else
        {
            buildingsKilled[kind] = 1;
        }
    }

    internal int TotalBuildingsKilled()
    {
        int result = 0;
        foreach (KeyValuePair<BuildingKind, int> entry in buildingsKilled)
        {
            result += entry.Value;
        }

        return result;
    }

    public void HeroKilled()
    {
        heroKilled++;
    }

    public void HeroLost()
    {
        heroLost++;
    }

    public string GenerateStats()
    {
        StringBuilder sb = new StringBuilder();

        // Splits the duration into minutes and seconds: 125.7 s casts to 125, which gives 2 and 5.
        float levelTime = The.gameLogic.GetGameDuration();
        Utils.AppendFormatLine(sb, Localization.Localize("LevelTime"), (int)levelTime / 60, (int)levelTime % 60);

        // Crystals appear whenever any were generated, and always in network games, where the
        // enemy's totals follow.
        if (TotalResourcesGenerated[ResourceType.Crystal] != 0 || Session.GameType == GameType.Network || Session.GameType == GameType.AfterNetwork)
        {
            Utils.AppendFormatLine(sb, Localization.Localize("CollectedWoodCrystals"), TotalResourcesGenerated[ResourceType.Wood], TotalResourcesGenerated[ResourceType.Crystal]);
        }
        else
        {
            Utils.AppendFormatLine(sb, Localization.Localize("CollectedWood"), TotalResourcesGenerated[ResourceType.Wood]);
        }

        if (Session.GameType == GameType.Network || Session.GameType == GameType.AfterNetwork)
        {
            Utils.AppendFormatLine(sb, Localization.Localize("EnemyCollectedWoodCrystals"), The.Players.Local.Enemy.gameInfo.TotalResourcesGenerated[ResourceType.Wood], The.Players.Local.Enemy.gameInfo.TotalResourcesGenerated[ResourceType.Crystal]);
        }

        // The gold breakdown appears only in campaign, with TotalGold last of its five lines.
        if (Session.GameType == GameType.Campaign)
        {
            Utils.AppendFormatLine(sb, Localization.Localize("MissionBonusRewardGold"), lastWinGoldOnce);
            Utils.AppendFormatLine(sb, Localization.Localize("MissionRewardGold"), lastWinGoldEveryWin);
            Utils.AppendFormatLine(sb, Localization.Localize("EarnedGold"), CollectedGold);
            Utils.AppendFormatLine(sb, Localization.Localize("SpentGold"), SpentGold);
            Utils.AppendFormatLine(sb, Localization.Localize("TotalGold"), TotalGold);
        }

        if (Session.GameType == GameType.Network || Session.GameType == GameType.AfterNetwork)
        {
            // Arguments go lost first, then killed.
            Utils.AppendFormatLine(sb, Localization.Localize("HeroStat"), heroLost, heroKilled);
        }        

        // Unit arguments run killed, built, lost; building arguments run built, lost, killed.
        Utils.AppendFormatLine(sb, Localization.Localize("UnitsStat"), TotalKilled(), TotalBuilt(), TotalLost());
        Utils.AppendFormatLine(sb, Localization.Localize("BuildingsStat"), TotalBuildingsBuilt(), TotalBuildingsLost(), TotalBuildingsKilled());

        foreach (Artifact brokenArtifact in BrokenArtifacts)
        {
            // Artifact names are localized by their kind's enum name.
            Utils.AppendFormatLine(sb, Localization.Localize("BrokenArtifact"), Localization.Localize(brokenArtifact.ArtifactKind.ToString()));
        }

        foreach (Artifact collectedArtifact in CollectedArtifacts)
        {
            Utils.AppendFormatLine(sb, Localization.Localize("CollectedArtifact"), Localization.Localize(collectedArtifact.ArtifactKind.ToString()));
        }

        // Lives appear in campaign and network games but not in AfterNetwork; a premium account
        // shows the VIP line with no count.
        if (Session.GameType == GameType.Campaign || Session.GameType == GameType.Network)
        {
            if (Session.IntegrationService != null)
            {
                if (!Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
                {
                    Utils.AppendFormatLine(sb, Localization.Localize("LivesLeft"), Session.IntegrationService.Get(WealthType.LIVES));
                }
                else
                {
                    Utils.AppendFormatLine(sb, Localization.Localize("LivesLeftVip"));
                }
            }
            else
            {
                // A missing integration service drops the lives line and only logs a warning.
                Debug.LogWarning("Integration service is null");
            }
        }

        // Lines come in a fixed order: time, resources, gold, heroes, units, buildings, artifacts,
        // lives.
        return sb.ToString();
    }
}
