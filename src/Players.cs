/*
 * Builds and indexes the participants of a match. DetectGameType classifies the loaded scene as
 * campaign, skirmish or dev when the session has no game type yet, prepares the campaign save, and
 * then calls CreatePlayers. CreatePlayers builds two main sides, A and B, with per-mode session
 * data, starting resources, controls and enemy lists. In campaigns it also adds
 * computer-controlled ally, against-all and neutral players. It registers everyone through
 * AddPlayer, links enemies and finally applies campaign level unlocks. Other code reads the
 * resulting players dictionary and role fields through GetPlayer and RemotePlayer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Registry of one match's PlayerClass objects: a dictionary keyed by Player id plus shortcut
/// fields by role, which this class fills only through AddPlayer.
/// </summary>
public class Players
{
    /// <summary>
    /// Last added player whose Control is Human; in a network game this is the side running on this
    /// machine.
    /// </summary>
    internal PlayerClass Local;
    internal PlayerClass Human;
    internal PlayerClass Computer;
    internal PlayerClass Network1;
    internal PlayerClass Network2;
    internal PlayerClass Neutral;
    /// <summary>
    /// Every registered player keyed by its Player id; keys are unique, so registering the same id
    /// twice throws from Dictionary.Add.
    /// </summary>
    internal Dictionary<Player, PlayerClass> players = new Dictionary<Player, PlayerClass>();

    /// <summary>
    /// The network slot that is not Local: Network2 when the local side is Network1, otherwise
    /// Network1. Outside network games, where AddPlayer never filled either network slot, it
    /// returns null.
    /// </summary>
    public PlayerClass RemotePlayer
    {
        get { return Local == Network1 ? Network2 : Network1;}
    }

    /// <summary>
    /// Adds the player to the dictionary, then updates the shortcuts: Local when it is
    /// human-controlled, and the field matching its Player id. Ids with no shortcut field
    /// (HumanAlly, ComputerAlly, AgainstAll) are reachable only through the dictionary.
    /// </summary>
    public void AddPlayer(PlayerClass player)
    {
        // Registers first, so a duplicate id throws before any shortcut field changes.
        players.Add(player.player, player);

        switch (player.Control)
        {
            case PlayerControl.Human:
            {
                Local = player;
                break;
            }
        }
        switch (player.player)
        {
            case Player.Human:
            {
                Human = player;
                break;
            }
            case Player.Computer:
            {
                Computer = player;
                break;
            }
            case Player.Network1:
            {
                Network1 = player;
                break;
            }
            case Player.Network2:
            {
                Network2 = player;
                break;
            }
            case Player.Neutral:
            {
                Neutral = player;
                break;
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException when the id was never registered; check players.ContainsKey
    /// first if absence is possible.
    /// </summary>
    public PlayerClass GetPlayer(Player player)
    {
        return players[player];
    }

    /// <summary>
    /// Linear search for the player bound to the given network connection; returns the first match
    /// or null. In this class only network games assign NetworkPlayer.
    /// </summary>
    public PlayerClass GetPlayer(NetworkPlayer networkPlayer)
    {
        foreach (KeyValuePair<Player, PlayerClass> pair in players)
        {
            if (pair.Value.NetworkPlayer == networkPlayer)
            {
                return pair.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves the session's game type from the loaded scene only while it is still Unknown. A
    /// type set earlier is kept and no detection runs, but campaign upgrades and player creation
    /// below still happen.
    /// </summary>
    public void DetectGameType()
    {
        if (Session.GameType == GameType.Unknown)
        {
            LevelConfig level = null;
            Campaign campaign = Campaign.None;
            // Searches every campaign's levels for one whose scene name matches the loaded scene;
            // the first campaign found with a match wins.
            foreach (CampaignConfig cc in CampaignSetup.Campaigns.Values)
            {
                // level is overwritten on each pass, so after the loop it is null unless a match
                // broke out of it.
                level = cc.Levels.FirstOrDefault(x => x.Scene == Application.loadedLevelName);
                if (level != null)
                {
                    campaign = cc.Campaign;
                    break;
                }
            }
            // A scene that belongs to no campaign is a skirmish map if it is listed in the
            // skirmish scene set; otherwise it is treated as a dev scene.
            if (level == null)
            {
                if (MultiplayerSetup.ScenesSets[MultiplayerKind.Skirmish].Contains(Application.loadedLevelName))
                {
                    Session.GameType = GameType.Skirmish;
                }
                else
                {
                    Session.GameType = GameType.Dev;
                }
            }
            else
            {
                Session.GameType = GameType.Campaign;
                Session.CurrentLevel = level;

                // A campaign run needs a save. An existing one is switched to this campaign;
                // otherwise a default save for it is created with the difficulty from DevSetup.
                Session.sessionPlayer = Session.LoadSave();
                if (Session.sessionPlayer == null)
                {
                    Session.sessionPlayer = SessionPlayer.CreateDefaultSave(campaign);
                    Session.sessionPlayer.DifficultyLevel = DevSetup.DifficultyLevel;
                }
                else
                {
                    Session.sessionPlayer.ChangeCampaign(campaign);
                }
                // Marks the detected level as unlocked in the save.
                Session.sessionPlayer.UnlockLevel(level);
            }
        }

        // Runs for any campaign session, whether it was detected here or set before. It relies on
        // Session.sessionPlayer and Session.CurrentLevel already being set.
        if (Session.GameType == GameType.Campaign)
        {
            Session.sessionPlayer.AutoUpgradeBuildings(Session.CurrentLevel);
        }

        // Players are created for every game type, once the session data above is ready.
        CreatePlayers();
    }

    /// <summary>
    /// Applies the campaign's and current level's unlocks to the human and computer PlayerClass
    /// objects. It reads them through The.Players rather than this instance, so this object must be
    /// the global The.Players with both Human and Computer registered. CreatePlayers calls it last,
    /// inside a try/catch.
    /// </summary>
    public void SetupPlayersForCampaignLevel()
    {
        PlayerClass human = The.Players.Human;
        PlayerClass computer = The.Players.Computer;
        LevelConfig level = Session.CurrentLevel;

        // Starting hero spells of the campaign's initial human player are unlocked at their
        // configured levels, both in the session save and for the current scene.
        foreach (KeyValuePair<SpellKind, pint> pair in Session.CurrentCampaignConfig.InitialHumanPlayer.SessionProgress.HeroSpellLevel)
        {
            human.sessionPlayer.UnlockSpellRaw(pair.Key, pair.Value);
            human.UnlockSpellForScene(pair.Key, pair.Value);
        }
        human.ResearchSpells(Session.CurrentCampaignConfig.ResearchedSpells);

        // These clears run before the level's Additional entries below are applied, so the flags
        // empty the scene lists first. For spells this also removes the starting spells unlocked
        // just above from HeroSpellLevel.
        if (level.OnlyAdditionalMonsters)
        {
            human.MonsterLevel.Clear();
        }

        if (level.OnlyAdditionalSpells)
        {
            human.HeroSpellLevel.Clear();
        }

        // Each Additional list is optional; null means the level adds nothing of that kind.
        if (level.AdditionalUnlockedMonsters != null)
        {
            human.UnlockMonstersForScene(level.AdditionalUnlockedMonsters);
        }

        if (level.AdditionalResearchedMonsters != null)
        {
            human.ResearchMonsters(level.AdditionalResearchedMonsters);
        }

        if (level.AdditionalUnlockedSpells != null)
        {
            human.UnlockSpellsForScene(level.AdditionalUnlockedSpells);
        }
        if (level.AdditionalResearchedSpells != null)
        {
            human.ResearchSpells(level.AdditionalResearchedSpells);
        }

        // Only the spell keys are used here; CreatePlayers already wrote their levels into the
        // computer's HeroSpellLevel.
        if (Session.CurrentLevel.AdditionalComputerSpells != null)
            foreach (var kpv in Session.CurrentLevel.AdditionalComputerSpells)
            {
                computer.ResearchSpell(kpv.Key, false);
            }
    }

    /// <summary>
    /// Builds the two main sides for the current game type. A is the Human or Network1 slot and B
    /// the Computer or Network2 slot. Each case fills session data, starting resources, ids,
    /// controls and enemy lists; the code after the switch then constructs, links and registers
    /// both sides. Calling it twice on the same instance throws on duplicate dictionary keys.
    /// </summary>
    public void CreatePlayers()
    {
        SessionPlayer sessionPlayerHuman = null;
        SessionPlayer sessionPlayerComputer = null;
        GameResources initialHumanResources = null;
        GameResources initialComputerResources = null;
        Player playerA;
        Player playerB;
        PlayerControl controlA;
        PlayerControl controlB;
        List<Player> enemiesForB = new List<Player>();
        List<Player> enemiesForA = new List<Player>();
        // Allies default to the matching ally slot for every game type; enemy lists start empty
        // and each case fills them.
        List<Player> alliesForA = new List<Player> {Player.HumanAlly};
        List<Player> alliesForB= new List<Player> { Player.ComputerAlly };
        // Passed to both PlayerClass constructors. It is true for skirmish, campaign and network
        // games that carry campaign progress, and false for dev and fresh network games.
        bool loadReadyHeroAndAddSpells = false;
        switch (Session.GameType)
        {
            case GameType.Dev:
            {
                // Dev scenes must contain a NativeScenario. Its player presets, when set, replace
                // the DevSetup defaults, and each preset is cloned with Campaign.None.
                NativeScenario nativeScenario = Object.FindObjectOfType(typeof(NativeScenario)) as NativeScenario;
                
                if (nativeScenario.HumanPlayer != null)
                {
                    Session.sessionPlayer = sessionPlayerHuman = nativeScenario.HumanPlayer.Clone(Campaign.None);
                }
                else
                {
                    Session.sessionPlayer = sessionPlayerHuman = DevSetup.HumanPlayer.Clone(Campaign.None);
                }

                if (nativeScenario.ComputerPlayer != null)
                {
                    sessionPlayerComputer = nativeScenario.ComputerPlayer.Clone(Campaign.None);
                }
                else
                {
                    sessionPlayerComputer = DevSetup.ComputerPlayer.Clone(Campaign.None);
                }

                // Each side gets its own GameResources, built from the same DevSetup values.
                initialHumanResources = new GameResources(DevSetup.InitialResources);
                initialComputerResources = new GameResources(DevSetup.InitialResources);

                playerA = Player.Human;
                playerB = Player.Computer;
                controlA = PlayerControl.Human;
                controlB = PlayerControl.Computer;

                enemiesForA.Add(playerB);
                enemiesForB.Add(playerA);

                sessionPlayerHuman.Name = "Human";
                sessionPlayerComputer.Name = "Computer";
            }
                break;
            case GameType.Skirmish:
                {
                    loadReadyHeroAndAddSpells = true;
                    // Difficulty comes from the session selection, falling back to the skirmish
                    // default when none was chosen. Only the human save stores it, but it selects
                    // both sides' starting resources below.
                    DifficultyLevel difficultyLevel = Session.SelectedDifficultyLevel;
                    if (difficultyLevel == DifficultyLevel.None)
                    {
                        difficultyLevel = SkirmishSetup.DefaultDifficultyLevel;
                    }

                    // Both sides start from fresh initial progress rather than any saved campaign.
                    sessionPlayerHuman = new InitialProgress().Clone(Campaign.None);
                    sessionPlayerComputer = new InitialProgress().Clone(Campaign.None);

                    sessionPlayerHuman.Name = "Human";
                    sessionPlayerComputer.Name = "Computer";

                    sessionPlayerHuman.DifficultyLevel = difficultyLevel;
                    
                    // Races come from the session's server and client race when set, otherwise
                    // from SkirmishSetup, so a preset race overrides the default for either side.
                    sessionPlayerHuman.SetSkirmishOrMultiplayerRace(Session.serverRace != Race.None ? Session.serverRace : SkirmishSetup.HumanRace);
                    sessionPlayerComputer.SetSkirmishOrMultiplayerRace(Session.clientRace != Race.None ? Session.clientRace : SkirmishSetup.AIRace);

                    initialHumanResources = new GameResources(SkirmishSetup.InitialHumanResources[difficultyLevel]);
                    initialComputerResources = new GameResources(SkirmishSetup.InitialComputerResources[difficultyLevel]);

                    playerA = Player.Human;
                    playerB = Player.Computer;
                    controlA = PlayerControl.Human;
                    controlB = PlayerControl.Computer;

                    enemiesForA.Add(playerB);
                    enemiesForB.Add(playerA);
                    Session.sessionPlayer = sessionPlayerHuman;
                }
                break;
            case GameType.Campaign:
            {
                loadReadyHeroAndAddSpells = true;
                // The human side reuses the campaign save prepared by DetectGameType. Its hero and
                // race are reset to the campaign's initial human player, then merged with any
                // per-level human data.
                sessionPlayerHuman = Session.sessionPlayer;
                sessionPlayerHuman.HeroMonster = CampaignSetup.Campaigns[Session.CurrentCampaignConfig.Campaign].InitialHumanPlayer.HeroMonster;
                sessionPlayerHuman.Race = CampaignSetup.Campaigns[Session.CurrentCampaignConfig.Campaign].InitialHumanPlayer.Race;
                
                if (Session.CurrentLevel.Players.ContainsKey(Player.Human))
                {
                    sessionPlayerHuman.Merge(Session.CurrentLevel.Players[Player.Human]);
                }

                // The computer comes from the level's own entry when present, otherwise from the
                // campaign's default computer player.
                if (Session.CurrentLevel.Players.ContainsKey(Player.Computer))
                {
                    sessionPlayerComputer = Session.CurrentLevel.Players[Player.Computer].Clone(Session.CurrentCampaignConfig.Campaign);
                }
                else
                {
                    sessionPlayerComputer = Session.CurrentCampaignConfig.DefaultPlayers[Player.Computer].Clone();
                }
                // CheckHero runs before HeroMonster is used as a HeroLevel key below.
                sessionPlayerComputer.CheckHero();

                // Hero level and highest tier both come from per-campaign tables indexed by the
                // level's index.
                int level = CampaignAiSetup.ComputerHeroLevel[Session.CurrentCampaignConfig.Campaign].GetIntValue(Session.CurrentLevel.Index);
                sessionPlayerComputer.HeroLevel[sessionPlayerComputer.HeroMonster] = (pint)level;

                int maxTier = CampaignAiSetup.ComputerSkirmishAiMaxTier[Session.CurrentCampaignConfig.Campaign].GetIntValue(Session.CurrentLevel.Index);
                // The computer's spell list is rebuilt from every spell TiersSetup returns for its
                // race and maxTier, except the level's disabled ones. Each is added at the hero
                // level; for example, with hero level 3 every such spell gets level 3.
                sessionPlayerComputer.HeroSpellLevel.Clear();
                foreach (SpellKind spellKind in TiersSetup.GetSpells(sessionPlayerComputer.Race, maxTier))
                {
                    if (!Session.CurrentLevel.ComputerDisabledSpells.Contains(spellKind))
                    {
                        sessionPlayerComputer.HeroSpellLevel.Add(spellKind, sessionPlayerComputer.HeroLevel[sessionPlayerComputer.HeroMonster]);
                    }
                }
                // Additional computer spells only fill gaps. A spell already added from the tiers
                // keeps the hero level instead of the value listed here.
                if (Session.CurrentLevel.AdditionalComputerSpells != null)
                {
                    foreach (KeyValuePair<SpellKind, int> spellKind in Session.CurrentLevel.AdditionalComputerSpells)
                    {
                        if (!sessionPlayerComputer.HeroSpellLevel.ContainsKey(spellKind.Key))
                        {
                            sessionPlayerComputer.HeroSpellLevel.Add(spellKind.Key, spellKind.Value);
                        }
                    }
                }
                
                // Human and Nature computers get their two race-specific buildings at level 1
                // unless the level data already set them. Other races get none, and an unknown
                // race only logs an error and continues.
                switch (sessionPlayerComputer.Race)
                {
                    case Race.None:
                        break;

                    case Race.Human:
                        if (!sessionPlayerComputer.BuildingLevel.ContainsKey(BuildingKind.Lumbermill))
                        {
                            sessionPlayerComputer.BuildingLevel.Add(BuildingKind.Lumbermill, 1);
                        }
                         if (!sessionPlayerComputer.BuildingLevel.ContainsKey(BuildingKind.CrystalMine))
                        {
                            sessionPlayerComputer.BuildingLevel.Add(BuildingKind.CrystalMine, 1);
                        }
                        break;

                    case Race.Nature:
                        if (!sessionPlayerComputer.BuildingLevel.ContainsKey(BuildingKind.BloomingWood))
                        {
                            sessionPlayerComputer.BuildingLevel.Add(BuildingKind.BloomingWood, 1);
                        }
                        if (!sessionPlayerComputer.BuildingLevel.ContainsKey(BuildingKind.CrystalTemple))
                        {
                            sessionPlayerComputer.BuildingLevel.Add(BuildingKind.CrystalTemple, 1);
                        }
                        break;

                    case Race.Aliens:
                        break;

                    case Race.Neutral:
                        break;

                    default:
                        Debug.LogError("ArgumentOutOfRangeException()");
                        break;
                }

                // Monsters the level data already gave the computer keep their level-data value.
                foreach (MonsterKind monsterKind in TiersSetup.GetMonsters(sessionPlayerComputer.Race, maxTier))
                {
                    if (!sessionPlayerComputer.MonsterLevel.ContainsKey(monsterKind))
                    {
                        sessionPlayerComputer.MonsterLevel.Add(monsterKind, The.gameLogic.DetectMonsterLevel(Session.CurrentCampaignConfig.Campaign, Player.Computer, monsterKind, Session.CurrentLevel.Index));
                    }
                }

                // Starting resources use the level's per-player override when present, otherwise
                // the campaign's values for this level index.
                if (Session.CurrentLevel.InitialResources != null && Session.CurrentLevel.InitialResources.ContainsKey(Player.Human))
                {
                    initialHumanResources = new GameResources(Session.CurrentLevel.InitialResources[Player.Human]);
                }
                else
                {
                    initialHumanResources = new GameResources(Session.CurrentCampaignConfig.HumanInitialResources.MakeLevel(Session.CurrentLevel.Index));
                }

                if (Session.CurrentLevel.InitialResources != null && Session.CurrentLevel.InitialResources.ContainsKey(Player.Computer))
                {
                    initialComputerResources = new GameResources(Session.CurrentLevel.InitialResources[Player.Computer]);
                }
                else
                {
                    initialComputerResources = new GameResources(Session.CurrentCampaignConfig.ComputerInitialResources.MakeLevel(Session.CurrentLevel.Index));
                }

                playerA = Player.Human;
                playerB = Player.Computer;
                controlA = PlayerControl.Human;
                controlB = PlayerControl.Computer;

                // In campaigns each main side is hostile to the opposing side, that side's ally
                // and the against-all player.
                enemiesForA = new List<Player> { Player.Computer, Player.ComputerAlly, Player.AgainstAll };
                enemiesForB = new List<Player> { Player.Human, Player.HumanAlly, Player.AgainstAll };

                sessionPlayerHuman.Name = "Human";
                sessionPlayerComputer.Name = "Computer";

                {
                    // Four extra computer-controlled players are registered before the main sides,
                    // each merged from campaign defaults and level data, with empty resources.
                    // HumanAlly is allied with Human and gets the same enemy list object as A, and
                    // ComputerAlly likewise with Computer and B. AgainstAll is hostile to all four
                    // main and ally sides, and Neutral has no allies or enemies.
                    var sessionPlayer = PlayerClass.AutoMerge(Player.HumanAlly, Session.CurrentCampaignConfig.DefaultPlayers, Session.CurrentLevel.Players);
                    AddPlayer(new PlayerClass(sessionPlayer, PlayerControl.Computer, Player.HumanAlly, new GameResources(), Color.red, new List<Player>() { Player.Human }, enemiesForA, true));
                }
                {
                    var sessionPlayer = PlayerClass.AutoMerge(Player.ComputerAlly, Session.CurrentCampaignConfig.DefaultPlayers, Session.CurrentLevel.Players);
                    AddPlayer(new PlayerClass(sessionPlayer, PlayerControl.Computer, Player.ComputerAlly, new GameResources(), Color.red, new List<Player>() { Player.Computer }, enemiesForB, true));
                }
                {
                    var sessionPlayer = PlayerClass.AutoMerge(Player.AgainstAll, Session.CurrentCampaignConfig.DefaultPlayers, Session.CurrentLevel.Players);
                    AddPlayer(new PlayerClass(sessionPlayer, PlayerControl.Computer, Player.AgainstAll, new GameResources(), Color.red, new List<Player>(),
                        new List<Player> { Player.Human, Player.Computer, Player.ComputerAlly, Player.HumanAlly }, true));
                }
                {
                    var sessionPlayer = PlayerClass.AutoMerge(Player.Neutral, Session.CurrentCampaignConfig.DefaultPlayers, Session.CurrentLevel.Players);
                    AddPlayer(new PlayerClass(sessionPlayer, PlayerControl.Computer, Player.Neutral, new GameResources(), Color.red, new List<Player>(),
                        new List<Player>(), true));
                }

                break;
            }
            case GameType.Network:
            {
                // Each machine uses its own role's race for itself and the other role's race for
                // the enemy.
                Race thisRace = Network.isServer ? Session.serverRace : Session.clientRace;
                Race enemyRace = Network.isServer ? Session.clientRace : Session.serverRace;

                SessionPlayer localPlayer;
                // With campaign progress enabled, the local side loads its saved progress, or a
                // default human-campaign save when none exists, and then gets its race set.
                // Otherwise it starts from fresh initial progress.
                if (GlobalSetup.MultiplayerProgressFromCampaign)
                {
                    loadReadyHeroAndAddSpells = true;
                    localPlayer = SessionPlayer.LoadProgress();
                    if (localPlayer == null)
                    {
                        Debug.Log("CreateDefaultSave");
                        localPlayer = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign);
                    }
                    localPlayer.SetRace(thisRace);
                    localPlayer.CurrentCampaignGroup = CampaignGroup.SteamDefense;
                }
                else
                {
                    loadReadyHeroAndAddSpells = false;
                    localPlayer = new InitialProgress().Clone(Campaign.None);
                    localPlayer.SetSkirmishOrMultiplayerRace(thisRace);
                }
                
                localPlayer.Name = Session.serverPlayerName + "(You)";
                // The remote side always starts from fresh initial progress.
                SessionPlayer enemyPlayer = new InitialProgress().Clone(Campaign.None);

                enemyPlayer.Name = Session.clientPlayerName + "(Enemy)";
                enemyPlayer.SetSkirmishOrMultiplayerRace(enemyRace);

                // Slot A (Network1) always holds the server's player and slot B (Network2) the
                // client's. Each machine marks its own slot Human-controlled and the other
                // Network-controlled.
                sessionPlayerHuman = Network.isServer ? localPlayer : enemyPlayer;
                sessionPlayerComputer = Network.isServer ? enemyPlayer : localPlayer;

                initialHumanResources = new GameResources(MultiplayerSetup.InitialResources);
                initialComputerResources = new GameResources(MultiplayerSetup.InitialResources);

                playerA = Player.Network1;
                playerB = Player.Network2;
                enemiesForA.Add(playerB);
                enemiesForB.Add(playerA);

                controlA = Network.isServer ? PlayerControl.Human : PlayerControl.Network;
                controlB = Network.isServer ? PlayerControl.Network : PlayerControl.Human;

                // In both roles this resolves to localPlayer, so the session save tracks this
                // machine's side.
                Session.sessionPlayer = Network.isServer ? sessionPlayerHuman : sessionPlayerComputer;
            }
                break;

            // Any other game type stops here, before anything is registered.
            default:
                Debug.LogError("Unsupported game type " + Session.GameType);
                return;
        }

        // Side A is drawn green and side B red; both sides share the same
        // loadReadyHeroAndAddSpells flag.
        PlayerClass playerClassA = new PlayerClass(sessionPlayerHuman, controlA, playerA, initialHumanResources, Color.green, alliesForA, enemiesForA, loadReadyHeroAndAddSpells);
        PlayerClass playerClassB = new PlayerClass(sessionPlayerComputer, controlB, playerB, initialComputerResources, Color.red, alliesForB, enemiesForB, loadReadyHeroAndAddSpells);

		// Direct cross-links between the two main sides, kept separately from the enemy lists.
		playerClassA.Enemy = playerClassB;
		playerClassB.Enemy = playerClassA;

        // Binds Network1 to the server's connection and Network2 to the client's, matching the
        // slot assignment above; GetPlayer(NetworkPlayer) depends on this binding.
        if (Session.GameType == GameType.Network)
        {
            playerClassA.NetworkPlayer = Network.isServer ? Network.player : Session.serverNetworkPlayer;
            playerClassB.NetworkPlayer = Network.isServer ? Session.clientNetworkPlayer : Network.player;
        }
        // Registration sets Local to whichever main side is human-controlled; in campaigns the
        // four extra players were already registered.
        AddPlayer(playerClassA);
        AddPlayer(playerClassB);

        // Iterates the global The.Players registry after every player of this game has been added.
        foreach (KeyValuePair<Player, PlayerClass> pair in The.Players.players)
        {
            pair.Value.FillEnemies();
        }

        // Campaign unlocks are applied last, after all players exist. Any exception is logged and
        // swallowed, so the created players stay registered.
        if (Session.GameType == GameType.Campaign)
        {
            try
            {
                SetupPlayersForCampaignLevel();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}
