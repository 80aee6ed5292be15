/*
 * Holds one player's saved progress (gold, unlocked and completed levels and campaigns, stars, and
 * per-campaign-group hero, unit, building, spell, skill and artifact state), applies the game
 * rules that change it, and stores it in PlayerPrefs. Most per-hero properties resolve through
 * SessionProgress[CurrentCampaignGroup] and then HeroMonster, so CheckCampaign and CheckHero must
 * have created those entries before the properties are read. Upgrades and purchases check the
 * level cap and requirements, charge gold or rubies, write the new level and then usually run
 * CheckAutoUnlock. Saving serializes the object twice so that Key can carry a hash of the first
 * pass, then writes a main slot and optional numbered backups under client-specific keys. Loading
 * reverses this with a hash check and a two-pass deserialize, followed by Validate and CheckHero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JsonFx.Json;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// ReSharper disable once CheckNamespace
public class SessionPlayer
{
    /// <summary>
    /// Stars credited per completed endless mission. GetEarnedStars multiplies the endless count by
    /// it, and GetEarnedStarsForLevel awards it whole for an endless level that has been reached.
    /// </summary>
    private const int StarsPerEndlessMission = 4;
    /// <summary>
    /// PurgeBackups deletes the oldest backups while lastIndex - firstIndex is greater than this.
    /// Both ends are inclusive, so up to 11 backups survive the purge and the new one makes 12. For
    /// example, first=0 and last=10 gives 10 &gt; 10, which is false, so nothing is deleted and the
    /// next backup goes to index 11.
    /// </summary>
    private const int BackupCountLimit = 10;

    /// <summary>
    /// Name, LastSaveTime and LastSaveDevice are set to empty by PrepareForSaving before every
    /// serialization, and nothing restores them, so they are blank in the save text and on this
    /// object after a save.
    /// </summary>
    public string Name;
    /// <summary>
    /// Difficulty of the current run. CompleteLevel records it as the level's result and it selects
    /// win gold. GetSaveTextAndHash swaps it to None while serializing and then restores it, so the
    /// saved value is always None.
    /// </summary>
    public DifficultyLevel DifficultyLevel;
    public string Description;
    public string LastSaveTime;
    public string LastSaveDevice;
    /// <summary>
    /// Zero except inside GetSaveTextAndHash, where it holds Encryption.HashInt of the first
    /// serialization pass. On load, LoadDecryptedProgressData copies it into JsonHelper.SaveRandom
    /// before the second, checked deserialize.
    /// </summary>
    public int Key;

    /// <summary>
    /// Key into Gold, CompletedEndlessCount, EndlessUnlocked, FinalScreenShowed and StarsBought.
    /// Several readers index those dictionaries directly and throw if SetupForCampaign or Validate
    /// has not added the entry.
    /// </summary>
    public Campaign CurrentCampaign = Campaign.None;

    /// <summary>
    /// Last serial handed out. GenerateArtifactSerial pre-increments it, so the first serial is 1
    /// and 0 stays free to mean an empty slot in EquippedArtifacts.
    /// </summary>
    public int ArtifactSerialGenerator;

    /// <summary>
    /// Seeded with Campaign.None so that CurrentGold, AddGold and WithdrawGold work before any
    /// campaign is chosen. SetupForCampaign adds a zero entry for each campaign it sets up.
    /// </summary>
    public Dictionary<Campaign, pint> Gold = new Dictionary<Campaign, pint>
    {
        {Campaign.None, 0},
    };

    /// <summary>
    /// These per-campaign maps act as flags: readers test for the value 1 (IsCampaignUnlocked,
    /// IsCampaignCompleted, IsEndlessUnlocked, WasFinalScreenShowed), and any other value or a
    /// missing key counts as false.
    /// </summary>
    public Dictionary<Campaign, pint> UnlockedCampaigns = new Dictionary<Campaign, pint>();
    public Dictionary<Campaign, pint> CompletedCampaigns = new Dictionary<Campaign, pint>();
    public Dictionary<Campaign, pint> EndlessUnlocked = new Dictionary<Campaign, pint>();
    public Dictionary<Campaign, pint> CompletedEndlessCount = new Dictionary<Campaign, pint>();
    public Dictionary<Campaign, pint> FinalScreenShowed = new Dictionary<Campaign, pint>();
    public Dictionary<Campaign, pint> StarsBought = new Dictionary<Campaign, pint>();

    /// <summary>
    /// Best difficulty reached per level name. UpdateLevelStars only ever raises it, and
    /// IsLevelCompleted treats a missing key or None as not completed.
    /// </summary>
    public Dictionary<string, DifficultyLevel> CompletedLevels = new Dictionary<string, DifficultyLevel>();

    /// <summary>
    /// Per level name, how many times it was won at each difficulty. UpdateLevelStars creates
    /// entries at 0 and increments them, and IsLevelCompletedAt only tests whether the key exists.
    /// </summary>
    public Dictionary<string, Dictionary<DifficultyLevel, pint>> CompletedLevelsByDifficulty =
        new Dictionary<string, Dictionary<DifficultyLevel, pint>>();

    /// <summary>
    /// Level name mapped to 1 once unlocked. Validate derives maxUnlockedLevelIndex from the
    /// entries equal to 1.
    /// </summary>
    public Dictionary<string, pint> UnlockedLevels = new Dictionary<string, pint>();

    /// <summary>
    /// Running total of the one-time win gold paid out per level by AddWinGoldOnce.
    /// </summary>
    public Dictionary<string, pint> WinGoldByLevel = new Dictionary<string, pint>();

    /// <summary>
    /// Progress is shared by every campaign in the same CampaignGroup. The internal properties
    /// below all read the entry for CurrentCampaignGroup.
    /// </summary>
    public Dictionary<CampaignGroup, SessionProgress> SessionProgress = new Dictionary<CampaignGroup, SessionProgress>();

    /// <summary>
    /// Gold held outside any campaign until ApplyGoldBonus moves it into the current campaign's
    /// balance and resets it to zero.
    /// </summary>
    public pint BonusGold = 0;
    /// <summary>
    /// Per-match record of collected, broken and newly granted items. DestroyArtifact,
    /// CollectArtifactRaw and AutoUpgradeBuildings tolerate null, but WinLevel and OnFinishLevel
    /// dereference it directly.
    /// </summary>
    internal GameInfo gameInfo;


    /// <summary>
    /// Clone copies Race and HeroMonster by hand, and Validate reassigns both from the current
    /// campaign's InitialHumanPlayer when one is configured.
    /// </summary>
    internal Race Race;
    internal MonsterKind HeroMonster;
    /// <summary>
    /// Set by CheckCampaign from the campaign config. It selects which SessionProgress entry every
    /// per-hero property reads.
    /// </summary>
    internal CampaignGroup CurrentCampaignGroup;
    /// <summary>
    /// When set, UpdateExpirience pushes experience, thresholds, level and skill points to it.
    /// </summary>
    internal ExpProgressListener expListener;
    /// <summary>
    /// When set, hero skill and spell configs are re-applied to it after level-ups, skill upgrades
    /// and equipment changes.
    /// </summary>
    internal PlayerClass player;

    /// <summary>
    /// Each of these accessors indexes SessionProgress[CurrentCampaignGroup] directly, so reading
    /// one before CheckCampaign has added the group throws KeyNotFoundException.
    /// </summary>
    internal Dictionary<MonsterKind, pint> HeroLevel
    {
        get { return SessionProgress[CurrentCampaignGroup].HeroLevel; }
    }

    internal Dictionary<MonsterKind, pint> SkillPoints
    {
        get { return SessionProgress[CurrentCampaignGroup].SkillPoints; }
    }

    internal Dictionary<MonsterKind, pint> Experience
    {
        get { return SessionProgress[CurrentCampaignGroup].Experience; }
    }

    internal Dictionary<MonsterKind, pint> MonsterLevel
    {
        get { return SessionProgress[CurrentCampaignGroup].MonsterLevel; }
    }

    internal Dictionary<BuildingKind, pint> BuildingLevel
    {
        get { return SessionProgress[CurrentCampaignGroup].BuildingLevel; }
    }


    internal Dictionary<SpellKind, pint> HeroSpellLevel
    {
        get { return SessionProgress[CurrentCampaignGroup].HeroSpellLevel; }
    }

    internal Dictionary<MonsterKind, Dictionary<SkillKind, pint>> HeroSkillLevel
    {
        get { return SessionProgress[CurrentCampaignGroup].HeroSkillLevel; }
    }

    /// <summary>
    /// Indexes by HeroMonster without a check. GetSkillsForUpgrade rolls a set first when none is
    /// stored.
    /// </summary>
    internal int[] CurrentSkillsForUpgrade
    {
        get { return SessionProgress[CurrentCampaignGroup].SkillsForUpgrade[HeroMonster]; }
    }

    internal Dictionary<int, Artifact> Artifacts
    {
        get { return SessionProgress[CurrentCampaignGroup].Artifacts; }
    }

    /// <summary>
    /// A derived count per kind. Validate rebuilds it from Artifacts, and collecting or destroying
    /// an artifact adjusts it by one.
    /// </summary>
    internal Dictionary<ArtifactKind, int> ArtifactCount
    {
        get { return SessionProgress[CurrentCampaignGroup].ArtifactCount; }
    }

    /// <summary>
    /// Per hero and slot, an array of artifact serials sized from ArtifactsSetup.SlotCount when
    /// CheckHero first creates it. A 0 marks an empty position.
    /// </summary>
    internal Dictionary<MonsterKind, Dictionary<ArtifactSlot, int[]>> EquippedArtifacts
    {
        get { return SessionProgress[CurrentCampaignGroup].EquippedArtifacts; }
    }

    /// <summary>
    /// Used by CreateDefaultSave and by JsonReader.Deserialize&lt;SessionPlayer&gt; in
    /// LoadDecryptedProgressData. The field initializers give a fresh instance empty maps and
    /// Gold[None] = 0.
    /// </summary>
    [UsedImplicitly]
    public SessionPlayer()
    {
    }

    /// <summary>
    /// Builds a new artifact at full durability with a fresh serial. It does not add it to the
    /// inventory; callers pass it to CollectArtifact or CollectArtifactRaw for that.
    /// </summary>
    public Artifact CreateArtifact(ArtifactKind artifactKind, int level, DateTime? expireDate = null)
    {
        // A level of zero or below, or a kind with no ArtifactsSetup entry, throws before a serial
        // is consumed.
        if (level <= 0)
            throw new Exception("Artifact level is " + level);
        if (!ArtifactsSetup.Artifacts.ContainsKey(artifactKind))
            throw new Exception("No artifact setup for " + artifactKind);
        var art = new Artifact(artifactKind, level, GenerateArtifactSerial())
            {Durability = 1f, expireDate = expireDate};

        // An explicit expireDate always wins. Otherwise a configured ExpireSeconds of, say, 3600
        // makes the artifact expire one hour after creation, measured in local time.
        if (art.expireDate == null && ArtifactsSetup.Artifacts[artifactKind].ExpireSeconds.HasValue)
        {
            art.expireDate = DateTime.Now.AddSeconds(ArtifactsSetup.Artifacts[artifactKind].ExpireSeconds.Value);
        }

        return art;
    }


    /// <summary>
    /// Returns 0 with a warning instead of throwing when no hero is chosen or the hero has no level
    /// entry, which lets UI and cost code read it early.
    /// </summary>
    internal int CurrentHeroLevel
    {
        get
        {
            if (HeroMonster == MonsterKind.None)
            {
                Debug.LogWarning("HeroMonster === MonsterKind.None!");
                return 0;
            }
            if (!HeroLevel.ContainsKey(HeroMonster))
            {
                Debug.LogWarning("HeroLevel doesnt contains " + HeroMonster);
                return 0;
            }
            return HeroLevel[HeroMonster];
        }
    }


    /// <summary>
    /// Unlike CurrentHeroLevel, CurrentHeroSkillLevel, CurrentSkillPoints and CurrentExperience
    /// index directly and throw if CheckHero has not created the hero's entries.
    /// </summary>
    internal Dictionary<SkillKind, pint> CurrentHeroSkillLevel
    {
        get { return HeroSkillLevel[HeroMonster]; }
    }

    internal CampaignConfig CurrentCampaignConfig
    {
        [UsedImplicitly] get { return CampaignSetup.Campaigns[CurrentCampaign]; }
    }

    internal int CurrentSkillPoints
    {
        get { return SkillPoints[HeroMonster]; }
    }

    internal int CurrentExperience
    {
        get { return Experience[HeroMonster]; }
    }

    /// <summary>
    /// Throws if Gold has no entry for CurrentCampaign. EnoughGold and ConsumeGold inherit that.
    /// </summary>
    internal int CurrentGold
    {
        get { return Gold[CurrentCampaign]; }
    }

    /// <summary>
    /// Cloner.Clone produces the copy, and Race and HeroMonster are then assigned so the clone
    /// keeps the same hero selection.
    /// </summary>
    public SessionPlayer Clone()
    {
        var clone = Cloner.Clone(this);
        clone.Race = Race;
        clone.HeroMonster = HeroMonster;
        return clone;
    }

    /// <summary>
    /// Controls how ChooseExistingKey handles an old unprefixed key that coexists with, or
    /// replaces, the client-specific one.
    /// </summary>
    public enum RWMode
    {
        Read,
        Write,
        Delete,
    }

    /// <summary>
    /// Takes the client-specific key a and the unprefixed key b. If both exist, b is deleted and a
    /// is used. If only b exists and the mode is Read, b is returned so older saves stay readable.
    /// In Write and Delete modes b is removed and a is returned, so the first write after a read
    /// moves data to the new key.
    /// </summary>
    private static string ChooseExistingKey(string a, string b, RWMode mode)
    {
        if (PlayerPrefs.HasKey(a) && PlayerPrefs.HasKey(b))
        {
            PlayerPrefs.DeleteKey(b);
            return a;
        }
        else if (PlayerPrefs.HasKey(b) && mode == RWMode.Read)
        {
            return b;
        }
        else
        {
            // note: for reading mode - we just trying to read as much as possible,
            // for other modes - create new pref.
            if (PlayerPrefs.HasKey(b))
                PlayerPrefs.DeleteKey(b);
            return a;
        }
    }

    /// <summary>
    /// Builds the pair of key names. With no IntegrationService, prefix "" and type "Data" give
    /// "Savedev_Data" against the older "SaveData", and backup prefix "0003" gives
    /// "Savedev_0003Data" against "Save0003Data".
    /// </summary>
    private static string SaveKey(string prefix, string type, RWMode mode)
    {
        return ChooseExistingKey(
            string.Format("Save{0}_{1}{2}",
                Session.IntegrationService == null ? "dev" : Session.IntegrationService.GetClientId(), prefix,
                type),
            string.Format("Save{0}{1}", prefix, type),
            mode
        );
    }

    public static string SaveFileName(string prefix, RWMode mode)
    {
        return SaveKey(prefix, "Name", mode);
    }

    public static string SaveFileData(string prefix, RWMode mode)
    {
        return SaveKey(prefix, "Data", mode);
    }

    public static string SaveFileHash(string prefix, RWMode mode)
    {
        return SaveKey(prefix, "Hash", mode);
    }

    public static string SaveFileFormat(string prefix, RWMode mode)
    {
        return SaveKey(prefix, "Format", mode);
    }

    /// <summary>
    /// Backup index keys follow the same scheme, for example "BackupLastIndexdev" against
    /// "BackupLastIndex", so each client keeps its own backup ring.
    /// </summary>
    private static string BackupLastIndex(RWMode mode)
    {
        return ChooseExistingKey(
            string.Format("BackupLastIndex{0}",
                Session.IntegrationService == null ? "dev" : Session.IntegrationService.GetClientId()),
            "BackupLastIndex",
            mode
        );
    }

    private static string BackupFirstIndex(RWMode mode)
    {
        return ChooseExistingKey(
            string.Format("BackupFirstIndex{0}",
                Session.IntegrationService == null ? "dev" : Session.IntegrationService.GetClientId()),
            "BackupFirstIndex",
            mode
        );
    }

    /// <summary>
    /// Zero-pads to four digits: 7 becomes "0007", and 12345 stays "12345".
    /// </summary>
    private static string GetSaveSuffix(int index)
    {
        return string.Format("{0:0000}", index);
    }

    public bool EnoughGold(int amount)
    {
        return CurrentGold >= amount;
    }

    /// <summary>
    /// Checks the balance before withdrawing. An unaffordable amount returns false and leaves gold
    /// unchanged.
    /// </summary>
    public bool ConsumeGold(int amount)
    {
        if (EnoughGold(amount))
        {
            WithdrawGold(amount);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes an owned artifact from everything that references it. UnequipArtifact returns early
    /// for artifacts that are not owned, so it must run before Artifacts.Remove.
    /// </summary>
    public void DestroyArtifact(Artifact artifact)
    {
        if (!OwnsArtifact(artifact)) return;

        UnequipArtifact(artifact);

        // A drag in progress that still shows this artifact is cancelled, matched by serial.
        if (StandartItemSlot.draggedArtifact != null && StandartItemSlot.draggedArtifact.Serial == artifact.Serial)
            StandartItemSlot.SetDraggedArtifact(null);

        if (Artifacts.ContainsKey(artifact.Serial))
            Artifacts.Remove(artifact.Serial);

        // The count can drop to 0. CanDropArtifact treats 0 or less as not owned.
        if (ArtifactCount.ContainsKey(artifact.ArtifactKind))
            ArtifactCount[artifact.ArtifactKind]--;

        if (artifact.CurrentSlot != null)
        {
            artifact.CurrentSlot.SetArtifact(null);
        }

        // Searches every StandartItemSlot in the scene, so any slot still showing this serial is
        // cleared, not only artifact.CurrentSlot.
        foreach (StandartItemSlot slot in Object.FindObjectsOfType(typeof (StandartItemSlot)))
        {
            if (slot.artifact != null && slot.artifact.Serial == artifact.Serial)
            {
                slot.SetArtifact(null);
            }
        }

        if (gameInfo != null)
        {
            gameInfo.BrokenArtifacts.Remove(artifact);
            gameInfo.CollectedArtifacts.Remove(artifact);
        }

    }

    /// <summary>
    /// Adds the artifact and then shows the collect popup. Callers that must stay silent use
    /// CollectArtifactRaw.
    /// </summary>
    public void CollectArtifact(Artifact artifact)
    {
        CollectArtifactRaw(artifact);
        GuiBase.ShowCollectArtifactPopup(null, artifact);
    }

    /// <summary>
    /// Rejects a serial already in Artifacts with an error log, so ArtifactCount and gameInfo are
    /// never incremented twice for one artifact.
    /// </summary>
    public void CollectArtifactRaw(Artifact artifact)
    {
        if (OwnsArtifact(artifact))
        {
            Debug.LogError("Try to collect duplicate artifact " + artifact + " with serial " + artifact.Serial);
            return;
        }
        Artifacts.Add(artifact.Serial, artifact);
        if (!ArtifactCount.ContainsKey(artifact.ArtifactKind))
            ArtifactCount.Add(artifact.ArtifactKind, 1);
        else
            ArtifactCount[artifact.ArtifactKind]++;
        if (gameInfo != null)
            gameInfo.CollectedArtifacts.Add(artifact);
        // Runs the configured collect callback only after the artifact is registered, so the
        // callback sees it in the inventory.
        if (artifact.Config.OnCollectCallback != null)
            artifact.Config.OnCollectCallback(artifact);
    }

    /// <summary>
    /// Searches only the current HeroMonster's slots. The Length check lets a stored array shorter
    /// than the configured SlotCount be read without an index error.
    /// </summary>
    internal bool IsEquipped(Artifact artifact)
    {
        ArtifactSlot slot = artifact.GetSlot();
        for (int i = 0; i < ArtifactsSetup.SlotCount[slot]; i++)
        {
            if (EquippedArtifacts[HeroMonster][slot].Length > i && EquippedArtifacts[HeroMonster][slot][i] == artifact.Serial)
                return true;
        }
        return false;
    }

    /// <summary>
    /// A lazy iterator over every slot of the current hero. It skips serial 0 and serials no longer
    /// in Artifacts, and unless ignoreCheck is set it also skips artifacts whose CanBeEquipped is
    /// false. OnFinishLevel takes a ToArray snapshot before it unequips anything.
    /// </summary>
    internal IEnumerable<Artifact> GetEquippedArtifacts(bool ignoreCheck = false)
    {
        foreach (var pair in EquippedArtifacts[HeroMonster])
        {
            foreach (var artSerial in pair.Value)
            {
                Artifact artifact;
                if (artSerial != 0 && Artifacts.TryGetValue(artSerial, out artifact))
                {
                    if (ignoreCheck || artifact.CanBeEquipped())
                    {
                        yield return artifact;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Monsters and buildings count as unlocked only at level 1 or above, but a spell counts as
    /// unlocked as soon as it has an entry, even at level 0.
    /// </summary>
    public bool IsUnlocked(MonsterKind monster)
    {
        return MonsterLevel.ContainsKey(monster) && MonsterLevel[monster] > 0;
    }

    public bool IsUnlocked(BuildingKind buildingKind)
    {
        return BuildingLevel.ContainsKey(buildingKind) && BuildingLevel[buildingKind] > 0;
    }

    public bool IsUnlocked(SpellKind spell)
    {
        return HeroSpellLevel.ContainsKey(spell);
    }

    public int GetBuildingUnlockedLevel(BuildingKind buildingKind)
    {
        return BuildingLevel.ContainsKey(buildingKind) ? BuildingLevel[buildingKind] : 0;
    }

    /// <summary>
    /// These three methods share one rule: the current level plus one, or 1 when nothing is
    /// recorded.
    /// </summary>
    public int GetNextUpgradeLevel(BuildingKind buildingKind)
    {
        return BuildingLevel.ContainsKey(buildingKind) ? BuildingLevel[buildingKind] + 1 : 1;
    }

    public int GetNextUpgradeLevel(SpellKind spell)
    {
        return HeroSpellLevel.ContainsKey(spell) ? HeroSpellLevel[spell] + 1 : 1;
    }

    public int GetNextUpgradeLevel(MonsterKind monster)
    {
        return MonsterLevel.ContainsKey(monster) ? MonsterLevel[monster] + 1 : 1;
    }

    /// <summary>
    /// Upgrades a spell one level. A positive buyForRubies pays that many rubies; otherwise the
    /// gold price of the next level is charged. The cap and the requirements are checked before any
    /// payment, so a refusal costs nothing, and the new level is read again after payment succeeds.
    /// </summary>
    public bool UpgradeSpell(SpellKind spellKind, int buyForRubies = 0)
    {
        int maxLevel = SpellsSetup.GetMaxLevel(spellKind);
        int nextUpgradeLevel = GetNextUpgradeLevel(spellKind);
        // With endless mode unlocked for the current campaign, the spell level cap is lifted
        // entirely.
        if (IsEndlessUnlocked())
        {
            maxLevel = Int32.MaxValue;
        }
        if (maxLevel < nextUpgradeLevel)
        {
            Debug.Log("spell " + spellKind + " already max level:" + maxLevel);
            return false;
        }
        SpellConfig spellConfig = SpellsSetup.GetSpellConfig(spellKind);
        if (!spellConfig.Reqs.Fits(this))
        {
            Debug.Log("spell " + spellKind + " dont fits reqs" + spellConfig.Reqs.Lacking(this));
            return false;
        }
        if (buyForRubies > 0)
        {
            if (Session.IntegrationService.Consume(WealthType.RUBIES, buyForRubies, TransactionType.UpgradeSpell))
            {
                int level = GetNextUpgradeLevel(spellKind);
                HeroSpellLevel[spellKind] = level;
                StatisticCollector.SpellUpgraded(spellKind, level);
                CheckAutoUnlock();
                return true;
            }
            Debug.Log("no rubies for unlock " + spellKind);
        }
        else
        {
            // The gold price depends on the spell, the current hero monster, the next spell level
            // and CurrentHeroLevel.
            int goldPrice = GetNextSpellUpgradeCost(spellKind);
            if (ConsumeGold(goldPrice))
            {
                int level = GetNextUpgradeLevel(spellKind);
                UpgradeSpellRaw(spellKind, level);
                StatisticCollector.SpellUpgraded(spellKind, level);
                CheckAutoUnlock();
                return true;
            }
            Debug.Log("no gold for unlock " + spellKind);
        }
        return false;
    }


    /// <summary>
    /// Never lowers a level: existing 3 with a requested 2 stays 3. A missing entry counts as 0.
    /// </summary>
    private void UpgradeSpellRaw(SpellKind spellKind, int newSpellLevel)
    {
        HeroSpellLevel[spellKind] = Mathf.Max(newSpellLevel, HeroSpellLevel.ContainsKey(spellKind) ? HeroSpellLevel[spellKind] : 0);
    }

    /// <summary>
    /// Resolves the building kind from Race and role. There is no endless override of the cap here.
    /// The ruby path runs CheckAutoUnlock, while the gold path refreshes the in-match build panels
    /// when The.gameLogic exists.
    /// </summary>
    public bool UpgradeBuilding(BuildingRole buildingRole, int buyForRubies = 0)
    {
        BuildingKind buildingKind = BuildingsSetup.GetBuildingKind(Race, buildingRole);
        int maxLevel = BuildingsSetup.GetMaxLevel(buildingKind);
        int newUnitLevel = GetNextUpgradeLevel(buildingKind);
        if (maxLevel < newUnitLevel)
        {
            Debug.Log("Building " + buildingKind + " already max level:" + maxLevel);
            return false;
        }
        BuildingConfig config = BuildingsSetup.GetBuildingConfig(buildingKind);
        if (!config.Reqs.Fits(this))
        {
            Debug.Log("Building " + buildingKind + " dont fits reqs" + config.Reqs.Lacking(this));
            return false;
        }
        if (buyForRubies > 0)
        {
            if (Session.IntegrationService.Consume(WealthType.RUBIES, buyForRubies, TransactionType.UpgradeBuilding))
            {
                int level = GetNextUpgradeLevel(buildingKind);
                BuildingLevel[buildingKind] = level;
                StatisticCollector.BuildingUpgraded(buildingKind, level);
                CheckAutoUnlock();
                return true;
            }
            Debug.Log("no rubies for unlock " + buildingKind);
        }
        else
        {
            int gold = GetNextBuildingUpgradeCost(buildingKind);
            if (ConsumeGold(gold))
            {
                int level = GetNextUpgradeLevel(buildingKind);
                BuildingLevel[buildingKind] = level;
                StatisticCollector.BuildingUpgraded(buildingKind, level);
                if (The.gameLogic != null)
                {
                    The.gameLogic.gui.UpdateSmallBuildPanels();
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same never-lower rule as UpgradeSpellRaw. CheckAutoUnlock, Merge and AutoUpgrade use it.
    /// </summary>
    internal void UpgradeBuildingRaw(BuildingKind buildingKind, int level)
    {
        BuildingLevel[buildingKind] = Mathf.Max(level, BuildingLevel.ContainsKey(buildingKind) ? BuildingLevel[buildingKind] : 0);

    }

    /// <summary>
    /// Upgrades a unit one level. The cap comes from Session.CurrentCampaignConfig (a per-monster
    /// entry, else the campaign default) and is lifted when endless is unlocked. As with spells,
    /// the requirements are checked before paying.
    /// </summary>
    public bool UpgradeMonster(MonsterKind monsterKind, int buyForRubies = 0)
    {
        int maxLevel;
        if (Session.CurrentCampaignConfig.MaxHumanMonsterLevel.ContainsKey(monsterKind))
            maxLevel = Session.CurrentCampaignConfig.MaxHumanMonsterLevel[monsterKind];
        else
            maxLevel = Session.CurrentCampaignConfig.MaxDefaultHumanMonsterLevel;

        if (IsEndlessUnlocked())
            maxLevel = Int32.MaxValue;

        int newUnitLevel = GetNextUpgradeLevel(monsterKind);
        if (maxLevel < newUnitLevel)
        {
            Debug.Log("monsterKind " + monsterKind + " already max level:" + maxLevel);
            return false;
        }
        MonsterConfig config = MonstersSetup.GetMonsterConfig(monsterKind);
        if (!config.Reqs.Fits(this))
        {
            Debug.Log("monsterKind " + monsterKind + " dont fits reqs" + config.Reqs.Lacking(this));
            return false;
        }
        // The gold price is taken from the level config for newUnitLevel. The ruby branch ignores
        // it and charges buyForRubies instead.
        int newUnitCost = GetNextMonsterUpgradeCost(monsterKind, newUnitLevel);
        if (buyForRubies > 0)
        {
            if (
                Session.IntegrationService.Consume(WealthType.RUBIES, buyForRubies, TransactionType.UpgradeUnit))
            {
                int level = GetNextUpgradeLevel(monsterKind);
                MonsterLevel[monsterKind] = level;
                StatisticCollector.MonsterUpgraded(monsterKind, level);
                CheckAutoUnlock();
                return true;
            }
            Debug.Log("no rubies for unlock " + monsterKind);
        }
        else
        {
            if (ConsumeGold(newUnitCost))
            {
                int level = GetNextUpgradeLevel(monsterKind);
                StatisticCollector.MonsterUpgraded(monsterKind, level);
                UpgradeMonsterRaw(monsterKind, level);
                CheckAutoUnlock();
                return true;
            }
            Debug.Log("no gold for unlock " + monsterKind);
        }

        return false;
    }

    private void UpgradeMonsterRaw(MonsterKind monsterKind, int newMonsterLevel)
    {
        MonsterLevel[monsterKind] = Mathf.Max(newMonsterLevel, MonsterLevel.ContainsKey(monsterKind) ? MonsterLevel[monsterKind] : 0);
    }

    /// <summary>
    /// Records every building kind that CheckAutoUnlock raised to level 1. Nothing in this class
    /// clears it.
    /// </summary>
    internal List<BuildingKind> autoUpgradedBuildingList = new List<BuildingKind>();

    /// <summary>
    /// After an upgrade, grants level 1 for free to each of the race's buildings (roles other than
    /// None and Main) that is still unbuilt, whose requirements now fit and whose level-1 research
    /// cost is 0.
    /// </summary>
    private void CheckAutoUnlock()
    {
        foreach (BuildingRole role in Enum.GetValues(typeof (BuildingRole)))
        {
            if (role != BuildingRole.None &&
                role != BuildingRole.Main)
            {
                BuildingKind kind = BuildingsSetup.GetBuildingKind(Race, role);
                if (kind != BuildingKind.None && (!BuildingLevel.ContainsKey(kind) || BuildingLevel[kind] <= 0))
                {
                    BuildingConfig config = BuildingsSetup.GetBuildingConfig(kind);
                    BuildingLevelConfig lConfig = BuildingsSetup.GetBuildingLevelConfig(kind, 1);
                    if (config.Reqs.Fits(this) && lConfig.ResearchUnlockCost == 0)
                    {
                        if (Session.sessionPlayer.GetBuildingUnlockedLevel(kind) < 1)
                        {
                            autoUpgradedBuildingList.Add(kind);
                            UpgradeBuildingRaw(kind, 1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A level of 0 means the next level. UpgradeMonster passes its own computed level instead.
    /// </summary>
    public int GetNextMonsterUpgradeCost(MonsterKind monsterKind, int level = 0)
    {
        if (level == 0)
            level = GetNextUpgradeLevel(monsterKind);
        MonsterLevelConfig mlConfig = MonstersSetup.GetMonsterLevelConfig(monsterKind, level);
        return mlConfig.UpgradeCost;
    }

    /// <summary>
    /// Prices the next building level from its level config, truncating ResearchUnlockCost to an
    /// int.
    /// </summary>
    public int GetNextBuildingUpgradeCost(BuildingKind buildingKind)
    {
        BuildingLevelConfig blConfig = BuildingsSetup.GetBuildingLevelConfig(buildingKind, GetNextUpgradeLevel(buildingKind));
        return (int) blConfig.ResearchUnlockCost;
    }

    public int GetNextSpellUpgradeCost(SpellKind spellKind)
    {
        SpellLevelConfig spellConfig = SpellsSetup.GetSpellLevelConfig(spellKind, HeroMonster, GetNextUpgradeLevel(spellKind), CurrentHeroLevel);
        return (int) spellConfig.UpgradeCost;
    }

    /// <summary>
    /// UnlockMonsterRaw and UnlockSpellRaw keep the higher of the current and requested levels,
    /// while UnlockSpell and UnlockMonster overwrite any current level with 1.
    /// </summary>
    internal void UnlockMonsterRaw(MonsterKind monster, int level)
    {
        MonsterLevel[monster] = Mathf.Max(level, MonsterLevel.ContainsKey(monster) ? MonsterLevel[monster] : 0);
    }

    public void UnlockMonstersRaw(IEnumerable<KeyValuePair<MonsterKind, int>> monsters)
    {
        foreach (KeyValuePair<MonsterKind, int> pair in monsters)
        {

            UnlockMonsterRaw(pair.Key, pair.Value);
        }
    }
    public void UnlockSpell(SpellKind spellKind)
    {
        HeroSpellLevel[spellKind] = 1;
    }

    public void UnlockMonster(MonsterKind monsterKind)
    {
        MonsterLevel[monsterKind] = 1;
    }

    public void UnlockSpellRaw(SpellKind spellKind, int level)
    {
        HeroSpellLevel[spellKind] = Mathf.Max(level, HeroSpellLevel.ContainsKey(spellKind) ? HeroSpellLevel[spellKind] : 0);
    }

    public void UnlockSpells(IEnumerable<KeyValuePair<SpellKind, int>> spells)
    {
        foreach (KeyValuePair<SpellKind, int> pair in spells)
        {
            UnlockSpellRaw(pair.Key, pair.Value);
        }
    }

    public int GetMonsterLevel(MonsterKind monsterKind)
    {
        return MonsterLevel.ContainsKey(monsterKind) ? MonsterLevel[monsterKind] : 0;
    }

    public int GetSpellLevel(SpellKind spellKind)
    {
        return HeroSpellLevel.ContainsKey(spellKind) ? HeroSpellLevel[spellKind] : 0;
    }

    /// <summary>
    /// Re-derives state after loading or after switching campaigns. It rebuilds ArtifactCount for
    /// every group and, when the campaign has an InitialHumanPlayer, resets Race and HeroMonster
    /// from it. It also recomputes maxUnlockedLevelIndex, ensures a CompletedEndlessCount entry,
    /// re-checks campaign unlocks, and finally migrates renamed skills.
    /// </summary>
    private void Validate()
    {
        // The count is replaced outright, so it always matches Artifacts: two stored artifacts of
        // one kind give a count of 2, whatever was stored before.
        foreach (var sessionProgress in SessionProgress.Values)
        {
            sessionProgress.ArtifactCount = new Dictionary<ArtifactKind, int>();
            foreach (var pair in sessionProgress.Artifacts)
            {
                if (!sessionProgress.ArtifactCount.ContainsKey(pair.Value.ArtifactKind))
                    sessionProgress.ArtifactCount.Add(pair.Value.ArtifactKind, 1);
                else
                    sessionProgress.ArtifactCount[pair.Value.ArtifactKind]++;
            }
        }


        // Throws if CurrentCampaign has no entry in CampaignSetup.Campaigns.
        CampaignConfig campaignConfig = CampaignSetup.Campaigns[CurrentCampaign];
        if (campaignConfig.InitialHumanPlayer != null)
        {
            Race = campaignConfig.InitialHumanPlayer.Race;
            HeroMonster = campaignConfig.InitialHumanPlayer.HeroMonster;
            maxUnlockedLevelIndex = 0;
            // Only names with value 1 that the current campaign knows are counted. Levels of other
            // campaigns return null and are skipped.
            foreach (KeyValuePair<string, pint> unlockedLevel in UnlockedLevels)
            {
                if (unlockedLevel.Value == 1)
                {
                    LevelConfig level = campaignConfig.GetLevelByName(unlockedLevel.Key);
                    if (level != null)
                        maxUnlockedLevelIndex = Mathf.Max(maxUnlockedLevelIndex, level.Index);
                }
            }
            if (!CompletedEndlessCount.ContainsKey(CurrentCampaign))
                CompletedEndlessCount.Add(CurrentCampaign, 0);
            CheckCampaignsForUnlock();
        }
        // PortSkills reads HeroSkillLevel, so the group entry for CurrentCampaignGroup must
        // already exist.
        PortSkills();
    }

    private void PortSkills()
    {
        PortSkill(MonsterKind.SteamHero, SkillKind.EnergyRegenSpeed, SkillKind.ReloadSpeed);
        PortSkill(MonsterKind.SteamHero, SkillKind.MaxEnergy, SkillKind.MaxBullets);
    }

    /// <summary>
    /// Moves a skill level from oldSKill to newSKill only when the new skill is absent or 0. For
    /// example {EnergyRegenSpeed:3} becomes {ReloadSpeed:3}. If ReloadSpeed is already 2, both keys
    /// are left unchanged.
    /// </summary>
    private void PortSkill(MonsterKind monsterKind, SkillKind oldSKill, SkillKind newSKill)
    {
        Dictionary<SkillKind, pint> heroSkillLevels;
        if (HeroSkillLevel.TryGetValue(monsterKind, out heroSkillLevels))
        {
            if (heroSkillLevels.ContainsKey(oldSKill))
            {
                if (!heroSkillLevels.ContainsKey(newSKill) || heroSkillLevels[newSKill] == 0)
                {
                    Debug.Log("Migrated SkillKind." + oldSKill + " (" + heroSkillLevels[oldSKill] + ") to " + newSKill + " for " + monsterKind);
                    heroSkillLevels[newSKill] = heroSkillLevels[oldSKill];
                    heroSkillLevels.Remove(oldSKill);
                }
            }
        }
    }

    /// <summary>
    /// Flags trace as follows. The main slot is written when saveLocal &amp;&amp; !saveOnlyBackup.
    /// A backup is written when allowBackups &amp;&amp; (postOnServer || saveOnlyBackup). The
    /// server copy is sent when postOnServer, a service exists and !saveOnlyBackup. RestoreBackup's
    /// call (false, true, true, true, true) therefore writes only a backup.
    /// </summary>
    public void SaveProgress(bool postOnServer, bool overwrite = false, bool saveLocal = true,
        bool saveOnlyBackup = false, bool allowBackups = true)
    {
        if (postOnServer)
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! SaveProgress postOnServer=" + postOnServer + " overwrite=" +
                      overwrite + " " + GetDescription());
        // With GameLogic.WasHacked set, nothing at all is written.
        if (GameLogic.WasHacked)
        {
            Debug.LogError("Hacking Attempt");
            return;
        }
        try
        {
            string hash;
            // The hash is taken over the unencrypted text, which is what LoadDecryptedProgressData
            // hashes after decrypting.
            string saveText = GetSaveTextAndHash(out hash);
            string profileDescription = GetPackedNiceDescription();

            string dataToUpload;
            // Only the PlayerPrefs slot and the backups receive the encrypted form. The server
            // upload below is given the plain saveText.
            if (GlobalSetup.EncryptSave)
            {
                dataToUpload = Encryption.Encrypt(saveText);
            }
            else
            {
                dataToUpload = saveText;
            }
            if (saveLocal && !saveOnlyBackup)
            {
                SaveToPrefs(profileDescription, dataToUpload, hash);

                Debug.LogWarning("Progress saved");

                // ReferenceEquals tests for a real null and bypasses any overloaded equality on
                // the service type.
                if (!ReferenceEquals(Session.IntegrationService, null))
                {
                    Session.IntegrationService.SaveCurrentState(hash);
                }
                else
                {
                    Debug.LogWarning("Integration Service is null");
                }
            }
            if (allowBackups)
            {
                if (postOnServer || saveOnlyBackup)
                {
                    SaveBackupToPrefs(profileDescription, dataToUpload, hash);
                }
            }
            if (postOnServer && Session.IntegrationService != null && !saveOnlyBackup)
            {
                Session.IntegrationService.SaveProgress(saveText, profileDescription, hash, overwrite,
                    GlobalSetup.CurrentSaveFormatVersion);
                // Resets EnqueOnlineSave after the upload is handed to the service.
                Session.IntegrationService.EnqueOnlineSave = false;
            }
        }
        catch (Exception e)
        {
            // Every exception during saving is logged and swallowed, so callers get no signal that
            // a save failed.
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Serialization runs in two passes. The first runs with Key and SaveRandom at 0. Its HashInt
    /// is then stored in Key and SaveRandom and the object is serialized again, then both are reset
    /// and the difficulty restored. The returned text is the second pass and the out hash is
    /// HashString of it. Loading must set SaveRandom to the same Key before its checked pass.
    /// </summary>
    public string GetSaveTextAndHash(out string hash)
    {
        DifficultyLevel oldDifiltyLevel = DifficultyLevel;
        DifficultyLevel = DifficultyLevel.None;
        PrepareForSaving();
        Key = JsonHelper.SaveRandom = 0;
        string data = Encryption.Serialize(this);
        Key = JsonHelper.SaveRandom = Encryption.HashInt(data);
        string withHash = Encryption.Serialize(this);
        Key = JsonHelper.SaveRandom = 0;
        DifficultyLevel = oldDifiltyLevel;
        hash = Encryption.HashString(withHash);
        return withHash;
    }

    /// <summary>
    /// A single pass with pint encryption turned off and Key at 0, giving readable text with no
    /// embedded hash. The flag is switched back on afterwards.
    /// </summary>
    public string GetPlainSaceText()
    {
        JsonHelper.EncryptPint = false;
        DifficultyLevel oldDifiltyLevel = DifficultyLevel;
        DifficultyLevel = DifficultyLevel.None;
        PrepareForSaving();
        Key = JsonHelper.SaveRandom = 0;
        string data = Encryption.Serialize(this);
        Key = JsonHelper.SaveRandom = 0;
        DifficultyLevel = oldDifiltyLevel;
        JsonHelper.EncryptPint = true;
        return data;
    }

    private void PrepareForSaving()
    {
        LastSaveTime = string.Empty;
        LastSaveDevice = string.Empty;
        Name = string.Empty;
    }

    /// <summary>
    /// Removes all four keys for a slot suffix. Delete mode also drops any unprefixed older key.
    /// </summary>
    private static void DeletePrefsRaw(string suffix)
    {
        PlayerPrefs.DeleteKey(SaveFileHash(suffix, RWMode.Delete));
        PlayerPrefs.DeleteKey(SaveFileData(suffix, RWMode.Delete));
        PlayerPrefs.DeleteKey(SaveFileFormat(suffix, RWMode.Delete));
        PlayerPrefs.DeleteKey(SaveFileName(suffix, RWMode.Delete));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes the hash, data, format version and description for one slot, then flushes with
    /// PlayerPrefs.Save.
    /// </summary>
    private static void SaveToPrefsRaw(string profileDescription, string saveText, string hash, string suffix)
    {
        PlayerPrefs.SetString(SaveFileHash(suffix, RWMode.Write), hash);
        PlayerPrefs.SetString(SaveFileData(suffix, RWMode.Write), saveText);
        PlayerPrefs.SetInt(SaveFileFormat(suffix, RWMode.Write), GlobalSetup.CurrentSaveFormatVersion);
        PlayerPrefs.SetString(SaveFileName(suffix, RWMode.Write), profileDescription);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes the main slot. When PlayerPrefs throws, the oldest backup is deleted and the write
    /// retried, and the loop ends once a write succeeds or no backup remains to delete.
    /// </summary>
    private static void SaveToPrefs(string profileName, string saveText, string hash)
    {
        bool recoveried = false;
        do
        {
            try
            {
                SaveToPrefsRaw(profileName, saveText, hash, string.Empty);
                break;
            }
            catch (PlayerPrefsException exc)
            {
                Session.LogError(exc.ToString());
                recoveried = PurgeOneBackup();
            }
        } while (recoveried);
    }

    /// <summary>
    /// The new index is read before PurgeBackups runs and is last+1, for example 0 when no backup
    /// exists (default -1). The last index is recorded only after the data is written. A failed
    /// write frees the oldest backup and retries at the same index.
    /// </summary>
    private static void SaveBackupToPrefs(string profileName, string saveText, string hash)
    {
        int lastIndex = PlayerPrefs.GetInt(BackupLastIndex(RWMode.Read), -1) + 1;

        bool recoveried = false;
        PurgeBackups();

        do
        {
            try
            {
                SaveToPrefsRaw(profileName, saveText, hash,
                    GetSaveSuffix(lastIndex));
                PlayerPrefs.SetInt(BackupLastIndex(RWMode.Write), lastIndex);
                PlayerPrefs.Save();
                break;
            }
            catch (PlayerPrefsException exc)
            {
                Session.LogWarning(exc.ToString());
                recoveried = PurgeOneBackup();
            }
        } while (recoveried);
    }

    /// <summary>
    /// Deletes the oldest backup and advances the first index. It returns false when first &gt;
    /// last, meaning the ring is empty, which ends the retry loops above.
    /// </summary>
    private static bool PurgeOneBackup()
    {
        int firstIndex = PlayerPrefs.GetInt(BackupFirstIndex(RWMode.Read), 0);
        int lastIndex = PlayerPrefs.GetInt(BackupLastIndex(RWMode.Read), -1);
        if (firstIndex <= lastIndex)
        {
            DeletePrefsRaw(GetSaveSuffix(firstIndex));
            PlayerPrefs.SetInt(BackupFirstIndex(RWMode.Write), firstIndex + 1);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Trims the ring from the oldest end. For first=0 and last=14 it deletes 0 through 3 and
    /// stores first=4, stopping because 14-4=10 is not above the limit.
    /// </summary>
    private static void PurgeBackups()
    {
        int firstIndex = PlayerPrefs.GetInt(BackupFirstIndex(RWMode.Read), 0);
        int lastIndex = PlayerPrefs.GetInt(BackupLastIndex(RWMode.Read), -1);
        while (lastIndex - firstIndex > BackupCountLimit)
        {
            DeletePrefsRaw(GetSaveSuffix(firstIndex));
            ++firstIndex;
        }
        PlayerPrefs.SetInt(BackupFirstIndex(RWMode.Write), firstIndex);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Yields backup suffixes from oldest to newest. Nothing is yielded when there are no backups
    /// (first 0, last -1). The indexes are read only once enumeration starts.
    /// </summary>
    public static IEnumerable<string> GetSaveBackups()
    {
        int firstIndex = PlayerPrefs.GetInt(BackupFirstIndex(RWMode.Read), 0);
        int lastIndex = PlayerPrefs.GetInt(BackupLastIndex(RWMode.Read), -1);
        for (int i = firstIndex; i <= lastIndex; ++i)
            yield return GetSaveSuffix(i);
    }

    /// <summary>
    /// Stores the current local save as a backup before replacing it, so a restore can itself be
    /// undone. A null result shows a message box, but an InvalidSaveException from LoadProgressRaw
    /// propagates out of this method.
    /// </summary>
    public static void RestoreBackup(string saveSuffix)
    {
        SessionPlayer lastSave = Session.LoadSave();
        if (lastSave != null)
            lastSave.SaveProgress(false, true, true, true, true);

        SessionPlayer backup = LoadProgressRaw(saveSuffix);
        if (backup != null)
        {
            Session.Save = backup;
            Session.SaveToServer(true, true, false);
            string description = LoadDescription(saveSuffix);
            string msg = "RestoreBackup " + saveSuffix + " "
                +  backup.GetNiceDescription(SessionPlayer.GetDescriptionFromText(description));
            StatisticCollector.GenericEvent(msg, true);
            Debug.Log(msg);
        }
        else
        {
            Session.ShowMessageBox("Cann't load backup " + saveSuffix);
        }
    }

    public static bool HasSave()
    {
        return HasSaveRaw(string.Empty);
    }

    /// <summary>
    /// A slot exists when its data string is non-empty. Read mode also accepts the older unprefixed
    /// key.
    /// </summary>
    public static bool HasSaveRaw(string prefix)
    {
        return !string.IsNullOrEmpty(PlayerPrefs.GetString(SaveFileData(prefix, RWMode.Read)));
    }

    public static SessionPlayer LoadProgress()
    {
        return LoadProgressRaw(string.Empty);
    }

    public static string LoadDescription(string prefix)
    {
        return PlayerPrefs.GetString(SaveFileName(prefix, RWMode.Read));
    }

    /// <summary>
    /// A missing or rejected format version returns null. InvalidSaveException is rethrown
    /// unchanged, and any other failure is logged and wrapped as CorruptedSaveFile.
    /// </summary>
    public static SessionPlayer LoadProgressRaw(string prefix)
    {
        try
        {
            int saveVersion = PlayerPrefs.GetInt(SaveFileFormat(prefix, RWMode.Read), 0);
            string errorInMessage;
            if (!IsValidSaveVersion(saveVersion, out errorInMessage))
            {
                Debug.LogError("CorruptedSaveFile " + errorInMessage);
                return null;
            }
            string saveText = PlayerPrefs.GetString(SaveFileData(prefix, RWMode.Read));
            string savedHash = PlayerPrefs.GetString(SaveFileHash(prefix, RWMode.Read));

            return LoadProgressFromData(savedHash, saveText);
        }
        catch (InvalidSaveException)
        {
            throw;
        }
        catch (Exception e)
        {
            Session.LogError(e.ToString());
            throw new InvalidSaveException("CorruptedSaveFile", "Inner exception: " + e);
        }
    }

    /// <summary>
    /// Traces: the current version is accepted; 0 (the default for a missing key) is rejected
    /// silently; a newer version shows a message and is rejected; versions from 6 up to just below
    /// the current one are accepted; anything lower shows NotSupportedSaveFormat and is rejected.
    /// With a current version of 9, a saved 7 passes as "version &gt;= 6".
    /// </summary>
    public static bool IsValidSaveVersion(int version, out string errorDescription)
    {
        if (version == GlobalSetup.CurrentSaveFormatVersion)
        {
            errorDescription = "ok";
            return true;
        }
        if (version == 0)
        {
            errorDescription = "version == 0";
            return false;
        }
        if (version > GlobalSetup.CurrentSaveFormatVersion)
        {
            Session.ShowMessageBox(string.Format(Localization.Localize("SaveFormatTooNew"), version, GlobalSetup.CurrentSaveFormatVersion));
            errorDescription = "version > GlobalSetup.CurrentSaveFormatVersion";
            return false;
        }
        if (version >= 6)
        {
            errorDescription = "version >= 6";
            return true;
        }

        errorDescription = "NotSupportedSaveFormat";
        Session.ShowMessageBox(string.Format(Localization.Localize("NotSupportedSaveFormat"), version));

        return false;
    }

    /// <summary>
    /// Both entry points decrypt first and return null when AutoDecryptJson yields null, otherwise
    /// continuing with the shared checks.
    /// </summary>
    public static SessionPlayer LoadProgressFromBytes(string needHash, byte[] data)
    {
        var rawData = Encryption.AutoDecryptJson(data);
        if (rawData == null)
        {
            return null;
        }
        return LoadDecryptedProgressData(needHash, rawData);
    }

    public static SessionPlayer LoadProgressFromData(string needHash, string data)
    {
        var rawData = Encryption.AutoDecryptJson(data);
        if (rawData == null)
        {
            return null;
        }
        return LoadDecryptedProgressData(needHash, rawData);
    }

    /// <summary>
    /// Returns null on empty text and throws InvalidSaveException on text that does not look
    /// decrypted or, with CheckHash on, on a hash mismatch. It then deserializes twice: first with
    /// checks off, only to read Key, then with SaveRandom set to that Key and checks on. Finally it
    /// runs Validate and CheckHero on the result.
    /// </summary>
    public static SessionPlayer LoadDecryptedProgressData(string needHash, string decryptedSaveData)
    {
        // Computed before the empty check, over the same plain text that GetSaveTextAndHash
        // hashed.
        string realHash = Encryption.HashString(decryptedSaveData);
        if (String.IsNullOrEmpty(decryptedSaveData))
        {
            Session.LogError("No save file");
            Debug.Log("No save file");
            return null;
        }
        if (!Encryption.IsDecrypted(decryptedSaveData))
        {
            Debug.LogError("Wrong encoding");
            throw new InvalidSaveException("WrongSaveEncoding", "!Encryption.IsDecrypted(decryptedSaveData)");
        }
        if (GlobalSetup.CheckHash && needHash != realHash)
        {
            Debug.LogError("Corrupt data");
            throw new InvalidSaveException("CorruptedSaveFile", "GlobalSetup.CheckHash && needHash != realHash");
        }
        try
        {
            JsonHelper.CheckSave = false;
            SessionPlayer save2 = JsonReader.Deserialize<SessionPlayer>(decryptedSaveData);
            JsonHelper.SaveRandom = save2.Key;
            JsonHelper.CheckSave = true;
            SessionPlayer save = JsonReader.Deserialize<SessionPlayer>(decryptedSaveData);
            if (GameLogic.WasHacked)
            {
                Debug.LogError("Hacking attempt");
                throw new InvalidSaveException("CorruptedSaveFile", "GameLogic.WasHacked");
            }
            save.Validate();
            save.CheckHero();
            return save;
        }
        catch (Exception e)
        {
            // Logs the JSON member path being read, clears it for the next parse, and rethrows the
            // original exception.
            Debug.LogError("Exception while parsing save, MemberPathNew: " + JsonHelper.MemberPathNew +
                           " Exception: " + e);
            JsonHelper.ClearPath();
            throw;
        }
    }

    /// <summary>
    /// Deletes only the main slot; numbered backups remain and are still listed by GetSaveBackups.
    /// </summary>
    public static void DeleteLocalProgress()
    {
        PlayerPrefs.DeleteKey(SaveFileData(string.Empty, RWMode.Delete));
        PlayerPrefs.DeleteKey(SaveFileName(string.Empty, RWMode.Delete));
        PlayerPrefs.DeleteKey(SaveFileFormat(string.Empty, RWMode.Delete));
        PlayerPrefs.DeleteKey(SaveFileHash(string.Empty, RWMode.Delete));
        PlayerPrefs.Save();
    }

    public bool IsLevelCompleted(string name)
    {
        return CompletedLevels.ContainsKey(name) && CompletedLevels[name] != DifficultyLevel.None;
    }

    public bool IsLevelUnlocked(string name)
    {
        return UnlockedLevels.ContainsKey(name) && UnlockedLevels[name] == 1;
    }

    /// <summary>
    /// For campaign levels, records the best difficulty, reports the level and, once every level is
    /// done, completes the campaign. Endless levels keep the highest EndlessIndex reached, and
    /// other level kinds change nothing.
    /// </summary>
    public void CompleteLevel(LevelConfig level)
    {
        Debug.Log("Complete level " + level.Name);
        switch (level.LevelKind)
        {
            case LevelKind.Campaign:
                UpdateLevelStars(level.Name, DifficultyLevel);
                if (Session.IntegrationService != null)
                {
                    Session.IntegrationService.UpdateLastLevel(level.Index, CurrentCampaign, true);
                }
                if (AllLevelsCompleted())
                {
                    CompleteCurrentCampaign();
                }
                break;
            case LevelKind.Endless:
                // Indexes CompletedEndlessCount directly; Validate guarantees the entry for
                // CurrentCampaign.
                CompletedEndlessCount[CurrentCampaign] = Mathf.Max(CompletedEndlessCount[CurrentCampaign],
                    level.EndlessIndex);
                break;
        }
    }

    /// <summary>
    /// Keeps the highest difficulty by enum order and counts each win per difficulty. With Hard
    /// recorded, a Normal win leaves Hard as the best and adds 1 to the Normal count. A brand-new
    /// entry starts at 0 and ends at 1.
    /// </summary>
    private void UpdateLevelStars(string levelName, DifficultyLevel newDifficultyLevel)
    {
        DifficultyLevel oldDifficultyLevel = DifficultyLevel.None;
        if (CompletedLevels.ContainsKey(levelName))
            oldDifficultyLevel = CompletedLevels[levelName];

        if (oldDifficultyLevel < newDifficultyLevel)
        {
            CompletedLevels[levelName] = newDifficultyLevel;
        }
        if (!CompletedLevelsByDifficulty.ContainsKey(levelName))
            CompletedLevelsByDifficulty.Add(levelName, new Dictionary<DifficultyLevel, pint> {{newDifficultyLevel, 0}});
        if (!CompletedLevelsByDifficulty[levelName].ContainsKey(newDifficultyLevel))
        {
            CompletedLevelsByDifficulty[levelName][newDifficultyLevel] = 0;
        }
        CompletedLevelsByDifficulty[levelName][newDifficultyLevel] = CompletedLevelsByDifficulty[levelName][newDifficultyLevel] + 1;
    }

    /// <summary>
    /// For each kind in the campaign's minimum-level table that matches the player's race and fits
    /// its requirements, raises the level to the value taken from the table at the unlocked level's
    /// Index. If that value is 3 and the kind is at 1, it becomes 3 and info records kind→3. info
    /// is cleared first, so it lists only this call's grants.
    /// </summary>
    private void AutoUpgrade<T>(LevelConfig unlockedLevel, Dictionary<T, lfloat> minLevel, Dictionary<T, int> info)
    {
        if (info != null)
            info.Clear();
        foreach (var pair in minLevel)
        {
            T kind = pair.Key;
            if (FitsRace(kind, Race) && FitsReq(kind))
            {
                int unlockedLevelValue = GetUnlockedLevel(kind);
                int level = pair.Value.GetIntValue(unlockedLevel.Index);

                if (unlockedLevelValue < level)
                {
                    Debug.Log("New level for: " + kind + " " + unlockedLevelValue + " -> " + level);
                    UpgradeRaw(kind, level);
                    if (info != null)
                        info.Add(kind, level);
                }
            }
        }
    }

    /// <summary>
    /// FitsReq, GetRace, GetUnlockedLevel and UpgradeRaw dispatch on typeof(T) and cast through
    /// object. Only BuildingKind, MonsterKind and SpellKind are handled; any other T throws
    /// NotImplementedException.
    /// </summary>
    private bool FitsReq<T>(T kind)
    {
        if (typeof (T) == typeof (BuildingKind))
        {
            return BuildingsSetup.GetBuildingConfig((BuildingKind) (object) kind).Reqs.Fits(this);
        }
        else if (typeof (T) == typeof (MonsterKind))
        {
            return MonstersSetup.GetMonsterConfig((MonsterKind) (object) kind).Reqs.Fits(this);
        }
        else if (typeof (T) == typeof (SpellKind))
        {
            return SpellsSetup.GetSpellConfig((SpellKind) (object) kind).Reqs.Fits(this);
        }
        else
        {
            throw new NotImplementedException();
        }
    }

    private bool FitsRace<T>(T kind, Race race)
    {
        return GetRace(kind) == race;
    }

    private Race GetRace<T>(T kind)
    {
        if (typeof (T) == typeof (BuildingKind))
        {
            return
                BuildingsSetup.GetBuildingConfig((BuildingKind) (object) kind).UnitConfig.Race;
        }
        else if (typeof (T) == typeof (MonsterKind))
        {
            return
                MonstersSetup.GetMonsterConfig((MonsterKind) (object) kind).UnitConfig.Race;
        }
        else if (typeof (T) == typeof (SpellKind))
        {
            return
                SpellsSetup.GetSpellConfig((SpellKind) (object) kind).Race;
        }
        else
        {
            throw new NotImplementedException();
        }
    }

    private int GetUnlockedLevel<T>(T kind)
    {
        if (typeof (T) == typeof (BuildingKind))
        {
            return GetBuildingUnlockedLevel((BuildingKind) (object) kind);
        }
        else if (typeof (T) == typeof (MonsterKind))
        {
            return GetMonsterLevel((MonsterKind) (object) kind);
        }
        else if (typeof (T) == typeof (SpellKind))
        {
            return GetSpellLevel((SpellKind) (object) kind);
        }
        else
        {
            throw new NotImplementedException();
        }
    }

    private void UpgradeRaw<T>(T kind, int level)
    {
        if (typeof (T) == typeof (BuildingKind))
        {
            UpgradeBuildingRaw((BuildingKind) (object) kind, level);
        }
        else if (typeof (T) == typeof (MonsterKind))
        {
            UpgradeMonsterRaw((MonsterKind) (object) kind, level);
        }
        else if (typeof (T) == typeof (SpellKind))
        {
            UpgradeSpellRaw((SpellKind) (object) kind, level);
        }
        else
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Runs buildings, then monsters, then spells. Because FitsReq reads current levels, grants
    /// made by an earlier pass are visible to requirement checks in later ones. The gameInfo New*
    /// collections receive the grants only while a match player exists.
    /// </summary>
    public void AutoUpgradeBuildings(LevelConfig unlockedLevel)
    {
        // look at min levels
        if (Session.CurrentCampaignConfig != null)
        {
            AutoUpgrade(unlockedLevel, Session.CurrentCampaignConfig.BuildingsMinLevel,
                player != null && player.gameInfo != null ? player.gameInfo.NewBuildings : null);
            AutoUpgrade(unlockedLevel, Session.CurrentCampaignConfig.MonsterMinLevel,
                player != null && player.gameInfo != null ? player.gameInfo.NewMonsters : null);
            AutoUpgrade(unlockedLevel, Session.CurrentCampaignConfig.SpellMinLevel,
                player != null && player.gameInfo != null ? player.gameInfo.NewSpells : null);
        }
    }

    /// <summary>
    /// The min-level grants run even when the level was already unlocked. They never lower
    /// anything, so repeating the call changes nothing further.
    /// </summary>
    public void UnlockLevel(LevelConfig level)
    {
        if (!IsLevelUnlocked(level.Name))
        {
            UnlockedLevels[level.Name] = 1;
            maxUnlockedLevelIndex = Mathf.Max(maxUnlockedLevelIndex, level.Index);
        }
        AutoUpgradeBuildings(level);
    }

    /// <summary>
    /// Throws if the current campaign has no Gold entry. Every change refreshes the resource
    /// listeners and the upgrade screen.
    /// </summary>
    public void AddGold(int amount)
    {
        Gold[CurrentCampaign] = Gold[CurrentCampaign] + amount;
        NotifyGoldAndRubies();
    }

    /// <summary>
    /// The UpgradeScreen found by the scene search is cached, and the search repeats only while no
    /// screen has been found.
    /// </summary>
    public void NotifyGoldAndRubies()
    {
        GuiBase.UpdateResourceListeners();
        if (upgradeScreen == null)
        {
            upgradeScreen = Object.FindObjectOfType(typeof (UpgradeScreen)) as UpgradeScreen;
        }
        if (upgradeScreen != null)
        {
            upgradeScreen.UnlockScreenNotifyGoldChange();
        }
    }

    public void WithdrawGold(int amount)
    {
        Gold[CurrentCampaign] = Gold[CurrentCampaign] - amount;
        NotifyGoldAndRubies();
    }

    /// <summary>
    /// Runs at most once per match via WinLevelCalled. The one-time gold and the old star count are
    /// taken before CompleteLevel, because once the level counts as completed GetLeftWinGoldOnce
    /// returns 0. RewardStars ends as new stars minus old stars.
    /// </summary>
    public void WinLevel()
    {
        if (The.gameLogic.WinLevelCalled)
            return;
        The.gameLogic.WinLevelCalled = true;

        gameInfo.lastWinGoldOnce = AddWinGoldOnce();
        gameInfo.lastWinGoldEveryWin = AddWinGoldEveryWin();
        gameInfo.RewardStarsOld = GetEarnedStarsForLevel(Session.CurrentLevel);

        CompleteLevel(Session.CurrentLevel);
        // Unlocks level by level: the first is always unlocked, and each later one only if the one
        // before it is completed. With levels A, B, C where only A is completed, A and B are
        // unlocked and C is not.
        Boolean unlocked = true;
        foreach (LevelConfig configLevel in Session.CurrentCampaignConfig.Levels)
        {
            if (unlocked)
            {
                UnlockLevel(configLevel);
            }
            unlocked = IsLevelCompleted(configLevel.Name);
        }

        gameInfo.RewardStars = GetEarnedStarsForLevel(Session.CurrentLevel) - The.Players.Local.gameInfo.RewardStarsOld;
    }

    /// <summary>
    /// An endless level yields StarsPerEndlessMission once its EndlessIndex has been reached,
    /// otherwise 0. A campaign level converts its best recorded difficulty through Session.ToStars,
    /// and an unplayed level yields 0.
    /// </summary>
    private int GetEarnedStarsForLevel(LevelConfig level)
    {
        if (level.IsEndless())
        {
            return (CompletedEndlessCount[level.Campaign] >= level.EndlessIndex ? StarsPerEndlessMission : 0);
        }
        else
        {
            DifficultyLevel diffLevel;
            if (CompletedLevels.TryGetValue(level.Name, out diffLevel))
            {
                return Session.ToStars(diffLevel);
            }
            else
            {
                return 0;
            }
        }
    }

    private int AddWinGoldEveryWin()
    {
        int gold = GetWinGoldEveryWin(DifficultyLevel, Session.CurrentLevel);
        AddGold(gold);
        return gold;
    }

    public int GetWinGoldEveryWin(DifficultyLevel dl, LevelConfig level)
    {
        return level.GetWinGoldEveryWin(dl);
    }

    /// <summary>
    /// Pays nothing for a level already completed, and adds any gold paid to that level's running
    /// WinGoldByLevel total.
    /// </summary>
    private int AddWinGoldOnce()
    {
        int gold = GetLeftWinGoldOnce(DifficultyLevel, Session.CurrentLevel);
        if (gold > 0)
        {
            AddGold(gold);
            if (!WinGoldByLevel.ContainsKey(Session.CurrentLevel.Name))
                WinGoldByLevel.Add(Session.CurrentLevel.Name, 0);
            WinGoldByLevel[Session.CurrentLevel.Name] = WinGoldByLevel[Session.CurrentLevel.Name] + gold;
        }
        return gold;
    }

    public int GetLeftWinGoldOnce(DifficultyLevel dl, LevelConfig level)
    {
        if (IsLevelCompleted(level.Name))
            return 0;
        return level.GetWinGoldOnce(dl);
    }

    /// <summary>
    /// The amount a win would pay now: the one-time gold still due plus the gold paid on every win.
    /// </summary>
    public int GetCurrentTotalWinGold(DifficultyLevel dl, LevelConfig level)
    {
        return GetLeftWinGoldOnce(dl, level) + GetWinGoldEveryWin(dl, level);
    }

    public int GetCompletedLevelsCount(Campaign campaign)
    {
        int count = 0;
        foreach (LevelConfig config in CampaignSetup.Campaigns[campaign].Levels)
        {
            if (IsLevelCompleted(config.Name))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Uses Session.CurrentCampaignConfig and returns true for a campaign with no levels.
    /// </summary>
    public bool AllLevelsCompleted()
    {
        foreach (LevelConfig level in Session.CurrentCampaignConfig.Levels)
        {
            if (!IsLevelCompleted(level.Name))
            {
                return false;
            }
        }
        return true;
    }

    public int GetMaxUnlockedLevel()
    {
        return maxUnlockedLevelIndex;
    }

    /// <summary>
    /// Builds a fresh save for a campaign. CheckCampaign first creates the group entry that Merge
    /// writes into. Merge applies the initial spells, units and buildings, and SetupForCampaign
    /// then sets the campaign, unlocks default levels and adds the gold entry. Validate runs last
    /// to derive state and migrate skills.
    /// </summary>
    public static SessionPlayer CreateDefaultSave(Campaign campaign)
    {
        CampaignConfig config = CampaignSetup.Campaigns[campaign];
        SessionPlayer player = new SessionPlayer();
        player.CheckCampaign(campaign);

        player.Merge(config.InitialHumanPlayer);

        player.SetupForCampaign(campaign);

        player.CheckCampaignsForUnlock();
        player.Validate();
        return player;
    }

    /// <summary>
    /// Points CurrentCampaignGroup at the campaign's group and makes sure the group's progress
    /// entry and a StarsBought entry exist.
    /// </summary>
    private void CheckCampaign(Campaign campaign)
    {
        CampaignConfig config = CampaignSetup.Campaigns[campaign];
        CurrentCampaignGroup = config.CampaignGroup;
        if (!SessionProgress.ContainsKey(CurrentCampaignGroup))
        {
            SessionProgress.Add(CurrentCampaignGroup, new SessionProgress());
        }
        if (!StarsBought.ContainsKey(campaign))
            StarsBought.Add(campaign, 0);
    }

    /// <summary>
    /// Re-creates null maps, then unlocks every campaign whose required campaigns are all
    /// completed. A campaign with no requirements unlocks at once, and nothing is ever locked again
    /// here.
    /// </summary>
    private void CheckCampaignsForUnlock()
    {
        if (UnlockedCampaigns == null)
            UnlockedCampaigns = new Dictionary<Campaign, pint>();
        if (CompletedCampaigns == null)
            CompletedCampaigns = new Dictionary<Campaign, pint>();

        foreach (KeyValuePair<Campaign, CampaignConfig> pair in CampaignSetup.Campaigns)
        {
            CheckUnlockRaw(pair.Key);
        }
    }

    private void CheckUnlockRaw(Campaign campaign)
    {
        CampaignConfig config = CampaignSetup.Campaigns[campaign];
        bool unlock = true;
        foreach (Campaign cc in config.Requirements)
        {
            unlock = unlock && IsCampaignCompleted(cc);
        }
        if (unlock)
        {
            UnlockedCampaigns[campaign] = 1;
        }
    }

    /// <summary>
    /// A HeroMonster or Race of None keeps the current value. The SessionProgress part is merged in
    /// either case.
    /// </summary>
    public void Merge(InitialProgress config)
    {
        if (config.HeroMonster != MonsterKind.None)
        {
            HeroMonster = config.HeroMonster;
        }
        if (config.Race != Race.None)
        {
            Race = config.Race;
        }
        Merge(config.SessionProgress);
    }

    /// <summary>
    /// Merges only spells, units and buildings, through the raw methods that keep the higher level,
    /// so existing progress is never lowered. It ends with CheckHero, which fills in any missing
    /// hero tables.
    /// </summary>
    public void Merge(SessionProgress config)
    {
        foreach (KeyValuePair<SpellKind, pint> spellConfig in config.HeroSpellLevel)
        {
            UnlockSpellRaw(spellConfig.Key, spellConfig.Value);
        }

        foreach (KeyValuePair<MonsterKind, pint> monsterConfig in config.MonsterLevel)
        {
            UnlockMonsterRaw(monsterConfig.Key, monsterConfig.Value);
        }

        foreach (KeyValuePair<BuildingKind, pint> buildingConfig in config.BuildingLevel)
        {
            UpgradeBuildingRaw(buildingConfig.Key, buildingConfig.Value);
        }
        CheckHero();
    }

    /// <summary>
    /// Each default-unlocked level goes through UnlockLevel, so its minimum-level grants are
    /// applied as well.
    /// </summary>
    public void SetupForCampaign(Campaign campaign)
    {
        CurrentCampaign = campaign;
        CampaignConfig config = CampaignSetup.Campaigns[campaign];
        CheckCampaign(campaign);
        if (!SessionProgress.ContainsKey(CurrentCampaignGroup))
        {
            SessionProgress.Add(CurrentCampaignGroup, new SessionProgress());
        }
        foreach (LevelConfig level in config.Levels.Where(x => x.UnlockedByDefault))
        {
            UnlockLevel(level);
        }
        if (!Gold.ContainsKey(campaign))
            Gold.Add(campaign, 0);
    }

    /// <summary>
    /// Ensures the current hero has every table it needs. A new hero gets level 1, experience and
    /// skill points at 0, and every SkillKind at InitialSkillLevel. An existing hero gets renamed
    /// skills migrated and any SkillKind added since. Equipped slot arrays are sized from SlotCount
    /// only when first created.
    /// </summary>
    public void CheckHero()
    {
        CheckCampaign(CurrentCampaign);
        if (!HeroLevel.ContainsKey(HeroMonster))
        {
            HeroLevel[HeroMonster] = 1;
        }
        if (!HeroSkillLevel.ContainsKey(HeroMonster))
        {
            HeroSkillLevel.Add(HeroMonster, new Dictionary<SkillKind, pint>());
            Experience[HeroMonster] = 0;
            SkillPoints[HeroMonster] = 0;
            foreach (SkillKind kind in Enum.GetValues(typeof (SkillKind)))
            {
                HeroSkillLevel[HeroMonster].Add(kind, ExpSetup.InitialSkillLevel);
            }
        }
        else
        {
            PortSkills();
            Dictionary<SkillKind, pint> monsterSkills = HeroSkillLevel[HeroMonster];
            foreach (SkillKind kind in Enum.GetValues(typeof (SkillKind)))
            {
                if (!monsterSkills.ContainsKey(kind))
                {
                    Debug.Log("Add skill " + kind + " to " + HeroMonster);
                    monsterSkills.Add(kind, ExpSetup.InitialSkillLevel);
                }
            }
        }

        if (!EquippedArtifacts.ContainsKey(HeroMonster))
        {
            EquippedArtifacts.Add(HeroMonster, new Dictionary<ArtifactSlot, int[]>());
            foreach (KeyValuePair<ArtifactSlot, int> pair in ArtifactsSetup.SlotCount)
            {
                EquippedArtifacts[HeroMonster].Add(pair.Key, new int[pair.Value]);
            }
        }
    }

    /// <summary>
    /// Scales the gain by the Wisdom value and rounds up: 10 exp with 1.25 gives 13, and a missing
    /// Wisdom config gives 0. Experience is always added, but level-ups happen only below the max
    /// level. The loop repeats, so one large gain can pass several thresholds, re-reading the next
    /// threshold after each level.
    /// </summary>
    public void AddExpRaw(int exp)
    {
        float boost = GetSkillValue(SkillKind.Wisdom, 0);
        Experience[HeroMonster] = Experience[HeroMonster] + Mathf.CeilToInt(exp*boost);
        if (!IsHeroAtMaxLevel())
        {
            if (The.Players.Local.Hero != null)
            {
                The.ui.SpawnExperienceText(exp);
            }
            while (true)
            {
                float expForNextLevel = GetExpForNextLevel();
                if (Experience[HeroMonster] >= expForNextLevel && Experience[HeroMonster] >= expForNextLevel)
                {
                    Music.Play(MusicTrackKind.Winner);
                    The.Players.Local.OnHeroLevelUp();
                    OnHeroLevelUp();
                    // Saves softly only when this instance is the session's active save, never for
                    // clones.
                    if (this == Session.Save)
                    {
                        Session.SoftSave();
                    }
                }
                else
                {
                    UpdateExpirience();
                    break;
                }
            }
        }
    }

    public int GetLeftExpTillLevelup()
    {
        // ExpForLevel values are compared against total experience, so this is the next threshold
        // minus current experience.
        return (int) GetExpForNextLevel() - CurrentExperience;
    }

    /// <summary>
    /// Passes the current experience, the threshold below it and the next one, plus hero level and
    /// skill points, to the listener.
    /// </summary>
    internal void UpdateExpirience()
    {
        if (expListener != null)
        {
            float expForNextLevel = GetExpForNextLevel();
            float expForPrevLevel = GetExpForPrevLevel();
            expListener.UpdateData(CurrentExperience, expForPrevLevel, expForNextLevel, CurrentHeroLevel,
                CurrentSkillPoints);
        }
    }

    /// <summary>
    /// Each level adds one hero level and one skill point, then re-rolls the skill offer for the
    /// new level before reporting and showing the window.
    /// </summary>
    private void OnHeroLevelUp()
    {
        HeroLevel[HeroMonster] = HeroLevel[HeroMonster] + 1;
        SkillPoints[HeroMonster] = SkillPoints[HeroMonster] + 1;
        RollSkillsForUpgrade();
        StatisticCollector.HeroLevelReceived(HeroLevel[HeroMonster]);
        if (Session.IntegrationService != null)
        {
            Session.IntegrationService.OnLevelUp(HeroLevel[HeroMonster]);
        }
        if (!The.gameLogic.GameEnded)
        {
            ShowLevelupWindow(true);
        }
        if (player != null)
        {
            player.ApplySpellConfigs();
        }
    }

    private void ShowLevelupWindow(bool withParticles)
    {
        if (The.gameLogic != null)
        {
            The.gameLogic.gui.ShowLevelupWindow(withParticles);
        }
        else
        {
            throw new Exception("The.gameLogic = null, while calling ShowLevelupWindow");
        }
    }

    /// <summary>
    /// Spends one point, raises the skill, re-applies skills and spells to the match player and
    /// re-rolls the offer. The listener is refreshed whether or not the upgrade happened.
    /// </summary>
    internal void UpgradeSkill(SkillKind skill)
    {
        if (CanUpgradeSkill(skill))
        {
            CurrentHeroSkillLevel[skill] = CurrentHeroSkillLevel[skill] + 1;
            SkillPoints[HeroMonster] = SkillPoints[HeroMonster] - 1;
            if (player != null)
            {
                player.ApplyHeroSkills();
                player.ApplySpellConfigs();
            }
            StatisticCollector.HeroSkillUpgraded(skill, CurrentHeroSkillLevel[skill], CurrentHeroLevel);
            RollSkillsForUpgrade();
        }
        else
        {
            Debug.Log("Cannot upgrade " + skill);
        }
        UpdateExpirience();
    }

    /// <summary>
    /// False when the skill has no config in this campaign, when no points are left, or when the
    /// skill is at its configured MaxLevel.
    /// </summary>
    private bool CanUpgradeSkill(SkillKind skill)
    {
        var skillConfig = ExpSetup.GetSkillConfig(CurrentCampaign, skill);
        if (skillConfig == null)
            return false;
        return CurrentSkillPoints > 0 && CurrentHeroSkillLevel[skill] < skillConfig.MaxLevel;
    }

    private bool IsHeroAtMaxLevel()
    {
        return CurrentHeroLevel >= ExpSetup.MaxHeroLevel;
    }

    internal int GetExpForNextLevel()
    {
        return ExpSetup.ExpForLevel.GetIntValue(CurrentHeroLevel + 1);
    }

    /// <summary>
    /// Starts at the current level's threshold and steps down while it is above current experience
    /// and positive. For level 5 with 900 exp, where level 5 needs 1000 and level 4 needs 700, it
    /// returns 700.
    /// </summary>
    internal float GetExpForPrevLevel()
    {
        float expForLevel = ExpSetup.ExpForLevel.GetValue(CurrentHeroLevel);
        int level = 0;
        while (expForLevel > CurrentExperience && expForLevel > 0)
        {
            level++;
            expForLevel = ExpSetup.ExpForLevel.GetValue(CurrentHeroLevel - level);
        }
        return expForLevel;
    }

    public void SetRace(Race race)
    {
        Race = race;
        HeroMonster = MultiplayerSetup.HeroMonster[race];
    }


    /// <summary>
    /// Replaces spells and units in the current group with the race's allowed lists, and sets hero
    /// level from the hero monster's unit level, which throws if the hero is not in the allowed
    /// list. Validate then reassigns Race and HeroMonster whenever the current campaign has an
    /// InitialHumanPlayer.
    /// </summary>
    public void SetSkirmishOrMultiplayerRace(Race race)
    {
        Race = race;
        HeroMonster = MultiplayerSetup.HeroMonster[race];
        HeroSpellLevel.Clear();
        UnlockSpells(MultiplayerSetup.AllowedSpells[race]);
        MonsterLevel.Clear();
        UnlockMonstersRaw(MultiplayerSetup.AllowedMobs[race]);
        HeroLevel[HeroMonster] = MonsterLevel[HeroMonster];
        Validate();
    }

    /// <summary>
    /// Checks in order: Campaign.None is always available, no service means unavailable, then any
    /// one of hero level above 1, a completed level in that campaign, VIP not needed or premium
    /// held, enough rubies, or enough friends makes it available.
    /// </summary>
    public bool IsCampaignAvailable(Campaign campaign)
    {
        if (campaign == Campaign.None)
        {
            Debug.Log("'None' campaign is available");
            return true;
        }
        if (Session.IntegrationService == null)
        {
            Debug.Log("IntegrationService = null");
            return false;
        }
        if (CurrentHeroLevel > 1)
        {
            Debug.Log("Hero level: " + CurrentHeroLevel);
            return true;
        }
        if (GetCompletedLevelsCount(campaign) > 0)
        {
            return true;
        }
        if (!CampaignSetup.Campaigns[campaign].NeededVip || Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
        {
            return true;
        }
        if (Session.IntegrationService.Get(WealthType.RUBIES) >= CampaignSetup.Campaigns[campaign].NeededRuby)
        {
            return true;
        }
        if (Session.IntegrationService.GetFriends().Count >= CampaignSetup.Campaigns[campaign].NeededFriends)
        {
            Debug.Log(Session.IntegrationService.GetFriends().Count);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Also requires the campaign to appear in GlobalSetup.AllowedCampaigns, so a campaign can be
    /// unlocked in the save yet not offered.
    /// </summary>
    public bool IsCampaignUnlocked(Campaign campaign)
    {
        return UnlockedCampaigns.ContainsKey(campaign) && UnlockedCampaigns[campaign] == 1 &&
               GlobalSetup.AllowedCampaigns.Contains(campaign);
    }

    public bool IsCampaignCompleted(Campaign campaign)
    {
        return CompletedCampaigns.ContainsKey(campaign) && CompletedCampaigns[campaign] == 1;
    }

    /// <summary>
    /// The campaign setup and initial merge run only on an actual change. Pending login bonuses are
    /// applied on every call and then cleared, so each bonus is applied once.
    /// </summary>
    public void ChangeCampaign(Campaign newCampaign)
    {
        if (newCampaign != CurrentCampaign)
        {
            SetupForCampaign(newCampaign);
            Merge(CampaignSetup.Campaigns[newCampaign].InitialHumanPlayer);
        }
        if (Session.IntegrationService != null)
        {
            foreach (BonusResponse bonus in Session.IntegrationService.LoginData.bonuses)
            {
                ApplyBonus(bonus);
            }
            Session.IntegrationService.LoginData.bonuses.Clear();
        }
        Validate();
    }

    /// <summary>
    /// Pre-increment: the first serial is 1 and each call returns a new value. The counter lives in
    /// the save, so serials stay unique across sessions.
    /// </summary>
    public int GenerateArtifactSerial()
    {
        return ++ArtifactSerialGenerator;
    }

    /// <summary>
    /// The sale price is credited before the artifact is destroyed. The statistics call after
    /// destruction reads only the kind and level.
    /// </summary>
    public bool SellArtifact(Artifact artifact)
    {
        if (!OwnsArtifact(artifact))
        {
            Debug.Log("Destroyed artifact");
            DestroyArtifact(artifact);
            return false;
        }
        int price = artifact.GetSellPrice();
        AddGold(price);
        DestroyArtifact(artifact);
        StatisticCollector.ReportArtifactSell(artifact.ArtifactKind, artifact.Level);
        return true;
    }

    private bool OwnsArtifact(Artifact artifact)
    {
        return Artifacts.ContainsKey(artifact.Serial);
    }

    /// <summary>
    /// Writes the serial into the first empty position of its slot type and returns false when
    /// every position is taken. Hero skills are re-applied either way.
    /// </summary>
    public bool EquipArtifact(Artifact artifact)
    {
        if (!OwnsArtifact(artifact))
            return false;
        bool equipped = false;
        Debug.Log("Session equip artifact for " + HeroMonster + ": " + artifact.ArtifactKind);
        ArtifactSlot slot = artifact.GetSlot();
        for (int i = 0; i < ArtifactsSetup.SlotCount[slot]; i++)
        {
            if (EquippedArtifacts[HeroMonster][slot].Length > i && EquippedArtifacts[HeroMonster][slot][i] == 0)
            {
                EquippedArtifacts[HeroMonster][slot][i] = artifact.Serial;
                equipped = true;
                break;
            }
        }
        if (player != null)
        {
            player.ApplyHeroSkills();
        }
        return equipped;
    }

    /// <summary>
    /// Clears every position of the slot type that holds this serial, then re-applies hero skills.
    /// </summary>
    public void UnequipArtifact(Artifact artifact)
    {
        if (!OwnsArtifact(artifact))
            return;
        if (IsEquipped(artifact))
        {
            Debug.Log(artifact);
            Debug.Log("Session Unequip artifact from " + HeroMonster + ":" + artifact.ArtifactKind);
            ArtifactSlot slot = artifact.GetSlot();
            for (int i = 0; i < ArtifactsSetup.SlotCount[slot]; i++)
            {
                Debug.Log("Checking slot " + slot + " " + i + "/" + ArtifactsSetup.SlotCount[slot]);
                if (EquippedArtifacts[HeroMonster][slot].Length > i &&
                    EquippedArtifacts[HeroMonster][slot][i] == artifact.Serial)
                {
                    Debug.Log("Unequip artifact " + slot + " " + i + "/" + artifact.ArtifactKind + "/" +
                              artifact.Serial);
                    EquippedArtifacts[HeroMonster][slot][i] = 0;
                    if (artifact.CurrentSlot != null)
                    {
                        artifact.CurrentSlot.SetArtifact(null);
                    }
                }
                else
                {
                    Debug.Log("Not uneqip artifact " + slot + " " + i + "/" + artifact.ArtifactKind);
                }
            }
            if (player != null)
            {
                player.ApplyHeroSkills();
            }
        }
    }

    /// <summary>
    /// Wears each equipped artifact by match duration over its lifetime: a 300 s match with a 3000
    /// s lifetime removes 0.1, clamped to 0..1. Artifacts that were usable before and are not
    /// usable after are recorded as broken and unequipped. The ToArray snapshot is taken before any
    /// unequipping.
    /// </summary>
    public void OnFinishLevel()
    {
        float time = The.gameLogic.GetGameDuration();
        foreach (Artifact artifact in GetEquippedArtifacts(true).ToArray())
        {
            float durabilityLifeTime = artifact.Config.DurabilityLifeTime;
            bool canBeEquipped = artifact.CanBeEquipped();
            artifact.Durability = Mathf.Clamp01(artifact.Durability - time/durabilityLifeTime);
            if (canBeEquipped && !artifact.CanBeEquipped())
            {
                gameInfo.BrokenArtifacts.Add(artifact);
                UnequipArtifact(artifact);
            }
        }
    }

    /// <summary>
    /// Payment comes first (gold, or the ruby equivalent from GetGoldCostInRubies) and is kept
    /// whatever the roll gives. A roll below the upgrade probability raises the level, while any
    /// other roll sets durability to 0 and unequips. False is returned both for a failed payment
    /// and for a failed roll.
    /// </summary>
    public bool TryToUpgradeArtifact(Artifact artifact, bool forRubies = false)
    {
        if (!OwnsArtifact(artifact))
            return false;
        int price = artifact.GetUpgradeCost();
        if (forRubies)
        {
            var rubiesCost = IntegrationService.GetGoldCostInRubies(price);
            if (!Session.IntegrationService.Consume(WealthType.RUBIES, rubiesCost, TransactionType.UpgradeArtifact))
            {
                return false;
            }
        }
        else
        {
            if (!ConsumeGold(price)) return false;
        }
        float upgradeProbability = artifact.GetUpgradeProbability();
        float chance = Random.value;
        // With cheats on, LuckyRandom forces 0, which succeeds for any positive probability.
        // Otherwise the roll is forced to 1, which fails for any probability up to 1.
        if (GlobalSetup.Cheats)
        {
            if (Session.LuckyRandom)
            {
                chance = 0;
            }
            else
            {
                chance = 1f;
            }
        }
        if (chance < upgradeProbability)
        {
            artifact.IncreaseLevel();
            StatisticCollector.ReportSuccessfulUpgrade(artifact.ArtifactKind, artifact.Level.GetValue());
            return true;
        }
        artifact.Durability = 0f;
        UnequipArtifact(artifact);
        StatisticCollector.ReportFailedUpgrade(artifact.ArtifactKind, artifact.Level.GetValue());
        return false;
    }

    /// <summary>
    /// Repairs cost rubies only. Durability above 0.9999 counts as full, so a nearly full artifact
    /// is not charged.
    /// </summary>
    public bool RepairArtifact(Artifact artifact)
    {
        if (!OwnsArtifact(artifact))
            return false;
        if (artifact.Durability > 0.9999f)
        {
            Debug.Log("Already repaired!");
            return false;
        }
        int cost = artifact.GetRepairPrice();
        if (Session.IntegrationService.Consume(WealthType.RUBIES, cost, TransactionType.RepairArtifact))
        {
            Debug.Log("Repaired!");
            artifact.Durability = 1f;
            EquipmentScreen.UpdateButtons();
            return true;
        }
        else
        {
            Debug.Log("Dont fits! repaired!");
            EquipmentScreen.UpdateButtons();
            return false;
        }
    }

    /// <summary>
    /// Marks the current campaign completed, unlocks endless mode when the config enables it, and
    /// re-checks which campaigns its completion unlocks.
    /// </summary>
    public void CompleteCurrentCampaign()
    {
        CompletedCampaigns[CurrentCampaign] = 1;
        if (CampaignSetup.Campaigns[CurrentCampaign].IsEndlessEnabled())
        {
            EndlessUnlocked[CurrentCampaign] = 1;
        }
        OnFinishCampaign(CurrentCampaign);
    }

    private void OnFinishCampaign(Campaign campaign)
    {
        CheckCampaignsForUnlock();
    }

    /// <summary>
    /// Both read CompletedEndlessCount directly, and the next endless level is one past the highest
    /// completed.
    /// </summary>
    public int GetCompletedEndlessCount()
    {
        return CompletedEndlessCount[CurrentCampaign];
    }

    public int GetNextEndlessLevel()
    {
        return CompletedEndlessCount[CurrentCampaign] + 1;
    }

    public bool WasFinalScreenShowed()
    {
        return FinalScreenShowed.ContainsKey(CurrentCampaign) && FinalScreenShowed[CurrentCampaign] == 1;
    }

    public bool IsEndlessUnlocked()
    {
        return EndlessUnlocked.ContainsKey(CurrentCampaign) && EndlessUnlocked[CurrentCampaign] == 1;
    }

    /// <summary>
    /// Produces a debug line "? Completed: {completed level count} {campaign} ${gold}{+bonus}
    /// Upgrades: {spell levels + unit levels} Hero: {sum of hero skill levels} lvl". A "?" stands
    /// in where gold or hero data is missing.
    /// </summary>
    public string GetDescription()
    {
        int stars = GetCompletedLevelsCount(CurrentCampaign);
        return string.Format("{0} Completed: {1} {2} ${3}{6} Upgrades: {4} Hero: {5} lvl",
            "?"
            , stars, CurrentCampaign
            , Gold.ContainsKey(CurrentCampaign) ? Gold[CurrentCampaign].ToString() : "?"
            , HeroSpellLevel.Sum(x => x.Value) + MonsterLevel.Sum(x => x.Value)
            , HeroSkillLevel.ContainsKey(HeroMonster) ? HeroSkillLevel[HeroMonster].Sum(x => x.Value).ToString() : "?"
            , BonusGold > 0 ? "+" + BonusGold : string.Empty
        );
    }

    /// <summary>
    /// Produces the semicolon-separated description stored beside each save: local time as
    /// yyyy-MM-dd HH:mm, device name, per-campaign gold, per-campaign completed counts, spell, unit
    /// and building level sums, and finally unlocked campaigns joined by commas.
    /// GetDescriptionFromText reads back the first two fields.
    /// </summary>
    public string GetPackedNiceDescription()
    {
        StringBuilder builder = new StringBuilder();
        Utils.AppendSemicolon(builder, string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now));
        Utils.AppendSemicolon(builder, Utils.GetDeviceName());
        var gold = GetGoldByCampaign();
        Utils.AppendList(builder, gold);
        var stars = GetCompletedLevelsByCampaign();
        Utils.AppendList(builder, stars);
        Utils.AppendSemicolon(builder, HeroSpellLevel.Sum(x => x.Value).ToString());
        Utils.AppendSemicolon(builder, MonsterLevel.Sum(x => x.Value).ToString());
        Utils.AppendSemicolon(builder, BuildingLevel.Sum(x => x.Value).ToString());
        bool first = true;
        foreach (KeyValuePair<Campaign, pint> pair in UnlockedCampaigns)
        {
            if (!first) builder.Append(",");
            first = false;
            builder.Append(pair.Key);
        }
        return builder.ToString();
    }

    /// <summary>
    /// The per-campaign lists follow UnlockedCampaigns enumeration order. Gold falls back to 0 for
    /// campaigns without an entry.
    /// </summary>
    private IEnumerable<int> GetGoldByCampaign()
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<Campaign, pint> pair in UnlockedCampaigns)
        {
            list.Add(Gold.ContainsKey(pair.Key) ? Gold[pair.Key] : 0);
        }
        return list;
    }

    private IEnumerable<int> GetCompletedLevelsByCampaign()
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<Campaign, pint> pair in UnlockedCampaigns)
        {
            int complete = 0;
            foreach (LevelConfig levelConfig in CampaignSetup.Campaigns[pair.Key].Levels)
            {
                if (IsLevelCompleted(levelConfig.Name))
                    complete++;
            }
            list.Add(complete);
        }
        return list;
    }

    /// <summary>
    /// Skips campaigns without an InitialHumanPlayer or without a hero level entry, so this list
    /// can be shorter than the campaign list. Only the current group's HeroLevel is read.
    /// </summary>
    private IEnumerable<int> GetHeroLevelByCampaign()
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<Campaign, pint> pair in UnlockedCampaigns)
        {
            if (CampaignSetup.Campaigns.ContainsKey(pair.Key))
            {
                pint hero;
                var progress = CampaignSetup.Campaigns[pair.Key].InitialHumanPlayer;
                if (progress != null &&
                    HeroLevel.TryGetValue(progress.HeroMonster, out hero))
                {
                    list.Add(hero);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// The spell and unit lists sum levels of the campaign's race from the current group's tables,
    /// and skip campaigns without an InitialHumanPlayer.
    /// </summary>
    private IEnumerable<int> GetSpellsByCampaign()
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<Campaign, pint> pair in UnlockedCampaigns)
        {
            int spells = 0;
            var progress = CampaignSetup.Campaigns[pair.Key].InitialHumanPlayer;
            if (progress != null)
            {
                Race race = progress.Race;
                foreach (KeyValuePair<SpellKind, pint> spellPair in HeroSpellLevel)
                {
                    if (race == SpellsSetup.GetSpellConfig(spellPair.Key).Race)
                    {
                        spells += spellPair.Value;
                    }
                }
                list.Add(spells);
            }
        }
        return list;
    }

    private IEnumerable<int> GetUnitsByCampaign()
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<Campaign, pint> pair in UnlockedCampaigns)
        {
            int units = 0;
            var progress = CampaignSetup.Campaigns[pair.Key].InitialHumanPlayer;
            if (progress != null)
            {
                Race race = progress.Race;
                foreach (KeyValuePair<MonsterKind, pint> monsterPair in MonsterLevel)
                {
                    if (race == MonstersSetup.GetMonsterConfig(monsterPair.Key).UnitConfig.Race)
                    {
                        units += monsterPair.Value;
                    }
                }
                list.Add(units);
            }
        }
        return list;
    }

    /// <summary>
    /// Fills the localized "SaveMergeButton" template with the date and device from the packed
    /// description plus comma-joined per-campaign lists.
    /// </summary>
    public string GetNiceDescription(SaveNiceDescription description)
    {
        var stars = GetCompletedLevelsByCampaign();
        var gold = GetGoldByCampaign();
        var heroes = GetHeroLevelByCampaign();
        var spells = GetSpellsByCampaign();
        var units = GetUnitsByCampaign();
        return string.Format(Localization.Localize("SaveMergeButton"),
            description.DateTime, description.Device,
            string.Join(", ", UnlockedCampaigns.Keys.Select(x => Localization.Localize(x.ToString())).ToArray()),
            string.Join(", ", stars.Select(x => x.ToString()).ToArray()),
            string.Join(", ", gold.Select(x => x.ToString()).ToArray()),
            string.Join(", ", heroes.Select(x => x.ToString()).ToArray()),
            string.Join(", ", spells.Select(x => x.ToString()).ToArray()),
            string.Join(", ", units.Select(x => x.ToString()).ToArray())
        );
    }

    /// <summary>
    /// True once any win at that difficulty was recorded, because entries are only created by
    /// UpdateLevelStars.
    /// </summary>
    public bool IsLevelCompletedAt(string levelName, DifficultyLevel mode)
    {
        if (!CompletedLevelsByDifficulty.ContainsKey(levelName))
        {
            return false;
        }
        return CompletedLevelsByDifficulty[levelName].ContainsKey(mode);
    }

    /// <summary>
    /// Counts stars as the endless count times 4 plus 1 to 4 per level by best difficulty. Two
    /// endless missions, one Hard level and one Easy level give 8+3+1 = 12.
    /// </summary>
    public int GetEarnedStars(Campaign campaign)
    {
        int i = 0;
        pint endlessCount;
        if (CompletedEndlessCount.TryGetValue(campaign, out endlessCount))
            i += endlessCount * StarsPerEndlessMission;

        foreach (LevelConfig lc in CampaignSetup.Campaigns[campaign].Levels)
        {
            if (CompletedLevels.ContainsKey(lc.Name))
            {
                switch (CompletedLevels[lc.Name])
                {
                    case DifficultyLevel.Easy:
                        i += 1;
                        break;
                    case DifficultyLevel.Normal:
                        i += 2;
                        break;
                    case DifficultyLevel.Hard:
                        i += 3;
                        break;
                    case DifficultyLevel.Insane:
                        i += 4;
                        break;
                }
            }
        }
        return i;
    }

    /// <summary>
    /// Never reports less than the campaign's configured total.
    /// </summary>
    public int GetTotalStars(Campaign campaign)
    {
        return Mathf.Max(GetTotalStarsEarnedAndBought(campaign), CampaignSetup.Campaigns[campaign].GetTotalStars());
    }

    /// <summary>
    /// As a side effect, adds a zero StarsBought entry when one is missing.
    /// </summary>
    public int GetTotalStarsEarnedAndBought(Campaign campaign)
    {
        if (!StarsBought.ContainsKey(campaign))
            StarsBought.Add(campaign, 0);
        return GetEarnedStars(campaign) + StarsBought[campaign];
    }

    /// <summary>
    /// Adds leftAmount to the level's difficulty as an enum value and records it through
    /// UpdateLevelStars. None and Insane are left unchanged.
    /// </summary>
    private void IncreaseStarsCount(string levelName, int leftAmount)
    {
        if (CompletedLevels.ContainsKey(levelName))
        {
            switch (CompletedLevels[levelName])
            {
                case DifficultyLevel.None:
                    return;
                case DifficultyLevel.Easy:
                case DifficultyLevel.Normal:
                case DifficultyLevel.Hard:
                    UpdateLevelStars(levelName, (DifficultyLevel)(CompletedLevels[levelName] + leftAmount));
                    break;
                case DifficultyLevel.Insane:
                    return;
            }
        }
    }

    /// <summary>
    /// Spends bought stars on completed levels in list order, raising each toward Insane: Easy
    /// takes up to 3, Normal 2 and Hard 1. Only what is left is banked in StarsBought. With 4 stars
    /// and levels [Easy, Normal], Easy gets 3, Normal gets 1, left becomes -1 and nothing is
    /// banked. Requires IntegrationService to be non-null.
    /// </summary>
    public void BuyStars(int amount)
    {
        int left = amount;
        foreach (LevelConfig lc in CampaignSetup.Campaigns[CurrentCampaign].Levels)
        {
            if (left > 0 && CompletedLevels.ContainsKey(lc.Name))
            {
                switch (CompletedLevels[lc.Name])
                {
                    case DifficultyLevel.Easy:
                        IncreaseStarsCount(lc.Name, Math.Min(left, 3));
                        left = left - 3;
                        break;
                    case DifficultyLevel.Normal:
                        IncreaseStarsCount(lc.Name, Math.Min(left, 2));
                        left = left - 2;
                        break;
                    case DifficultyLevel.Hard:
                        IncreaseStarsCount(lc.Name, Math.Min(left, 1));
                        left -= 1;
                        break;
                    case DifficultyLevel.Insane:
                        break;
                }
            }
        }
        StarsBought[CurrentCampaign] = StarsBought[CurrentCampaign] + Math.Max(left, 0);
        Session.IntegrationService.OnRubiesChanged();
    }

    /// <summary>
    /// A level name the campaign does not know counts as having enough stars.
    /// </summary>
    public bool IsStarsEnoughtForLevel(string levelName, Campaign campaign)
    {
        LevelConfig level = CampaignSetup.Campaigns[campaign].GetLevelByName(levelName);
        if (level != null)
        {
            return IsStarsEnoughtForLevel(level.Index, campaign);
        }
        return true;
    }

    private bool IsStarsEnoughtForLevel(int levelIndex, Campaign campaign)
    {
        return GetTotalStarsEarnedAndBought(campaign) >=
               CampaignSetup.Campaigns[campaign].GetNeededStartForLevel(levelIndex);
    }

    /// <summary>
    /// Raised by UnlockLevel and recomputed by Validate; GetMaxUnlockedLevel returns it.
    /// </summary>
    private int maxUnlockedLevelIndex;
    private UpgradeScreen upgradeScreen;

    /// <summary>
    /// Returns the skill's value at its current level plus addLevel (letting callers preview an
    /// upgrade), plus the part that scales with hero level. A skill missing from the campaign logs
    /// an error and returns 0.
    /// </summary>
    public float GetSkillValue(SkillKind skillKind, int addLevel)
    {
        int skillLevel = CurrentHeroSkillLevel[skillKind] + addLevel;
        SkillConfig skillConfig = ExpSetup.GetSkillConfig(CurrentCampaign, skillKind);
        if (skillConfig == null)
        {
            Debug.LogError("No such skill " + skillKind + " for campaign: " + CurrentCampaign);
            return 0;
        }
        return skillConfig.Value.GetValue(skillLevel) + skillConfig.ValueByHeroLevel.GetValue(CurrentHeroLevel);
    }

    /// <summary>
    /// Lazy: the offer is rolled and stored only when enumeration starts and none exists for the
    /// hero.
    /// </summary>
    public IEnumerable<SkillKind> GetSkillsForUpgrade()
    {
        if (!SessionProgress[CurrentCampaignGroup].SkillsForUpgrade.ContainsKey(HeroMonster))
        {
            RollSkillsForUpgrade();
        }
        foreach (int skill in CurrentSkillsForUpgrade)
        {
            yield return (SkillKind) skill;
        }
    }

    /// <summary>
    /// Builds an offer of up to three skills. First come mandatory skills whose table has a value
    /// at the current hero level and that can be upgraded. The rest are weighted draws among the
    /// campaign's upgradable skills not yet chosen. With weights A=1 and B=3, a roll of 0.5 picks A
    /// and a roll of 2.0 picks B. Drawing stops early when no candidates remain.
    /// </summary>
    private void RollSkillsForUpgrade()
    {
        List<SkillKind> rolled = new List<SkillKind>();
        foreach (KeyValuePair<SkillKind, nfloat> pair in ExpSetup.MandatorySkillsForLevelup)
        {
            if (pair.Value.GetIntValue(CurrentHeroLevel).HasValue
                && CanUpgradeSkill(pair.Key))
            {
                rolled.Add(pair.Key);
            }
        }
        while (rolled.Count < 3)
        {
            Dictionary<SkillKind, float> weitedSkillsProbability = new Dictionary<SkillKind, float>();
            float sumProb = 0;
            foreach (KeyValuePair<SkillKind, lfloat> pair in ExpSetup.SkillsWeightForLevelup)
            {
                if (ExpSetup.GetSkillsForCampaign(CurrentCampaign).ContainsKey(pair.Key)
                    && CanUpgradeSkill(pair.Key)
                    && !rolled.Contains(pair.Key))
                {
                    float value = pair.Value.GetValue(CurrentHeroLevel);
                    sumProb += value;
                    weitedSkillsProbability.Add(pair.Key, value);
                }
            }
            if (weitedSkillsProbability.Count == 0)
            {
                break;
            }
            float roll = Random.Range(0, sumProb);
            foreach (KeyValuePair<SkillKind, float> pair in weitedSkillsProbability)
            {
                if (roll < pair.Value)
                {
                    rolled.Add(pair.Key);
                    break;
                }
                roll -= pair.Value;
            }
        }
        // Mandatory skills alone can exceed three, so the list is cut back to the first three
        // before storing.
        if (rolled.Count > 3)
        {
            rolled.RemoveRange(3, rolled.Count - 3);
        }
        // Stored as ints per hero in the current group, where CurrentSkillsForUpgrade reads them.
        SessionProgress[CurrentCampaignGroup].SkillsForUpgrade[HeroMonster] = rolled.Select(x => (int) x).ToArray();
    }

    public float GetDropMultiplier()
    {
        return GetSkillValue(SkillKind.Luck, 0);
    }

    public void SetCurrentHeroLevel(int heroLevel)
    {
        HeroLevel[HeroMonster] = heroLevel;
    }

    public void SetCurrentHeroSkillLevel(SkillKind skill, int skillLevel)
    {
        HeroSkillLevel[HeroMonster][skill] = skillLevel;
    }

    /// <summary>
    /// An artifact kind can drop only while none of that kind is owned; a null table allows every
    /// kind.
    /// </summary>
    public bool CanDropArtifact(ArtifactKind artifact)
    {
        if (ArtifactCount == null)
            return true;

        int count;
        return !ArtifactCount.TryGetValue(artifact, out count) || count <= 0;
    }

    /// <summary>
    /// RUBIES changes nothing here. STARS and GOLD go to BuyStars and AddGold. ITEM parses the
    /// bonus name as an ArtifactKind and collects it, with a popup, at level max(1, amount),
    /// logging any parse or creation failure. Unknown reward types throw.
    /// </summary>
    public void ApplyBonus(BonusResponse bonus)
    {
        switch (bonus.rewardType)
        {
            case RewardType.RUBIES:
                break;
            case RewardType.STARS:
                BuyStars(bonus.amount);
                break;
            case RewardType.GOLD:
                AddGold(bonus.amount);
                break;
            case RewardType.ITEM:
                try
                {
                    ArtifactKind kind = (ArtifactKind) Enum.Parse(typeof (ArtifactKind), bonus.name);
                    Artifact artifact = CreateArtifact(kind, Mathf.Max(1, bonus.amount));
                    CollectArtifact(artifact);
                }
                catch (Exception e)
                {
                    Debug.LogError("Wrong artifact name in bonus:" + bonus.name + " exception:" + e);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }


    public void LoadUpgradeScreenOrNextLevel()
    {
        GuiBase.ShowDifficultySelector(null,Session.DetectNextUnlockedOrEndlessLevel());
    }

    /// <summary>
    /// Only in campaign mode, and only if some completed or default-unlocked level does not
    /// suppress the upgrade screen.
    /// </summary>
    public bool CanShowUpgradeScreen()
    {
        if (Session.GameType != GameType.Campaign)
        {
            return false;
        }
        foreach (LevelConfig level in CampaignSetup.Campaigns[CurrentCampaign].Levels)
        {
            if (IsLevelCompleted(level.Name) || level.UnlockedByDefault)
            {
                if (!level.DontShowUpgradeScreen)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the last level in list order that is unlocked but not completed, or null when there
    /// is none.
    /// </summary>
    public LevelConfig DetectNextUnlockedLevel()
    {
        LevelConfig unlockedCampaignLevel = null;
        foreach (LevelConfig level in CampaignSetup.Campaigns[CurrentCampaign].Levels)
        {
            if (IsLevelUnlocked(level.Name) && !IsLevelCompleted(level.Name))
            {
                unlockedCampaignLevel = level;
            }
        }
        return unlockedCampaignLevel;
    }

    public void AddBonusGold(int amount)
    {
        BonusGold = BonusGold + amount;
    }

    /// <summary>
    /// Moves all pending bonus gold into the current campaign, and reports false when there was
    /// none.
    /// </summary>
    public bool ApplyGoldBonus()
    {
        if (BonusGold > 0)
        {
            Gold[CurrentCampaign] = Gold[CurrentCampaign] + BonusGold;
            Debug.Log("Adding bonus gold " + BonusGold + " to " + CurrentCampaign + " Total = " + Gold[CurrentCampaign]);
            BonusGold = 0;
            return true;
        }
        return false;
    }


    /// <summary>
    /// Neutral artifacts always fit. Otherwise the race must match the current campaign's
    /// InitialHumanPlayer, which must be non-null.
    /// </summary>
    public bool IsArtifactsFitsRace(Artifact art)
    {
        return art.Config.Race == Race.Neutral ||
               art.Config.Race == CampaignSetup.Campaigns[CurrentCampaign].InitialHumanPlayer.Race;
    }

    /// <summary>
    /// Removes the campaign's level records and per-campaign flags, the initial hero's entries, and
    /// the race's spells, units, artifacts and buildings, then sets the campaign up again from its
    /// initial config. Progress is stored per campaign group, so other campaigns sharing that group
    /// lose the same hero and race entries. UnlockedCampaigns is kept.
    /// </summary>
    public void ResetCampaign(Campaign campaign)
    {
        CampaignConfig c = CampaignSetup.Campaigns[campaign];
        foreach (LevelConfig level in c.Levels)
        {
            CompletedLevels.Remove(level.Name);
            CompletedLevelsByDifficulty.Remove(level.Name);
            UnlockedLevels.Remove(level.Name);
            WinGoldByLevel.Remove(level.Name);
        }

        Gold.Remove(campaign);
        CompletedCampaigns.Remove(campaign);
        EndlessUnlocked.Remove(campaign);
        CompletedEndlessCount.Remove(campaign);
        FinalScreenShowed.Remove(campaign);
        StarsBought.Remove(campaign);

        SessionProgress p = SessionProgress[c.CampaignGroup];
        p.HeroLevel.Remove(c.InitialHumanPlayer.HeroMonster);
        p.SkillPoints.Remove(c.InitialHumanPlayer.HeroMonster);
        p.Experience.Remove(c.InitialHumanPlayer.HeroMonster);
        p.HeroSkillLevel.Remove(c.InitialHumanPlayer.HeroMonster);
        p.EquippedArtifacts.Remove(c.InitialHumanPlayer.HeroMonster);
        p.SkillsForUpgrade.Remove(c.InitialHumanPlayer.HeroMonster);

        foreach (SpellKind spell in TiersSetup.GetSpells(c.InitialHumanPlayer.Race, Int32.MaxValue))
        {
            p.HeroSpellLevel.Remove(spell);
        }
        foreach (MonsterKind mob in TiersSetup.GetMonsters(c.InitialHumanPlayer.Race, Int32.MaxValue))
        {
            p.MonsterLevel.Remove(mob);
        }
        // Iterates over a ToArray copy so entries can be removed from the dictionary during the
        // loop.
        foreach (var artPair in p.Artifacts.ToArray())
        {
            if (artPair.Value.Config.Race == c.InitialHumanPlayer.Race)
            {
                p.Artifacts.Remove(artPair.Key);
            }
        }
        foreach (BuildingKind building in Enum.GetValues(typeof (BuildingKind)))
        {
            if (building != BuildingKind.None &&
                BuildingsSetup.GetBuildingConfig(building).UnitConfig.Race == c.InitialHumanPlayer.Race)
            {
                p.BuildingLevel.Remove(building);
            }
        }

        SetupForCampaign(campaign);
        Merge(CampaignSetup.Campaigns[campaign].InitialHumanPlayer);
        Validate();
        Debug.Log("camoaign Progress Reset: " + campaign);
    }

    /// <summary>
    /// Splits a packed description on ';' and takes the first field as DateTime and the second,
    /// when present, as Device. Text without ';' becomes DateTime whole and Device stays unset.
    /// </summary>
    public static SaveNiceDescription GetDescriptionFromText(string descr)
    {
        SaveNiceDescription row = new SaveNiceDescription();
        string[] fields = descr.Split(new char[] {';'});
        if (fields.Length > 0)
        {
            row.DateTime = fields[0];
        }
        else
        {
            row.DateTime = descr.Substring(0, 17);
        }
        if (fields.Length > 1)
        {
            row.Device = fields[1];
        }
        return row;
    }
}
