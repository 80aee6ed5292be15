/*
 * Runs a placed building through its lifecycle. ConfigureBuilding, called directly or via
 * ConfigureBuildingRPC, wires the sibling components, configs and spells, then ManualStart seeds
 * near-zero HP. StartBuilding runs a coroutine that fills HP in step with the construction timer
 * before OnReady, while ImmediateBuild fills it at once. StartUpgrade pays and runs Upgrade, which
 * swaps in the next level config and sends the level to peers. GenerateResources turns elapsed
 * time into resources, and Die notifies peers, the listener and the player before destroying the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Building : Script
{
  public bool RallyPoint;

  public enum State
  {
    None = 0,
    Construction = 1,
    Upgrading = 2,
    Working = 3
  }

  public GameObject ConstructionIndicator;
  public GameObject ProductionIndicator;

  internal BuildingKind buildingKind;
  internal BuildingRole buildingRole;
  internal BuildingConfig config;
  internal BuildingLevelConfig levelConfig;
  internal Attackable attackable;
  internal BuildingSpawn Spawn;
  internal GraphTraveler graphTraveler;
  internal HealthBar healthBar; 
  internal AbstractAI ai;
  internal int level;
  internal Timer upgradeProcess;
  /// <summary>
  /// Every assignment, even of the same value, is forwarded to the listener when one exists.
  /// </summary>
  internal State state
  {
    get { return _state; }
    set
    {
      _state = value;
      if (listener != null)
      {
        listener.OnBuildingStateChanged(_state);
      }
    }
  }

  /// <summary>
  /// Set only by RecalculateMaxLevel, from the spawn.
  /// </summary>
  public int MaxLevel { get; private set; }
  public GameResources MaxIncome
  {
    get
    {
      return BuildingsSetup.GetBuildingLevelConfig(buildingKind, MaxLevel).ResourceGenerationSpeed;
    }
  }

  internal MobAnimator animator;
  internal SpellContainer SpellContainer;

  private State _state;
  internal IBuildingStateListener listener;
  internal Renderer childRenderer;

  void Start()
  {
    childRenderer = GetComponentInChildren<MeshRenderer>();
  }

  internal void ManualStart()
  {
    attackable.HP = .0001f;//minimum hp so that a building which is saved in an unfinished state after post goes to minimum limit of 25% after reload
    state = State.None;
    // Assigned here so that the per-frame IsEnded checks in Update have a timer before any
    // construction or upgrade starts.
    upgradeProcess = new Timer();

    // Mirroring happens only when the player's default direction is Left and the config allows it.
    if (attackable.player.DefaultDirection == GraphDirection.Left && config.AllowInverseForRightPlayer)
    {
      ReverseForRightPlayer();
    }

    // The icon name is the lowercased building kind followed by a fixed suffix.
    graphTraveler.SetIcon(buildingKind.ToString().ToLower() + "-building-icon16");
  }

  private void ReverseForRightPlayer()
  {
    // A negative X scale mirrors the building horizontally.
    transform.localScale = new Vector3(-1, 1, 1);
  }

  IEnumerator ConstructionProcess()
  {
    if (ConstructionIndicator != null)
    {
      ConstructionIndicator.SetActive(true);
    }

    upgradeProcess = new Timer(config.ConstructionTime);

    // Only the progress gained since the previous frame is added, so the HP added over the whole
    // construction totals MaxHP; with MaxHP 400, progress going from 0.25 to 0.30 adds 20.
    float lastProgress = 0.0f;

    while (!upgradeProcess.IsEnded())
    {
      var completePercent = upgradeProcess.GetCompletePercent();
      attackable.AddHP((completePercent - lastProgress) * attackable.MaxHP);
      lastProgress = completePercent;

      // One progress step per frame.
      yield return null;
    }

    if (ConstructionIndicator != null)
    {
      ConstructionIndicator.SetActive(false);
    }

    OnFinishConstructing();
    OnReady();
  }

  private void OnFinishConstructing()
  {
    attackable.player.gameInfo.BuildingBuilt(buildingKind);
  }

  public void StartBuilding()
  {
    state = State.Construction;
    StartCoroutine(ConstructionProcess());
  }

  public void ImmediateBuild()
  {
    attackable.AddHP(attackable.MaxHP);
    OnReady(false);
  }

  void Update()
  {
    // Only the owning side triggers death here; other peers die through DieRPC.
    if (attackable.IsOwner && attackable.IsAlmostDead())
    {
        Die();
    }

    UpdateButtonPercent();
  }

  private void UpdateButtonPercent()
  {
    if (listener != null)
    {
      if (!upgradeProcess.IsEnded())
      {
        // Shown as the remaining share, so a timer 30% complete gives 0.7.
        listener.UpdateCooldownPercent(1 - upgradeProcess.GetCompletePercent());
      }

      // Also inverted, so full HP reports 0.
      listener.UpdateHealthPercent(1f - attackable.HpPercent);
    }
  }

  [RPC]
  public void DieRPC(float generatedWood, float generatedCrystals)
  {
      // Takes the owner's generated totals so this peer's spawn matches before it runs Die.
      Spawn.SetResourceGenerated(ResourceType.Wood, generatedWood);
      Spawn.SetResourceGenerated(ResourceType.Crystal, generatedCrystals);
    Die(false);
  }

  public void DestroyOwnBuilding()
  {
    Die(true);
  }

  internal void Die(bool selfDestroy = false)
  {
    // The RPC is sent first, carrying the spawn's totals as they stand before OnDie runs.
    if (attackable.IsNetworkOwner)
    {
          networkView.RPC("DieRPC", RPCMode.Others, Spawn.ResourceGenerated[ResourceType.Wood], Spawn.ResourceGenerated[ResourceType.Crystal]);
    }

    OnDie(selfDestroy);
    if (attackable.killer != null)
    {
      attackable.killer.OnKill(this);
    }
    // A building of another player counts as a kill for the local player; the local player's own
    // building counts as a loss.
    if (attackable.player != The.Players.Local)
    {
      The.Players.Local.gameInfo.BuildingKilled(buildingKind);
    }
    else
    {
      The.Players.Local.gameInfo.BuildingLost(buildingKind);
    }

    if (SpellContainer != null)
      SpellContainer.RemoveAll();

    attackable.Die();
    graphTraveler.Die();
    TerminateBuildingbutton(selfDestroy);
    Explosion();
    // The drop is based on the construction cost of the building kind.
    attackable.TryDropResources(config.ConstructionCost);
    Destroy(gameObject);
  }

  private void Explosion()
  {
    // Loaded from a Resources folder by name; the spawned explosion is destroyed after five
    // seconds.
    var deathExplosionPrefab = Resources.Load("BuildingExplosion", typeof(Transform)) as Transform;
    var explosion = Instantiate(deathExplosionPrefab, transform.position, Quaternion.identity) as Transform;
    Destroy(explosion.gameObject, 5f);
  }

  private void TerminateBuildingbutton(bool sold)
  {
    if (listener != null)
    {
      listener.OnDestroyBuilding(sold);
    }

  }

  /// <summary>
  /// Construction completion passes true and ImmediateBuild passes false, so only built buildings
  /// record a statistic.
  /// </summary>
  public void OnReady(bool manually = true)
  {
    state = State.Working;
    attackable.AutoHealEnabled = true;
    if (ai != null)
    {
      // ConfigureBuilding blocked AI spells, and they are allowed again only now, once the
      // building works.
      ai.SpellContainer.AllowNextSpell = true;
      ai.enabled = true;
      ai.ManualStart(false);
    }

    if (RallyPoint)
    {
      attackable.player.CalculateRallyPoint();
    }

    if (listener != null)
    {
      listener.OnBuildingReady(manually);
    }

    if (manually)
    {
      StatisticCollector.BuildingBuilt(buildingKind, level, transform.position.x, this);
    }

    attackable.player.OnBuildingConstructionDone(this);

    if (ProductionIndicator != null)
    {
      ProductionIndicator.SetActive(true);
    }
  }

  public bool StartUpgrade()
  {
    // Checks run before payment, so a refused upgrade costs nothing; false means at max level,
    // already upgrading, or Consume refused the cost.
    if (!IsAllowedToUpgrade())
    {
      return false;
    }

    var upgradeCost = GetIngameUpgradeCost();
    if (!attackable.player.Consume(upgradeCost))
    {
      return false;
    }

    StartCoroutine(Upgrade(level + 1));
    OnUpgradeStart();
    state = State.Upgrading;
    return true;
  }

  public GameResources GetIngameUpgradeCost()
  {
    // The cost comes from the next level's config, so a level 2 building pays level 3's
    // UpgradeIngameCost.
    int newLevel = level + 1;
    var levelConfig = BuildingsSetup.GetBuildingLevelConfig(buildingKind, newLevel);
    var upgradeCost = levelConfig.UpgradeIngameCost;
    return upgradeCost;
  }

  protected IEnumerator Upgrade(int newLevel)
  {
    var nextLevelConfig = BuildingsSetup.GetBuildingLevelConfig(buildingKind, newLevel);

    upgradeProcess = new Timer(nextLevelConfig.UpgradeTime);

    // The HP gain is the rise in max HP, taken before waiting; max 400 going to 600 with 250
    // current HP ends at 450.
    var addHp = nextLevelConfig.UnitLevelConfig.MaxHP - attackable.MaxHP;


    while (!upgradeProcess.IsEnded())
    {
      yield return null;
    }

    attackable.SetMaxHP(nextLevelConfig.UnitLevelConfig.MaxHP);
    attackable.AddHP(addHp);

    level = newLevel;
    SetConfig(nextLevelConfig);

    state = State.Working;
    OnUpgrade();
    attackable.player.OnBuildingUpgradeDone(this);

    // Only the network owner broadcasts the new level.
    if (NetworkLogic.IsNetworkGame() && attackable.isNetworkOwner)
    {
      networkView.RPC("SetLevelRPC", RPCMode.Others, newLevel);
    }
    yield return null;
  }

    [RPC]
    void SetLevelRPC(int newLevel)
        {
            level = newLevel;
            var nextLevelConfig = BuildingsSetup.GetBuildingLevelConfig(buildingKind, newLevel);
            SetConfig(nextLevelConfig);
        }

    /// <summary>
    /// Keeps the level config of the building, its attackable and its graph traveler in step.
    /// </summary>
    private void SetConfig(BuildingLevelConfig newConfig)
    {
        levelConfig = newConfig;
        attackable.SetConfig(newConfig.UnitLevelConfig);
        graphTraveler.SetConfig(newConfig.UnitLevelConfig);
    }

  private void OnUpgradeStart()
  {
    if (listener != null)
    {
      listener.OnUpgradeStart();
    }
  }

  internal void OnUpgrade()
  {
    if (listener != null)
    {
      listener.OnUpgradeFinish();
    }
  }

  public virtual void OnDie(bool sold=false)
  {
    Spawn.OnBuildingDie();
    if (RallyPoint)
    {
      attackable.player.CalculateRallyPoint();
    }
    attackable.player.OnBuildingDie(this, sold);//Should be after RallyPoint.Recalculate
  }

  [RPC]
  public void ConfigureBuildingRPC(NetworkPlayer player, string newName, int newBuildingKind, Vector3 offset, int nodeId, bool immediate, int startLevel = 1)
  {
    var buildingPrefabConfig = PrefabLibrary.GetBuildingPrefabConfig((BuildingKind)newBuildingKind);
    var buildingConfig = BuildingsSetup.GetBuildingConfig((BuildingKind)newBuildingKind);
    var buildingLevelConfig = BuildingsSetup.GetBuildingLevelConfig((BuildingKind)newBuildingKind, startLevel);
    ConfigureBuilding(The.Players.GetPlayer(player), newName, buildingPrefabConfig, buildingConfig, buildingLevelConfig, offset, The.Graph.GetNode(nodeId), immediate, startLevel);
  }

  public void ConfigureBuilding(PlayerClass player, string newName, 
      BuildingPrefabConfig buildingPrefabConfig, BuildingConfig buildingConfig,
      BuildingLevelConfig buildingLevelConfig,
      Vector3 offset, Node node, bool immediate, int startLevel = 1)
  {
    level = startLevel;
    name = newName;
    // True only for the local player's building in a network game.
    bool networkOwner = player == The.Players.Local && NetworkLogic.IsNetworkGame();
    Spawn = node.slot.buildingSpawn;

    graphTraveler = GetComponent<GraphTraveler>();
    attackable = GetComponent<Attackable>();
    healthBar = GetComponent<HealthBar>();
    ai = GetComponent<AbstractAI>();
    animator = GetComponent<MobAnimator>();

        graphTraveler.player = player;
        graphTraveler.config = buildingLevelConfig.UnitLevelConfig;

        attackable.player = player;
        attackable.config = buildingLevelConfig.UnitLevelConfig;
        attackable.graphTraveler = graphTraveler;
        attackable.MaxHP = buildingLevelConfig.UnitLevelConfig.MaxHP;

    this.config = buildingConfig;
    this.levelConfig = buildingLevelConfig;
    buildingKind = buildingPrefabConfig.BuildingKind;
    buildingRole = buildingLevelConfig.BuildingRole;

    graphTraveler.ManualStart(player.MobGraph, node, offset, VolumeKind._2DOneSided);
    attackable.ManualStart(networkOwner);
    healthBar.ManualStart();
    if (animator != null)
    {
      animator.ManualStart(null, attackable, null);
    }
    if (ai != null)
    {
      ai.attackable = attackable;
            ai.SpellContainer = SpellContainer = new SpellContainer(attackable, animator, player); // Создаем контейнер спеллов
      ai.attackable = attackable;
            ai.SpellContainer.Player = player;
            ai.SpellContainer.AddSpells(buildingConfig.SpellConfig, MonsterKind.None, level, true, level);// Добавляем в него спеллы
      // Spells stay blocked until OnReady.
      ai.SpellContainer.AllowNextSpell = false;
    }

    // Runs after attackable and player are wired, since ManualStart sets HP and reads the player's
    // direction.
    ManualStart();

    graphTraveler.enabled = true;
    attackable.enabled = true;
    healthBar.enabled = true;
    this.enabled = true;


    //building object should be initialized at this point
    node.slot.buildingSpawn.building = this;

    // Needs Spawn, which was set above.
    RecalculateMaxLevel(player);

    // Only the local player's buildings get a GUI listener, so remote ones never report to it.
    if (attackable.player == The.Players.Local)
    {
      listener = The.gameLogic.gui.CreateBuildingButtonListener(buildingKind, Spawn, this);
    }
  }

  public void RecalculateMaxLevel(PlayerClass player)
  {
    MaxLevel = Spawn.GetMaxLevel(buildingKind, player);
  }

  public bool IsMaxLevel()
  {
    // An upgrade in progress into the last level counts as maxed: MaxLevel 3 at level 2 while
    // upgrading gives true.
    return level >= MaxLevel || ((IsUpgrading()) && 1 + level == MaxLevel);
  }

  public bool IsAllowedToUpgrade()
  {
    return !IsMaxLevel() && !IsUpgrading();
  }

  public bool IsUpgrading()
  {
    return !upgradeProcess.IsEnded();
  }

  /// <summary>
  /// Lazy iterator: per resource, deltaTime times speed divided by period, scaled by HP fraction
  /// and capped at the spawn's remaining limit; speed 60, period 60, 0.5 s and 50% HP give 0.25.
  /// </summary>
  public IEnumerable<KeyValuePair<ResourceType, float>> GetResourcesGenerationAmount(float deltaTime)
  {
    if(config.ResourceGenerationSpeed != null)
    {
      foreach (var kv in levelConfig.ResourceGenerationSpeed)
      {
        var resourcePart = deltaTime*kv.Value/config.ResourceGenerationPeriod;
        var amount = resourcePart*attackable.HpPercent;
        if (Spawn.resourceLimitMap.ContainsKey(kv.Key))
        {
            amount = Mathf.Min(Spawn.resourceLimitMap[kv.Key] - Spawn.ResourceGenerated[kv.Key], amount);
        }
        // A negative amount, when generation already exceeds the limit, is logged and skipped
        // rather than subtracted.
        if (amount < 0) 
        {
            Debug.Log("Negative " + kv.Key  + " at " + this.Spawn.name  + ". delta time = " + deltaTime);
        }
        else 
        {
            yield return new KeyValuePair<ResourceType, float>(kv.Key, amount);
        }
      }
    }
  }

  public void GenerateResources(float deltaTime)
  {
        // Nothing is generated while in None or Construction.
        if (state != State.Working && state != State.Upgrading) return;

        if (config.ResourceGenerationSpeed != null)
        {
            foreach (KeyValuePair<ResourceType, float> kv in GetResourcesGenerationAmount(deltaTime))
            {
                // Feeds both the player's per-frame tally and the spawn's running total, which the
                // limit cap reads on the next call.
                attackable.player.ResourceGeneratedLastFrame[kv.Key] += kv.Value;
                Spawn.AddResourceGenerated(kv.Key, kv.Value);
            }
        }
    }

    public static bool IsAlive(Building building)
  {
    // Returns false for a null building.
    return building != null && building.attackable.IsAlive();
  }

  public void OnHit(float damage)
  {
    if (listener != null)
    {
      listener.OnHit(buildingKind, damage);
    }
  }
}
