using System.Collections.Generic;

/// <summary>
/// Static access to the running match. Everything but Players is null outside a match.
/// </summary>
public static class The
{
    public static GameLogic gameLogic;
    public static NetworkLogic networkLogic;
    public static UI ui;
    public static Players Players;
    public static Graph Graph;
    public static PlayerGraph AllGraph;
    public static UnitContainer Cells;
    public static UnitContainer DeadCells;

    public static void Set(GameLogic gameLogic, NetworkLogic networkLogic, List<PrefabConfig> prefabConfig, Graph graph, PlayerGraph allGraph, UI ui)
    {
        The.gameLogic = gameLogic;
        The.networkLogic = networkLogic;
        The.ui = ui;
        Graph = graph;
        AllGraph = allGraph;
        Cells = new UnitContainer();
        DeadCells = new UnitContainer();
        // GameLogic registers its prefabs nowhere else, and units are looked up in PrefabLibrary.
        PrefabLibrary.Add(prefabConfig);
    }

    /// <summary>
    /// Players is replaced before the sides are built, since building them reads The.Players.
    /// </summary>
    public static void CreatePlayers()
    {
        Players = new Players();
        Players.DetectGameType();
    }

    public static void OnGameEnd()
    {
        gameLogic = null;
        networkLogic = null;
        ui = null;
        Graph = null;
        AllGraph = null;
        Cells = null;
        DeadCells = null;
    }
}
