/*
 * Holds configuration data for campaigns and their levels. CampaignAiSetup fills seven
 * campaign-keyed tables of lfloat values once, in its static constructor. LevelConfig describes
 * one level and reads its gold figures from GoldSetup tables, selected by its Campaign and
 * evaluated with its Index and a difficulty. CampaignConfig groups a campaign's levels and
 * settings, and finds levels by scanning Levels in list order, returning the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Per-campaign tables for the computer opponent. Each table has an entry for all four campaigns:
/// Human, Nature, Aliens and Demo.
/// </summary>
public static class CampaignAiSetup
{
	public static Dictionary<Campaign, lfloat> ComputerSkirmishAiEnabled;

	public static Dictionary<Campaign, lfloat> ComputerSkirmishAiInitalTier;

	public static Dictionary<Campaign, lfloat> ComputerSkirmishAiMaxTier;

	public static Dictionary<Campaign, lfloat> ComputerHeroEnabled;

	public static Dictionary<Campaign, lfloat> ComputerHeroLevel;

	public static Dictionary<Campaign, lfloat> ComputerHeroRespawnInterval;

	public static Dictionary<Campaign, lfloat> ComputerHeroRespawnStartTime;

	/// <summary>
	/// Runs once, before first use of any field. One local variable is reassigned, so each field
	/// gets its own new dictionary. Plain values such as 1f are stored through an implicit
	/// float-to-lfloat conversion. The braced forms use lfloat's Add(Curve) collection initializer.
	/// </summary>
	static CampaignAiSetup()
	{
		Dictionary<Campaign, lfloat> dictionary = new Dictionary<Campaign, lfloat>();
		// For HumanCampaign the base is all zeros, plus one Curve from 3 to int.MaxValue carrying
		// 1f. The other three campaigns store a flat 1f.
		dictionary.Add(Campaign.HumanCampaign, new lfloat(0f, 0f, 0f) { new Curve(3, int.MaxValue, 1f, 0f) });
		dictionary.Add(Campaign.NatureCampaign, 1f);
		dictionary.Add(Campaign.AliensCampaign, 1f);
		dictionary.Add(Campaign.DemoCampaign, 1f);
		ComputerSkirmishAiEnabled = dictionary;
		dictionary = new Dictionary<Campaign, lfloat>();
		dictionary.Add(Campaign.HumanCampaign, 1.5f);
		dictionary.Add(Campaign.NatureCampaign, 1.5f);
		dictionary.Add(Campaign.AliensCampaign, 1.5f);
		// Only DemoCampaign differs here: two Curves, 1–1 and 2–3, both carry 1.5f. The other
		// campaigns use a flat 1.5f.
		dictionary.Add(Campaign.DemoCampaign, new lfloat(0f, 0f, 0f) { new Curve(1, 1, 1.5f, 0f), new Curve(2, 3, 1.5f, 0f) });
		ComputerSkirmishAiInitalTier = dictionary;
		dictionary = new Dictionary<Campaign, lfloat>();
		// Human, Nature and Aliens share identical curves. Their bounds run contiguously 1–4, 5–7
		// and so on up to 20–int.MaxValue, with values rising from 1f to 4f in steps of 0.5f.
		dictionary.Add(Campaign.HumanCampaign, new lfloat(0f, 0f, 0f) { new Curve(1, 4, 1f, 0f), new Curve(5, 7, 1.5f, 0f), new Curve(8, 10, 2f, 0f), new Curve(11, 13, 2.5f, 0f), new Curve(14, 16, 3f, 0f), new Curve(17, 19, 3.5f, 0f), new Curve(20, int.MaxValue, 4f, 0f) });
		dictionary.Add(Campaign.NatureCampaign, new lfloat(0f, 0f, 0f) { new Curve(1, 4, 1f, 0f), new Curve(5, 7, 1.5f, 0f), new Curve(8, 10, 2f, 0f), new Curve(11, 13, 2.5f, 0f), new Curve(14, 16, 3f, 0f), new Curve(17, 19, 3.5f, 0f), new Curve(20, int.MaxValue, 4f, 0f) });
		dictionary.Add(Campaign.AliensCampaign, new lfloat(0f, 0f, 0f) { new Curve(1, 4, 1f, 0f), new Curve(5, 7, 1.5f, 0f), new Curve(8, 10, 2f, 0f), new Curve(11, 13, 2.5f, 0f), new Curve(14, 16, 3f, 0f), new Curve(17, 19, 3.5f, 0f), new Curve(20, int.MaxValue, 4f, 0f) });
		dictionary.Add(Campaign.DemoCampaign, new lfloat() { new Curve(1, 1, 1.5f, 0f), new Curve(2, int.MaxValue, 3.5f, 0f) });
		ComputerSkirmishAiMaxTier = dictionary;
		dictionary = new Dictionary<Campaign, lfloat>();
		dictionary.Add(Campaign.HumanCampaign, new lfloat() { new Curve(4, int.MaxValue, 1f, 0f) });
		// Nature starts from a base of 1f and adds a single Curve at 8–8 carrying -1f. Aliens
		// keeps the 1f base with no curves.
		dictionary.Add(Campaign.NatureCampaign, new lfloat(1f, 0f, 0f) { new Curve(8, 8, -1f, 0f) });
		dictionary.Add(Campaign.AliensCampaign, new lfloat(1f, 0f, 0f));
		dictionary.Add(Campaign.DemoCampaign, new lfloat(0f, 0f, 0f) { new Curve(2, int.MaxValue, 1f, 0f) });
		ComputerHeroEnabled = dictionary;
		dictionary = new Dictionary<Campaign, lfloat>();
		// This Curve overload takes a DifficultyLevel first. For HumanCampaign, starting at bound
		// 4, values step by 5 from -15f (Easy) to 0f (Insane). Nature uses the same steps shifted
		// up by 5f. Demo repeats Human's values but passes 0f as the last argument instead of 1f.
		dictionary.Add(Campaign.HumanCampaign, new lfloat() { new Curve(DifficultyLevel.Easy, 4, int.MaxValue, -15f, 1f), new Curve(DifficultyLevel.Normal, 4, int.MaxValue, -10f, 1f), new Curve(DifficultyLevel.Hard, 4, int.MaxValue, -5f, 1f), new Curve(DifficultyLevel.Insane, 4, int.MaxValue, 0f, 1f) });
		dictionary.Add(Campaign.NatureCampaign, new lfloat() { new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -10f, 1f), new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -5f, 1f), new Curve(DifficultyLevel.Hard, 1, int.MaxValue, 0f, 1f), new Curve(DifficultyLevel.Insane, 1, int.MaxValue, 5f, 1f) });
		dictionary.Add(Campaign.AliensCampaign, new lfloat() { new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -15f, 1f), new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -10f, 1f), new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -5f, 1f), new Curve(DifficultyLevel.Insane, 1, int.MaxValue, 0f, 1f) });
		dictionary.Add(Campaign.DemoCampaign, new lfloat() { new Curve(DifficultyLevel.Easy, 2, int.MaxValue, -15f, 0f), new Curve(DifficultyLevel.Normal, 2, int.MaxValue, -10f, 0f), new Curve(DifficultyLevel.Hard, 2, int.MaxValue, -5f, 0f), new Curve(DifficultyLevel.Insane, 2, int.MaxValue, 0f, 0f) });
		ComputerHeroLevel = dictionary;
		dictionary = new Dictionary<Campaign, lfloat>();
		// Human is gated from bound 4 and Demo from 2, with 20f here and 60f for the start time.
		// Nature and Aliens use flat values of 15f and 45f.
		dictionary.Add(Campaign.HumanCampaign, new lfloat(0f, 0f, 0f) { new Curve(4, int.MaxValue, 15f, 0f) });
		dictionary.Add(Campaign.NatureCampaign, 15f);
		dictionary.Add(Campaign.AliensCampaign, 15f);
		dictionary.Add(Campaign.DemoCampaign, new lfloat(0f, 0f, 0f) { new Curve(2, int.MaxValue, 20f, 0f) });
		ComputerHeroRespawnInterval = dictionary;
		dictionary = new Dictionary<Campaign, lfloat>();
		dictionary.Add(Campaign.HumanCampaign, new lfloat(0f, 0f, 0f) { new Curve(4, int.MaxValue, 45f, 0f) });
		dictionary.Add(Campaign.NatureCampaign, 45f);
		dictionary.Add(Campaign.AliensCampaign, 45f);
		dictionary.Add(Campaign.DemoCampaign, new lfloat(0f, 0f, 0f) { new Curve(2, int.MaxValue, 60f, 0f) });
		ComputerHeroRespawnStartTime = dictionary;
	}
}

/// <summary>
/// One playable level inside a campaign, with its scene, music, starting progress and per-player
/// resources.
/// </summary>
public class LevelConfig
{
	/// <summary>
	/// Defaults to LevelKind.Campaign unless overwritten after construction.
	/// </summary>
	public LevelKind LevelKind = LevelKind.Campaign;

	public bool UnlockedByDefault;

	public Dictionary<Player, InitialProgress> Players = new Dictionary<Player, InitialProgress>();

	public DifficultyLevel DefaultDifficulty;

	public Dictionary<Player, GameResources> InitialResources;

	public List<MonsterKind> AdditionalResearchedMonsters;

	public List<SpellKind> AdditionalResearchedSpells;

	public Map<MonsterKind, int> AdditionalUnlockedMonsters;

	internal Map<SpellKind, int> AdditionalUnlockedSpells;

	public HashSet<SpellKind> ComputerDisabledSpells = new HashSet<SpellKind>();

	public Campaign Campaign;

	public bool DontShowUpgradeScreen;

	public int Index;

	public int EndlessIndex;

	public string Name;

	public bool OnlyAdditionalMonsters;

	public bool OnlyAdditionalSpells;

	public string Scene;

	public Map<SpellKind, int> AdditionalComputerSpells;

	public string Scenario;

	public string IntroScene;

	public MusicTrackKind Music;

	/// <summary>
	/// Selects the GoldSetup table for this level's Campaign and evaluates it at Index with the
	/// given difficulty. The two methods below follow the same pattern with other GoldSetup tables.
	/// </summary>
	public int GetWinGoldOnce(DifficultyLevel difficultyLevel)
	{
		return GoldSetup.GoldRewardForMissionOnce[Campaign].GetIntValue(Index, difficultyLevel);
	}

	public int GetWinGoldEveryWin(DifficultyLevel difficultyLevel)
	{
		return GoldSetup.GoldRewardForMissionEveryWin[Campaign].GetIntValue(Index, difficultyLevel);
	}

	public int GetGoldDropLimit(DifficultyLevel difficultyLevel)
	{
		return GoldSetup.GoldDropLimitPerMission[Campaign].GetIntValue(Index, difficultyLevel);
	}

	/// <summary>
	/// EndlessIndex defaults to 0, so a level counts as endless only when it is set to 1 or more.
	/// </summary>
	public bool IsEndless()
	{
		return EndlessIndex >= 1;
	}
}

/// <summary>
/// Data for one whole campaign: its levels, its unlock requirements, and the computer opponent's
/// stats and starting resources.
/// </summary>
public class CampaignConfig
{
	public Dictionary<BuildingKind, lfloat> BuildingsMinLevel;

	public Dictionary<SpellKind, lfloat> SpellMinLevel;

	public Dictionary<MonsterKind, lfloat> MonsterMinLevel;

	public Dictionary<BuildingKind, lfloat> AiBuildingsConstructionLevel;

	public Campaign Campaign;

	public CampaignGroup CampaignGroup;

	public List<Campaign> Requirements;

	public lfloat ComputerMainHP;

	public lfloat ComputerMainArmor;

	public Race ComputerRace;

	public List<SpellKind> ResearchedSpells = new List<SpellKind>();

	public Dictionary<MonsterKind, int> MaxHumanMonsterLevel = new Dictionary<MonsterKind, int>();

	public int NeededRuby;

	public int NeededFriends;

	public bool NeededVip;

	public InitialProgress InitialHumanPlayer;

	public List<LevelConfig> Levels;

	public lfloat NeededStars;

	public Dictionary<Player, SessionPlayer> DefaultPlayers;

	public int MaxDefaultHumanMonsterLevel;

	public GameResourcesLevel HumanInitialResources;

	public GameResourcesLevel ComputerInitialResources;

	public lfloat ComputerSkirmishWoodCrustalsRatio;

	public List<LevelConfig> EndlessLevel;

	public bool ComingSoon;

	public MusicTrackKind MusicTrack;

	public int MnStars;

	public string OutroScene;

	/// <summary>
	/// Returns the Name of the first level whose Index matches. If nothing matches, it returns the
	/// literal "None" rather than null.
	/// </summary>
	public string GetLevelName(int index)
	{
		foreach (LevelConfig level in Levels)
		{
			if (level.Index == index)
			{
				return level.Name;
			}
		}
		return "None";
	}

	/// <summary>
	/// Returns 0 when no level has the given name. A level whose Index is itself 0 gives the same
	/// result.
	/// </summary>
	public int GetLevelIndex(string levelName)
	{
		foreach (LevelConfig level in Levels)
		{
			if (level.Name == levelName)
			{
				return level.Index;
			}
		}
		return 0;
	}

	/// <summary>
	/// Gives null when no level has the given name, so callers must check before use.
	/// </summary>
	public LevelConfig GetLevelByName(string levelName)
	{
		return Levels.FirstOrDefault((LevelConfig x) => x.Name == levelName);
	}

	/// <summary>
	/// Requirements must be non-null, since Count is read directly. A campaign with no
	/// prerequisites is still locked unless GlobalSetup.AllowedCampaigns contains it.
	/// </summary>
	public bool IsUnlockedByDefault()
	{
		return Requirements.Count == 0 && GlobalSetup.AllowedCampaigns.Contains(Campaign);
	}

	/// <summary>
	/// Null-safe: a missing list and an empty list both report false.
	/// </summary>
	public bool IsEndlessEnabled()
	{
		return EndlessLevel != null && EndlessLevel.Count > 0;
	}

	public LevelConfig GetLevelByIndex(int index)
	{
		return Levels.FirstOrDefault((LevelConfig x) => x.Index == index);
	}

	/// <summary>
	/// Evaluates NeededStars at the level index with DifficultyLevel.None, so the result does not
	/// depend on difficulty.
	/// </summary>
	public int GetNeededStartForLevel(int index)
	{
		return NeededStars.GetIntValue(index, DifficultyLevel.None);
	}

	public int GetTotalStars()
	{
		// Allows four stars per level but never less than MnStars. For example, 10 levels with
		// MnStars 30 gives max(30, 40) = 40.
		return Mathf.Max(MnStars, Levels.Count * 4);
	}
}
