/*
 * Drives a computer-controlled skirmish player by weighting a fixed set of goals and acting on the
 * weightiest first. ManualStart fills the per-goal tables, plans which empty slots take which
 * generator, sets the allowed tier window and starts four coroutines that share this object's
 * state. Strategy and CheckTier raise or lower goal priorities and the tier cap, CheckUnitPriority
 * reorders the units to build, and GoalImplementor acts on goals in priority order. Each pass
 * clears all reservations; goals that cannot yet pay reserve wood and crystal so lower-priority
 * goals in the same pass do not spend them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Skirmish ai sets priorities for its goals: resources, upgrades, units, tier, spells.
/// Every few seconds it works through the goals in order of priority and tries to implement them,
/// reserving resources for goals that have to wait.
/// </summary>
public class SkirmishAI : Script
{
    /// <summary>
    /// Subtracted from a goal's priority by FailGoal, added to every coroutine wait on top of the
    /// configured interval, and used by Strategy as a small non-zero priority.
    /// </summary>
    private const float FailedGoalPriorityDecrease = 0.1f;

    /// <summary>
    /// Completed zeroes the goal's priority, Wait keeps priority and reservation for the rest of
    /// the pass, and Failed cancels the reservation, zeroes priority and counts a failure.
    /// </summary>
    private enum ActionResult
    {
        Completed,
        Wait,
        Failed,
    }

    /// <summary>
    /// ManualStart gives every value an entry in goalPriority, failedGoals and reservedResources,
    /// so the indexers used elsewhere never miss a key.
    /// </summary>
    private enum Goal
    {
        ResourcesWood,
        UpgradeWood,
        ResourcesCrystal,
        Units,
        WoodUnits,
        ResearchTier,
        DefenceTower,
        RallyPoint,
        Spells,
        SpellResearch,
    }

    internal PlayerClass player;
    internal PlayerClass enemy;

    /// <summary>
    /// Number in [0, 1] drawn by ThrowCube; GetGoal scales it by the total priority to pick one
    /// goal with odds in proportion to its weight.
    /// </summary>
    private float cube;


    /// <summary>
    /// Every building spawn, sorted by NearBase so slots on the player's own side come first;
    /// filled by ReserveResourceSlots.
    /// </summary>
    private List<BuildingSpawn> resourceSpawns;
    /// <summary>
    /// Filled by SelectSpecialSlots; both hold only spawns that can never take a wood or crystal
    /// generator.
    /// </summary>
    private List<BuildingSpawn> towerSpawns;
    private List<BuildingSpawn> rallySpawns;

    /// <summary>
    /// Per-minute amounts: neededIncome is rebuilt by SetTier, currentIncome is refreshed by
    /// CheckTier from the player's own generators.
    /// </summary>
    private GameResources neededIncome  = new GameResources();
    private GameResources currentIncome = new GameResources();

    /// <summary>
    /// Sum of one level-1 buy cost of each target monster; CheckTier compares crystal stock against
    /// it.
    /// </summary>
    private GameResources neededResources = new GameResources();

    /// <summary>
    /// Monsters of the upper tier window picked by SetTier; their costs alone set neededIncome and
    /// neededResources.
    /// </summary>
    private List<MonsterKind> targetMonsters;

    private List<MonsterKind> allMonsters;
    /// <summary>
    /// Same kinds as allMonsters, but CheckUnitPriority reorders this list in place; BuildUnits and
    /// BuildWoodUnits try units in that order.
    /// </summary>
    private List<MonsterKind> buildMonsters;

    /// <summary>
    /// Per-goal share of reserved wood and crystal; totalReservedResources must always equal the
    /// sum of these shares, which ReserveResources and CancelReservation keep in step.
    /// </summary>
    private Dictionary<Goal, GameResources> reservedResources = new Dictionary<Goal, GameResources>();
    private GameResources                   totalReservedResources = new GameResources();

    /// <summary>
    /// Gates CheckTier's tier changes so one advance or cancellation is not followed at once by
    /// another.
    /// </summary>
    private Timer changeStrategyTimer = new Timer();

    /// <summary>
    /// Cap on tier research: ResearchTier uses its integer part, and a .5 value lets
    /// GetTierMonsters include every monster of the tier below it.
    /// </summary>
    private float maxAllowedTier;

    /// <summary>
    /// A goal at or near zero is skipped by GoalImplementStep; completed and failed goals are
    /// zeroed there and must be set again by Strategy, CheckTier or ReserveForSpells.
    /// </summary>
    private Dictionary<Goal, float> goalPriority = new Dictionary<Goal, float>();

    private Dictionary<Goal, int> failedGoals = new Dictionary<Goal, int>();

    /// <summary>
    /// Set once the opening phases finish or CheckTier forces a change; it ends Strategy's wood,
    /// crystal and tier loops early and enables CheckTier's tier-advance checks.
    /// </summary>
    private bool defaultStrategyEnded;
    /// <summary>
    /// Set by AllowNextTier; makes CheckTier keep raising the ResearchTier goal while the cap is
    /// above the current tier.
    /// </summary>
    private bool autoResearchNextTier;

    /// <summary>
    /// Amount given to ReserveForSpells with energy zeroed; the Spells goal reserves it again on
    /// each pass.
    /// </summary>
    private GameResources reserverForSpells = new GameResources();

    /// <summary>
    /// Spells admitted by AllowSkirmishSpell; SpellResearch tries to research them.
    /// </summary>
    HashSet<SpellKind> targetSpells = new HashSet<SpellKind>(); 

    private SkirmishConfig config;

    public SkirmishAI()
    {        
    }

    /// <summary>
    /// Can run only once per instance, since Dictionary.Add throws on keys that already exist.
    /// StartCoroutine runs each coroutine up to its first yield at once, so SetTier must come
    /// first: CheckUnitPriority reads buildMonsters and allMonsters immediately.
    /// </summary>
    public void ManualStart(PlayerClass player1, SkirmishConfig config1)
    {
        foreach (Goal g in System.Enum.GetValues(typeof (Goal)))
        {
            failedGoals.Add(g, 0);
            goalPriority.Add(g, 0);
            reservedResources.Add(g, new GameResources());
        }
        player = player1;
        config = config1;
        // enemy must be set before its statistics are calculated.
        enemy  = player.Enemy;

        player1.CalculateStatistics();
        enemy.CalculateStatistics();

        ReserveResourceSlots();
        SelectSpecialSlots();
        SetTier(config1.InitialTier);

        StartCoroutine(CheckTier());
        StartCoroutine(Strategy());
        StartCoroutine(GoalImplementor());
        StartCoroutine(CheckUnitPriority());
    }

    private GameResources GetReservedResources()
    {
        return totalReservedResources;
    }

    /// <summary>
    /// Checks the cost on top of everything already reserved. A crystal-free cost checks wood only:
    /// with 100 wood reserved, cost 50 wood and 140 in stock, need is 150 and the answer is false.
    /// Otherwise energy is dropped and the whole sum goes through player.Fits.
    /// </summary>
    private bool IsAllowedToConsume(GameResources cost)
    {
        GameResources need = new GameResources(GetReservedResources());
        need.Increase(cost);
        if (cost[ResourceType.Crystal] == 0) // First tiers
        {
            return player.Resources[ResourceType.Wood] >= need[ResourceType.Wood];
        }
        need[ResourceType.Energy] = 0;
        return player.Fits(need);
    }

    /// <summary>
    /// Only wood and crystal are reserved; other resource types in the cost are ignored. Crystal is
    /// always reserved in full.
    /// </summary>
    private void ReserveResources(Goal goal, GameResources cost)
    {
        int wood  = cost[ResourceType.Wood];
        int crystal = cost[ResourceType.Crystal];
        // When wood stock exceeds crystal and crystal is needed, wood is reserved only in
        // proportion to the crystal still free, so a crystal shortage does not also lock up wood.
        // Example: cost 100 wood and 50 crystal, 30 crystal in stock, 10 already reserved:
        // 1.5*100*20/50 = 60 wood reserved, clamped to [0, 100].
        if (player.Resources[ResourceType.Wood] > player.Resources[ResourceType.Crystal] && crystal > 0)  // low tierl
        {
            wood = (int)Mathf.Clamp(1.5f*wood * (player.Resources[ResourceType.Crystal] - totalReservedResources[ResourceType.Crystal]) / crystal, 0, wood);
        }

        reservedResources[goal].Increase(ResourceType.Wood, wood);
        reservedResources[goal].Increase(ResourceType.Crystal, crystal);

        totalReservedResources.Increase(ResourceType.Wood, wood);
        totalReservedResources.Increase(ResourceType.Crystal, crystal);
    }

    /// <summary>
    /// Removes only this goal's share from the total, so reservations of other goals in the same
    /// pass stay in force.
    /// </summary>
    private void CancelReservation(Goal goal)
    {
        totalReservedResources.Decrease(reservedResources[goal]);
        reservedResources[goal].Clear();
    }

    private float GetTotalPriority()
    {
        float total = 0;
        foreach (var pair in goalPriority)
        {
            total += pair.Value;
        }
        return total;
    }

    private void Log(string s)
    {
        if (player == The.Players.Computer)
        {
        }
    }

    private void ThrowCube()
    {
        cube = Random.Range(0f, 1f);
    }

    /// <summary>
    /// Roulette pick over goalPriority in its enumeration order. Example: priorities A=1, B=3 and
    /// cube 0.5 give total 4 and sum 2; A fails (2 &gt; 1) and leaves sum 1, B matches (1 &lt;= 3),
    /// and goalk = 1/3 is the position inside B's slice. With every priority zero the first goal
    /// matches and goalk is 0/0.
    /// </summary>
    private Goal GetGoal(out float goalk)
    {
        float total = GetTotalPriority();
        float sum = cube * total;
        foreach (var pair in goalPriority)
        {
            if (sum <= (pair.Value))
            {
                goalk = sum/pair.Value;
                return pair.Key;
            }
            sum -= (pair.Value);
        }
        // Reached when float rounding leaves sum just above the last remaining weight.
        goalk = 1;
        return goalPriority.Last().Key;
    }

    /// <summary>
    /// Fraction of the way along x from the player's spawn to its target: spawn at x=0 and target
    /// at x=100 put a slot at x=25 at 0.25, and slots behind the base come out negative.
    /// </summary>
    private float NearBase(BuildingSpawn spawn)
    {
        return (spawn.transform.position.x - player.DefaultSpawn.transform.position.x)/(player.DefaultTarget.transform.position.x - player.DefaultSpawn.transform.position.x);
    }

    /// <summary>
    /// Distance along x from the midpoint; SelectSpecialSlots sorts rally slots by it, nearest
    /// first.
    /// </summary>
    private float InMiddle(BuildingSpawn spawn)
    {
        return Mathf.Abs(spawn.transform.position.x - GetMidPoint());
    }

    /// <summary>
    /// True when the slot lies past the midpoint in the player's direction of travel.
    /// </summary>
    private bool IsNearEnemyBase(BuildingSpawn spawn)
    {
        if (player.DefaultDirection == GraphDirection.Right)
        {
            return spawn.transform.position.x > GetMidPoint();
        }
        return spawn.transform.position.x < GetMidPoint();
    }

    /// <summary>
    /// Point 40% of the way from the player's spawn to its target: spawn x=0 and target x=100 give
    /// 40.
    /// </summary>
    private float GetMidPoint()
    {
        return player.DefaultTarget.transform.position.x * 0.4f + player.DefaultSpawn.transform.position.x * 0.6f;
    }

    /// <summary>
    /// A slot is refused until the reconstruction delay has passed since its last building died.
    /// Heroes weigh more than plain units: with HpPercent of 1 a friendly hero counts 1+5=6 and an
    /// enemy hero 1+3+5=9. Ties count as unsafe: two enemies against two friends returns false.
    /// </summary>
    private bool IsSafePlaceForBuilding(BuildingSpawn spawn)
    {
        if (spawn.lastDieTime + config.BuildingReconstructionDelay > Time.time) return false;
        
        int friends = 0;
        int enemies = 0;
        foreach (Attackable a in The.Cells.GetAttackablesInRangeAllPlayers(spawn.transform.position, 8, 8))
        {
            if (a.monster != null)
            {
                if (a.player.IsFriend(player))
                {
                    ++friends;
                    if (a.monster.IsHero)
                    {
                        friends += (int) (5*a.HpPercent);
                    }
                } else if (a.player.IsEnemy(player))
                {
                    ++enemies;
                    if (a.monster.IsHero)
                    {
                        enemies += 3 + (int) (5 * a.HpPercent);
                    }
                }
            }
        }
        return enemies == 0 || enemies < friends;
    }

    /// <summary>
    /// Strategy leaves a resource phase as soon as no slot could take a new or upgraded building of
    /// this role.
    /// </summary>
    private bool CanUpgradeResource(BuildingRole buildingRole, IEnumerable<BuildingSpawn> spawns)
    {
        return spawns.Any(x => CanBuildOrUpgradeSometimes(x, buildingRole));
    }

    /// <summary>
    /// Upgrading comes first; a new building is tried only when no upgrade candidate exists. An
    /// upgrade that is possible but unaffordable returns Wait, so no new building is started while
    /// it waits.
    /// </summary>
    private ActionResult ImproveResources(Goal goal, BuildingRole buildingRole, IEnumerable<BuildingSpawn> spawns)
    {
        ActionResult upgrade = ImproveResourcesUpgrade(goal, buildingRole, spawns);
        if (upgrade != ActionResult.Failed)
        {
            return upgrade;
        }

        ActionResult build = ImproveResourcesBuildNew(goal, buildingRole, spawns);

        return build;
    }

    /// <summary>
    /// Tries the lowest-level buildings first. Each allowed but unaffordable upgrade reserves its
    /// cost and the loop moves on, so one call can add several reservations before the first
    /// affordable upgrade starts. Affordability uses IsAllowedToConsume, so resources reserved by
    /// higher-priority goals are kept.
    /// </summary>
    private ActionResult ImproveResourcesUpgrade(Goal goal, BuildingRole buildingRole, IEnumerable<BuildingSpawn> spawns)
    {
        var orderedSpawns = spawns.Where(x => CanUpgradeSometimes(x, buildingRole)).OrderBy(x => x.building.level);
        var couldUpgrade = false;
        foreach (BuildingSpawn spawn in orderedSpawns)
        {
            if (spawn.building.IsAllowedToUpgrade())
            {
                couldUpgrade = true;
                GameResources cost = spawn.building.GetIngameUpgradeCost();
                if (IsAllowedToConsume(cost))
                {
                    if (spawn.building.StartUpgrade())
                    {
                        return ActionResult.Completed;
                    }
                    // Reached only when the building refuses an upgrade that passed both the
                    // permission and the resource checks.
                    throw new System.Exception("Failed to upgrade building, even if all reqs were fullfilled: " + spawn.building.name);
                }
                ReserveResources(goal, cost);
            }
        }
        return couldUpgrade ? ActionResult.Wait : ActionResult.Failed;
    }

    /// <summary>
    /// Walks the slots in the given order and acts on the first empty, visible, safe slot that is
    /// not reserved for another role. That slot is built at once if player.Fits the raw cost, which
    /// does not subtract reservations; otherwise its cost is reserved and the goal waits for that
    /// same slot.
    /// </summary>
    private ActionResult ImproveResourcesBuildNew(Goal goal, BuildingRole buildingRole, IEnumerable<BuildingSpawn> spawns)
    {
        foreach (BuildingSpawn spawn in spawns)
        {
            if (spawn.building != null || !player.Vision.IsVisible(spawn) || !IsSafePlaceForBuilding(spawn) || (reservedSlots.ContainsKey(spawn) && reservedSlots[spawn] != buildingRole)) continue;

            if (spawn.IsAllowedToBuidNow(buildingRole, player))
            {
                GameResources cost = spawn.GetBuildingConstructionCost(buildingRole, player);
                if (player.Fits(cost))
                {
                    spawn.Build(buildingRole, player);
                    return ActionResult.Completed;
                }
                ReserveResources(goal, cost);
                return ActionResult.Wait;
            }
        }
        return ActionResult.Failed;
    }

    /// <summary>
    /// Counts only the player's own buildings of this role that are below max level and on a safe
    /// slot.
    /// </summary>
    private bool CanUpgradeSometimes(BuildingSpawn spawn, BuildingRole role)
    {
        return spawn.building != null && spawn.building.attackable.player == player && spawn.building.buildingRole == role && !spawn.building.IsMaxLevel() && IsSafePlaceForBuilding(spawn);
    }

    /// <summary>
    /// True for an empty slot that can take the role now, is safe, visible and not reserved for
    /// another role, or for a building the player could upgrade.
    /// </summary>
    private bool CanBuildOrUpgradeSometimes(BuildingSpawn spawn, BuildingRole role)
    {
        return (spawn.IsAllowedToBuidNow(role, player) && IsSafePlaceForBuilding(spawn) && player.Vision.IsVisible(spawn) && (!reservedSlots.ContainsKey(spawn) || reservedSlots[spawn] == role)) || CanUpgradeSometimes(spawn, role);
    }

    /// <summary>
    /// Negative priorities are clamped to zero; values within 0.0001 of the current one are not
    /// written.
    /// </summary>
    private void SetGoalPriority(Goal goal, float priority)
    {
        if (priority < 0)
            priority = 0;
        if (Mathf.Abs(goalPriority[goal]-priority) > 0.0001f)
        {
            goalPriority[goal] = priority;
        }
    }

    /// <summary>
    /// A goal that holds all the priority drops to zero; otherwise it loses 0.1, floored at zero.
    /// Example: 1.0 out of a total of 1.0 becomes 0, and 1.0 out of 3.0 becomes 0.9.
    /// </summary>
    private void FailGoal(Goal goal)
    {
        if (Mathf.Abs(goalPriority[goal] - GetTotalPriority()) < 0.0001)
        {
            goalPriority[goal] = 0;
        }
        else
        {
            goalPriority[goal] = Mathf.Max(0, goalPriority[goal] - FailedGoalPriorityDecrease);
        }
    }

    /// <summary>
    /// Resources generated in bases in 1 minute
    /// </summary>
    private GameResources GetEstimatedResourceGenerationPerMinute()
    {
        // Sums the 60-second output of the player's own buildings on resource slots; each
        // building's amount per type is truncated to int, so 12.7 counts as 12.
        var res = new GameResources();
        foreach (BuildingSpawn spawn in resourceSpawns)
        {
            if (spawn.building != null && spawn.building.attackable.player == player)
            {
                foreach (var pair in spawn.building.GetResourcesGenerationAmount(60))
                {
                    res.Increase(pair.Key, (int)pair.Value);
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Splits units between two goals: crystal-priced units go to Units and crystal-free ones to
    /// WoodUnits.
    /// </summary>
    private bool PriceInCrystals(MonsterKind monster)
    {
        MonsterConfig config = MonstersSetup.GetMonsterConfig(monster);
        return config.BuyCost[ResourceType.Crystal] > 0;
    }

    /// <summary>
    /// For each crystal-free unit in buildMonsters order it may start research and may also buy, so
    /// one call can research one unit and buy several. The buy result is not checked. The call
    /// always returns Wait, so this goal is never zeroed by a pass and keeps its small priority.
    /// </summary>
    private ActionResult BuildWoodUnits(Goal goal)
    {
        foreach (MonsterKind monster in buildMonsters)
        {
            if (PriceInCrystals(monster))
            {
                continue;
            }
            if (player.IsAvailableForResearch(monster))
            {
                GameResources cost = player.GetMonsterResearchCost(monster);
                if (IsAllowedToConsume(cost) && player.ResearchMonster(monster, true))
                {
                    Log("Researching " + monster);
                }
                else if (CanStashResources(cost))
                {
                    ReserveResources(goal, cost);
                }
            }

            if (IsAllowedToConsume(player.GetMonsterBuyCost(monster)))
            {
                player.BuildMonster(monster);
            }
        }
        return ActionResult.Wait;
    }

    /// <summary>
    /// Stops with Completed as soon as a research starts; otherwise it buys every researched,
    /// affordable crystal unit and returns Completed if any was bought, after which Strategy raises
    /// the goal again.
    /// </summary>
    private ActionResult BuildUnits(Goal goal)
    {
        bool built = false;
        foreach (MonsterKind monster in buildMonsters)
        {
            if (!PriceInCrystals(monster))
            {
                continue;
            }
            if (player.IsAvailableForResearch(monster))
            {
                GameResources cost = player.GetMonsterResearchCost(monster);
                if (IsAllowedToConsume(cost) && player.ResearchMonster(monster, true))
                {
                    Log("Researching " + monster);
                    return ActionResult.Completed;
                }
                if (CanStashResources(cost))
                {
                    ReserveResources(goal, cost);
                }
            }

            if (player.IsMonsterResearched(monster))
            {
                GameResources cost = player.GetMonsterBuyCost(monster);
                if (IsAllowedToConsume(cost) && player.BuildMonster(monster))
                {
                    built = true;
                }
                else 
                {
                    // When a unit cannot be bought now, a part of its cost formed with 1 minus its
                    // build spell's cooldown percent is reserved, provided the crystal check
                    // allows it.
                    var cooldown = 1 - player.UnitBuildContainer.GetUnitBuidSpell(monster).GetCooldownPercent();
                    var costPart = new GameResources(cost,cooldown);
                    if (CanStashResources(costPart))
                    {
                        ReserveResources(goal, costPart);
                    }
                }
            }
        }

        return built ? ActionResult.Completed : ActionResult.Wait;
    }

    /// <summary>
    /// Fails when the next tier is above the cap's integer part: with a cap of 2.5 and tier 2, 3
    /// &gt; 2 fails, while a cap of 3.0 allows it. An unaffordable tier is reserved and waits only
    /// if the crystal shortfall is covered within a minute of income.
    /// </summary>
    private ActionResult ResearchTier(Goal goal)
    {
        if (player.GetCurrentTier() + 1 > (int)maxAllowedTier || !player.IsAllowedToResearchTier())
        {
            return ActionResult.Failed;
        }
        GameResources cost = player.GetNextTierResearchCost();
        if (IsAllowedToConsume(cost) && player.StartResearchTier())
        {
            return ActionResult.Completed;
        }
        if (CanStashResources(cost))
        {
            ReserveResources(goal, cost);
            return ActionResult.Wait;
        }
        return ActionResult.Failed;
    }

    /// <summary>
    /// Counts buildings of the role owned by the player or any friend over all spawns; a rally
    /// point is built only when this is zero.
    /// </summary>
    private int GetFriendBuildingCount(BuildingRole role)
    {
        int res = 0;
        foreach (BuildingSpawn spawn in The.gameLogic.buildingSpawns)
        {
            if (spawn.building != null && spawn.building.attackable.player.IsFriend(player) && spawn.building.buildingRole == role)
            {
                ++res;
            }
        }
        return res;
    }

    /// <summary>
    /// Looks at crystal only. The shortfall is reserved crystal plus the amount minus the stock,
    /// and it is allowed if it is zero or below, or at most one minute of crystal income. Example:
    /// 20 reserved, 50 asked and 40 in stock give a shortfall of 30; income 40 gives 0.75 and true,
    /// while income 0 gives false.
    /// </summary>
    private bool CanStashResources(GameResources amount)
    {
        var needMore = totalReservedResources[ResourceType.Crystal] + amount[ResourceType.Crystal] -
                   player.Resources[ResourceType.Crystal];
        if (needMore > 0)
        {
            if (currentIncome[ResourceType.Crystal] == 0 || ((float)needMore)/currentIncome[ResourceType.Crystal] > 1)
            {
                return false;
            }
            
        }
        return true;
    }

    /// <summary>
    /// Draws cube once, then runs one pass each interval; the first pass comes only after the first
    /// wait.
    /// </summary>
    IEnumerator GoalImplementor()
    {
        ThrowCube();
        while (true)
        {
            yield return new WaitForSeconds(FailedGoalPriorityDecrease + config.GoalImplementorInterval);
            GoalImplementStep();
        }
    }

    private void GoalImplementStep()
    {
        // Reservations are rebuilt from scratch each pass, in priority order, so a goal that is no
        // longer pursued stops holding resources.
        totalReservedResources.Clear();
        foreach (var v in reservedResources)
        {
            v.Value.Clear();
        }
        List<Goal> orderedGoals = goalPriority.Keys.ToList();
        // Sorts from highest priority down; Sign turns the difference into -1, 0 or 1, and goals
        // with equal priority come in no fixed order.
        orderedGoals.Sort((x, y) => (int) Mathf.Sign(goalPriority[y] - goalPriority[x]));
        foreach (Goal goal in orderedGoals)
        {
            // The list is sorted from high to low, so the first near-zero goal means every later
            // goal is zero as well.
            if (goalPriority[goal] < 0.0001f) break;
            // A Goal value without a case below keeps this Failed result.
            ActionResult result = ActionResult.Failed;
            switch (goal)
            {
                case Goal.Spells:
                    result = Spells(goal);
                    break;
                case Goal.SpellResearch:
                    result = SpellResearch(goal);
                    break;
                case Goal.ResourcesWood:
                    result = ImproveResources(goal, BuildingRole.WoodGenerator, resourceSpawns);
                    break;
                case Goal.UpgradeWood:
                    result = ImproveResourcesUpgrade(goal, BuildingRole.WoodGenerator, resourceSpawns);
                    break;
                case Goal.ResourcesCrystal:
                    result = ImproveResources(goal, BuildingRole.CrystalGenerator, resourceSpawns);
                    break;
                case Goal.RallyPoint:
                    if (GetFriendBuildingCount(BuildingRole.RallyPoint) == 0)
                        result = ImproveResources(goal, BuildingRole.RallyPoint, rallySpawns);
                    else
                        result = ActionResult.Failed;
                    break;
                case Goal.DefenceTower:
                    result = ImproveResources(goal, BuildingRole.DefenseTower, towerSpawns);
                    break;
                case Goal.Units:
                    result = BuildUnits(goal);
                    break;
                case Goal.WoodUnits:
                    result = BuildWoodUnits(goal);
                    break;
                case Goal.ResearchTier:
                    result = ResearchTier(goal);
                    break;
            }

            switch (result)
            {
                // Completed keeps its reservation for the rest of the pass; it is cleared at the
                // start of the next pass anyway.
                case ActionResult.Completed:
                    goalPriority[goal] = 0;
                    break;
                case ActionResult.Failed:
                    CancelReservation(goal);
                    goalPriority[goal] = 0;
                    ++failedGoals[goal];
                    break;
                case ActionResult.Wait:
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the opening phases in order (wood income, crystal income, tier research) and then loops
    /// in the attack phase forever. Each phase sets its goal again after every wait because
    /// GoalImplementStep zeroes a goal that completes or fails.
    /// </summary>
    IEnumerator Strategy()
    {
        Log(">>>>> Wood <<<<");
        
        Timer resourceTimer = new Timer(0);

        SetGoalPriority(Goal.ResourcesWood, 1);
        SetGoalPriority(Goal.ResourcesCrystal, 0);
        SetGoalPriority(Goal.ResearchTier, 0);
        SetGoalPriority(Goal.Units, 0);
        SetGoalPriority(Goal.DefenceTower, 0);
        SetGoalPriority(Goal.RallyPoint, 0);

        SetGoalPriority(Goal.WoodUnits, 0.01f);

        Log("Needed wood income = " + neededIncome[ResourceType.Wood]);
        Log("Needed Crystal income = " + neededIncome[ResourceType.Crystal]);

        // Runs at least once; it ends when wood income meets the need, CheckTier has ended the
        // opening, or no slot can take more wood generation.
        do
        {
            CheckReservedSlots();
            SetGoalPriority(Goal.ResourcesWood, 1);
            yield return StrategyReaction();
        } while (currentIncome[ResourceType.Wood] < neededIncome[ResourceType.Wood] && !defaultStrategyEnded && CanUpgradeResource(BuildingRole.WoodGenerator, resourceSpawns));
        SetGoalPriority(Goal.ResourcesWood, 0);
        
        Log("Wood income " + currentIncome[ResourceType.Wood] + "; goals = " + GetTotalPriority());
        Log(">>>>> Crystals <<<<");

        // Crystal is pursued only when the target monsters need crystal income at all.
        SetGoalPriority(Goal.ResourcesCrystal, neededIncome[ResourceType.Crystal]>0?1:0);
        while (currentIncome[ResourceType.Crystal] < neededIncome[ResourceType.Crystal] && !defaultStrategyEnded && CanUpgradeResource(BuildingRole.CrystalGenerator, resourceSpawns))
        {
            CheckReservedSlots();
            SetGoalPriority(Goal.ResourcesCrystal, 1);
            yield return StrategyReaction();
        }
        SetGoalPriority(Goal.ResourcesCrystal, 0);
        
        Log("Crystal income = " + currentIncome[ResourceType.Crystal] + "; goals = " + GetTotalPriority());
        Log(">>>>> Tier <<<<");

        SetGoalPriority(Goal.ResourcesCrystal, 0);
        SetGoalPriority(Goal.ResourcesWood, 0);
        // Keeps going while no tier research is running and the cap is not reached, or while the
        // cap is two or more tiers away. Example: cap 3.0 and tier 2 with research running exits,
        // since 3 < 3 fails; tier 1 with research running stays, since 2 < 3.
        while ((((!player.IsTierReserching() && player.GetCurrentTier() < (int)maxAllowedTier) ||
                (player.GetCurrentTier() + 1 < (int)maxAllowedTier)) && !defaultStrategyEnded))
        {
            CheckReservedSlots();
            SetGoalPriority(Goal.ResearchTier, 20);
            yield return StrategyReaction();
        }
        
        SetGoalPriority(Goal.ResearchTier, 0);
        // From here CheckTier's rich, losing and cancel checks may move the tier cap.
        defaultStrategyEnded = true;
        Log(">>>>> Attack <<<<");

        // Spell research and units are set again after every wait; resource priorities are redrawn
        // only when resourceTimer has ended, then every 5 time units.
        while (true)
        {
            SetGoalPriority(Goal.SpellResearch, 15);
            SetGoalPriority(Goal.Units, 10);
            CheckReservedSlots();
            if (resourceTimer.IsEnded())
            {
                resourceTimer = new Timer(5);
                float needMoreWood = Mathf.Max(0, neededIncome[ResourceType.Wood] - currentIncome[ResourceType.Wood]);
                float needMoreCrystals = Mathf.Max(0, neededIncome[ResourceType.Crystal] - currentIncome[ResourceType.Crystal]);
                // Favours the resource with the larger deficit. Example: wood deficit 0 and
                // crystal deficit 30 set UpgradeWood to 7 with 10% odds or else 0.1, and
                // ResourcesCrystal to 15 with 50% odds or else 1. Equal deficits, usually both
                // zero, spread small random weights over all building goals.
                if (needMoreCrystals > needMoreWood)
                {
                    SetGoalPriority(Goal.UpgradeWood, Random.value < 0.1f?7f: FailedGoalPriorityDecrease);
                    SetGoalPriority(Goal.ResourcesCrystal, Random.value < 0.5f? 15 : 1);

                } else if (needMoreWood > needMoreCrystals)
                {
                    SetGoalPriority(Goal.ResourcesWood, Random.value < 0.5f ? 15 : 1);
                    SetGoalPriority(Goal.ResourcesCrystal, Random.value < 0.1f ? 5 : FailedGoalPriorityDecrease);
                }
                else
                {
                    SetGoalPriority(Goal.UpgradeWood, 0);
                    SetGoalPriority(Goal.ResourcesWood, Random.value < 0.3f ? 15 : 0.25f);
                    SetGoalPriority(Goal.ResourcesCrystal, Random.value < 0.3f ? 15 : 0.5f);
                    SetGoalPriority(Goal.RallyPoint, Random.value < 0.1f ? 15 : 0.25f);
                    SetGoalPriority(Goal.DefenceTower, Random.value < 0.1f ? 15 : 0.5f);
                }
            }

            yield return StrategyReaction();
        }
    }

    /// <summary>
    /// Towers go on slots that never take a generator, ordered by NearBase so the player's own side
    /// comes first; rally points go on the same kind of slots, ordered nearest to the midpoint
    /// first. A slot can appear in both lists.
    /// </summary>
    private void SelectSpecialSlots()
    {
        towerSpawns = new List<BuildingSpawn>();
        rallySpawns = new List<BuildingSpawn>();

        foreach (var bs in The.gameLogic.buildingSpawns.OrderBy(x => NearBase(x)))
        {
            if (!bs.IsAllowedToBuidSometimes(BuildingRole.CrystalGenerator, player) && !bs.IsAllowedToBuidSometimes(BuildingRole.WoodGenerator, player) && bs.IsAllowedToBuidSometimes(BuildingRole.DefenseTower, player))
            {
                towerSpawns.Add(bs);
            }
        }

        foreach (var bs in The.gameLogic.buildingSpawns.OrderBy(x => InMiddle(x)))
        {
            if (!bs.IsAllowedToBuidSometimes(BuildingRole.CrystalGenerator, player) && !bs.IsAllowedToBuidSometimes(BuildingRole.WoodGenerator, player) && bs.IsAllowedToBuidSometimes(BuildingRole.RallyPoint, player))
            {
                rallySpawns.Add(bs);
            }
        }
    }

    /// <summary>
    /// Empty slots planned for a wood or crystal generator; BuildNew and CanBuildOrUpgradeSometimes
    /// avoid a slot reserved for another role, and CheckReservedSlots drops entries once anything
    /// is built there.
    /// </summary>
    private Dictionary<BuildingSpawn, BuildingRole> reservedSlots = new Dictionary<BuildingSpawn, BuildingRole>();


    /// <summary>
    /// Counts the player's generators plus reserved empty slots per role, then switches reserved
    /// empty slots so that wood is at least crystal and crystal + 1 is at least wood. Example: wood
    /// 1 and crystal 3 switch one crystal slot to give 2 and 2. Wood 5 and crystal 2 switch one
    /// wood slot to give 4 and 3.
    /// </summary>
    private void CheckReservedSlots()
    {
        int wood = 0;
        int crystal = 0;
        foreach (BuildingSpawn bs in resourceSpawns)
        {
            if (bs.building != null && bs.building.attackable.player == player)
            {
                switch (bs.building.buildingRole)
                {
                    case BuildingRole.WoodGenerator:
                        ++wood;
                        break;
                    case BuildingRole.CrystalGenerator:
                        ++crystal;
                        break;
                }
            }
        }

        foreach (BuildingSpawn bs in reservedSlots.Keys.ToArray())
        {
            // An entry is dropped when any building stands on the slot, whoever owns it.
            if (bs.building != null)
            {
                reservedSlots.Remove(bs);
            }
            else
            {
                switch (reservedSlots[bs])
                {
                    case BuildingRole.WoodGenerator:
                        ++wood;
                        break;
                    case BuildingRole.CrystalGenerator:
                        ++crystal;
                        break;
                }
            }
        }

        if (wood < crystal) // Еще можно строить кристалл и дерева мало
        {
            foreach (BuildingSpawn bs in reservedSlots.Keys.ToArray())
            {
                if (bs.building == null && reservedSlots[bs] == BuildingRole.CrystalGenerator)
                {
                    Log("Unreserving for wood use " + bs);
                    reservedSlots[bs] = BuildingRole.WoodGenerator;
                    ++wood;
                    --crystal;
                    if (wood >= crystal) break;
                }
            }
        }

        // Too much wood for the crystal: wood reservations turn into crystal until crystal + 1
        // reaches wood.
        if (crystal + 1 < wood)
        {
            foreach (BuildingSpawn bs in reservedSlots.Keys.ToArray())
            {
                if (bs.building == null && reservedSlots[bs] == BuildingRole.WoodGenerator)
                {
                    Log("Unreserving for crystals use " + bs);
                    reservedSlots[bs] = BuildingRole.CrystalGenerator;
                    --wood;
                    ++crystal;
                    if (crystal+1 >= wood) break;
                }
            }
        }
    }

    /// <summary>
    /// Greedy plan of which empty slots near the base should take which generator, aiming at
    /// config.WoodCrystalsRatio. Candidates must be empty, allow the role and lie within half the
    /// graph width of the player's spawn. Totals start from the maximum income of generators the
    /// player already owns.
    /// </summary>
    private void ReserveResourceSlots()
    {
        resourceSpawns = The.gameLogic.buildingSpawns.OrderBy(x => NearBase(x)).ToList();
        List<BuildingSpawn> woodcandidats = new List<BuildingSpawn>();
        List<BuildingSpawn> crystalCandidats = new List<BuildingSpawn>();
        List<BuildingSpawn> generalCandidats = new List<BuildingSpawn>();
        foreach (BuildingSpawn bs in resourceSpawns.OrderBy(x => Vector3.Distance(x.transform.position, player.DefaultSpawn.transform.position)))
        {
            float delta = Vector3.Distance(bs.transform.position, player.DefaultSpawn.transform.position)/ player.MobGraph.GetGraphWidth();
            if (delta > 0.5f) continue;
            if (CanUseGenrator(bs, BuildingRole.WoodGenerator))
                woodcandidats.Add(bs);
            if (CanUseGenrator(bs, BuildingRole.CrystalGenerator))
                crystalCandidats.Add(bs);
            if (CanUseGenrator(bs, BuildingRole.WoodGenerator) || CanUseGenrator(bs, BuildingRole.CrystalGenerator))
                generalCandidats.Add(bs);
        }
        // Farthest wood candidates come first; since only a strictly smaller delta replaces the
        // best, ties keep the first slot seen, and crystal candidates are checked before wood.
        woodcandidats.Reverse();

        int wood = 0;  // wood that will be you have
        int crystal = 0; // crystals that will you have

        foreach (BuildingSpawn bs in resourceSpawns)
        {
            if (bs.building != null && bs.building.attackable.player == player)
            {
                wood += bs.GetMaxIncome(bs.building.buildingKind, player)[ResourceType.Wood];
                crystal += bs.GetMaxIncome(bs.building.buildingKind, player)[ResourceType.Crystal];
            }
        }

        // Each round reserves the one slot whose max income brings the wood-to-crystal ratio
        // closest to the target on a log scale; rounds that find no candidate change nothing.
        for (int i = 0; i < 100; ++i)
        {
            BuildingRole bestRole = BuildingRole.None;
            BuildingSpawn bestCandidat = null;
            float bestDelta = float.PositiveInfinity;
            foreach (BuildingSpawn candidat in crystalCandidats)
            {
                if (reservedSlots.ContainsKey(candidat)) continue;
                int crystalThere = candidat.GetMaxIncome(player.GetBuildingKind(BuildingRole.CrystalGenerator), player)[ResourceType.Crystal];
                // With wood still 0 this ratio is 0, its log is minus infinity and delta is
                // infinite, so no crystal slot can win until some wood is planned.
                float ratio = ((float) wood)/(crystal + crystalThere);
                float delta = Mathf.Abs(
                        Mathf.Log(ratio/(config.WoodCrystalsRatio)));
                if (delta < bestDelta)
                {
                    bestDelta = delta;
                    bestRole = BuildingRole.CrystalGenerator;
                    bestCandidat = candidat;
                }
            }
            foreach (BuildingSpawn candidat in woodcandidats)
            {
                if (reservedSlots.ContainsKey(candidat)) continue;
                int woodThere = candidat.GetMaxIncome(player.GetBuildingKind(BuildingRole.WoodGenerator), player)[ResourceType.Wood];
                // The + 1 keeps the ratio finite while no crystal is planned. Example: target 2,
                // wood 10, crystal 0; a crystal slot of 5 gives 10/5 = 2 and delta 0, while a wood
                // slot of 10 gives 20/1 = 20 and delta near 2.3, so crystal wins.
                float ratio = ((float)(wood + woodThere)) / (crystal + 1);
                float delta = Mathf.Abs(
                        Mathf.Log(ratio/(config.WoodCrystalsRatio)));
                if (delta < bestDelta)
                {
                    bestDelta = delta;
                    bestRole = BuildingRole.WoodGenerator;
                    bestCandidat = candidat;
                }
            }

            if (bestCandidat != null)
            {
                GameResources max = bestCandidat.GetMaxIncome(player.GetBuildingKind(bestRole), player);
                reservedSlots.Add(bestCandidat, bestRole);
                wood += max[ResourceType.Wood];
                crystal += max[ResourceType.Crystal];
                Log("Adding  " + bestRole + " " + wood + " / " + crystal + " delta = " + bestDelta);
            }
        }

        // Crystal candidates left over by the rounds are reserved for crystal anyway.
        foreach (BuildingSpawn candidat in crystalCandidats)
        {
            if (!reservedSlots.ContainsKey(candidat))
            {
                Log("Default reservation " + candidat + " for crystals");
                reservedSlots.Add(candidat, BuildingRole.CrystalGenerator);
                ++crystal;
            }
        }
        foreach (var v in reservedSlots)
        {
            Log("Reserved " + v.Key + " for " + v.Value);
        }
    }

    /// <summary>
    /// True when the role may ever be built there and the slot is empty now.
    /// </summary>
    private bool CanUseGenrator(BuildingSpawn spawn, BuildingRole buildingRole)
    {
        return spawn.IsAllowedToBuidSometimes(buildingRole, player) && spawn.building == null;
    }

    private YieldInstruction StrategyReaction()
    {
        return new WaitForSeconds(FailedGoalPriorityDecrease + config.StrategyCheckInterval);
    }

    /// <summary>
    /// Raises the cap to one and a half tiers above the current one: tier 2 gives 3.5, which allows
    /// research of tier 3 and a monster window of all of tier 3; SetTier may clamp it lower.
    /// </summary>
    private void AllowNextTier()
    {
        SetTier(player.GetCurrentTier() + 1.5f);
        autoResearchNextTier = true;
    }

    /// <summary>
    /// Collects monsters from fromTier (truncated) up to toTier. A whole toTier adds only the first
    /// monster of that top tier, while a .5 toTier stops at the tier below with every monster
    /// included. Example: 2 to 3 gives all of tier 2 plus the first of tier 3. The list is reversed
    /// so higher tiers come first.
    /// </summary>
    private List<MonsterKind> GetTierMonsters(float fromTier, float toTier)
    {
        List<MonsterKind> monsters = new List<MonsterKind>();
        for (int tierIndex = (int) fromTier; tierIndex <= toTier + 0.0001f; tierIndex++)
        {
            foreach (MonsterKind monster in TiersSetup.Monsters[player.Race][tierIndex])
            {
                monsters.Add(monster);
                if (Mathf.Abs(tierIndex - toTier) < 0.0001f)
                {
                    break;
                }
            }
        }
        monsters.Reverse();
        return monsters;
    }

    /// <summary>
    /// Clamps the cap to [1, min(config cap, MaxTier + 0.5)] and rebuilds the monster lists and
    /// income targets unless the cap is unchanged and the lists already exist.
    /// </summary>
    private void SetTier(float tier)
    {
        tier = Mathf.Clamp(tier, 1, Mathf.Min(config.MaxAllowedTier, player.MaxTier + 0.5f));
        if (Mathf.Abs(this.maxAllowedTier - tier) < 0.0001f && buildMonsters != null) return;
        this.maxAllowedTier = tier;
        // The target window starts half a tier below the cap, but not below 2 once the player has
        // any tier. Example: cap 3.5 gives window 3 to 3.5, all of tier 3; cap 1.5 with tier 1
        // gives fromTier 2, so the window becomes 2 to 2. The stored cap keeps the unraised value.
        float fromTier = Mathf.Clamp(tier - 0.5f, player.GetCurrentTier() > 0 ? 2 : 1, player.MaxTier);
        tier = Mathf.Max(fromTier, tier);
        Log("fromTier = " + fromTier + " to " + tier);

        targetMonsters = GetTierMonsters(fromTier, tier);
        allMonsters = GetTierMonsters(1, tier);
        buildMonsters = GetTierMonsters(1, tier);

        neededIncome = new GameResources();
        // A base of 50 wood a minute, plus each target monster's level-1 cost times 60 over build
        // time plus cooldown: 30 crystal with 10 + 20 gives 30*60/30 = 60 crystal a minute,
        // truncated to int.
        neededIncome.Increase(ResourceType.Wood, 50);
        neededResources = new GameResources();

        foreach (MonsterKind monster in targetMonsters)
        {
            Log("Target monster = " + monster);
            MonsterLevelConfig levelConfig = MonstersSetup.GetMonsterLevelConfig(monster, 1);
            foreach (var pair in levelConfig.BuyCost)
            {
                neededIncome.Increase(pair.Key,
                                        (int) (pair.Value*60f/(levelConfig.BuildTime + levelConfig.BuildCooldown)));
                neededResources.Increase(pair.Key, pair.Value);
            }
        }
        Log("neededIncome = " + neededIncome);
        Log("neededResources = " + neededResources);
        
        Log("allMonsters = " + allMonsters.Count());
    }

    /// <summary>
    /// Pulls the cap back to half a tier above the current one within [1.5, MaxTier]: tier 2 gives
    /// 2.5, which blocks further tier research.
    /// </summary>
    private void CancelTransition()
    {
        SetTier(Mathf.Clamp(player.GetCurrentTier() + 0.5f, 1.5f, player.MaxTier));
    }

    /// <summary>
    /// Each interval it first refreshes currentIncome, which Strategy and CanStashResources read,
    /// then runs its checks in order, so a later check in the same pass can override the cap set by
    /// an earlier one.
    /// </summary>
    IEnumerator CheckTier()
    {
        while (true)
        {
            currentIncome = GetEstimatedResourceGenerationPerMinute();
            
            // Catches up when the player already passed the cap: cap 2.5 with tier 3 researched
            // becomes 3.5.
            if (maxAllowedTier < player.GetCurrentTier())
            {
                 SetTier(player.GetCurrentTier() + 0.5f);
            }

            if (defaultStrategyEnded && player.IsAllowedToResearchTier())
            {
                GameResources cost = player.GetNextTierResearchCost();
                if (autoResearchNextTier && (int)maxAllowedTier > player.GetCurrentTier())
                {
                    SetGoalPriority(Goal.ResearchTier, 20);
                }
                if (player.GetCurrentTier() >= 2)
                {
                    // The player counts as rich when crystal stock exceeds the needed resources
                    // plus the tier cost, or crystal income exceeds 1.5 times the need.
                    if (player.Resources[ResourceType.Crystal] > neededResources[ResourceType.Crystal] + cost[ResourceType.Crystal] 
                        || currentIncome[ResourceType.Crystal] > neededIncome[ResourceType.Crystal]*1.5f)
                    {
                        if (changeStrategyTimer.IsEnded() && !player.IsTierReserching())
                        {
                            Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> I am rich");
                            AllowNextTier();
                            changeStrategyTimer = new Timer(30);
                        }
                    }
                }
            }

            // Falling behind the enemy's tier ends the opening and raises the cap at once, without
            // waiting for changeStrategyTimer.
            if (player.GetCurrentTier() < enemy.GetCurrentTier())
            {
                defaultStrategyEnded = true;
                AllowNextTier();
                changeStrategyTimer = new Timer(30);
            }

            if (player.MedianOwnedField > 0.4f && player.LosingDeadCost && changeStrategyTimer.IsEnded())
            {
                Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> Losing advantage!");
                defaultStrategyEnded = true;
                AllowNextTier();
                changeStrategyTimer = new Timer(30);
            }

            // Cancelling needs a pending advance, that is a cap more than half a tier above the
            // current tier, plus all three losing flags.
            if (player.LosingField && player.LosingArmyPower && player.LosingTakenDamage && 
                maxAllowedTier > player.GetCurrentTier() + 0.5f && 
                changeStrategyTimer.IsEnded())
            {
                changeStrategyTimer = new Timer(15);
                Log("CancelTransition!!");
                CancelTransition(); // no strategy does not goes as planned
            }

            if (Session.GameType != GameType.Campaign &&  
                player.MedianOwnedField < 0.25f &&
                PlayerClass.NormResource(player.AverageDeadCost)*1.5f > PlayerClass.NormResource(enemy.AverageDeadCost) &&
                player.AverageArmyPower*2f + 500 <= enemy.AverageArmyPower &&
                player.AverageTakenDamage*1.5f + 10 > player.Enemy.AverageTakenDamage &&
                player.AverageEconomics* 1.3f + 300 < player.Enemy.AverageEconomics) // surrender
            {
                
            }

            yield return new WaitForSeconds(FailedGoalPriorityDecrease + config.NextTierCheckInterval);
        }
    }

    /// <summary>
    /// Energy is dropped from the copy because ReserveResources holds only wood and crystal; the
    /// Spells goal returns Wait, so its priority of 15 lasts.
    /// </summary>
    public void ReserveForSpells(GameResources reserved)
    {
        reserverForSpells = new GameResources(reserved);
        reserverForSpells[ResourceType.Energy] = 0;
        SetGoalPriority(Goal.Spells, 15);
    }

    /// <summary>
    /// Reserves the spell amount on every pass while the crystal check allows it; it never fails.
    /// </summary>
    private ActionResult Spells(Goal goal)
    {
        if (CanStashResources(reserverForSpells))
        {
            ReserveResources(goal, reserverForSpells);
        }
        return ActionResult.Wait;
    }

    /// <summary>
    /// A spell is admitted only if its tier is at most the floor of the cap: with a cap of 2.5,
    /// spells up to tier 2 are admitted.
    /// </summary>
    public void AllowSkirmishSpell(SpellKind spellKind)
    {
        if (!targetSpells.Contains(spellKind) && TiersSetup.GetSpellTier(player.Race, spellKind) <= Mathf.FloorToInt(maxAllowedTier))
        {
            Log("Allow " + spellKind + " Already researched: " + player.IsSpellResearched(spellKind));
            targetSpells.Add(spellKind);
        }
    }

    /// <summary>
    /// Researches the first admitted spell that is allowed and affordable, in the HashSet's
    /// enumeration order; the others reserve their cost if the crystal check allows. It never
    /// fails, so an empty set keeps the goal waiting.
    /// </summary>
    private ActionResult SpellResearch(Goal goal)
    {
        foreach (SpellKind s in targetSpells)
        {
            if (player.IsAllowedToResearchSpell(s))
            {
                GameResources cost = SpellsSetup.GetSpellConfig(s).ResearchCost;
                if (IsAllowedToConsume(cost) && player.ResearchSpell(s, true))
                {
                    Log("Researching " + s);
                    return ActionResult.Completed;
                }
                if (CanStashResources(cost))
                {
                    ReserveResources(goal, cost);
                }
            }
        }
        return ActionResult.Wait;
    }

    /// <summary>
    /// Scores each unit as its tier, adds up to 2 for support or anti-air units when those are
    /// lacking, subtracts up to 1 for a crystal mismatch with current stock, then refills
    /// buildMonsters from highest score down. allMonsters and buildMonsters hold the same kinds, so
    /// every indexer lookup finds its key.
    /// </summary>
    IEnumerator CheckUnitPriority()
    {
        while (true)
        {
            float supportSatisfaction = GetSupportSatisfaction();
            float antiAirSatisfaction = GetAntiAirSatisfaction();

            var priority = new Dictionary<MonsterKind, float>();
            foreach (MonsterKind unit in buildMonsters)
            {
                priority.Add(unit, TiersSetup.GetMonsterTier(player.Race, unit));
            }

            // Example: support satisfaction 0.25 adds 2 * 0.75 = 1.5 to each support unit.
            if (supportSatisfaction < 1)
            {
                foreach (var unit in allMonsters.Where(x => TacticSetup.SupportUnits.ContainsKey(x)))
                    priority[unit] += 2 * (1 - supportSatisfaction);
            }

            if (antiAirSatisfaction < 1)
            {
                foreach (var unit in allMonsters.Where(x => TacticSetup.AntiAirUnits.ContainsKey(x)))
                    priority[unit] += 2 * (1 - antiAirSatisfaction);
            }

            if (player.Resources[ResourceType.Wood] > 0)
            {
                // Compares the stock's crystal-to-wood ratio with the unit's crystal cost over
                // wood stock: 200 crystal and 400 wood give 0.5, a 40-crystal unit gives 0.1, and
                // the unit loses 0.4. Skipped when wood is 0 to avoid dividing by zero.
                float pcRatio = ((float) player.Resources[ResourceType.Crystal])/player.Resources[ResourceType.Wood];
                foreach (MonsterKind monster in allMonsters)
                {
                    GameResources cost = player.GetMonsterBuyCost(monster);
                    float mRatio = ((float) cost[ResourceType.Crystal])/player.Resources[ResourceType.Wood];
                    priority[monster] -= Mathf.Clamp01(Mathf.Abs(mRatio - pcRatio));
                }
            }

            // Cleared and refilled in place, so the list object that the build methods read stays
            // the same.
            buildMonsters.Clear();
            var priorityList = priority.Keys.ToList();
            priorityList.Sort((x, y) => (int) Mathf.Sign(priority[y] - priority[x]));
            foreach (MonsterKind monsterKind in priorityList)
            {
                buildMonsters.Add(monsterKind);
            }
            yield return new WaitForSeconds(FailedGoalPriorityDecrease + config.UnitPriorityCheckInterval);
        }
    }

    /// <summary>
    /// Support weight of friendly non-hero support units divided by the HP of the other friendly
    /// non-hero ground units; with no such army the result is infinite, which adds no boost.
    /// </summary>
    private float GetSupportSatisfaction()
    {
        float supportPower = 0;
        float armyPower = 0;
        foreach (Attackable attackable in The.Cells.GetAllUnits())
        {
            if (attackable.monster != null)
            {
                if (!attackable.monster.IsHero && player.IsFriend(attackable.player))
                {
                    if (TacticSetup.SupportUnits.ContainsKey(attackable.monster.MonsterKind))
                        supportPower += TacticSetup.SupportUnits[attackable.monster.MonsterKind];
                    else if (!attackable.IsFlying())
                        armyPower += attackable.HP;
                }
            }
        }
        if (armyPower > 0.0001f)
            return supportPower/armyPower;
        return float.PositiveInfinity;
    }

    /// <summary>
    /// Friendly anti-air weight scaled by HpPercent, divided by the total HP of enemy flyers; with
    /// no enemy flyers the result is infinite and no anti-air boost is given.
    /// </summary>
    private float GetAntiAirSatisfaction()
    {
        float antiAirPower = 0;
        float airPower = 0;
        foreach (Attackable attackable in The.Cells.GetAllUnits())
        {
            if (attackable.monster != null)
            {
                if (player.IsEnemy(attackable.player))
                {
                    if (attackable.IsFlying())
                        airPower += attackable.HP;
                }
                if (player.IsFriend(attackable.player))
                {
                    if (TacticSetup.AntiAirUnits.ContainsKey(attackable.monster.MonsterKind))
                        antiAirPower += TacticSetup.AntiAirUnits[attackable.monster.MonsterKind]*attackable.HpPercent;
                }
            }
        }
        if (airPower > 0.0001f)
            return antiAirPower/airPower;
        return float.PositiveInfinity;
    }
}
