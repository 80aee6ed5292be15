/// <summary>
/// Holds one player's in-match state: resources, the research and unlock state of monsters and hero
/// spells, the hero unit, unit groups, alliance flags and rolling statistics that compare this
/// player with its enemy. The constructor copies identity and unlock levels from a SessionPlayer
/// and links that object back to this one; gold stays in the session player, while other resources
/// live in the ProtectedResources field. Research writes to the researched sets and to per-kind end
/// and total times, and progress queries compare those times with Time.time. ManualUpdate runs
/// per-frame hero upkeep and queued casts, and every five seconds refreshes the damage, dead-cost,
/// army and field averages. OnGameStart must run before anything that reads the tier, because the
/// tier comes from the Main building found there.
/// </summary>
public class PlayerClass : IGameResources
{
	private const float AcerageDamageCalcTime = 5f;

	private const float AverageDamageLerpK = 0.2f;

	/// <summary>
	/// Monster groups owned by this player; UpdateGroups keeps them current, drops empty ones and
	/// gives every ungrouped monster a one-member group.
	/// </summary>
	internal System.Collections.Generic.List<MonsterGroup> Groups = new System.Collections.Generic.List<MonsterGroup>();

	internal SessionPlayer sessionPlayer;

	internal Race Race;

	internal Player player;

	internal UnityEngine.Color Color;

	internal PlayerControl Control;

	internal UnityEngine.NetworkPlayer NetworkPlayer;

	internal bool Ready;

	/// <summary>
	/// Production gathered during the last frame; dividing it by ResourceGeneratedLastFrameLegth
	/// gives the per-second speed shown in the UI and used for AverageEconomics.
	/// </summary>
	internal ResourceSpeed ResourceGeneratedLastFrame;

	/// <summary>
	/// Duration of that frame, written by GenerateResources; it holds 0 until the first
	/// GenerateResources call, and GetResourceGenerationSpeedPerSecond divides by it.
	/// </summary>
	internal float ResourceGeneratedLastFrameLegth;

	/// <summary>
	/// Carries fractional production between frames; GenerateResources credits only whole Wood and
	/// Crystal units and leaves the remainder here.
	/// </summary>
	internal ResourceSpeed ResourceAccumulator;

	internal Vision Vision;

	internal GraphDirection DefaultDirection;

	internal PlayerGraph HeroGraph;

	internal PlayerGraph MobGraph;

	/// <summary>
	/// Living hero unit, or null; ManualUpdate clears it when the hero dies, and AddHero spawns a
	/// new one only while it is null.
	/// </summary>
	internal Monster Hero;

	/// <summary>
	/// Last hero that died, kept after Hero is cleared.
	/// </summary>
	internal Monster OldHero;

	/// <summary>
	/// Container for unit-build spells and custom spells; ResearchMonster and AddCustomSpell add to
	/// it, and it is ticked every ManualUpdate.
	/// </summary>
	internal SpellContainer UnitBuildContainer;

	internal string Name;

	internal Node DefaultSpawn;

	internal Node DefaultTarget;

	/// <summary>
	/// Single opponent used by the Losing* properties and CalculateStatistics; those properties
	/// dereference it, so it must be set before they are read.
	/// </summary>
	internal PlayerClass Enemy;

	/// <summary>
	/// Every player flagged as an enemy, rebuilt by FillEnemies.
	/// </summary>
	internal PlayerClass[] Enemies;

	internal bool UseCampaignProgress;

	/// <summary>
	/// Hero spell container that outlives the hero; AddHero attaches it to each new hero, so spells
	/// researched before a spawn or across deaths stay available.
	/// </summary>
	private SpellContainer heroSpells;

	/// <summary>
	/// Spells cast with no caster by CastWithoutCaster, created the first time each kind is used.
	/// </summary>
	private SpellContainer specialSpells;

	/// <summary>
	/// Non-gold resources; gold is read and written through the session player.
	/// </summary>
	internal ProtectedResources Resources;

	/// <summary>
	/// Per kind (Monster or Spell), maps the enum value cast to int to the Time.time at which its
	/// research ends; free research stores the current time, so it ends at once.
	/// </summary>
	private System.Collections.Generic.Dictionary<KindKind, System.Collections.Generic.Dictionary<int, float>> endResearchTime;

	/// <summary>
	/// Per kind, the full research duration, stored even for free research; it is the denominator
	/// in GetResearchState.
	/// </summary>
	private System.Collections.Generic.Dictionary<KindKind, System.Collections.Generic.Dictionary<int, float>> totalResearchTime;

	/// <summary>
	/// Set by MoveHero and cleared at the end of each ManualUpdate; a human hero is stopped when no
	/// move arrived since the previous update, so movement needs continuous input.
	/// </summary>
	private bool movedLastTime;

	/// <summary>
	/// Gold granted by DropGold in this level, kept at or below the level's drop limit.
	/// </summary>
	internal int GoldDropped;

	/// <summary>
	/// Experience awarded in this level, kept at or below the per-mission limit by AddExp.
	/// </summary>
	private int ExpCollectedInLevel;

	/// <summary>
	/// Damage reported through OnHit since the last averaging pass; reset by
	/// CalculateAverageDamage.
	/// </summary>
	private float accumulatedDamage;

	/// <summary>
	/// Time.time of the last averaging pass; ManualUpdate reruns the pass once more than five
	/// seconds have passed.
	/// </summary>
	private float lastAverageDamageCalcTime;

	internal SkirmishAI skirmishAI;

	/// <summary>
	/// Indexed by the integer value of Player (nine slots, so values 0 to 8); true marks that
	/// player as hostile to this one.
	/// </summary>
	private bool[] enemies;

	/// <summary>
	/// Same indexing as enemies; the constructor always marks this player's own slot.
	/// </summary>
	private bool[] friends;

	public float LoadingProgress;

	/// <summary>
	/// Monsters unlocked for this scene and their levels; the presence of a key is what counts as
	/// unlocked, and UnlockMonsterForScene only ever raises a value.
	/// </summary>
	internal Map<MonsterKind, pint> MonsterLevel = new Map<MonsterKind, pint>();

	/// <summary>
	/// Hero spells unlocked for this scene and their levels, with the same key-means-unlocked rule
	/// as MonsterLevel.
	/// </summary>
	internal Map<SpellKind, pint> HeroSpellLevel = new Map<SpellKind, pint>();

	/// <summary>
	/// Monsters whose research has started or finished; checked before adding, so each kind enters
	/// endResearchTime at most once.
	/// </summary>
	private System.Collections.Generic.HashSet<MonsterKind> researchedMonsters = new System.Collections.Generic.HashSet<MonsterKind>();

	/// <summary>
	/// Spells whose research has started or finished; checked before adding, so each kind enters
	/// endResearchTime at most once.
	/// </summary>
	private System.Collections.Generic.List<SpellKind> researchedSpells = new System.Collections.Generic.List<SpellKind>();

	private ZOffsetIndex zindex = new ZOffsetIndex();

	/// <summary>
	/// Latest build spell created for each monster kind by AddMonsterBuildSpell; BuildMonster casts
	/// through it.
	/// </summary>
	private System.Collections.Generic.Dictionary<MonsterKind, UnitBuildSpell> UnitBuildSpell = new System.Collections.Generic.Dictionary<MonsterKind, UnitBuildSpell>();

	/// <summary>
	/// Buy costs of this player's monsters that died since the last averaging pass; replaced with
	/// an empty set after each pass.
	/// </summary>
	private GameResources DeadMonsterCostAccumulator = new GameResources();

	/// <summary>
	/// Highest tier the Main building may reach; IsAllowedToResearchTier refuses upgrades at or
	/// above it.
	/// </summary>
	public int MaxTier
	{
		get
		{
			return 4;
		}
	}

	/// <summary>
	/// Main building; the current tier is its level, and every tier check treats a missing Main as
	/// tier 0.
	/// </summary>
	public Building Main { get; private set; }

	/// <summary>
	/// Exponential moving average of damage taken per minute, updated every averaging pass.
	/// </summary>
	public float AverageTakenDamage { get; private set; }

	/// <summary>
	/// Wood plus twice crystal of the stock projected one minute ahead, refreshed by
	/// GenerateResources.
	/// </summary>
	public float AverageEconomics { get; private set; }

	/// <summary>
	/// Sum of current HP of all this player's monster units at the last statistics pass; it is a
	/// total, not an average.
	/// </summary>
	public float AverageArmyPower { get; private set; }

	/// <summary>
	/// Share of the lane this player holds, from 1 minus the nearest monster-to-target distance
	/// divided by the graph width; 0 when the player has no non-hero monsters.
	/// </summary>
	public float OwnedField { get; private set; }

	/// <summary>
	/// Mean of this player's share and the share the enemy does not hold, so both views of the
	/// front line are blended.
	/// </summary>
	public float MedianOwnedField { get; private set; }

	/// <summary>
	/// Moving average of wood and crystal lost as dead monsters per averaging pass.
	/// </summary>
	public ResourceSpeed AverageDeadCost { get; private set; }

	/// <summary>
	/// True only for Human or Computer control, so any other control value such as Network is not
	/// an owner.
	/// </summary>
	public bool IsOwner
	{
		get
		{
			return this.Control == PlayerControl.Human || this.Control == PlayerControl.Computer;
		}
	}

	/// <summary>
	/// Example: own OwnedField 0.5 and enemy 0.8 give (0.5 + 0.2) / 2 = 0.35, which is below 0.4,
	/// so the player is losing ground.
	/// </summary>
	public bool LosingField
	{
		get
		{
			return this.MedianOwnedField < 0.4f;
		}
	}

	/// <summary>
	/// Each of these Losing* checks compares against Enemy, which must not be null when they are
	/// read.
	/// </summary>
	public bool LosingArmyPower
	{
		get
		{
			return this.AverageArmyPower < this.Enemy.AverageArmyPower;
		}
	}

	public bool LosingTakenDamage
	{
		get
		{
			return this.AverageTakenDamage > this.Enemy.AverageTakenDamage;
		}
	}

	public bool LosingDeadCost
	{
		get
		{
			// Both costs are reduced with NormResource, so crystal counts twice as much as wood.
			return PlayerClass.NormResource(this.AverageDeadCost) > PlayerClass.NormResource(this.Enemy.AverageDeadCost);
		}
	}

	public bool LosingEconomics
	{
		get
		{
			return this.AverageEconomics < this.Enemy.AverageEconomics;
		}
	}

	/// <summary>
	/// Per-match statistics object stored on the session player, replaced by the constructor.
	/// </summary>
	public GameInfo gameInfo
	{
		get
		{
			return this.sessionPlayer.gameInfo;
		}
	}

	public PlayerClass(SessionPlayer sessionPlayerPlayer, PlayerControl _control, Player player1, GameResources initialResources, UnityEngine.Color color1, System.Collections.Generic.List<Player> _friends, System.Collections.Generic.List<Player> _enemies, bool useCampaignProgress)
	{
		this.UseCampaignProgress = useCampaignProgress;
		// Runs before any session data is copied, so the hero data read later comes from the
		// checked state.
		sessionPlayerPlayer.CheckHero();
		this.sessionPlayer = sessionPlayerPlayer;
		// Links the session player back to this instance, so the session player can reach the live
		// player.
		this.sessionPlayer.player = this;
		// A new GameInfo per match, so totals such as collected and spent gold start from zero.
		this.sessionPlayer.gameInfo = new GameInfo();
		this.Name = this.sessionPlayer.Name;
		this.Race = this.sessionPlayer.Race;
		this.Control = _control;
		this.player = player1;
		this.Resources = new ProtectedResources(initialResources);
		this.Color = color1;
		if (this.Race == Race.None)
		{
			UnityEngine.Debug.LogWarning("Race is not set in CampaignSetup! Level:" + Session.CurrentLevel.Name);
		}
		// Both dictionaries are created with Monster and Spell entries, so indexing them by either
		// kind never misses.
		this.endResearchTime = new System.Collections.Generic.Dictionary<KindKind, System.Collections.Generic.Dictionary<int, float>>
		{
			{
				KindKind.Monster,
				new System.Collections.Generic.Dictionary<int, float>()
			},
			{
				KindKind.Spell,
				new System.Collections.Generic.Dictionary<int, float>()
			}
		};
		this.totalResearchTime = new System.Collections.Generic.Dictionary<KindKind, System.Collections.Generic.Dictionary<int, float>>
		{
			{
				KindKind.Monster,
				new System.Collections.Generic.Dictionary<int, float>()
			},
			{
				KindKind.Spell,
				new System.Collections.Generic.Dictionary<int, float>()
			}
		};
		this.Vision = new Vision(this);
		// These maps are replaced before UpdateUnlocked copies the session levels into them.
		this.MonsterLevel = new Map<MonsterKind, pint>();
		this.HeroSpellLevel = new Map<SpellKind, pint>();
		this.UnitBuildContainer = new SpellContainer(null, null, this);
		this.heroSpells = new SpellContainer(null, null, this);
		// Must run after UnitBuildContainer, heroSpells and the research dictionaries exist, since
		// auto-research and spell creation write to all of them; Main is still null here, so
		// auto-research sees tier 0.
		this.UpdateUnlocked();
		this.specialSpells = new SpellContainer(null, null, this);
		this.ResourceGeneratedLastFrame = new ResourceSpeed();
		this.ResourceAccumulator = new ResourceSpeed();
		this.Groups.Clear();
		this.lastAverageDamageCalcTime = UnityEngine.Time.time;
		this.AverageDeadCost = new ResourceSpeed();
		// Nine slots indexed by Player; the player counts as its own friend but is never flagged
		// as its own enemy by this code.
		this.friends = new bool[9];
		this.enemies = new bool[9];
		this.friends[(int)player1] = true;
		foreach (Player friend in _friends)
		{
			this.friends[(int)friend] = true;
		}
		foreach (Player enemy in _enemies)
		{
			this.enemies[(int)enemy] = true;
		}
	}

	/// <summary>
	/// Pulls unlock levels from the session player, runs campaign auto-research, and then gives
	/// every researched spell a Spell object in heroSpells when one is missing.
	/// </summary>
	public void UpdateUnlocked()
	{
		foreach (System.Collections.Generic.KeyValuePair<MonsterKind, pint> sessionMonsterLevel in this.sessionPlayer.MonsterLevel)
		{
			// Only missing or changed entries are pushed, and UnlockMonsterForScene keeps the
			// higher value, so a lower session level never lowers the scene level.
			if (!this.MonsterLevel.ContainsKey(sessionMonsterLevel.Key) || this.MonsterLevel[sessionMonsterLevel.Key] != sessionMonsterLevel.Value)
			{
				this.UnlockMonsterForScene(sessionMonsterLevel.Key, sessionMonsterLevel.Value);
			}
		}
		foreach (System.Collections.Generic.KeyValuePair<SpellKind, pint> sessionSpellLevel in this.sessionPlayer.HeroSpellLevel)
		{
			if (!this.HeroSpellLevel.ContainsKey(sessionSpellLevel.Key) || this.HeroSpellLevel[sessionSpellLevel.Key] != sessionSpellLevel.Value)
			{
				this.UnlockSpellForScene(sessionSpellLevel.Key, sessionSpellLevel.Value);
			}
		}
		this.AutoresearchUnlockedInCampaign();
		// Network-controlled players are skipped, so no spell objects are created here for them.
		if (this.Control != PlayerControl.Network && this.researchedSpells != null)
		{
			foreach (SpellKind spell in this.researchedSpells)
			{
				// True when no existing hero spell has this kind, so no spell is added twice.
				if (System.Linq.Enumerable.All<Spell>(this.heroSpells.allSpells, (Spell heroSpell) => heroSpell.spellKind != spell))
				{
					SpellPrefabConfig prefabConfig = PrefabLibrary.GetSpellPrefabConfig(spell, true);
					// The key is present because ResearchSpell only records spells that are in
					// HeroSpellLevel.
					SpellLevelConfig heroSpellLevelConfig = this.GetHeroSpellLevelConfig(spell, (int)this.HeroSpellLevel[spell], this.GetHeroLevelSpecial());
					this.heroSpells.AddSpell(heroSpellLevelConfig, prefabConfig);
				}
			}
		}
	}

	public void SetListeners()
	{
		this.UnitBuildContainer.SetListener((this.Control == PlayerControl.Human) ? The.gameLogic.gui.bottomPanel : null);
		this.heroSpells.SetListener((this.Control == PlayerControl.Human) ? The.gameLogic.gui.bottomPanel : null);
	}

	/// <summary>
	/// Builds the base config for the spell at the given level, then adds every parameter that
	/// equipped artifacts define for this spell kind, each evaluated at that artifact's level.
	/// </summary>
	private SpellLevelConfig GetHeroSpellLevelConfig(SpellKind spell, int level, int? monsterLevel)
	{
		SpellLevelConfig spellLevelConfig = SpellsSetup.GetSpellConfig(spell).MakeLevel(level, monsterLevel);
		foreach (Artifact artifact in this.sessionPlayer.GetEquippedArtifacts(false))
		{
			foreach (System.Collections.Generic.KeyValuePair<SpellKind, System.Collections.Generic.Dictionary<SpellParamKind, lfloat>> artifactSpellParams in artifact.Config.SpellParams)
			{
				if (artifactSpellParams.Key == spell)
				{
					foreach (System.Collections.Generic.KeyValuePair<SpellParamKind, lfloat> spellParam in artifactSpellParams.Value)
					{
						// Parameters from several artifacts for the same spell are each passed to
						// AddParam in turn.
						spellLevelConfig.AddParam(spellParam.Key, spellParam.Value.GetValue((int)artifact.Level, null));
					}
				}
			}
		}
		return spellLevelConfig;
	}

	public void OnGameStart()
	{
		// The lookup may return null; OnBuildingConstructionDone then fills Main when the first
		// Main building is finished.
		this.Main = The.gameLogic.FindAnyBuilding(this.player, BuildingRole.Main);
		// Announces the starting tier and auto-researches what it unlocks.
		this.OnResearchedTier();
	}

	public void OnBuildingConstructionDone(Building building)
	{
		// Only the first finished Main building is taken; later ones do not replace it.
		if (this.Main == null && building.buildingRole == BuildingRole.Main)
		{
			this.Main = building;
		}
	}

	/// <summary>
	/// True only while the Main building exists and reports an upgrade in progress.
	/// </summary>
	public bool IsTierReserching()
	{
		return !(this.Main == null) && this.Main.IsUpgrading();
	}

	/// <summary>
	/// Sets the tier directly with no cost or time and fires the tier handlers; ignored when there
	/// is no Main building.
	/// </summary>
	public void SetResearchedTierRaw(int number)
	{
		if (this.Main != null)
		{
			this.Main.level = number;
			this.OnResearchedTier();
		}
	}

	public void OnBuildingUpgradeDone(Building building)
	{
		// Upgrades of other buildings do not change the tier.
		if (building == this.Main)
		{
			this.OnResearchedTier();
		}
	}

	private void OnResearchedTier()
	{
		The.gameLogic.gui.NotifyResearchedTier();
		this.AutoresearchUnlockedInCampaign();
	}

	/// <summary>
	/// In campaign games with auto-research enabled, researches for free every available monster
	/// and spell of the current tier; monsters also need a prefab to be included.
	/// </summary>
	private void AutoresearchUnlockedInCampaign()
	{
		if (Session.GameType == GameType.Campaign && GlobalSetup.AllowAutoResearchUnits)
		{
			foreach (MonsterKind monsterKind in TiersSetup.GetMonsters(this.Race, this.GetCurrentTier()))
			{
				if (this.IsAvailableForResearch(monsterKind) && PrefabLibrary.ContainsMonster(monsterKind))
				{
					// Passing false skips cost and time, so the research ends at once.
					this.ResearchMonster(monsterKind, false);
				}
			}
			foreach (SpellKind spellKind in TiersSetup.GetSpells(this.Race, this.GetCurrentTier()))
			{
				if (this.IsAvailableForResearch(spellKind))
				{
					this.ResearchSpell(spellKind, false);
				}
			}
		}
	}

	/// <summary>
	/// Per-frame update: detects hero death, ticks vision and queued casts, stops an idle human
	/// hero, and runs the five-second averaging pass.
	/// </summary>
	public void ManualUpdate()
	{
		// A hero that died is moved to OldHero and the spell buttons refresh, so AddHero can spawn
		// a replacement later.
		if (this.Hero != null && !this.Hero.IsAlive())
		{
			this.OldHero = this.Hero;
			this.Hero = null;
			The.gameLogic.gui.bottomPanel.UpdateSpellButtons();
		}
		this.Vision.ManualUpdate();
		this.UnitBuildContainer.TryCastQueuedSpell();
		if (this.heroSpells != null)
		{
			this.heroSpells.TryCastQueuedSpell();
		}
		// movedLastTime is set only by MoveHero, so a human hero with no move input since the last
		// update is halted.
		if (this.Hero != null && !this.movedLastTime && this.Control == PlayerControl.Human)
		{
			this.Hero.StopMove();
		}
		this.movedLastTime = false;
		// Example: a pass at time 10 makes the next one run on the first update after time 15.
		if (this.lastAverageDamageCalcTime + 5f < UnityEngine.Time.time)
		{
			this.lastAverageDamageCalcTime = UnityEngine.Time.time;
			this.CalculateAverageDamage();
			if (this.Enemy != null)
			{
				// Field statistics need Enemy, so they are skipped until it is set.
				this.CalculateStatistics();
			}
		}
	}

	public void CalculateStatistics()
	{
		this.CalculateArmyPower();
		this.OwnedField = this.GetOwnedField();
		// Example: own share 0.7 and enemy share 0.4 give (0.7 + 0.6) / 2 = 0.65; the enemy's
		// value is whatever its own last pass stored.
		this.MedianOwnedField = (this.OwnedField + (1f - this.Enemy.OwnedField)) / 2f;
	}

	/// <summary>
	/// Finds the smallest distance from any non-hero monster of this player to its owner's
	/// DefaultTarget and scales it by the mob graph width.
	/// </summary>
	private float GetOwnedField()
	{
		float nearestDistance = float.PositiveInfinity;
		foreach (Attackable unit in The.Cells.GetAllUnitsForPlayer(this))
		{
			if (unit.monster != null && !unit.monster.IsHero)
			{
				float distance = UnityEngine.Vector3.Distance(unit.Position, unit.player.DefaultTarget.position);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
				}
			}
		}
		if (float.IsPositiveInfinity(nearestDistance))
		{
			return 0f;
		}
		// Example: nearest distance 30 on a graph 100 wide gives 0.7; distances beyond the width
		// give a negative result.
		return 1f - nearestDistance / this.MobGraph.GetGraphWidth();
	}

	/// <summary>
	/// Sums HP over every unit of this player that has a monster, heroes included; buildings
	/// without a monster are left out.
	/// </summary>
	private void CalculateArmyPower()
	{
		this.AverageArmyPower = 0f;
		foreach (Attackable unit in The.Cells.GetAllUnitsForPlayer(this))
		{
			if (unit.monster != null)
			{
				this.AverageArmyPower += (float)unit.HP;
			}
		}
	}

	/// <summary>
	/// Updates every group, then lets each attach to its nearest, then removes empty groups, and
	/// finally groups the stragglers; the removal comes after both loops, so the list is not
	/// changed while it is being enumerated.
	/// </summary>
	public void UpdateGroups()
	{
		foreach (MonsterGroup group in this.Groups)
		{
			group.Update();
		}
		foreach (MonsterGroup group in this.Groups)
		{
			group.AttachNearest(this);
		}
		this.Groups.RemoveAll((MonsterGroup group) => group.IsEmpty());
		foreach (Attackable unit in The.Cells.GetAllUnitsForPlayer(this))
		{
			this.AddToNewGroup(unit);
		}
	}

	/// <summary>
	/// Only monsters with no group get a new group, so calling this for every unit is harmless for
	/// units already grouped.
	/// </summary>
	public void AddToNewGroup(Attackable m)
	{
		if (m.monster != null && m.monster.Group == null)
		{
			MonsterGroup monsterGroup = new MonsterGroup();
			monsterGroup.Add(m.monster);
			monsterGroup.AttachNearest(this);
			this.Groups.Add(monsterGroup);
		}
	}

	/// <summary>
	/// Lazy sequence of monsters within distance of a graph position: first those on its own edge,
	/// then edges walked to the left and to the right until an edge's nearer node lies beyond
	/// distance or the graph ends.
	/// </summary>
	public System.Collections.Generic.IEnumerable<Monster> GetMonstersOnGraphWithin(GraphPosition position, float distance, PlayerClass player)
	{
		UnityEngine.Vector3 center = position.GetGraphPosition();
		foreach (Monster monster in PlayerClass.GetMonstersWithinEdge(position.Edge, position, distance))
		{
			yield return monster;
		}
		Edge edge = position.Edge;
		for (;;)
		{
			edge = edge.GetNext(GraphDirection.Left, player);
			// Walking left, the edge's right node is its closer end, so when that node is out of
			// range the rest of the walk is too.
			if (edge == null || UnityEngine.Vector3.Distance(center, edge.right.position) > distance)
			{
				break;
			}
			foreach (Monster monster in PlayerClass.GetMonstersWithinEdge(edge, position, distance))
			{
				yield return monster;
			}
		}
		edge = position.Edge;
		for (;;)
		{
			edge = edge.GetNext(GraphDirection.Right, player);
			// Walking right, the edge's left node is its closer end.
			if (edge == null || UnityEngine.Vector3.Distance(center, edge.left.position) > distance)
			{
				break;
			}
			foreach (Monster monster in PlayerClass.GetMonstersWithinEdge(edge, position, distance))
			{
				yield return monster;
			}
		}
		yield break;
	}

	/// <summary>
	/// Yields the monsters of travelers on this edge that are within distance of the position along
	/// a single edge; travelers without a monster are ignored.
	/// </summary>
	private static System.Collections.Generic.IEnumerable<Monster> GetMonstersWithinEdge(Edge edge, GraphPosition position, float distance)
	{
		foreach (GraphTraveler traveler in edge.GetUnits())
		{
			if (!(traveler.monster == null) && traveler.IsWithinOnOneEdge(position, distance))
			{
				yield return traveler.monster;
			}
		}
		yield break;
	}

	/// <summary>
	/// Spawns the hero only when none is alive and then wires its GUI, spells, AI and network copy;
	/// when a hero already exists it is returned unchanged, though a human player's camera still
	/// follows it.
	/// </summary>
	public Monster AddHero(Node spawn = null)
	{
		if (this.Hero == null)
		{
			MonsterLevelConfig heroConfig = this.GetHeroConfig();
			this.Hero = The.gameLogic.AddUnit(this, this.sessionPlayer.HeroMonster, heroConfig, this.sessionPlayer.CurrentHeroLevel, true, spawn, false);
			// HP, energy and audio tracking follow only the hero of the local session player.
			if (Session.sessionPlayer.player == this)
			{
				if (The.gameLogic.gui.hpListener != null)
				{
					The.gameLogic.gui.hpListener.setHero();
				}
				if (The.gameLogic.gui.energyListener != null)
				{
					The.gameLogic.gui.energyListener.setHero();
				}
				The.gameLogic.audioFollower.TrackedObject = this.Hero.gameObject;
			}
			// The shared container is attached to the new hero, and the hero becomes its caster.
			this.Hero.SpellContainer = this.heroSpells;
			this.Hero.SpellContainer.SetCaster(this.Hero.attackable, this.Hero.animator);
			MonsterConfig monsterConfig = MonstersSetup.GetMonsterConfig(this.sessionPlayer.HeroMonster);
			// Adds the spells from the hero monster's own config at the current hero level.
			this.Hero.SpellContainer.AddSpells(monsterConfig.SpellConfig, this.sessionPlayer.HeroMonster, this.sessionPlayer.CurrentHeroLevel, true, new int?(this.sessionPlayer.CurrentHeroLevel));
			if (this.Control == PlayerControl.Human)
			{
				// Human heroes get HeroAI, while every other control type gets SkirmishHeroAI.
				this.Hero.AddAI<HeroAI>();
			}
			else
			{
				this.Hero.AddAI<SkirmishHeroAI>();
			}
			if (NetworkLogic.IsNetworkGame())
			{
				// Other peers receive the monster kind, hero level, object name and graph offset,
				// so they can configure their copy of the hero.
				this.Hero.networkView.RPC("ConfigureMonsterRPC", UnityEngine.RPCMode.Others, new object[]
				{
					UnityEngine.Network.player,
					(int)this.sessionPlayer.HeroMonster,
					this.sessionPlayer.HeroLevel[this.sessionPlayer.HeroMonster].GetValue(),
					this.Hero.name,
					this.Hero.graphTraveler.offset,
					true
				});
			}
			The.gameLogic.gui.bottomPanel.UpdateSpellButtons();
		}
		if (this.Control == PlayerControl.Human)
		{
			The.ui.CameraFollowHero(this.Hero, 1f, 2f);
		}
		return this.Hero;
	}

	/// <summary>
	/// Starts moving the hero and marks movement for this update, so ManualUpdate does not stop it.
	/// </summary>
	public void MoveHero(GraphDirection direction)
	{
		if (this.Hero != null)
		{
			The.ui.CameraFollowHero(this.Hero, 1f, 2f);
			this.movedLastTime = true;
			this.Hero.StartMove(direction);
		}
	}

	/// <summary>
	/// Activates the default spell through the bottom panel button rather than casting it directly;
	/// does nothing without a hero or a default spell.
	/// </summary>
	public void ShootHero()
	{
		if (this.Hero != null && this.Hero.SpellContainer.DefaultSpell != null)
		{
			The.ui.CameraFollowHero(this.Hero, 1f, 2f);
			The.gameLogic.gui.bottomPanel.ActivateSpellButton(this.Hero.SpellContainer.DefaultSpell);
		}
	}

	/// <summary>
	/// Free research of each spell; each result is ignored, so locked or already researched spells
	/// are skipped.
	/// </summary>
	public void ResearchSpells(System.Collections.Generic.IEnumerable<SpellKind> spells)
	{
		foreach (SpellKind spellKind in spells)
		{
			this.ResearchSpell(spellKind, false);
		}
	}

	/// <summary>
	/// Free research of each monster; each result is ignored.
	/// </summary>
	public void ResearchMonsters(System.Collections.Generic.IEnumerable<MonsterKind> monsters)
	{
		foreach (MonsterKind monsterKind in monsters)
		{
			this.ResearchMonster(monsterKind, false);
		}
	}

	public void UnlockSpellsForScene(Map<SpellKind, int> spells)
	{
		foreach (System.Collections.Generic.KeyValuePair<SpellKind, int> spellLevel in spells)
		{
			this.UnlockSpellForScene(spellLevel.Key, spellLevel.Value);
		}
	}

	public void UnlockMonstersForScene(Map<MonsterKind, int> monsters)
	{
		foreach (System.Collections.Generic.KeyValuePair<MonsterKind, int> monsterLevel in monsters)
		{
			this.UnlockMonsterForScene(monsterLevel.Key, monsterLevel.Value);
		}
	}

	public bool IsHero(MonsterKind monsterKind)
	{
		return this.sessionPlayer.HeroMonster == monsterKind;
	}

	/// <summary>
	/// Precedence: computer players always get level 1, the hero uses the current hero level,
	/// neutral monsters in campaign levels use the detected level, and others use their unlocked
	/// level; a locked monster logs an error and gets level 1.
	/// </summary>
	public int GetMonsterUpgradeLevel(MonsterKind monsterKind)
	{
		if (this.Control == PlayerControl.Computer)
		{
			return 1;
		}
		if (this.IsHero(monsterKind))
		{
			return this.sessionPlayer.CurrentHeroLevel;
		}
		MonsterConfig monsterConfig = MonstersSetup.GetMonsterConfig(monsterKind);
		if (monsterConfig.UnitConfig.Race == Race.Neutral && Session.CurrentLevel != null && GameLogic.UseCampaignProgress)
		{
			return The.gameLogic.DetectMonsterLevel(Session.CurrentCampaignConfig.Campaign, this.player, monsterKind, Session.CurrentLevel.Index);
		}
		pint level;
		if (!this.MonsterLevel.TryGetValue(monsterKind, out level))
		{
			UnityEngine.Debug.LogError(string.Format("Monster {0} is not available for player {1} (locked)", monsterKind, this.player));
			return 1;
		}
		return (int)level;
	}

	/// <summary>
	/// The hero's spells, and spells with no monster, use their own unlocked level; other monsters'
	/// spells take the monster's upgrade level.
	/// </summary>
	public int GetSpellLevel(MonsterKind monsterKind, SpellKind spellKind)
	{
		if (this.IsHero(monsterKind) || monsterKind == MonsterKind.None)
		{
			return this.HeroSpellLevel[spellKind].GetValue();
		}
		return this.GetMonsterUpgradeLevel(monsterKind);
	}

	/// <summary>
	/// Adds the spell object in Cooldown state without marking it researched, spending resources or
	/// recording research times, so a later ResearchSpell still goes through and reuses this
	/// object.
	/// </summary>
	public bool PreResearchSpell(SpellKind spellKind)
	{
		if (!this.HeroSpellLevel.ContainsKey(spellKind))
		{
			return false;
		}
		if (this.researchedSpells.Contains(spellKind))
		{
			return false;
		}
		SpellPrefabConfig prefabConfig = PrefabLibrary.GetSpellPrefabConfig(spellKind, true);
		int level = (int)this.HeroSpellLevel[spellKind];
		SpellLevelConfig spellLevelConfig = this.GetHeroSpellLevelConfig(spellKind, level, this.GetHeroLevelSpecial());
		spellLevelConfig.Level = level;
		Spell spell = this.heroSpells.AddSpell(spellLevelConfig, prefabConfig);
		spell.spellState = SpellState.Cooldown;
		return true;
	}

	/// <summary>
	/// Researches an unlocked, not yet researched hero spell; with costAndTime it first spends
	/// ResearchCost and starts a timed research, and otherwise it completes at once.
	/// </summary>
	public bool ResearchSpell(SpellKind spellKind, bool costAndTime)
	{
		if (!this.HeroSpellLevel.ContainsKey(spellKind))
		{
			UnityEngine.Debug.LogError(string.Format("Canot research locked spell {0} for {1}", spellKind, this.player));
			return false;
		}
		if (this.researchedSpells.Contains(spellKind))
		{
			return false;
		}
		if (this.heroSpells == null)
		{
			return false;
		}
		SpellConfig spellConfig = PrefabLibrary.GetSpellConfig(spellKind);
		SpellPrefabConfig prefabConfig = PrefabLibrary.GetSpellPrefabConfig(spellKind, true);
		int level = (int)this.HeroSpellLevel[spellKind];
		SpellLevelConfig heroSpellLevelConfig = this.GetHeroSpellLevelConfig(spellKind, level, this.GetHeroLevelSpecial());
		// The cost is taken before anything is recorded, so a failed payment leaves all research
		// state unchanged.
		if (costAndTime && !this.Resources.Consume(spellConfig.ResearchCost))
		{
			return false;
		}
		this.researchedSpells.Add(spellKind);
		// Example: ResearchTime 20 at time 100 ends at 120; free research ends at 100, the current
		// time.
		this.endResearchTime[KindKind.Spell].Add((int)spellKind, UnityEngine.Time.time + ((!costAndTime) ? 0f : spellConfig.ResearchTime));
		this.totalResearchTime[KindKind.Spell].Add((int)spellKind, spellConfig.ResearchTime);
		heroSpellLevelConfig.Level = level;
		// Reuses an object created by PreResearchSpell or UpdateUnlocked when one exists.
		Spell spell = this.heroSpells.Get(spellKind);
		if (spell == null)
		{
			spell = this.heroSpells.AddSpell(heroSpellLevelConfig, prefabConfig);
		}
		if (costAndTime)
		{
			spell.StartResearch(spellConfig.ResearchTime);
		}
		return true;
	}

	public GameResources GetMonsterBuyCost(MonsterKind monster)
	{
		return MonstersSetup.GetMonsterConfig(monster).BuyCost;
	}

	public GameResources GetMonsterResearchCost(MonsterKind monster)
	{
		return MonstersSetup.GetMonsterConfig(monster).ResearchCost;
	}

	/// <summary>
	/// Researches an unlocked monster by creating its build spell; unlike ResearchSpell, an already
	/// researched monster returns true.
	/// </summary>
	public bool ResearchMonster(MonsterKind monster, bool costAndTime)
	{
		if (!this.MonsterLevel.ContainsKey(monster))
		{
			UnityEngine.Debug.Log(string.Format("Cannot research locked monster {0}", monster));
			return false;
		}
		if (this.researchedMonsters.Contains(monster))
		{
			return true;
		}
		if (costAndTime && !this.Resources.Consume(this.GetMonsterResearchCost(monster)))
		{
			return false;
		}
		this.researchedMonsters.Add(monster);
		MonsterConfig monsterConfig = MonstersSetup.GetMonsterConfig(monster);
		this.endResearchTime[KindKind.Monster].Add((int)monster, UnityEngine.Time.time + ((!costAndTime) ? 0f : monsterConfig.UnitConfig.ResearchTime));
		this.totalResearchTime[KindKind.Monster].Add((int)monster, monsterConfig.UnitConfig.ResearchTime);
		// The build spell is created with cooldowns, and the spawn callback does nothing.
		Spell spell = this.AddMonsterBuildSpell(monster, (int)this.MonsterLevel[monster], SpellKind.BuildUnit, true, delegate(Monster m)
		{
		});
		if (costAndTime)
		{
			spell.StartResearch(monsterConfig.UnitConfig.ResearchTime);
		}
		return true;
	}

	/// <summary>
	/// Instantiates the spell prefab and configures it as a build spell for the monster: cast cost
	/// is the monster's buy cost and, when cooldown is true, cooldown and cast time come from the
	/// monster config, otherwise both are 0.
	/// </summary>
	public Spell AddMonsterBuildSpell(MonsterKind monster, int level, SpellKind spellKind, bool cooldown, UnitBuildSpell.MonsterSpawnDelegate monsterDelegate)
	{
		if (this.UnitBuildContainer != null)
		{
			UnitPrefabConfig monsterPrefabConfig = PrefabLibrary.GetMonsterPrefabConfig(monster, true);
			MonsterConfig monsterConfig = MonstersSetup.GetMonsterConfig(monster);
			SpellPrefabConfig spellPrefabConfig = PrefabLibrary.GetSpellPrefabConfig(spellKind, true);
			UnityEngine.Transform transform = UnityEngine.Object.Instantiate(spellPrefabConfig.transform) as UnityEngine.Transform;
			UnitBuildSpell buildSpell = transform.GetComponent<UnitBuildSpell>();
			SpellConfig spellConfig = new SpellConfig();
			spellConfig.SpellKind = SpellKind.BuildUnit;
			spellConfig.ShowInUI = true;
			spellConfig.CastCost = monsterConfig.BuyCost;
			spellConfig.CanCancelCast = true;
			spellConfig.CooldownDelay = (cooldown ? monsterConfig.BuildCooldown : 0f);
			spellConfig.CastTime = (cooldown ? monsterConfig.BuildTime : 0f);
			buildSpell.config = spellConfig.MakeLevel(level, null);
			buildSpell.prefabConfig = buildSpell.GetComponent<SpellPrefabConfig>();
			buildSpell.prefabConfig.Icon = monsterPrefabConfig.Icon;
			buildSpell.monsterKind = monster;
			buildSpell.monsterDelegate = monsterDelegate;
			this.UnitBuildContainer.AddSpellRaw(buildSpell);
			// Replaces any earlier build spell stored for this monster kind; returns null when
			// there is no container.
			this.UnitBuildSpell[monster] = buildSpell;
			return buildSpell;
		}
		return null;
	}

	/// <summary>
	/// Creates a level-1 custom spell with no cost, shown in the UI with the given icon, that calls
	/// back on effect and on enqueue; it is not recorded in UnitBuildSpell.
	/// </summary>
	public Spell AddCustomSpell(CustomSpell.Callback effectCallback, CustomSpell.Callback enqueueCallback, UnityEngine.Texture2D icon)
	{
		if (this.UnitBuildContainer != null)
		{
			SpellPrefabConfig spellPrefabConfig = PrefabLibrary.GetSpellPrefabConfig(SpellKind.CustomSpell, true);
			UnityEngine.Transform transform = UnityEngine.Object.Instantiate(spellPrefabConfig.transform) as UnityEngine.Transform;
			CustomSpell customSpell = transform.GetComponent<CustomSpell>();
			SpellConfig spellConfig = new SpellConfig();
			spellConfig.ShowInUI = true;
			customSpell.config = spellConfig.MakeLevel(1, null);
			customSpell.prefabConfig = customSpell.GetComponent<SpellPrefabConfig>();
			customSpell.prefabConfig.Icon = icon;
			customSpell.EffectCallback = effectCallback;
			customSpell.EnqueueCallback = enqueueCallback;
			this.UnitBuildContainer.AddSpellRaw(customSpell);
			return customSpell;
		}
		return null;
	}

	/// <summary>
	/// True only while the stored end time lies in the future; free research is never in progress.
	/// </summary>
	public bool IsResearching(KindKind kind, int enumValue)
	{
		return this.endResearchTime[kind].ContainsKey(enumValue) && UnityEngine.Time.time < this.endResearchTime[kind][enumValue];
	}

	public bool IsSpellResearching(SpellKind spellKind)
	{
		return this.IsResearching(KindKind.Spell, (int)spellKind);
	}

	/// <summary>
	/// Remaining fraction of the research, from 1 at the start down to 0 when done. Example: end
	/// 120, total 20, time 110 gives 0.5; kinds never researched give 0.
	/// </summary>
	public float GetResearchState(KindKind kind, int enumValue)
	{
		if (!this.endResearchTime[kind].ContainsKey(enumValue))
		{
			return 0f;
		}
		return UnityEngine.Mathf.Clamp01((this.endResearchTime[kind][enumValue] - UnityEngine.Time.time) / this.totalResearchTime[kind][enumValue]);
	}

	/// <summary>
	/// Remaining research time in game seconds divided by timeScale, giving real seconds; it turns
	/// negative once research is over. Example: 10 left at timeScale 2 gives 5.
	/// </summary>
	public float GetResearchStateTime(KindKind kind, int enumValue)
	{
		if (!this.endResearchTime[kind].ContainsKey(enumValue))
		{
			return 0f;
		}
		return (this.endResearchTime[kind][enumValue] - UnityEngine.Time.time) / UnityEngine.Time.timeScale;
	}

	/// <summary>
	/// Keeps the higher of the new and the existing level. Example: existing 3 and new 2 stays 3; a
	/// new key with level 0 is stored as 0 and still counts as unlocked.
	/// </summary>
	public void UnlockMonsterForScene(MonsterKind monster, int level)
	{
		this.MonsterLevel[monster] = UnityEngine.Mathf.Max(level, this.MonsterLevel.ContainsKey(monster) ? this.MonsterLevel[monster].GetValue() : 0);
	}

	/// <summary>
	/// Tier 0 when there is no Main building.
	/// </summary>
	public int GetCurrentTier()
	{
		if (this.Main == null)
		{
			return 0;
		}
		return this.Main.level;
	}

	/// <summary>
	/// Starts an upgrade of the Main building only when the tier may be researched and the building
	/// is in the Working state; returns whether StartUpgrade succeeded.
	/// </summary>
	public bool StartResearchTier()
	{
		if (!this.IsAllowedToResearchTier())
		{
			return false;
		}
		if (this.Main != null)
		{
			if (this.Main.state == Building.State.Working)
			{
				if (this.Main.StartUpgrade())
				{
					return true;
				}
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Cost of the next tier, taken from the level config of this player's first Main building
	/// found among the spawns; returns an empty resource set when there is none.
	/// </summary>
	public GameResources GetNextTierResearchCost()
	{
		foreach (BuildingSpawn buildingSpawn in The.gameLogic.buildingSpawns)
		{
			Building building = buildingSpawn.building;
			if (!(building == null) && building.attackable.player == this && building.buildingRole == BuildingRole.Main)
			{
				BuildingLevelConfig buildingLevelConfig = BuildingsSetup.GetBuildingLevelConfig(building.buildingKind, this.GetCurrentTier() + 1);
				return buildingLevelConfig.UpgradeIngameCost;
			}
		}
		return new GameResources();
	}

	/// <summary>
	/// Keeps the higher level, like UnlockMonsterForScene.
	/// </summary>
	public void UnlockSpellForScene(SpellKind spellKind, int level)
	{
		this.HeroSpellLevel[spellKind] = UnityEngine.Mathf.Max(level, this.HeroSpellLevel.ContainsKey(spellKind) ? this.HeroSpellLevel[spellKind].GetValue() : 0);
	}

	public bool IsMonsterResearched(MonsterKind monster)
	{
		// Requires the monster to be in the researched set, to have a build spell in the
		// container, and that spell either to be castable ignoring money or to have CastCount
		// above 1.
		return this.researchedMonsters.Contains(monster) && this.UnitBuildContainer.UnitBuildSpells.ContainsKey(monster) && (this.UnitBuildContainer.UnitBuildSpells[monster].CanCastIgnoringMoneyCheck() || this.UnitBuildContainer.UnitBuildSpells[monster].CastCount > 1);
	}

	public bool IsMonsterResearching(MonsterKind monster)
	{
		// The same membership checks, plus a spell that cannot cast right now with CastCount
		// exactly 1.
		return this.researchedMonsters.Contains(monster) && this.UnitBuildContainer.UnitBuildSpells.ContainsKey(monster) && !this.UnitBuildContainer.UnitBuildSpells[monster].CanCast() && this.UnitBuildContainer.UnitBuildSpells[monster].CastCount == 1;
	}

	public bool IsSpellResearched(SpellKind spell)
	{
		return this.researchedSpells.Contains(spell);
	}

	/// <summary>
	/// True when any tier of this race lists the monster and that tier is at or below the current
	/// tier.
	/// </summary>
	public bool IsInResearchedTier(MonsterKind monster)
	{
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<MonsterKind>> tier in TiersSetup.Monsters[this.Race])
		{
			if (tier.Value.Contains(monster) && this.IsTierResearched(tier.Key))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsAvailableForResearch(MonsterKind monster)
	{
		// The monster must be in a reached tier, not yet researched, and unlocked for the scene.
		return this.IsInResearchedTier(monster) && !this.researchedMonsters.Contains(monster) && this.MonsterLevel.ContainsKey(monster);
	}

	/// <summary>
	/// Uses the session player's unlock state and requires a spell prefab and a reached tier.
	/// </summary>
	public bool IsAvailableForResearch(SpellKind spellKind)
	{
		if (this.IsSpellResearched(spellKind))
		{
			return false;
		}
		if (!this.sessionPlayer.IsUnlocked(spellKind))
		{
			return false;
		}
		SpellPrefabConfig spellPrefabConfig = PrefabLibrary.GetSpellPrefabConfig(spellKind, false);
		return !(spellPrefabConfig == null) && this.IsTierResearched(TiersSetup.GetSpellTier(this.Race, spellKind));
	}

	/// <summary>
	/// Refuses spells already researched, still researching, or not unlocked for the scene, then
	/// checks the spell's tier.
	/// </summary>
	public bool IsAllowedToResearchSpell(SpellKind spell)
	{
		if (this.IsSpellResearched(spell) || this.IsSpellResearching(spell) || !this.HeroSpellLevel.ContainsKey(spell))
		{
			return false;
		}
		int spellTier = TiersSetup.GetSpellTier(this.Race, spell);
		return this.IsTierResearched(spellTier);
	}

	/// <summary>
	/// True when some spell of the tier is unlocked (scene level above 0 or unlocked in the
	/// session) but not researched; only when none is found does it check the tier's monsters the
	/// same way.
	/// </summary>
	public bool IsTierAnySpellOrUnitUnlocked(int number)
	{
		bool anyUnlocked = false;
		if (!anyUnlocked)
		{
			foreach (SpellKind spellKind in TiersSetup.Spells[this.Race][number])
			{
				int spellLevel = this.HeroSpellLevel.ContainsKey(spellKind) ? this.HeroSpellLevel[spellKind].GetValue() : 0;
				if ((spellLevel > 0 || this.sessionPlayer.IsUnlocked(spellKind)) && !this.IsSpellResearched(spellKind))
				{
					anyUnlocked = true;
				}
			}
		}
		if (!anyUnlocked)
		{
			foreach (MonsterKind monsterKind in TiersSetup.Monsters[this.Race][number])
			{
				int monsterLevel = this.MonsterLevel.ContainsKey(monsterKind) ? this.MonsterLevel[monsterKind].GetValue() : 0;
				if ((monsterLevel > 0 || this.sessionPlayer.IsUnlocked(monsterKind)) && !this.IsMonsterResearched(monsterKind))
				{
					anyUnlocked = true;
				}
			}
		}
		return anyUnlocked;
	}

	/// <summary>
	/// Every tier at or below the current one counts, so tier 0 is always researched.
	/// </summary>
	public bool IsTierResearched(int number)
	{
		return number <= this.GetCurrentTier();
	}

	public bool IsTierAnySpellsResearched(System.Collections.Generic.IEnumerable<SpellKind> spellKinds)
	{
		foreach (SpellKind spellKind in spellKinds)
		{
			if (this.IsSpellResearched(spellKind))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsTierAnyMonsterResearched(System.Collections.Generic.IEnumerable<MonsterKind> monsterKinds)
	{
		foreach (MonsterKind monsterKind in monsterKinds)
		{
			if (this.IsMonsterResearched(monsterKind))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsAllowedToResearchTier()
	{
		return this.GetCurrentTier() < this.MaxTier && !this.IsTierReserching();
	}

	/// <summary>
	/// Returns the live set, so changes made by the caller change this player's research state.
	/// </summary>
	public System.Collections.Generic.HashSet<MonsterKind> GetResearchedMonsters()
	{
		return this.researchedMonsters;
	}

	/// <summary>
	/// Resets last frame's production so this frame's producers can fill it again.
	/// </summary>
	public void ClearResourceGenerationSpeed()
	{
		this.ResourceGeneratedLastFrame.Clear();
	}

	/// <summary>
	/// Adds last frame's production to the accumulator, credits whole Wood and Crystal units to
	/// resources and session totals, subtracts what was credited, and refreshes AverageEconomics.
	/// </summary>
	public void GenerateResources(float deltaTime)
	{
		this.ResourceAccumulator.FillDefault();
		this.ResourceGeneratedLastFrameLegth = deltaTime;
		this.ResourceAccumulator.Increase(this.ResourceGeneratedLastFrame);
		Map<ResourceType, int> credited = new Map<ResourceType, int>();
		foreach (System.Collections.Generic.KeyValuePair<ResourceType, float> accumulated in this.ResourceAccumulator)
		{
			if (accumulated.Key == ResourceType.Wood || accumulated.Key == ResourceType.Crystal)
			{
				// Example: 2.7 accumulated wood credits 2 and leaves 0.7 for the next frame.
				int wholeAmount = UnityEngine.Mathf.FloorToInt(accumulated.Value);
				this.Resources.Increase(accumulated.Key, wholeAmount);
				this.sessionPlayer.gameInfo.TotalResourcesGenerated.Increase(accumulated.Key, wholeAmount);
				credited.Add(accumulated.Key, wholeAmount);
			}
		}
		foreach (System.Collections.Generic.KeyValuePair<ResourceType, int> credit in credited)
		{
			// Credited amounts are subtracted only after the loop over the accumulator has
			// finished.
			this.ResourceAccumulator[credit.Key] -= (float)credit.Value;
		}
		// Stock plus one minute of production. Example: 0.5 wood per second with 100 stored gives
		// 130; 0.25 crystal per second with 40 stored gives 55; economics is then 130 + 2 × 55 =
		// 240.
		float woodValue = this.GetResourceGenerationSpeedPerSecond(ResourceType.Wood) * 60f + (float)this.Resources[ResourceType.Wood];
		float crystalValue = this.GetResourceGenerationSpeedPerSecond(ResourceType.Crystal) * 60f + (float)this.Resources[ResourceType.Crystal];
		this.AverageEconomics = PlayerClass.NormResource(woodValue, crystalValue);
	}

	/// <summary>
	/// Reads the horizontal axis with a 0.1 dead zone and moves the hero left or right, only while
	/// its AI is enabled.
	/// </summary>
	public void ProcessInput()
	{
		if (this.Hero != null && this.Hero.ai.enabled)
		{
			float axisRaw = UnityEngine.Input.GetAxisRaw("Horizontal");
			if (axisRaw < -0.1f)
			{
				this.MoveHero(GraphDirection.Left);
				return;
			}
			if (axisRaw > 0.1f)
			{
				this.MoveHero(GraphDirection.Right);
			}
		}
	}

	public float GetBestOffset(float from, float to)
	{
		return this.zindex.GetBestOffset(from, to);
	}

	/// <summary>
	/// Casts a hero spell of this kind; without a target it picks the best valid target among all
	/// units, and it casts only when a target was found. A spell that is not in the container logs
	/// an error.
	/// </summary>
	public void Cast(SpellKind spellKind, Attackable target, bool consumeResources = true)
	{
		if (this.heroSpells != null)
		{
			Spell spell = System.Linq.Enumerable.FirstOrDefault<Spell>(this.heroSpells.allSpells, (Spell heroSpell) => heroSpell.spellKind == spellKind);
			if (spell == null)
			{
				UnityEngine.Debug.LogError(string.Format("Spell {0} is locked for player {1}", spellKind, this.player));
				return;
			}
			if (target == null)
			{
				foreach (Attackable unit in The.Cells.GetAllUnits())
				{
					if (spell.CanBeTargeted(unit) && (target == null || spell.IsBetterTarget(unit, target)))
					{
						target = unit;
					}
				}
			}
			if (target != null)
			{
				spell.Cast(target, consumeResources);
				spell.AllowAction(target);
			}
		}
	}

	/// <summary>
	/// Casts a spell with no caster when wave spells are allowed; the spell is created at the given
	/// level on first use and reused afterwards whatever level is passed, and resources are never
	/// consumed.
	/// </summary>
	public void CastWithoutCaster(SpellKind spellKind, int level, GraphPosition graphPosition)
	{
		if (!The.gameLogic.AllowWaveSpells)
		{
			return;
		}
		Spell spell = System.Linq.Enumerable.FirstOrDefault<Spell>(this.specialSpells.allSpells, (Spell specialSpell) => specialSpell.spellKind == spellKind);
		if (spell == null)
		{
			spell = this.specialSpells.AddSpellByKind(spellKind, level, MonsterKind.None, new int?(this.sessionPlayer.CurrentHeroLevel));
			spell.AllowWithoutCaster = true;
		}
		// The graph position goes to the spell before target selection.
		spell.ProcessGraphTouchInput(graphPosition);
		Attackable target = null;
		if (spell.WantsTarget)
		{
			foreach (Attackable unit in The.Cells.GetAllUnits())
			{
				if (spell.CanBeTargeted(unit) && (target == null || spell.IsBetterTarget(unit, target)))
				{
					target = unit;
				}
			}
		}
		// Spells that want no target are cast with a null target.
		if (!spell.WantsTarget || target != null)
		{
			spell.Cast(target, false);
			spell.AllowAction(target);
		}
	}

	/// <summary>
	/// Per-second rate of last frame's production for one resource.
	/// </summary>
	public float GetResourceGenerationSpeedPerSecond(ResourceType r)
	{
		return this.ResourceGeneratedLastFrame[r] / this.ResourceGeneratedLastFrameLegth;
	}

	/// <summary>
	/// Builds two lines, wood then crystal, each with the stock and, when the speed is not near
	/// zero, the per-minute gain in color markup. Example: 120 wood at 0.5 per second reads "120
	/// [008000](+30)[-]".
	/// </summary>
	public string GetResourceGenerationString()
	{
		string result = string.Empty;
		string woodText = string.Empty;
		string crystalText = string.Empty;
		float woodSpeed = this.GetResourceGenerationSpeedPerSecond(ResourceType.Wood);
		string woodGain = string.Format("{0:0}", woodSpeed * 60f);
		woodText = this[ResourceType.Wood].ToString();
		if (System.Math.Abs(woodSpeed) > 0.0001f)
		{
			woodText += " [008000](+" + woodGain + ")[-]";
		}
		float crystalSpeed = this.GetResourceGenerationSpeedPerSecond(ResourceType.Crystal);
		string crystalGain = string.Format("{0:0}", crystalSpeed * 60f);
		crystalText = this[ResourceType.Crystal].ToString();
		if (System.Math.Abs(crystalSpeed) > 0.0001f)
		{
			crystalText += " [008000](+" + crystalGain + ")[-]";
		}
		result += "[wood] " + woodText + "\n";
		return result + "[crystal] " + crystalText + "\n";
	}

	/// <summary>
	/// Indexes this player's flags by the other player's Player value.
	/// </summary>
	public bool IsFriend(PlayerClass player1)
	{
		return this.friends[(int)player1.player];
	}

	public bool IsEnemy(PlayerClass player1)
	{
		return this.enemies[(int)player1.player];
	}

	/// <summary>
	/// Every dropped resource counts toward generated totals; gold goes to the session player and
	/// to CollectedGold, and other resources go to Resources.
	/// </summary>
	public void DropResourcesToPlayer(DroppedResource droppedResource, GameResources resources)
	{
		foreach (System.Collections.Generic.KeyValuePair<ResourceType, int> resource in resources)
		{
			this.sessionPlayer.gameInfo.TotalResourcesGenerated.Increase(resource.Key, resource.Value);
			if (resource.Key == ResourceType.Gold)
			{
				this.sessionPlayer.gameInfo.CollectedGold += resource.Value;
			}
			if (resource.Key != ResourceType.Gold)
			{
				this.Resources.Increase(resource.Key, resource.Value);
			}
			else
			{
				this.sessionPlayer.AddGold(resource.Value);
			}
		}
	}

	public int GetTotalResources()
	{
		return this.Resources.GetTotalResources();
	}

	/// <summary>
	/// Gold is checked against the session player and then withdrawn through Decrease, which also
	/// counts it as spent; other types are delegated to Resources.
	/// </summary>
	public bool Consume(ResourceType type, int amount)
	{
		if (type == ResourceType.Gold)
		{
			if (!this.sessionPlayer.EnoughGold(amount))
			{
				return false;
			}
			this.Decrease(type, amount);
			return true;
		}
		else
		{
			return this.Resources.Consume(type, amount);
		}
	}

	/// <summary>
	/// Every increase is also counted in the match's generated totals.
	/// </summary>
	public void Increase(ResourceType type, int amount)
	{
		this.sessionPlayer.gameInfo.TotalResourcesGenerated.Increase(type, amount);
		if (type == ResourceType.Gold)
		{
			this.sessionPlayer.AddGold(amount);
		}
		else
		{
			this.Resources.Increase(type, amount);
		}
	}

	public void Decrease(ResourceType type, int amount)
	{
		if (type == ResourceType.Gold)
		{
			this.sessionPlayer.gameInfo.SpentGold += amount;
			this.sessionPlayer.WithdrawGold(amount);
		}
		else
		{
			this.Resources.Decrease(type, amount);
		}
	}

	/// <summary>
	/// Gold is checked on the session player and everything else by Resources; both checks must
	/// pass.
	/// </summary>
	public bool Fits(System.Collections.Generic.Dictionary<ResourceType, int> requirements, Attackable caster = null)
	{
		return (!requirements.ContainsKey(ResourceType.Gold) || this.sessionPlayer.EnoughGold(requirements[ResourceType.Gold])) && this.Resources.Fits(requirements, caster);
	}

	/// <summary>
	/// Records Gold as lacking when short and still lets Resources add its own lacking types.
	/// </summary>
	public bool Fits(System.Collections.Generic.Dictionary<ResourceType, int> requirements, Attackable caster, System.Collections.Generic.HashSet<ResourceType> whatIsLacking)
	{
		if (requirements.ContainsKey(ResourceType.Gold) && !this.sessionPlayer.EnoughGold(requirements[ResourceType.Gold]))
		{
			whatIsLacking.Add(ResourceType.Gold);
		}
		return this.Resources.Fits(requirements, caster, whatIsLacking);
	}

	/// <summary>
	/// Only the resource named in checkResource is judged; types other than Gold, Wood and Crystal
	/// always fit.
	/// </summary>
	public bool Fits(System.Collections.Generic.Dictionary<ResourceType, int> requirements, ResourceType checkResource)
	{
		if (requirements.ContainsKey(ResourceType.Gold) && checkResource == ResourceType.Gold && !this.sessionPlayer.EnoughGold(requirements[ResourceType.Gold]))
		{
			return false;
		}
		if (checkResource != ResourceType.Wood && checkResource != ResourceType.Crystal)
		{
			return true;
		}
		if (checkResource == ResourceType.Wood)
		{
			return this.Resources.Fits(requirements, checkResource);
		}
		return this.Resources.Fits(requirements, checkResource);
	}

	public bool FitsGold(int goldAmount)
	{
		return this.sessionPlayer.EnoughGold(goldAmount);
	}

	/// <summary>
	/// Checks everything first so nothing is partly spent, then consumes each entry except Energy.
	/// </summary>
	public bool Consume(System.Collections.Generic.Dictionary<ResourceType, int> requirements)
	{
		if (!this.Fits(requirements, null))
		{
			return false;
		}
		foreach (System.Collections.Generic.KeyValuePair<ResourceType, int> requirement in requirements)
		{
			if (requirement.Key != ResourceType.Energy)
			{
				this.Consume(requirement.Key, requirement.Value);
			}
		}
		return true;
	}

	public void Increase(System.Collections.Generic.Dictionary<ResourceType, int> gameResources)
	{
		foreach (System.Collections.Generic.KeyValuePair<ResourceType, int> resource in gameResources)
		{
			this.Increase(resource.Key, resource.Value);
		}
	}

	public void Decrease(System.Collections.Generic.Dictionary<ResourceType, int> gameResources)
	{
		foreach (System.Collections.Generic.KeyValuePair<ResourceType, int> resource in gameResources)
		{
			this.Decrease(resource.Key, resource.Value);
		}
	}

	/// <summary>
	/// Gold is read from the session player; other keys come from Resources.
	/// </summary>
	public int this[ResourceType key]
	{
		get
		{
			if (key == ResourceType.Gold)
			{
				return this.sessionPlayer.CurrentGold;
			}
			return this.Resources[key];
		}
		set
		{
			this.Resources[key] = value;
		}
	}

	/// <summary>
	/// Unlocked for the scene or unlocked in the session is enough for a monster.
	/// </summary>
	public bool IsUnlocked(MonsterKind monsterKind)
	{
		return this.MonsterLevel.ContainsKey(monsterKind) || this.sessionPlayer.IsUnlocked(monsterKind);
	}

	/// <summary>
	/// A spell needs both a scene level and a session unlock.
	/// </summary>
	public bool IsUnlocked(SpellKind spellKind)
	{
		return this.HeroSpellLevel.ContainsKey(spellKind) && this.sessionPlayer.IsUnlocked(spellKind);
	}

	/// <summary>
	/// Picks, as the spawn of both graphs, the node closest to DefaultTarget among DefaultSpawn and
	/// the slots of friendly rally-point buildings.
	/// </summary>
	public void CalculateRallyPoint()
	{
		Node node = this.DefaultSpawn;
		float nearestDistance = UnityEngine.Vector3.Distance(this.DefaultSpawn.transform.position, this.DefaultTarget.transform.position);
		foreach (BuildingSpawn buildingSpawn in The.gameLogic.buildingSpawns)
		{
			if (!(buildingSpawn.building == null) && buildingSpawn.building.attackable.player.IsFriend(this) && buildingSpawn.building.RallyPoint)
			{
				float distance = UnityEngine.Vector3.Distance(buildingSpawn.transform.position, this.DefaultTarget.transform.position);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					node = buildingSpawn.slot.Node;
				}
			}
		}
		this.MobGraph.Spawn = node;
		this.HeroGraph.Spawn = node;
	}

	/// <summary>
	/// Highest of the current tier, each spell tier number that has an unlocked but unresearched
	/// spell or monster, and each monster tier that has a researched monster.
	/// </summary>
	public int GetCurrentUnlockedTierForScene(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MonsterKind>> monsters, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<SpellKind>> spells)
	{
		int highestTier = this.GetCurrentTier();
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<SpellKind>> spellTier in spells)
		{
			if (this.IsTierAnySpellOrUnitUnlocked(spellTier.Key))
			{
				highestTier = System.Math.Max(highestTier, spellTier.Key);
			}
		}
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<MonsterKind>> monsterTier in monsters)
		{
			if (this.IsTierAnyMonsterResearched(monsterTier.Value))
			{
				highestTier = System.Math.Max(highestTier, monsterTier.Key);
			}
		}
		return highestTier;
	}

	/// <summary>
	/// The researched check comes first, so the UnitBuildSpell lookup only runs for monsters that
	/// passed it.
	/// </summary>
	public bool CanBuildMonsterWithoutMoney(MonsterKind monsterKind)
	{
		return this.IsMonsterResearched(monsterKind) && this.UnitBuildSpell[monsterKind].CanCastIgnoringMoneyCheck();
	}

	public bool BuildMonster(MonsterKind monsterKind)
	{
		// Casts the monster's build spell, paying its cost; fails when the monster cannot be built
		// even ignoring money.
		return this.CanBuildMonsterWithoutMoney(monsterKind) && this.UnitBuildSpell[monsterKind].Cast(null, true);
	}

	/// <summary>
	/// Spawns a monster directly with no build spell; computer players in campaign get the level
	/// detected for this level, and everyone else passes null to AddMonster.
	/// </summary>
	public Monster BuildMonsterRaw(MonsterKind monsterKind)
	{
		int? monsterLevel = null;
		if (Session.GameType == GameType.Campaign && this.Control == PlayerControl.Computer)
		{
			monsterLevel = new int?(The.gameLogic.DetectMonsterLevel(Session.CurrentCampaignConfig.Campaign, this.player, monsterKind, Session.CurrentLevel.Index));
		}
		Monster monster = The.gameLogic.AddMonster(this, monsterKind, null, false, monsterLevel, true);
		if (monster != null)
		{
			this.sessionPlayer.gameInfo.MonsterBuilt(monsterKind, monster);
		}
		return monster;
	}

	public BuildingKind GetBuildingKind(BuildingRole buildingRole)
	{
		return BuildingsSetup.GetBuildingKind(this.Race, buildingRole);
	}

	/// <summary>
	/// Experience comes from the reward table for the victim's kind and level.
	/// </summary>
	public void OnKill(Monster victim, bool giveExp)
	{
		if (giveExp)
		{
			this.CheckExp(victim.attackable, ExpSetup.RewardForKillMonster[victim.MonsterKind].GetIntValue(victim.level, null));
		}
	}

	public void OnKill(Building victim)
	{
		this.CheckExp(victim.attackable, ExpSetup.RewardForKillBuilding[victim.buildingKind].GetIntValue(victim.level, null));
	}

	/// <summary>
	/// Experience is awarded only in campaign games, to human players, for kills of enemy units,
	/// and only when positive.
	/// </summary>
	private void CheckExp(Attackable victim, int exp)
	{
		if (Session.GameType == GameType.Campaign && this.Control == PlayerControl.Human && this.IsEnemy(victim.player) && exp > 0)
		{
			this.AddExp(exp);
		}
	}

	/// <summary>
	/// Caps experience by the mission limit. Example: limit 100 with 90 collected turns 25 into 10;
	/// nothing is added once the limit is reached.
	/// </summary>
	private void AddExp(int exp)
	{
		int expLimit = ExpSetup.ExpDropLimitPerMission[this.sessionPlayer.CurrentCampaign].GetIntValue(Session.CurrentLevel.Index, null);
		int expLeft = expLimit - this.ExpCollectedInLevel;
		if (exp > expLeft)
		{
			exp = expLeft;
		}
		if (exp > 0)
		{
			this.ExpCollectedInLevel += exp;
			this.sessionPlayer.AddExpRaw(exp);
		}
	}

	/// <summary>
	/// Reapplies the hero config, for example after an artifact is equipped.
	/// </summary>
	public void ApplyHeroSkills()
	{
		if (this.Hero != null)
		{
			this.Hero.SetConfig(this.GetHeroConfig());
		}
	}

	/// <summary>
	/// The local player using campaign progress gets the skill-based config; others get the table
	/// config at the current hero level.
	/// </summary>
	public MonsterLevelConfig GetHeroConfig()
	{
		if (this == The.Players.Local && this.UseCampaignProgress)
		{
			return this.GetHeroConfigRaw();
		}
		return MonstersSetup.GetMonsterLevelConfig(this.sessionPlayer.HeroMonster, this.sessionPlayer.CurrentHeroLevel);
	}

	/// <summary>
	/// Starts from the hero monster config, takes each campaign skill value from the session
	/// player, adds artifact bonuses only to skills already present, writes them into the unit
	/// config and makes level 1.
	/// </summary>
	public MonsterLevelConfig GetHeroConfigRaw()
	{
		MonsterConfig monsterConfig = MonstersSetup.GetMonsterConfig(this.sessionPlayer.HeroMonster).Clone();
		System.Collections.Generic.Dictionary<SkillKind, float> skillValues = new System.Collections.Generic.Dictionary<SkillKind, float>();
		foreach (System.Collections.Generic.KeyValuePair<SkillKind, SkillConfig> skill in ExpSetup.GetSkillsForCampaign(this.sessionPlayer.CurrentCampaign))
		{
			skillValues.Add(skill.Key, this.sessionPlayer.GetSkillValue(skill.Key, 0));
		}
		foreach (Artifact artifact in this.sessionPlayer.GetEquippedArtifacts(false))
		{
			System.Collections.Generic.Dictionary<SkillKind, lfloat> addSkills = artifact.Config.AddSkills;
			if (addSkills != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<SkillKind, lfloat> artifactSkill in addSkills)
				{
					if (skillValues.ContainsKey(artifactSkill.Key))
					{
						skillValues[artifactSkill.Key] += artifactSkill.Value.GetValue((int)artifact.Level, null);
					}
				}
			}
		}
		foreach (System.Collections.Generic.KeyValuePair<SkillKind, float> skillValue in skillValues)
		{
			switch (skillValue.Key)
			{
			case SkillKind.MaxHp:
				monsterConfig.UnitConfig.MaxHP = skillValue.Value;
				break;
			case SkillKind.AutoHealSpeed:
				monsterConfig.UnitConfig.AutoHealSpeed = skillValue.Value;
				break;
			case SkillKind.EnergyRegenSpeed:
				monsterConfig.UnitConfig.EnergyRegenSpeed = skillValue.Value;
				break;
			// MaxEnergy and MaxBullets both write MaxEnergy; skill kinds not listed leave the
			// config unchanged.
			case SkillKind.MaxEnergy:
			case SkillKind.MaxBullets:
				monsterConfig.UnitConfig.MaxEnergy = skillValue.Value;
				break;
			case SkillKind.Armor:
				monsterConfig.UnitConfig.Armor = skillValue.Value;
				break;
			case SkillKind.Speed:
				monsterConfig.UnitConfig.Speed = skillValue.Value;
				break;
			case SkillKind.Vision:
				monsterConfig.UnitConfig.VisionRange = skillValue.Value;
				break;
			}
		}
		return monsterConfig.MakeLevel(1);
	}

	/// <summary>
	/// Returns true when any gold may still drop in this level, counting at most what is left under
	/// the difficulty's limit. Example: limit 50, 45 dropped, request 10 counts 5; with no current
	/// level it returns false.
	/// </summary>
	public bool DropGold(int gold)
	{
		if (Session.CurrentLevel != null)
		{
			int goldDropped = this.GoldDropped;
			int goldDropLimit = Session.CurrentLevel.GetGoldDropLimit(this.sessionPlayer.DifficultyLevel);
			int goldLeft = goldDropLimit - goldDropped;
			if (gold > goldLeft)
			{
				gold = goldLeft;
			}
			if (gold > 0)
			{
				this.GoldDropped += gold;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Researches each listed spell for free.
	/// </summary>
	public void ResearchDefaultAttack(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<SpellKind, int>> spells)
	{
		foreach (System.Collections.Generic.KeyValuePair<SpellKind, int> spellLevel in spells)
		{
			this.ResearchSpell(spellLevel.Key, false);
		}
	}

	public void OnHeroLevelUp()
	{
		if (this.Hero != null)
		{
			// Adds the missing HP and energy, refilling both to their maximum.
			this.Hero.attackable.AddHP(this.Hero.attackable.MaxHP - (float)this.Hero.attackable.HP);
			this.Hero.attackable.AddEnergy(this.Hero.attackable.config.MaxEnergy - (float)this.Hero.attackable.Energy);
		}
	}

	public void OnHit(float damage)
	{
		this.accumulatedDamage += damage;
	}

	/// <summary>
	/// Turns five seconds of damage into a per-minute rate and eases the average 20% toward it.
	/// Example: average 100 and 20 damage give 240, so 100 + 0.2 × 140 = 128. Dead costs ease
	/// toward this pass's raw totals the same way.
	/// </summary>
	private void CalculateAverageDamage()
	{
		this.AverageTakenDamage = UnityEngine.Mathf.Lerp(this.AverageTakenDamage, this.accumulatedDamage / 5f * 60f, 0.2f);
		this.accumulatedDamage = 0f;
		this.AverageDeadCost[ResourceType.Wood] = UnityEngine.Mathf.Lerp(this.AverageDeadCost[ResourceType.Wood], (float)this.DeadMonsterCostAccumulator[ResourceType.Wood], 0.2f);
		this.AverageDeadCost[ResourceType.Crystal] = UnityEngine.Mathf.Lerp(this.AverageDeadCost[ResourceType.Crystal], (float)this.DeadMonsterCostAccumulator[ResourceType.Crystal], 0.2f);
		this.DeadMonsterCostAccumulator = new GameResources();
	}

	/// <summary>
	/// Collected until the next averaging pass.
	/// </summary>
	public void OnDie(GameResources buyCost)
	{
		this.DeadMonsterCostAccumulator.Increase(buyCost);
	}

	public static float NormResource(ResourceSpeed r)
	{
		return PlayerClass.NormResource(r[ResourceType.Wood], r[ResourceType.Crystal]);
	}

	public static float NormResource(GameResources r)
	{
		return PlayerClass.NormResource((float)r[ResourceType.Wood], (float)r[ResourceType.Crystal]);
	}

	/// <summary>
	/// Weighs crystal twice as much as wood. Example: 10 wood and 5 crystal give 20.
	/// </summary>
	public static float NormResource(float wood, float crystals)
	{
		return wood + crystals * 2f;
	}

	/// <summary>
	/// Does nothing when this player has no skirmish AI.
	/// </summary>
	public void ReserveForSkirmishSpells(GameResources reserved)
	{
		if (this.skirmishAI != null)
		{
			this.skirmishAI.ReserveForSpells(reserved);
		}
	}

	public void AllowSkirmishSpell(SpellKind spellKind)
	{
		if (this.skirmishAI != null)
		{
			this.skirmishAI.AllowSkirmishSpell(spellKind);
		}
	}

	/// <summary>
	/// Ends the level once: the local player surrendering fails it, and any other player
	/// surrendering passes it.
	/// </summary>
	public void Surrender()
	{
		if (!The.gameLogic.GameEnded)
		{
			The.ui.messages.Add(Localization.Localize("ComputerSurrendered"), MessageKind.SubCentred, string.Empty, 3f, null);
			Session.FinishLevel((this == The.Players.Local) ? FinishState.Failed : FinishState.Passed);
		}
	}

	/// <summary>
	/// Sold buildings spawn nothing; in campaign games a destroyed building spawns a wave chosen by
	/// whether its owner is Player.Computer or Player.Human.
	/// </summary>
	public void OnBuildingDie(Building building, bool sold = false)
	{
		if (!sold)
		{
			if (Session.GameType == GameType.Campaign && this.player == Player.Computer)
			{
				The.gameLogic.waves.SpawnComputerBuildingWave(building);
			}
			if (Session.GameType == GameType.Campaign && this.player == Player.Human)
			{
				The.gameLogic.waves.SpawnHumanBuildingWave(building);
			}
		}
	}

	/// <summary>
	/// Unlocks every spell and monster of the race's tiers at level 1 at least; higher levels are
	/// kept.
	/// </summary>
	internal void UnlockAll()
	{
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<SpellKind>> spellTier in TiersSetup.Spells[this.sessionPlayer.Race])
		{
			foreach (SpellKind spellKind in spellTier.Value)
			{
				this.UnlockSpellForScene(spellKind, 1);
			}
		}
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<MonsterKind>> monsterTier in TiersSetup.Monsters[this.sessionPlayer.Race])
		{
			foreach (MonsterKind monsterKind in monsterTier.Value)
			{
				this.UnlockMonsterForScene(monsterKind, 1);
			}
		}
	}

	/// <summary>
	/// Collecting an artifact also equips it, and equipping reapplies the hero config.
	/// </summary>
	public void CollectArtifact(Artifact artifact)
	{
		this.sessionPlayer.CollectArtifact(artifact);
		this.EquipArtifact(artifact);
	}

	private void EquipArtifact(Artifact artifact)
	{
		this.sessionPlayer.EquipArtifact(artifact);
		this.ApplyHeroSkills();
	}

	/// <summary>
	/// Clones the default session player for this player, takes the campaign group from the local
	/// session, makes sure that group has a progress entry, and merges initial progress when one is
	/// given.
	/// </summary>
	public static SessionPlayer AutoMerge(Player player, System.Collections.Generic.Dictionary<Player, SessionPlayer> defaultPlayers, System.Collections.Generic.Dictionary<Player, InitialProgress> players)
	{
		SessionPlayer sessionPlayer = defaultPlayers[player].Clone();
		sessionPlayer.CurrentCampaignGroup = Session.sessionPlayer.CurrentCampaignGroup;
		if (!sessionPlayer.SessionProgress.ContainsKey(sessionPlayer.CurrentCampaignGroup))
		{
			sessionPlayer.SessionProgress.Add(sessionPlayer.CurrentCampaignGroup, new SessionProgress());
		}
		InitialProgress initialProgress;
		if (players.TryGetValue(player, out initialProgress))
		{
			sessionPlayer.Merge(initialProgress);
		}
		return sessionPlayer;
	}

	/// <summary>
	/// Rebuilds every hero spell's config from current levels and artifacts; each spell kind must
	/// have a HeroSpellLevel entry.
	/// </summary>
	public void ApplySpellConfigs()
	{
		foreach (Spell spell in this.heroSpells.allSpells)
		{
			SpellLevelConfig heroSpellLevelConfig = this.GetHeroSpellLevelConfig(spell.spellKind, (int)this.HeroSpellLevel[spell.spellKind], this.GetHeroLevelSpecial());
			spell.config = heroSpellLevelConfig;
		}
	}

	/// <summary>
	/// Hero level for the local player using campaign progress, otherwise null.
	/// </summary>
	private int? GetHeroLevelSpecial()
	{
		if (GameLogic.UseCampaignProgress && The.Players.Local == this)
		{
			return new int?(this.sessionPlayer.CurrentHeroLevel);
		}
		return null;
	}

	/// <summary>
	/// Must run after all players are registered, since it scans the registry through IsEnemy.
	/// </summary>
	public void FillEnemies()
	{
		System.Collections.Generic.List<PlayerClass> enemyList = new System.Collections.Generic.List<PlayerClass>();
		foreach (System.Collections.Generic.KeyValuePair<Player, PlayerClass> playerEntry in The.Players.players)
		{
			if (this.IsEnemy(playerEntry.Value))
			{
				enemyList.Add(playerEntry.Value);
			}
		}
		this.Enemies = enemyList.ToArray();
	}

	public override string ToString()
	{
		return this.player.ToString();
	}

	/// <summary>
	/// A kind counts as unlockable only when a prefab config exists for it.
	/// </summary>
	public bool IsCanUnlock(SpellKind spellKind)
	{
		return PrefabLibrary.GetSpellPrefabConfig(spellKind, false) != null;
	}

	public bool IsCanUnlock(MonsterKind monsterKind)
	{
		return PrefabLibrary.GetMonsterPrefabConfig(monsterKind, false) != null;
	}
}
