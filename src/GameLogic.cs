/*
 * Sets up a level scene, starts the match, and then runs the ongoing match services. Awake gathers
 * the sibling components, builds the waypoint graphs, registers everything with The, picks the
 * music, swaps in the level's scenario, assigns each player its start node and direction, loads
 * the drop prefabs and collects the map slots. Start then calls StartGame either directly or, in
 * network games, through networkLogic. StartGame consumes a life where required, allows spawning,
 * starts the resource and group-update coroutines and attaches skirmish AI. Every frame, Update
 * checks for tampering and clock drift and updates the players. The class also keeps a nested
 * pause counter mirrored to peers over RPC, creates monsters, drops resources and artifacts, works
 * out building levels from campaign progress, and dims the scene lights for night.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.game;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Dialogs))]
[RequireComponent(typeof(InputManager))]
[RequireComponent(typeof(CameraScroller))]
[RequireComponent(typeof(FPS))]
public class GameLogic : Script
{
	/// <summary>
	/// True when GlobalSetup.ShowLog is on or the session is a Dev game; either condition alone is
	/// enough.
	/// </summary>
	public static bool NeedConsole
	{
		get { return GlobalSetup.ShowLog || Session.GameType == GameType.Dev; }
	}

    public const string TagLaunchPoint = "launchPoint";
    public const string TagWeaponSlot1 = "weaponSlot1";
    public const string TagShotEmitter = "shotEmitter";
    public const string TagSuperShot = "superShot";
    public const string TagHitTarget = "hitTarget";
    public const string TagGunBarrel = "gunBarrel";
    internal const float ManualSpellMaxDistance = 2f;

    public List<PrefabConfig> prefabConfig;
    public Style style;
    public GameDimenstion Dimension;
    public SoundsSetup SoundsSetup;
    internal AudioListenerFollower audioFollower;

    /// <summary>
    /// Filled in Awake from SoundsSetup.Advisor, keyed by race; if two configs share a race, the
    /// later one in the list wins.
    /// </summary>
    internal Map<Race, RacePrefabConfig> raceSoundsMap = new Map<Race, RacePrefabConfig>();

    public GUISkin DefaultSkin;
    public Node HumanStart;
    public Node HumanDirection;
    public Node ComputerStart;
    public Node ComputerDirection;
    internal FPS fps;
    internal InputManager inputManager;
    internal CameraScroller cameraScroller;
    internal Dialogs dialog;
    internal GameGUI gui;
    internal NetworkLogic networkLogic;
    internal Waves waves;
    internal SoundQueue soundQueue;
	/// <summary>
	/// Set once by StartGame; Update only runs QualityDetection.ManualUpdate after this is true.
	/// </summary>
	internal bool GameStarted;
	/// <summary>
	/// Set by EndGame; while true, a non-forced PushPause is refused and the F11 cheats do nothing.
	/// </summary>
	internal bool GameEnded;
    internal bool GameEndedWithCheats;
    /// <summary>
    /// Both times come from Time.time, which is scaled, so time spent paused at scale 0 does not
    /// count toward GetGameDuration.
    /// </summary>
    internal float GameStartedTime;
    internal float GameEndedTime;
    public bool AllowAggro = true;
    internal bool AllowResourceGeneration;
	internal BackgroundCamera BackgroundCamera;
    /// <summary>
    /// Only TogglePause reads and flips this; it tracks whether the toggle itself holds one level
    /// of pauseNumber.
    /// </summary>
    private bool paused;
    /// <summary>
    /// Nesting counter for pauses: each push adds one, each pop takes one off with a floor of zero,
    /// and the game counts as paused while it is above zero.
    /// </summary>
    internal int pauseNumber;
    internal List<BuildingSpawn> buildingSpawns = new List<BuildingSpawn>();
    internal List<Slot> Slots = new List<Slot>();
    /// <summary>
    /// Incremented on every AddUnit call so that each spawned unit in this session gets a distinct
    /// name suffix.
    /// </summary>
    private int monsterNameGenerator;
    internal bool AllowWaveSpells;
    private Transform artifactDropPrefab;
    private bool nightSet;
    private Color originalAmbientColor;
    internal float GameTimeScale = 1f;
    /// <summary>
    /// Baselines for the clock-drift check: the first is fixed at Start, while the second and
    /// InitialDateTime are reset after every warning.
    /// </summary>
    private float InitialRealtimeSinceStartup;
    private float InitialRealtimeSinceStartup2;
    private DateTime InitialDateTime;
    /// <summary>
    /// Static, so once SetHacking has run the flag stays set for the rest of the process, across
    /// scene reloads.
    /// </summary>
    private static bool hacked;
    private bool speedHackDetected;
    private int speedHackWarnings;
    public bool WinLevelCalled;
    public bool PreWinCalled;
    public bool ResurrectWindowCalled;
    public bool AllowRessurect = true;
    private Map<ResourceType, Transform> resourceDropPrefabs = new Map<ResourceType, Transform>();
    /// <summary>
    /// A player with no entry here is allowed to spawn; AddMonster refuses only when the entry
    /// exists and is false.
    /// </summary>
    private Dictionary<Player, bool> allowSpawn = new Dictionary<Player, bool>();
    internal InvisibilityRegions invisibilityRegions = new InvisibilityRegions();


    /// <summary>
    /// The steps run in dependency order. Components and graphs must exist before The.Set, and
    /// The.Set must run before The.Players or The.Graph are used further down.
    /// </summary>
    private void Awake()
    {
        GlobalSetup.CheckProjectSettings();
        Ping.SetLoadingProgress(0.95f);
        QualityDetection.AutoChooseQualityLevel();
        // Loads the listener prefab from Resources, instantiates it, and keeps its
        // AudioListenerFollower component.
        audioFollower = ( (Transform)Instantiate( Resources.Load("AudioListenerPrefab", typeof(Transform)) as Transform ) ).GetComponent<AudioListenerFollower>();

        audioFollower.transform.eulerAngles = Vector3.forward;

        Utils.ResetTimeScale();
        Application.runInBackground = true;

        // The RequireComponent attributes guarantee only InputManager, CameraScroller, FPS and
        // Dialogs; GameGUI, NetworkLogic, Waves and UI must also be on the same GameObject for
        // these lookups.
        inputManager = this.GetComponentAssert<InputManager>();
        cameraScroller = this.GetComponentAssert<CameraScroller>();
        fps = this.GetComponentAssert<FPS>();
        dialog = this.GetComponentAssert<Dialogs>();
        gui = this.GetComponentAssert<GameGUI>();
        networkLogic = this.GetComponentAssert<NetworkLogic>();
        waves = this.GetComponentAssert<Waves>();
        // Gives networkLogic its back-reference before anything else in the scene can call into
        // it.
        networkLogic.logic = this;
        
        BackgroundCamera = Camera.main.GetComponent<BackgroundCamera>();

        soundQueue = gameObject.AddComponent<SoundQueue>();
        var ui = this.GetComponentAssert<UI>();
        ui.ManualAwake();

        // The shared Graph is built first, and then the waypoint PlayerGraph is built from it.
        // Both are handed to The.Set on the next line.
        PlayerGraph playerGraph = new PlayerGraph(NodeKind.Waypoint);
        Graph graph = new Graph();
        graph.BuildGraph();
        playerGraph.BuildAllGraph(graph);
        The.Set(this, networkLogic, prefabConfig, graph, playerGraph, ui);
        // Players are created here only outside network games. The loops below act on whatever
        // The.Players holds at that point.
        if (!NetworkLogic.IsNetworkGame())
        {
            The.CreatePlayers();
        }
        
        // Music priority: a level track other than None overrides the campaign track, and Human is
        // the fallback. For example, a campaign track with a level set to None keeps the campaign
        // track.
        MusicTrackKind trackKind = MusicTrackKind.None;

        if (Session.CurrentCampaignConfig != null)
        {
            trackKind = Session.CurrentCampaignConfig.MusicTrack;
        }

        if (Session.CurrentLevel != null && Session.CurrentLevel.Music != MusicTrackKind.None)
        {
            trackKind = Session.CurrentLevel.Music;
        }

        if (trackKind == MusicTrackKind.None)
        {
            trackKind = MusicTrackKind.Human;
        }
        
        Music.Play(trackKind);
        
        // When the level names a scenario, every NativeScenario in the scene is destroyed, and a
        // component of that named type is added to this GameObject.
        if (Session.CurrentLevel != null && !string.IsNullOrEmpty(Session.CurrentLevel.Scenario))
        {
            Debug.Log("Setting " + Session.CurrentLevel.Scenario);
            var scenario = FindObjectsOfType(typeof(NativeScenario));
            foreach (var script in scenario)
            {
                Destroy(((NativeScenario)script).gameObject);
            }
            gameObject.AddComponent(Session.CurrentLevel.Scenario);
        }
		
        foreach (var player in The.Players.players.Values)
        {
            // Human, Network1 and HumanAlly use the human start and direction nodes; every other
            // player uses the computer ones.
            bool isPlayerHuman = player.player == Player.Human || player.player == Player.Network1 || player.player == Player.HumanAlly;
            player.DefaultSpawn = isPlayerHuman ? HumanStart : ComputerStart;
            player.DefaultTarget = isPlayerHuman ? HumanDirection : ComputerDirection;
            The.Graph.AddPlayer(player, isPlayerHuman, GetPrefab("Level/SignSwitch"));
        }
        // Each side's travel direction is worked out once from its start node and direction node,
        // and then shared by all players on that side.
        GraphDirection humanDir = Graph.GetDirection(HumanStart, HumanDirection);
        GraphDirection enemyDir = Graph.GetDirection(ComputerStart, ComputerDirection);
        foreach (var kvp in The.Players.players)
        {
            var player = kvp.Value;
            // A Player value not listed in this switch keeps its existing DefaultDirection.
            switch (kvp.Key)
            {
                case Player.Human:
                case Player.Network1:
                case Player.HumanAlly:
                    player.DefaultDirection = humanDir;
                    break;
                case Player.Computer:
                case Player.Network2:
                case Player.Neutral:
                case Player.ComputerAlly:
                case Player.AgainstAll:
                    player.DefaultDirection = enemyDir;
                    break;
            }
            // Vision is started only after DefaultDirection has been assigned for that player.
            player.Vision.ManualStart();
        }

        gui.ManualStart();
        ui.ManualStart();
        ui.SetCameraScale(1);
		
		// The scenario is notified after gui and ui have run ManualStart, so it can rely on the
		// GUI being ready.
		var script1 = (NativeScenario)FindObjectOfType(typeof(NativeScenario));
		if (script1 != null)
		{
			script1.OnGuiStart ();
		}
		
        // DropResource looks up its prefab here by resource type, and only these three types are
        // loaded.
        resourceDropPrefabs[ResourceType.Crystal] = Resources.Load("CrystalPrefab", typeof(Transform)) as Transform;
        resourceDropPrefabs[ResourceType.Wood] = Resources.Load("WoodPrefab", typeof(Transform)) as Transform;
        resourceDropPrefabs[ResourceType.Gold] = Resources.Load("GoldPrefab", typeof(Transform)) as Transform;
        artifactDropPrefab = Resources.Load("ArtifactPrefab", typeof(Transform)) as Transform;

        
        foreach (RacePrefabConfig config in SoundsSetup.Advisor)
        {
            raceSoundsMap[config.race] = config;
        }
        
        // Every Slot in the scene is started and recorded. Only slots that have a buildingSpawn go
        // into buildingSpawns, which drives resource generation, building lookups and the
        // allowed-role list.
        Object[] slots = FindObjectsOfType(typeof (Slot));
        foreach (Slot slot in slots)
        {
            slot.ManualStart();
            Slots.Add(slot);
            if (slot.buildingSpawn != null)
            {
                buildingSpawns.Add(slot.buildingSpawn);
            }
        }

		// In network games, pinging starts with networkLogic.OnPlayerTimeout as the timeout
		// callback.
		if (Session.GameType == GameType.Network)
		{
			Ping.PingSingleton.StartSendRequiests(The.networkLogic.OnPlayerTimeout);
		}
    }
    
    /// <summary>
    /// The drift baseline is taken before the match starts. Network games let networkLogic decide
    /// when StartGame runs; all other game types start at once.
    /// </summary>
    private void Start()
    {
        StartAntiSpeedHack();
        if (NetworkLogic.IsNetworkGame())
        {
            networkLogic.TryStartGame();
        }
        else
        {
            StartGame();
        }
        Ping.SetLoadingProgress(1f);
    }

    /// <summary>
    /// For Campaign and Network games, one life is consumed unless the account has the premium
    /// enchant; if there is no integration service, only a warning is logged. The rest of the
    /// method must run after players and slots exist, because it enables spawning for every player,
    /// which overrides any earlier DisallowSpawn.
    /// </summary>
    public void StartGame()
	{
        if (Session.GameType == GameType.Campaign || Session.GameType == GameType.Network)
		{
            if (Session.IntegrationService != null)
            {
                if (!Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
                {
                    Session.IntegrationService.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
                }
            }
            else
            {
                Debug.LogWarning("Integration service is null");
            }
			
		}
        QualityDetection.ManualStart();
        GameStarted = true;
        foreach (var kvp in The.Players.players)
        {
            AllowSpawn(kvp.Key);
        }
        AllowWaveSpells = true;
        GameStartedTime = Time.time;
        AllowResourceGeneration = true;
        The.ui.CreateMininamp();
        gui.OnGameStartGui();
        foreach (var kvp in The.Players.players)
        {
            kvp.Value.SetListeners();
        }
        foreach (Slot slot in FindObjectsOfType(typeof (Slot)))
        {
            slot.ManualStart2();
        }
        // Both coroutines loop until this component is disabled or destroyed.
        StartCoroutine(GenerateResourcesCoroutine());
        StartCoroutine(RunLogicTick());
        foreach (PlayerClass playerClass in The.Players.players.Values)
        {
            playerClass.OnGameStart();
        }
        switch (Session.GameType)
        {
            case GameType.Campaign:
                var nativeScenario = (NativeScenario)FindObjectOfType(typeof (NativeScenario));
                if (nativeScenario != null) nativeScenario.OnStartLevel();
                break;
            case GameType.Skirmish:
                // Skirmish games attach an AI to the Computer player, using the SkirmishSetup
                // interval values read with argument 1.
                AddSkirmishAI(The.Players.Computer,
                    new SkirmishConfig
                    {
                        InitialTier = 1.5f,
                        UnitPriorityCheckInterval = SkirmishSetup.UnitPriorityCheckInterval.GetValue(1),
                        GoalImplementorInterval = SkirmishSetup.GoalImplementorInterval.GetValue(1), 
                        StrategyCheckInterval = SkirmishSetup.StrategyCheckInterval.GetValue(1), 
                        NextTierCheckInterval = SkirmishSetup.NextTierCheckInterval.GetValue(1)
                    });
                break;
        }
    }

    /// <summary>
    /// Each call adds a new SkirmishAI component, so calling it twice for one player leaves two.
    /// The hero's AI is replaced only when it is not already a SkirmishHeroAI.
    /// </summary>
    public void AddSkirmishAI(PlayerClass player, SkirmishConfig config)
    {
        var skirmishAI = gameObject.AddComponent<SkirmishAI>();
        skirmishAI.ManualStart(player, config);
        player.skirmishAI = skirmishAI;
        if (player.Hero != null && !(player.Hero.ai is SkirmishHeroAI))
        {
            Destroy(player.Hero.ai);
            player.Hero.AddAI<SkirmishHeroAI>();
        }
    }

    /// <summary>
    /// Removes the first SkirmishAI whose player matches, and puts the hero back on a plain HeroAI
    /// if it was running SkirmishHeroAI.
    /// </summary>
    public void RemoveSkimishAI(PlayerClass player)
    {
        var skirmishAi = GetComponents<SkirmishAI>().FirstOrDefault(skirmish => skirmish.player == player);
        Destroy(skirmishAi);
        if (player.Hero != null && player.Hero.ai is SkirmishHeroAI)
        {
            Destroy(player.Hero.ai);
            player.Hero.AddAI<HeroAI>();
        }
    }

    /// <summary>
    /// Tries the per-campaign override table through three lookups (campaign, then player, then
    /// monster kind). The override is used only when all three keys exist and GetIntValue gives a
    /// value for sceneIndex; otherwise the level comes from the default table for the campaign and
    /// player.
    /// </summary>
    public int DetectMonsterLevel(Campaign campaign, Player player, MonsterKind monsterKind, int sceneIndex)
    {
        Dictionary<Player, Dictionary<MonsterKind, nfloat>> sceneDict;
        Dictionary<MonsterKind, nfloat> monsterDict;
        nfloat monsterLevel;
        if (DifficultyLevelsSetup.OvrrideMonsterLevelByScene.TryGetValue(campaign, out sceneDict) &&
            sceneDict.TryGetValue(player, out monsterDict) && monsterDict.TryGetValue(monsterKind, out monsterLevel))
        {
            var value = monsterLevel.GetIntValue(sceneIndex);
            if (value.HasValue)
            {
                return value.Value;
            }
        }
        return DifficultyLevelsSetup.DefaultMonsterLevelByScene[campaign][player].GetIntValue(sceneIndex);
    }

	
    /// <summary>
    /// SetHacking runs on every frame for as long as JsonHelper.WasHacked stays true. Each player's
    /// ManualUpdate runs last, after the UI update.
    /// </summary>
    private void Update()
    {
        if (JsonHelper.WasHacked)
        {
            SetHacking("hacking");
        }
        if (GameStarted)
        {
            QualityDetection.ManualUpdate();
        }
        The.ui.ManualUpdate();
        if (GlobalSetup.CheckSpeedHack)
        {
            UpdateAntiSpeedHack();
        }
        foreach (var kvp in The.Players.players)
        {
            kvp.Value.ManualUpdate();
        }
    }

    /// <summary>
    /// Sets both baselines together; InitialRealtimeSinceStartup is never changed again after this.
    /// </summary>
    private void StartAntiSpeedHack()
    {
        InitialRealtimeSinceStartup = Time.realtimeSinceStartup;
        RestartAntiSpeedHack();
    }
    private void RestartAntiSpeedHack()
    {
        InitialRealtimeSinceStartup2 = Time.realtimeSinceStartup;
        InitialDateTime = DateTime.Now;
    }
    /// <summary>
    /// Compares the time Unity's realtime clock has advanced with the time DateTime.Now has
    /// advanced since the last reset. A gap over 5 seconds counts as a warning and restarts the
    /// window; a smaller gap leaves the window running.
    /// </summary>
    private void UpdateAntiSpeedHack()
    {
        var timeFromStart = Time.realtimeSinceStartup - InitialRealtimeSinceStartup;
        var timeFromCheckStart = Time.realtimeSinceStartup - InitialRealtimeSinceStartup2;
        var realTimeFromCheckStart = DateTime.Now.Subtract(InitialDateTime).TotalSeconds;
        var differenceFromStart = Math.Abs(timeFromCheckStart - realTimeFromCheckStart);
        if (!speedHackDetected && differenceFromStart > 5)
        {
            speedHackWarnings++;

            // average lag in seconds for each warning
            var averageLag = timeFromStart/(speedHackWarnings - 1);
            Debug.Log("Speed hack warning " + speedHackWarnings + " " + averageLag);
            // All three conditions must hold. Once speedHackDetected is set, the outer check stops
            // any further warnings for this instance.
            if (speedHackWarnings >= 3 && timeFromCheckStart > 1 && averageLag < 50)
            {
                speedHackDetected = true;
                SetHacking(string.Format("Speed hacking ({0:0.0}x{1:0.0}x{2:0.0} {3} {4})", timeFromStart, timeFromCheckStart, realTimeFromCheckStart, averageLag, speedHackWarnings));
            }
            RestartAntiSpeedHack();
        }
    }

    /// <summary>
    /// Static, so it can be called without an instance, but it needs The.ui to be set. It shows a
    /// message for 5 seconds, reports to statistics, logs an error and latches the static flag.
    /// </summary>
    public static void SetHacking(string hackedElement)
    {
        The.ui.messages.Add(hackedElement, MessageKind.SubCentred, "hacking", 5f, null);
        StatisticCollector.HackingAttempt(hackedElement);
        Debug.LogError(hackedElement);
        hacked = true;
    }

    public static bool WasHacked
    {
        get { return JsonHelper.WasHacked || hacked; }
    }

    /// <summary>
    /// Adds or removes exactly one pause level, so other code holding its own pushes keeps the game
    /// paused.
    /// </summary>
    public void TogglePause()
    {
		if (paused)
		{
			paused = false;
			PopPause();
		}
		else
		{
			paused = true;
			PushPause();
		}
    }

    /// <summary>
    /// Pass forced to pause even after the game has ended. hideGameGui applies only locally; peers
    /// receive PushPauseRPC, which always hides their GUI.
    /// </summary>
    public void PushPause(bool forced=false, bool hideGameGui=true) {
		if (!forced) {
			if (The.gameLogic.GameEnded) {
				Debug.LogError("Cannot pause game after game end");
				return;
			}
		}
        PushPauseRaw(hideGameGui);
        if (NetworkLogic.IsNetworkGame())
        {
            networkView.RPC("PushPauseRPC", RPCMode.Others);
        }
    }

    [RPC]
    void PushPauseRPC()
    {
        PushPauseRaw();
    }

    /// <summary>
    /// Clears the counter without changing the time scale or the GUI; a later pop does both,
    /// because the count is already zero.
    /// </summary>
    internal void ResetPause()
    {
        Debug.Log("ResetPause to 0");
        pauseNumber = 0;
    }

    /// <summary>
    /// Time scale drops to 0 on every push. The game GUI is hidden only on the first level, so
    /// nested pushes do not hide it again.
    /// </summary>
    private void PushPauseRaw(bool hideGameGui=true)
    {
        pauseNumber++;
        
        gui.OnPause();
        Utils.SetTimeScale(0);
        if (pauseNumber == 1 && hideGameGui)
        {
            gui.HideGameGUI();
        }
    }

    /// <summary>
    /// Peers run PopPauseRPC, which also shows an "Unpaused" message for one second.
    /// </summary>
    public void PopPause()
    {
        PopPauseRaw();
        if (NetworkLogic.IsNetworkGame())
        {
            networkView.RPC("PopPauseRPC", RPCMode.Others);
        }
    }

    [RPC]
    void PopPauseRPC()
    {
        PopPauseRaw();
        The.ui.messages.Add(Localization.Localize("Unpaused"), MessageKind.Centred, string.Empty, 1f, null);
    }

    /// <summary>
    /// Resumes only when the counter reaches zero. For example, two pushes followed by one pop
    /// leave pauseNumber at 1, with the time scale still 0 and the GUI still hidden.
    /// </summary>
    private void PopPauseRaw()
    {
        pauseNumber = Mathf.Max(0, pauseNumber - 1);
        if (!IsPausedManual())
        {
            gui.OnUnpause();
            gui.ShowGameGUI();
            Utils.SetTimeScale(1);
        }
    }

	public bool IsPausedManual()
	{
		return pauseNumber > 0;
	}

    /// <summary>
    /// Builds the union of roles that the local player may sometimes build, across every slot the
    /// local player is allowed to build in. Undefined is left out, and each role appears once, in
    /// first-found order.
    /// </summary>
    internal List<BuildingRole> GetAllowedBuildingsFromSlots()
    {
        List<BuildingRole> roles = new List<BuildingRole>();
        foreach (BuildingSpawn slot in buildingSpawns)
        {
            if(slot.IsAllowedToBuid(The.Players.Local))
            {
                foreach (BuildingRole role in Enum.GetValues(typeof(BuildingRole)))
                {
                    if (!roles.Contains(role) && role != BuildingRole.Undefined && slot.IsAllowedToBuidSometimes(role, The.Players.Local))
                        roles.Add(role);
                }
            }
        }
        return roles;
    }

    /// <summary>
    /// Does nothing unless cheats are enabled; network games also need NetworkCheats enabled.
    /// </summary>
    internal void Cheats()
    {
        if (NetworkLogic.IsNetworkGame() && !GlobalSetup.NetworkCheats)
        {
            return;
        }
        if (!GlobalSetup.Cheats)
        {
            return;
        }

        if (Utils.GetKeyDown(KeyCode.KeypadPlus))
        {
            // Keypad plus multiplies the time scale by 1.5 and keypad minus divides it by 1.5,
            // each clamped to its own range.
            Utils.SetTimeScale(Mathf.Clamp(Time.timeScale*1.5f, 0.011f, 99f), true);
        }
        else if (Utils.GetKeyDown(KeyCode.KeypadMinus))
        {
            Utils.SetTimeScale(Mathf.Clamp(Time.timeScale / 1.5f, 0.01f, 100f), true);
        }

        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Holding a shift key raises the game time scale. The Unity time scale changes only
            // when the game is not paused, so a scale of 0 stays at 0.
            if (Math.Abs(Time.timeScale) > 0.0001f)
            {
                Utils.SetTimeScale(5);
            }
            Utils.SetGameTimeScale(5);
        }
        if (Input.GetKeyDown(KeyCode.RightShift))
        {
            if (Math.Abs(Time.timeScale) > 0.0001f)
            {
                Utils.SetTimeScale(20);
            }
            Utils.SetGameTimeScale(10);
        }
        // Releasing either shift key resets both scales to 1, again leaving a paused time scale
        // untouched.
        if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
        {
            if (Math.Abs(Time.timeScale) > 0.0001f)
            {
                Utils.SetTimeScale(1);
            }
            Utils.SetGameTimeScale(1);
        }
        if(Utils.GetKeyDown(KeyCode.F8)) 
        {
            The.Players.Local.Increase(ResourceType.Crystal, 1000);
            The.Players.Local.Increase(ResourceType.Wood, 1000);
        }

        // F9 raises the local player's Main buildings to MaxTier, unlocks everything, and
        // researches the tier 4 spells and monsters of the player's race.
        if (Utils.GetKeyDown(KeyCode.F9))
        {
            foreach (var slot in Slots)
            {
                if (slot.buildingSpawn != null && slot.buildingSpawn.building != null && 
                    slot.buildingSpawn.building.buildingRole == BuildingRole.Main && 
                    slot.buildingSpawn.building.attackable.player == The.Players.Local)
                {
                    slot.buildingSpawn.building.level = The.Players.Local.MaxTier;
                    slot.buildingSpawn.building.OnUpgrade();
                }
            }
            The.Players.Local.UnlockAll();
            The.Players.Local.ResearchSpells(TiersSetup.GetSpells(The.Players.Local.Race, 4));
            The.Players.Local.ResearchMonsters(TiersSetup.GetMonsters(The.Players.Local.Race, 4));
        }
        // The three F10 checks differ only in the extra arguments passed to Utils.GetKeyDown, and
        // each branch is tested on its own.
        if (Utils.GetKeyDown(KeyCode.F10, true) && Monster.IsAlive(The.Players.Local.Hero))
        {
            The.Players.Local.sessionPlayer.CurrentHeroSkillLevel[SkillKind.MaxEnergy] = 10;
            The.Players.Local.ApplyHeroSkills();
            The.Players.Local.Hero.attackable.SetMaxHpCinematic(1000000);
        }
        if (Utils.GetKeyDown(KeyCode.F10, false, true))
        {
            The.Players.Local.Vision.DisableFog();
        }

        if (Utils.GetKeyDown(KeyCode.F10) && Monster.IsAlive(The.Players.Local.Hero))
        {
            The.Players.Local.Hero.attackable.EnableAutoMedPack();
        }

        
        // The F11 checks also differ only in their GetKeyDown arguments. The second one collects
        // every dropped resource and finishes the level as a win.
        if (Utils.GetKeyDown(KeyCode.F11) && !GameEnded)
        {
            GameEndedWithCheats = true;
        }

        
        if (Utils.GetKeyDown(KeyCode.F11, true) && !GameEnded)
        {
            CollectAllResources();
            Session.FinishLevel(FinishState.Win);
        }

        
        if (Utils.GetKeyDown(KeyCode.PageDown))
        {
            Session.sessionPlayer.AddExpRaw(Session.sessionPlayer.GetLeftExpTillLevelup());
        }
        
        // Tab switches the camera scale between 1 and 2, using a tolerance because it compares
        // floats.
        if (Utils.GetKeyDown(KeyCode.Tab))
        {
            if (Math.Abs(The.ui.CameraScale - 1f) < 0.0001f)
            {
                The.ui.SetCameraScale(2f);
            }
            else
            {
                The.ui.SetCameraScale(1f);
            }
        }
    }

    /// <summary>
    /// F12 switches the local player between computer control with a skirmish AI and human control
    /// without one.
    /// </summary>
    internal void NetworkCheats()
    {
        if (!GlobalSetup.Cheats)
        {
            return;
        }
        if (Utils.GetKeyDown(KeyCode.F12))
        {
            var skirmishAI = GetComponents<SkirmishAI>().FirstOrDefault(skirmish => skirmish.player == The.Players.Local);
            if (skirmishAI == null)
            {
                The.Players.Local.Control = PlayerControl.Computer;
                AddSkirmishAI(The.Players.Local, new SkirmishConfig {InitialTier = 1.5f});
            }
            else
            {
                The.Players.Local.Control = PlayerControl.Human;
                RemoveSkimishAI(The.Players.Local);
            }
        }
    }

    /// <summary>
    /// Returns null when spawning is disallowed for the player and checkAllowSpawn is true. The
    /// level is forceLevel if given, otherwise the player's upgrade level for the kind. The steps
    /// that follow depend on one another: the AI is linked, then spells are added, then the default
    /// spell is checked before the AI is started.
    /// </summary>
    public Monster AddMonster(PlayerClass player, MonsterKind monsterKind, Node spawn = null, bool idle = false, int? forceLevel = null, bool checkAllowSpawn = true)
    {
        if (checkAllowSpawn && allowSpawn.ContainsKey(player.player) && !allowSpawn[player.player])
        {
            return null;
        }

        int monsterLevel = forceLevel != null ? forceLevel.Value : player.GetMonsterUpgradeLevel(monsterKind);
        MonsterConfig monsterConfig = MonstersSetup.GetMonsterConfig(monsterKind);
        MonsterLevelConfig monsterLevelConfig = MonstersSetup.GetMonsterLevelConfig(monsterKind, monsterLevel);
        UnitPrefabConfig unitPrefabConfig = PrefabLibrary.GetMonsterPrefabConfig(monsterKind);
        Monster monster;
        Node startNode = spawn;

        monster = AddUnit(player, monsterKind, monsterLevelConfig, monsterLevel, false, startNode, idle);
        
        // The same AbstractAI reference goes to both the monster and its attackable, and may be
        // null if the prefab has none.
        monster.attackable.ai = monster.ai = monster.GetComponent<AbstractAI>();
        monster.SpellContainer = new SpellContainer(monster.attackable, monster.animator, player);
        monster.SpellContainer.AddSpells(monsterConfig.SpellConfig, monsterKind, monsterLevel, true, monsterLevel);
        if (monsterConfig.DeathSpell != null)
        {
            monster.DeathSpellContainer.AddSpell(SpellsSetup.GetSpellLevelConfig(monsterConfig.DeathSpell.SpellKind, monsterKind, monsterConfig.DeathSpell, monsterLevel), PrefabLibrary.GetSpellPrefabConfig(monsterConfig.DeathSpell.SpellKind));
        }
        if (monster.ai != null)
        {
            monster.ai.monster = monster;
            monster.ai.attackable = monster.attackable;
            monster.ai.SpellContainer = monster.SpellContainer;
        }
        // A monster with no default spell is an error unless a level was forced, in which case it
        // is allowed.
        if (monster.SpellContainer.DefaultSpell == null && !forceLevel.HasValue)
        {
            throw new Exception(String.Format("Monster {0} has no default spell", monster.MonsterKind));
        }

        if (NetworkLogic.IsNetworkGame())
        {
            // Peers rebuild the monster from its kind, level, name and graph offset.
            monster.networkView.RPC("ConfigureMonsterRPC", RPCMode.Others, Network.player, (int)monsterKind, monsterLevel, monster.name, monster.graphTraveler.offset, false);
        }

        if (monster.ai != null)
        {
            monster.ai.enabled = true;
            monster.ai.ManualStart(idle);
        }

		// The spawn sound plays only for the local player's units, queued with the monster's tier
		// for its race.
		if ( player == The.Players.Local ) {
			soundQueue.Add(unitPrefabConfig.SpawnSounds.GetRandomSound(),
						   monster.audio, 
						   TiersSetup.GetMonsterTier(The.Players.Local.Race, monsterKind));
		}
		return monster;
    }

    /// <summary>
    /// The name is the prefab name without "(Clone)", plus the player name, plus the counter. For
    /// example, "Goblin(Clone)" for player "Red" with counter 7 becomes "GoblinRed7".
    /// </summary>
    public Monster AddUnit(PlayerClass player, MonsterKind monsterKind, MonsterLevelConfig monsterConfig, int level, bool hero, Node spawn = null, bool idle = false)
    {
        var prefabConfig = PrefabLibrary.GetMonsterPrefabConfig(monsterKind);
        var transform = NetworkLogic.NetworkInstantiate(prefabConfig.transform);
        monsterNameGenerator++;
        Monster monster = transform.GetComponent<Monster>();
        string name = transform.name.Replace("(Clone)", string.Empty) + player.Name + monsterNameGenerator;
        monster.ConfigureComponents(player, monsterKind, monsterConfig, name, level, hero, spawn, idle);
        monster.attackable.player.AddToNewGroup(monster.attackable);
        return monster;
    }

    /// <summary>
    /// Returns the first building in buildingSpawns order that matches both owner and role, or null
    /// if none does.
    /// </summary>
    public Building FindAnyBuilding(Player player, BuildingRole role)
    {
        foreach (var slot in buildingSpawns)
        {
            if (slot.building != null && slot.building.attackable.player.player == player && slot.building.buildingRole == role)
            {
                return slot.building;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses yield, so nothing is filtered until the caller enumerates; the cell contents are read
    /// at that moment, not when this is called.
    /// </summary>
    public IEnumerable<Attackable> FindAllMonsters(Player playerEnum, MonsterKind kind)
    {
        PlayerClass player = The.Players.GetPlayer(playerEnum);
        foreach (Attackable m in The.Cells.GetAllUnitsForPlayer(player))
        {
            if (m.monster != null && kind == m.monster.MonsterKind)
            {
                yield return m;
            }
        }
    }

    public Monster FindAnyMonster(Player playerEnum, MonsterKind kind)
    {
        PlayerClass player = The.Players.GetPlayer(playerEnum);
        foreach (Attackable attackable in The.Cells.GetAllUnitsForPlayer(player))
        {
            if (attackable.monster != null && attackable.monster.MonsterKind == kind)
            {
                return attackable.monster;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs every 0.5 seconds of scaled time, so it stalls while paused. Each player's generation
    /// speed is cleared, then every building adds for the elapsed time, then every player adds.
    /// </summary>
    private IEnumerator GenerateResourcesCoroutine()
    {
        float lastTime = Time.time;
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // lastTime is not advanced while generation is off. For example, after 3 seconds
            // disabled, the first enabled tick gets a deltaTime of about 3 seconds.
            if (!AllowResourceGeneration)
            {
                continue;
            }
            foreach (PlayerClass player in The.Players.players.Values)
            {
                player.ClearResourceGenerationSpeed();
            }
            float curTime = Time.time;
            float deltaTime = curTime - lastTime;
            lastTime = curTime;
            foreach (BuildingSpawn buildingSlot in buildingSpawns)
            {
                if (buildingSlot.building != null)
                {
                    buildingSlot.building.GenerateResources(deltaTime);
                }
            }
            foreach (PlayerClass player in The.Players.players.Values)
            {
                player.GenerateResources(deltaTime);
            }
            // A failure in the GUI notification is logged, and the loop keeps running.
            try
            {
                gui.NotifyResourcesGathered();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    /// <summary>
    /// Applies the region locally, then sends the same call to peers in network games.
    /// </summary>
    internal void AddInvisibleRegion(Vector3 center, float radius, float duration, float delay)
    {
        RPCAddInvisibleRegion(center, radius, duration, delay);
        if (NetworkLogic.IsNetworkGame())
        {
            networkView.RPC("RPCAddInvisibleRegion", RPCMode.Others, center, radius, duration, delay);
        }
    }

    [RPC]
    internal void RPCAddInvisibleRegion(Vector3 center, float radius, float duration, float delay)
    {
        invisibilityRegions.AddInvisibleRegion(center, radius, duration, delay);
    }

    /// <summary>
    /// A target counts as visible only if it is inside the player's vision and also not inside an
    /// invisibility region.
    /// </summary>
    internal bool IsVisible(PlayerClass player, LivingCreature target, Attackable caster)
    {
        if (player.Vision.IsVisible(target.Position))
        {
            return invisibilityRegions.IsVisible(target.Position);
        }
        return false;
    }

    /// <summary>
    /// Updates every player's groups every 0.1 seconds of scaled time.
    /// </summary>
    private IEnumerator RunLogicTick()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            foreach (PlayerClass player in The.Players.players.Values)
            {
                player.UpdateGroups();
            }
        }
    }

    /// <summary>
    /// Amounts below 1 drop nothing. A gold drop also requires the local player's DropGold to
    /// succeed. The pile's scale grows with the logarithm of the amount, and types other than the
    /// three listed keep a scale of 1.
    /// </summary>
    public void DropResource(ResourceType key, int amount, GraphPosition graphPosition, int dropIndex)
    {
        if (amount < 1)
        {
            return;
        }
        float scale = 1;
        if (key == ResourceType.Gold)
        {
            if (!The.Players.Local.DropGold(amount))
            {
                return;
            }
            scale = NormResourceScale(amount, 65);
        }
        if (key == ResourceType.Wood)
        {
            scale = NormResourceScale(amount, 65);
        }
        else if (key == ResourceType.Crystal)
        {
            scale = NormResourceScale(amount, 50);
        }
        var instance = Instantiate(resourceDropPrefabs[key]) as Transform;
        instance.localScale = new Vector3(scale, scale, scale);
        // The drop is snapped to the nearest point on the local hero's graph, searching to the
        // Left.
        graphPosition = The.Players.Local.HeroGraph.GetNearestPosition(graphPosition.GetGraphPosition(), GraphDirection.Left);
        if (dropIndex > 0)
        {
            // Alternates the sideways offset: dropIndex 1 gives (1-2)/4 = -0.25 and dropIndex 2
            // gives 1/4 = +0.25, always 4 units back on z.
            instance.position = graphPosition.GetGraphPosition() + new Vector3((1 - dropIndex%2*2)/4f, 0, -4);
        }
        else
        {
            instance.position = graphPosition.GetGraphPosition() + new Vector3(0, 0, -4);
        }
        DroppedResource droppedResource = instance.GetComponent<DroppedResource>();
        GameResources gameResources = new GameResources();
        gameResources[key] = amount;
        droppedResource.ManualStart(gameResources, graphPosition, key);
    }

    /// <summary>
    /// Registers the artifact with the session player first, then spawns its pickup. The icon
    /// sprite is named after the enum value.
    /// </summary>
    private void DropArtifact(ArtifactKind artifactKind, int level, GraphPosition position, int dropIndex)
    {
        Debug.Log("Drop " + artifactKind);
        var artifact = Session.sessionPlayer.CreateArtifact(artifactKind, level);
        Transform instance = Instantiate(artifactDropPrefab) as Transform;
        GraphPosition graphPosition = The.Players.Local.HeroGraph.GetNearestPosition(position.GetGraphPosition(), GraphDirection.Left);
        // Uses the same alternating pattern as DropResource, but with ±0.5: index 0 stays centred,
        // odd indexes go left and even indexes go right.
        instance.position = graphPosition.GetGraphPosition() + new Vector3(dropIndex == 0 ? 0 : (1 - dropIndex%2*2)/2f, 0, -4);
        UISprite icon = instance.FindChild("Icon").GetComponent<UISprite>();
        icon.spriteName = artifactKind.ToString();
        ArtifactObject artifactObject = instance.GetComponent<ArtifactObject>();
        artifactObject.ManualStart(artifact, graphPosition);
    }

    /// <summary>
    /// Example: 65 with a base of 65 gives 1, and 650 gives about 6.48/4.17 ≈ 1.55; an amount of 1
    /// gives log 1 = 0, so a scale of 0.
    /// </summary>
    private float NormResourceScale(int amount, int defaultAmount)
    {
        return ((float)Math.Log(amount)/(float)Math.Log(defaultAmount));
    }

    public void CollectResource(PlayerClass player, DroppedResource droppedResource, GameResources resources)
    {
        droppedResource.CollectResource(player, resources);
    }

    /// <summary>
    /// Nothing drops in cinematic mode. Each entry rolls on its own: the chance is the session drop
    /// multiplier times the configured value for the current level index, with that value floored
    /// at 0. For example, a multiplier of 1.5 and a value of 0.2 drop when the roll is under 0.3.
    /// </summary>
    public void TryDropArtifacts(ArtifactsDropConfig dropConfig, GraphPosition position, int level)
    {
        if (The.ui.CinematicMode)
        {
            return;
        }
        int dropIndex = 0;
        foreach (var pair in dropConfig)
        {
            if (!CanDropArtifact(pair.Key))
            {
                continue;
            }
            float multipliedChance = Session.sessionPlayer.GetDropMultiplier()*Mathf.Max(0, pair.Value.GetValue(Session.CurrentLevel.Index));
            float infelicity = UnityEngine.Random.value;
            if (infelicity < multipliedChance)
            {
                DropArtifact(pair.Key, level, position, dropIndex);
                // dropIndex advances only on a successful drop, so the artifacts that do drop
                // spread out without gaps.
                dropIndex++;
            }
        }
    }

    /// <summary>
    /// The artifact must belong to the session player's race, and the session player must also
    /// permit dropping it.
    /// </summary>
    private bool CanDropArtifact(ArtifactKind artifact)
    {
        return Session.sessionPlayer.Race == ArtifactsSetup.Artifacts[artifact].Race && 
               Session.sessionPlayer.CanDropArtifact(artifact);
    }
    
    /// <summary>
    /// Routes every Unity log message through HandleLog while this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        Application.RegisterLogCallback(HandleLog);
    }
    /// <summary>
    /// Campaign games soft-save first. Then the log callback is removed before the quit and
    /// game-end handling.
    /// </summary>
    private void OnDisable()
	{
        if (Session.GameType == GameType.Campaign)
        {
            Session.SoftSave();
        }
        Application.RegisterLogCallback(null);
        OnQuit();
		The.OnGameEnd();
    }

    /// <summary>
    /// Errors, asserts and exceptions are reported and shown in the UI, except for three Unity
    /// networking messages. Every message is then logged again at its matching Debug level, and
    /// unknown types are logged as errors.
    /// </summary>
    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
        {
            if (!logString.Contains("because the networkView 'AllocatedID:") && // Unity networking
                !logString.Contains("not found during lookup") &&
                !logString.Contains("Couldn't perform remote Network.Destroy")) // Unity networking
            {
                StatisticCollector.Error(type, logString, stackTrace, true);
                UI.Log(logString, String.Empty);
                UI.Log(stackTrace, String.Empty);
            }
        }
        switch (type)
        {
            case LogType.Error:
            case LogType.Assert:
            case LogType.Exception:
                Debug.LogError(logString);
                break;
            case LogType.Warning:
                Debug.LogWarning(logString);
                break;
            case LogType.Log:
                Debug.Log(logString);
                break;
            default:
                Debug.LogError(logString);
                break;
        }
    }

    /// <summary>
    /// Main buildings are capped at the player's current unlocked tier; if player is null, an error
    /// is logged and the config maximum is returned. Other buildings get the maximum without
    /// campaign progress, the AI construction level for non-local players, and otherwise the lower
    /// of the maximum and the local unlocked level.
    /// </summary>
    public static int GetBuildingMaxLevelForMission(BuildingKind buildingKind, PlayerClass player)
    {
        int max = BuildingsSetup.GetMaxLevel(buildingKind);

        if (BuildingsSetup.GetBuildingRole(buildingKind) == BuildingRole.Main)
        {
            if (player != null)
            {
                return CurrentUnlockedTierForScene(player);
            }
            Debug.LogError("player is null in GetBuildingMaxLevelForMission and buildingKind = " + buildingKind);
            return max;
        }

        if (!UseCampaignProgress)
            return max;

        if (player != The.Players.Local)
        {
            return GetBuildingConstructionLevelForAI(buildingKind);
        }
        else
        {
			return Mathf.Min(max, player.sessionPlayer.GetBuildingUnlockedLevel(buildingKind));
        }
    }

    /// <summary>
    /// Computes the tier from the race's spell and monster tier tables.
    /// </summary>
    private static int CurrentUnlockedTierForScene(PlayerClass player)
    {
        Dictionary<int, List<SpellKind>> spellTiers = TiersSetup.Spells[player.Race];
        Dictionary<int, List<MonsterKind>> monsterTiers = TiersSetup.Monsters[player.Race];
        return player.GetCurrentUnlockedTierForScene(monsterTiers, spellTiers);
    }

    /// <summary>
    /// Campaign games always use campaign progress; network games use it only when
    /// GlobalSetup.MultiplayerProgressFromCampaign is on.
    /// </summary>
    public static bool UseCampaignProgress
    {
        get
        {
            return Session.GameType == GameType.Campaign || 
                   (Session.GameType == GameType.Network && GlobalSetup.MultiplayerProgressFromCampaign);
        }
    }

    /// <summary>
    /// Main and Undefined roles always start at level 1, as does everything when campaign progress
    /// is not in use.
    /// </summary>
    public static int GetBuildingConstructionLevel(BuildingKind buildingKind, PlayerClass player)
    {
        BuildingRole role = BuildingsSetup.GetBuildingRole(buildingKind);
        if (role == BuildingRole.Main || role == BuildingRole.Undefined)
            return 1;

        if (!UseCampaignProgress)
            return 1;

        return (player == The.Players.Local)? BuildingConstructionLevelForHumanInCampaign(buildingKind, player) :
                                               GetBuildingConstructionLevelForAI(buildingKind);
    }

    /// <summary>
    /// Clamps the local player's unlocked level to the range from 1 to the config maximum, and logs
    /// an error when it is too high.
    /// </summary>
    private static int BuildingConstructionLevelForHumanInCampaign(BuildingKind buildingKind, PlayerClass player)
    {
        int result = player.sessionPlayer.GetBuildingUnlockedLevel(buildingKind);
        if (result < 1)
        {
            return 1;
        }
        if (result > BuildingsSetup.GetMaxLevel(buildingKind))
        {
            Debug.LogError("To high building level for human " + buildingKind + " campaign " + 
                           Session.CurrentCampaignConfig.Campaign + " level = " + result);
            return BuildingsSetup.GetMaxLevel(buildingKind);
        }
        return result;
    }

    /// <summary>
    /// Reads Session.CurrentCampaignConfig and Session.CurrentLevel, so both must be set. The level
    /// is capped at the config maximum, and a missing entry logs an error and gives 1.
    /// </summary>
    private static int GetBuildingConstructionLevelForAI(BuildingKind buildingKind)
    {
        lfloat levelRange;
        if (Session.CurrentCampaignConfig.AiBuildingsConstructionLevel.TryGetValue(buildingKind, out levelRange))
        {
            var result = levelRange.GetIntValue(Session.CurrentLevel.Index);
            if (result > BuildingsSetup.GetMaxLevel(buildingKind))
            {
                Debug.LogError("To high building level for ai " + buildingKind + " campaign " + 
                               Session.CurrentCampaignConfig.Campaign + " level = " + result);
                return BuildingsSetup.GetMaxLevel(buildingKind);
            }
            return result;
        }
        Debug.LogError("No AiBuildingsConstructionLevel for " + buildingKind + " campaign " + Session.CurrentCampaignConfig.Campaign);
        return 1;
    }

    public void OnQuit()
    {
        if (Session.GameType == GameType.Network)
        {
            networkLogic.OnQuit();
        }
    }

    /// <summary>
    /// Does nothing when the local hero is null; otherwise every dropped resource in the scene goes
    /// to the local player.
    /// </summary>
    internal static void CollectAllResources()
    {
        if (The.Players.Local.Hero != null)
        {
            var resources = (AbstractDroppedResource[]) FindObjectsOfType(typeof (AbstractDroppedResource));
            foreach (var resource in resources)
            {
                resource.Collect(The.Players.Local);
            }
        }
    }

    /// <summary>
    /// Meaningful only after EndGame or SetEndGameTime has stored the end time.
    /// </summary>
    public float GetGameDuration()
    {
        return GameEndedTime - The.gameLogic.GameStartedTime;
    }

    public void EndGame()
    {
        GameEnded = true;
        SetEndGameTime();
    }

    public void SetEndGameTime()
    {
        GameEndedTime = Time.time;
    }

    private Dictionary<Light, Color> OriginalLightColors = new Dictionary<Light, Color>();
    private Dictionary<Light, Color> FadeLightColors = new Dictionary<Light, Color>();

    /// <summary>
    /// Does nothing when pixel lights are off. The first call snapshots the ambient colour and
    /// every NightLight's colour, and later calls always interpolate from that snapshot. For
    /// example, an intensivity of 0.5 sets each light halfway between its original colour and its
    /// fade colour.
    /// </summary>
    public void SetNight(float intensivity, Color ambientColor)
    {
        if (QualitySettings.pixelLightCount == 0)
        {
            return;
        }
        if (!nightSet)
        {
            nightSet = true;
            
            originalAmbientColor = RenderSettings.ambientLight;
            foreach (var o in FindObjectsOfType(typeof (Light)))
            {
                Light light = o as Light;
                NightLight nightLight = light.GetComponent<NightLight>();
                if (nightLight != null)
                {
                    OriginalLightColors[light] = light.color;
                    FadeLightColors[light] = nightLight.FadeColor;
                }
            }
        }

        foreach (KeyValuePair<Light, Color> pair in OriginalLightColors)
        {
            pair.Key.color = Color.Lerp(pair.Value, FadeLightColors[pair.Key], intensivity);
            // A light whose blended colour is almost black is switched off.
            pair.Key.enabled = pair.Key.color.r > 0.0001f || pair.Key.color.g > 0.0001f || pair.Key.color.b > 0.0001f;
        }

        RenderSettings.ambientLight = Color.Lerp(originalAmbientColor, ambientColor, intensivity);
        // Adds a spot light to the main camera if it has none; its colour is scaled by intensivity
        // and it stays enabled even at 0.
        Light newLight = Camera.main.gameObject.GetComponent<Light>();
        if (newLight == null)
        {
            newLight = Camera.main.gameObject.AddComponent<Light>();
        }
        newLight.range = 116f;
        newLight.spotAngle = 16.4f;
        newLight.intensity = 2.07f;
        newLight.color = new Color(215/255.0f, 197/255.0f, 133/255.0f)*intensivity;
        newLight.type = LightType.Spot;

        newLight.enabled = true;
    }

    /// <summary>
    /// Restores the snapshot colours and re-enables all those lights, even ones that were off
    /// before night. The snapshot dictionaries are kept, and the next first SetNight overwrites
    /// their entries light by light.
    /// </summary>
    public void RemoveNight()
    {
        if (!nightSet)
        {
            return;
        }
        nightSet = false;

        foreach (KeyValuePair<Light, Color> pair in OriginalLightColors)
        {
            pair.Key.color = pair.Value;
            pair.Key.enabled = true;
        }

        RenderSettings.ambientLight = originalAmbientColor;
        Light newLight = Camera.main.gameObject.GetComponent<Light>();
        if (newLight != null)
        {
            Destroy(newLight);
        }
    }

    public void LoadSceneDelayed(string sceneName, float delay)
    {
        StartCoroutine(LoadSceneDelayedCoroutine(sceneName, delay));
    }

    /// <summary>
    /// Checks the timer once per frame and loads the scene once it reports that it has ended.
    /// </summary>
    private IEnumerator LoadSceneDelayedCoroutine(string sceneName, float delay)
    {
        Timer timer = new RealTimer(delay);
        while (!timer.IsEnded())
        {
            yield return null;
        }
        Session.LoadScene(sceneName);
    }

    /// <summary>
    /// AddMonster checks this flag. StartGame sets every player back to allowed.
    /// </summary>
    public void DisallowSpawn(Player player)
    {
        allowSpawn[player] = false;
    }

    public void AllowSpawn(Player player)
    {
        allowSpawn[player] = true;
    }
}
