using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one slot's building and its resource deposit, and is the only creator of buildings:
/// Build pays the construction cost, ImmediateBuild places a finished building for free.
/// </summary>
public class BuildingSpawn : Script
{
    public BuildingKind InitialBuilding;
    public Player InitialPlayer;
    /// <summary>
    /// Total of each resource this spawn can ever yield; 0 means unlimited.
    /// </summary>
    public ResourceConfig resourceLimit = new ResourceConfig();
    public List<BuildingRole> AllowedBuildings = new List<BuildingRole>();
    public List<BuildingLevelLimit> LevelLimits = new List<BuildingLevelLimit>();

    internal Building building;
    internal Slot slot;
    internal SmallBuildPanel listener;
    internal float lastDieTime = float.NegativeInfinity;
    internal GameResources resourceLimitMap = new GameResources();
    internal ResourceSpeed ResourceGenerated = new ResourceSpeed();

    static int buildingCount;

    internal void ManualStart(Slot owner)
    {
        slot = owner;
        foreach (var pair in resourceLimit.Resources)
        {
            if (pair.Value > 0)
            {
                resourceLimitMap.Add(pair.Key, pair.Value);
            }
        }
    }

    public void AddResourceGenerated(ResourceType type, float amount)
    {
        bool hadLeft = ResourceLeft(type) > 0;
        ResourceGenerated[type] += amount;
        if (hadLeft && ResourceLeft(type) <= 0 && listener != null)
        {
            listener.DepletedResources(type == ResourceType.Wood ? BuildingRole.WoodGenerator : BuildingRole.CrystalGenerator);
        }
    }

    public void SetResourceGenerated(ResourceType type, float amount)
    {
        ResourceGenerated[type] = amount;
    }

    public float ResourceLeft(ResourceType type)
    {
        return resourceLimitMap.ContainsKey(type) ? resourceLimitMap[type] - ResourceGenerated[type] : float.PositiveInfinity;
    }

    public void OnBuildingDie()
    {
        building = null;
        lastDieTime = Time.time;
    }

    public int GetMaxLevel(BuildingKind kind, PlayerClass player)
    {
        int max = GameLogic.GetBuildingMaxLevelForMission(kind, player);
        foreach (var limit in LevelLimits)
        {
            if (limit.building == kind)
            {
                max = Mathf.Min(max, limit.limit);
            }
        }
        return max;
    }

    public int GetBuildingMaxLevelForScene(BuildingKind kind, PlayerClass player)
    {
        return GetMaxLevel(kind, player);
    }

    /// <summary>
    /// A player may build only where its graphs reach the slot's node.
    /// </summary>
    public bool IsAllowedToBuid(PlayerClass player)
    {
        return slot.Node.GetAccess(player) != NodeAccess.None;
    }

    public bool IsAllowedToBuidSometimes(BuildingRole role, PlayerClass player)
    {
        if (role == BuildingRole.None || !AllowedBuildings.Contains(role) || !IsAllowedToBuid(player))
        {
            return false;
        }
        BuildingKind kind = player.GetBuildingKind(role);
        return kind != BuildingKind.None && GetMaxLevel(kind, player) > 0;
    }

    /// <summary>
    /// Generators also need some of their resource left in the deposit.
    /// </summary>
    public bool IsAllowedToBuidNow(BuildingRole role, PlayerClass player)
    {
        return building == null && IsAllowedToBuidSometimes(role, player)
            && (role != BuildingRole.WoodGenerator || ResourceLeft(ResourceType.Wood) > 0)
            && (role != BuildingRole.CrystalGenerator || ResourceLeft(ResourceType.Crystal) > 0);
    }

    public IEnumerable<BuildingRole> GetAllowedBuildings()
    {
        return AllowedBuildings;
    }

    public GameResources GetBuildingConstructionCost(BuildingRole role, PlayerClass player)
    {
        return BuildingsSetup.GetBuildingConfig(player.GetBuildingKind(role)).ConstructionCost;
    }

    public GameResources GetMaxIncome(BuildingKind kind, PlayerClass player)
    {
        return BuildingsSetup.GetBuildingLevelConfig(kind, Mathf.Max(1, GetMaxLevel(kind, player))).ResourceGenerationSpeed;
    }

    /// <summary>
    /// Refused (null) when the role can't be built here now or the player can't pay.
    /// </summary>
    public Building Build(BuildingRole role, PlayerClass player)
    {
        if (!IsAllowedToBuidNow(role, player) || !player.Consume(GetBuildingConstructionCost(role, player)))
        {
            return null;
        }
        return Create(player.GetBuildingKind(role), player, false);
    }

    /// <summary>
    /// A main building becomes the main building of the owner's race.
    /// </summary>
    public Building ImmediateBuild(BuildingKind kind, PlayerClass player)
    {
        if (kind == BuildingKind.None)
        {
            return null;
        }
        if (BuildingsSetup.GetBuildingRole(kind) == BuildingRole.Main)
        {
            kind = player.GetBuildingKind(BuildingRole.Main);
        }
        return Create(kind, player, true);
    }

    /// <summary>
    /// Builds InitialBuilding for InitialPlayer; in network games the scene's Human and Computer
    /// are the two network sides, and each side builds (and owns) only its own. Does nothing when
    /// that side is not in the match.
    /// </summary>
    internal void BuildInitial()
    {
        Player side = InitialPlayer;
        if (NetworkLogic.IsNetworkGame())
        {
            side = side == Player.Human ? Player.Network1 : side == Player.Computer ? Player.Network2 : side;
        }
        PlayerClass owner;
        if (The.Players.players.TryGetValue(side, out owner) && (!NetworkLogic.IsNetworkGame() || owner == The.Players.Local))
        {
            ImmediateBuild(InitialBuilding, owner);
        }
    }

    private Building Create(BuildingKind kind, PlayerClass player, bool immediate)
    {
        int startLevel = GameLogic.GetBuildingConstructionLevel(kind, player);
        BuildingPrefabConfig prefabConfig = PrefabLibrary.GetBuildingPrefabConfig(kind);
        BuildingConfig config = BuildingsSetup.GetBuildingConfig(kind);
        Vector3 offset = new Vector3(0, 0, config.Zoffset);
        string newName = kind + "_" + player.player + "_" + ++buildingCount;

        Building newBuilding = NetworkLogic.NetworkInstantiate(prefabConfig.transform, transform.position, Quaternion.identity).GetComponent<Building>();
        newBuilding.ConfigureBuilding(player, newName, prefabConfig, config, BuildingsSetup.GetBuildingLevelConfig(kind, startLevel), offset, slot.Node, immediate, startLevel);
        if (NetworkLogic.IsNetworkGame())
        {
            newBuilding.networkView.RPC("ConfigureBuildingRPC", RPCMode.Others, player.NetworkPlayer, newName, (int)kind, offset, slot.Node.Id, immediate, startLevel);
        }
        if (immediate)
        {
            newBuilding.ImmediateBuild();
        }
        else
        {
            newBuilding.StartBuilding();
        }
        return newBuilding;
    }
}
