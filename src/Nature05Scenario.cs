/*
 * Runs a level in which a hidden, allied Ent stands near a saw machine and three RevoGirls, all on
 * ComputerAlly. Creep1 spawns everything and starts two watchers beside its own proximity wait.
 * The Ent is destroyed by whichever comes first: the hero getting near it plus 3 s, the saw
 * dropping below 99% HP, or 60 s passing. The IsAlive checks make sure Destroy runs once, and only
 * the saw path adds a hero line.
 */
using System.Collections;
using UnityEngine;

class Nature05Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;

    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;

    public AudioClip helloSound;

    Monster Tree;
    Monster Saw;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_5_in_1_atara", 2.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_5_in_2_atara", 4.5f, null, "start")
            ));
        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");
    }

    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3f);
        Lose();
    }

    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        PreWin();
        The.ui.SetCinematicMode(true);
        GameLogic.CollectAllResources();
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_5_ou_1_atara", 3.5f, null, "end"),
            new DialogConfig(hero, "nature_mis_5_ou_2_atara", 3f, null, "end")
        ));
        yield return new WaitForSeconds(0.5f);
        Win();
    }

    IEnumerator Creep1()
    {
        Tree = Spawn(MonsterKind.Ent, Player.HumanAlly, SpawnPoint);
        // A very large cinematic max HP and forced hiding are set before its AI is disabled.
        Tree.attackable.SetMaxHpCinematic(100000);
        Tree.attackable.HideForced();
        Tree.ai.Disable();
        StartCoroutine(TreeLife());
        // Saw must be assigned before SawHP starts, because SawHP reads Saw.attackable before its
        // first yield.
        Saw = Spawn(MonsterKind.SawMachine, Player.ComputerAlly, SpawnPoint1);
        StartCoroutine(SawHP());
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint2);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint3);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4);

        // Argument 6 for WaitForHeroAppearsAt, then a 3 s grace period before removing the Ent.
        yield return StartCoroutine(WaitForHeroAppearsAt(Tree, 6f));
        yield return new WaitForSeconds(3f);
        if (Tree.IsAlive())
        {
            Tree.Destroy();
        }
    }

    IEnumerator SawHP()
    {
        yield return StartCoroutine(WaitForUnitHpLessPercent(Saw.attackable, 0.99f));
        // Another path may already have destroyed the Ent. In that case the hero's line is skipped
        // too.
        if (Tree.IsAlive())
        {
            Tree.Destroy();
            yield return ShowDialog(new DialogConfig(hero, "nature_mis_5_ig_1_atara", 3.5f), false); 
        }
    }
    IEnumerator TreeLife()
    {
        // Time limit on the Ent regardless of what the player does.
        yield return new WaitForSeconds(60f);
        if (Tree.IsAlive())
        {
            Tree.Destroy();
        }
    }
}
