using System.Linq;

/// <summary>
/// A building place on a path node: finds its BuildingSpawn, builds the spawn's initial building
/// and creates the local player's build panel.
/// </summary>
public class Slot : Script
{
    public bool Enabled = true;

    internal BuildingSpawn buildingSpawn;
    internal Node Node;

    /// <summary>
    /// Runs before players exist.
    /// </summary>
    internal void ManualStart()
    {
        Node = GetComponent<Node>();
        buildingSpawn = GetComponentInChildren<BuildingSpawn>();
        if (buildingSpawn != null)
        {
            buildingSpawn.ManualStart(this);
        }
    }

    /// <summary>
    /// In network games each side builds its own; ConfigureBuildingRPC copies the buildings to the other.
    /// </summary>
    internal void ManualStart2()
    {
        if (buildingSpawn == null)
        {
            return;
        }
        buildingSpawn.BuildInitial();
        if (buildingSpawn.IsAllowedToBuid(The.Players.Local))
        {
            buildingSpawn.listener = The.gameLogic.gui.CreateBuildingSpawnListener(buildingSpawn);
        }
    }

    internal bool CanBuildOnSlotAny()
    {
        return Enabled && buildingSpawn != null && buildingSpawn.building == null &&
               buildingSpawn.GetAllowedBuildings().Any(role => role != BuildingRole.Main && buildingSpawn.IsAllowedToBuidSometimes(role, The.Players.Local));
    }
}
