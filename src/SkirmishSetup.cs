/*
 * Skirmish tuning keyed by DifficultyLevel: starting resources for the human side and the computer
 * side, plus lfloat settings built from one Curve per difficulty, fixed intervals, and default
 * races and difficulty. Each dictionary has all four levels, so a lookup by any DifficultyLevel
 * shown here finds an entry.
 */
using UnityEngine;

public static class SkirmishSetup 
{
    /// <summary>
    /// The human start halves at each step from Easy to Insane (400, 200, 100, 50), while the
    /// computer's start below doubles (50 to 400), and only Insane also gives the computer 100 in
    /// the second slot.
    /// </summary>
    public static System.Collections.Generic.Dictionary<DifficultyLevel, GameResources> InitialHumanResources = new System.Collections.Generic.Dictionary<DifficultyLevel, GameResources>
    {
        { DifficultyLevel.Easy,   new GameResources(400,0,0,0) },
        { DifficultyLevel.Normal, new GameResources(200,0,0,0) },
        { DifficultyLevel.Hard,   new GameResources(100,0,0,0) },
        { DifficultyLevel.Insane, new GameResources(50,0,0,0) }
    };

    public static System.Collections.Generic.Dictionary<DifficultyLevel, GameResources> InitialComputerResources = new System.Collections.Generic.Dictionary<DifficultyLevel, GameResources>
    {
        { DifficultyLevel.Easy,   new GameResources(50,0,0,0) },
        { DifficultyLevel.Normal, new GameResources(100,0,0,0) },
        { DifficultyLevel.Hard,   new GameResources(200,0,0,0) },
        { DifficultyLevel.Insane, new GameResources(400,100,0,0) }
    };

    public static lfloat UnitPriorityCheckInterval = ((lfloat)3f);

    /// <summary>
    /// The curves differ only in addPerLevel: 4, 2, 1 and 0 from Easy to Insane. All start from 1,
    /// add 1 and run to int.MaxValue.
    /// </summary>
    public static lfloat GoalImplementorInterval = new lfloat {
        new Curve(DifficultyLevel.Easy,   from: 1, add: 1, addPerLevel: 4, to: int.MaxValue),
        new Curve(DifficultyLevel.Normal, from: 1, add: 1, addPerLevel: 2, to: int.MaxValue),
        new Curve(DifficultyLevel.Hard,   from: 1, add: 1, addPerLevel: 1, to: int.MaxValue),
        new Curve(DifficultyLevel.Insane, from: 1, add: 1, addPerLevel: 0, to: int.MaxValue)
    };

    /// <summary>
    /// Same shape as above, with addPerLevel 6, 4, 2 and 0.
    /// </summary>
    public static lfloat DefaultAttackNeedeShotCalcError = new lfloat {
        new Curve(DifficultyLevel.Easy,   from: 1, add: 1, addPerLevel: 6, to: int.MaxValue),
        new Curve(DifficultyLevel.Normal, from: 1, add: 1, addPerLevel: 4, to: int.MaxValue),
        new Curve(DifficultyLevel.Hard,   from: 1, add: 1, addPerLevel: 2, to: int.MaxValue),
        new Curve(DifficultyLevel.Insane, from: 1, add: 1, addPerLevel: 0, to: int.MaxValue)
    };

    /// <summary>
    /// A plain float cast to lfloat, like UnitPriorityCheckInterval, with no per-difficulty curve.
    /// </summary>
    public static lfloat StrategyCheckInterval = ((lfloat)1f);
    public static lfloat NextTierCheckInterval = ((lfloat)1f);
    public static Race HumanRace = Race.Human;
    public static Race AIRace = Race.Nature;
    public static DifficultyLevel DefaultDifficultyLevel = DifficultyLevel.Normal;
}
