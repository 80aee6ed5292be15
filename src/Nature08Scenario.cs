/*
 * Runs a scripted level: the hero is walked up to a 1000-HP wall plant, the player destroys it,
 * and a boss ent that stood behind it then walks off in stages. StartScenario spawns the hero and
 * starts MainScenario, LoseCondition and WinCondition side by side; they share the hero and the
 * EntKiller field. After the default win condition is met, WinCondition puts a newly spawned boss
 * into EntKiller, and the level is won only once that boss dies.
 */
using UnityEngine;
using System.Collections;

class Nature08Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public Node PointOne;
    public Node PointTwo;
    public Node PointThree;
    public Node LastPoint;
    public AudioClip helloSound;

    /// <summary>
    /// Holds the first boss until WinCondition overwrites it with a second one; initialGoal keeps
    /// the reference it read when it started.
    /// </summary>
    public Monster EntKiller;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        Monster Wall = Spawn(MonsterKind.WallPlant, Player.AgainstAll, SpawnPoint);
        Wall.SetScale(1.5f);
        Wall.attackable.SetMaxHpCinematic(1000);
        // Simple AI with AllowMove off keeps the boss at SpawnPoint1 until the scripted walk
        // below.
        EntKiller = Spawn(MonsterKind.EntBoss, Player.AgainstAll, SpawnPoint1, true);
        EntKiller.SetSimpleAi();
        EntKiller.ai.AllowMove = false;
        EntKiller.ai.Enable();
        The.ui.SetCinematicMode(true);

        yield return new WaitForSeconds(1);

        // Drives the hero right one step per frame until it is within 6 units of the wall; the
        // loop has no timeout, so it only ends once that range is reached.
        while (Vector3.Distance(SpawnPoint.transform.position, hero.transform.position) > 6.0f)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_8_in_1_atara", 2.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_8_in_2_atara", 3.5f, null, "start")));

        yield return new WaitForSeconds(0.5f);

        // A second approach closes from 6 to 4 units before the last intro line.
        while (Vector3.Distance(SpawnPoint.transform.position, hero.transform.position) > 4.0f)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_8_in_3_atara", 4f, null, "start")));

        yield return new WaitForSeconds(0.5f);

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("nature_mis_8_goa_1");

        // Player control has resumed; everything below waits until the wall is dead.
        yield return StartCoroutine(WaitForDeath(Wall));

        // Started before the walk so the goal changes as soon as this boss dies, even if it dies
        // partway through the walk.
        StartCoroutine(initialGoal());

        // If the boss was already killed while the wall stood, the walk is skipped and
        // MainScenario ends here.
        if (EntKiller.IsAlive())
        {
            EntKiller.SetPlayer(The.Players.GetPlayer(Player.Neutral));
            yield return new WaitForSeconds(1.5f);
            ShowDialog(new DialogConfig(EntKiller, "nature_mis_8_ig_1_ent", 4f));

            yield return new WaitForSeconds(2.5f);
            EntKiller.StartMove(GraphDirection.Right);

            The.ui.SetGoal("nature_mis_8_goa_2");

            // Each of the three stops repeats one pattern: walk right, wait for PointOne, PointTwo
            // or PointThree (1f passed to WaitForUnitAppearsAt), stop, turn on simple AI with
            // movement off, face the hero, then wait on WaitForHeroAppearsWith before disabling AI
            // and walking on.
            yield return StartCoroutine(WaitForUnitAppearsAt(EntKiller, PointOne, 1f));
            EntKiller.StopMove();
            EntKiller.SetSimpleAi();
            EntKiller.ai.AllowMove = false;
            EntKiller.ai.Enable();
            EntKiller.StartLookAtTarget(hero.attackable);
            yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.EntBoss, 5));

            EntKiller.ai.Disable();
            EntKiller.StartMove(GraphDirection.Right);
            ShowDialog(new DialogConfig(EntKiller, "nature_mis_8_ig_2_ent", 2.5f));
            yield return StartCoroutine(WaitForUnitAppearsAt(EntKiller, PointTwo, 1f));
            EntKiller.StopMove();
            EntKiller.SetSimpleAi();
            EntKiller.ai.AllowMove = false;
            EntKiller.ai.Enable();
            EntKiller.StartLookAtTarget(hero.attackable);
            yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.EntBoss, 5));
            
            EntKiller.ai.Disable();
            EntKiller.StartMove(GraphDirection.Right);
            ShowDialog(new DialogConfig(EntKiller, "nature_mis_8_ig_3_ent", 3f));
            yield return StartCoroutine(WaitForUnitAppearsAt(EntKiller, PointThree, 1f));
            EntKiller.StopMove();
            EntKiller.SetSimpleAi();
            EntKiller.ai.AllowMove = false;
            EntKiller.ai.Enable();
            EntKiller.StartLookAtTarget(hero.attackable);
            yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.EntBoss, 5));

            EntKiller.ai.Disable();
            EntKiller.StartMove(GraphDirection.Right);
            ShowDialog(new DialogConfig(EntKiller, "nature_mis_8_ig_4_ent", 3f));
            yield return StartCoroutine(WaitForUnitAppearsAt(EntKiller, LastPoint, 1f));
            // At LastPoint the death animation flag is set, AI and movement stop 0.2 s later, and
            // the object is destroyed after 2 s more.
            EntKiller.animator.Death = true;
            yield return new WaitForSeconds(0.2f);
            EntKiller.ai.Disable();
            EntKiller.StopMove();
            yield return new WaitForSeconds(2f);
            EntKiller.Destroy();
        }
    }

    IEnumerator initialGoal()
    {
        // EntKiller is read when this coroutine starts, so it waits on the first boss even after
        // WinCondition replaces the field.
        yield return StartCoroutine(WaitForDeath(EntKiller));

        The.ui.SetGoal("tut_step_07R_goa_02");
    }

    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());

        The.ui.SetCinematicMode(true);

        yield return new WaitForSeconds(3);

        Lose();
    }

    IEnumerator WinCondition()
    {
        // Yielding the iterator directly nests it, so PreWin runs only after DefaultWinCondition
        // finishes.
        yield return DefaultWinCondition();
        PreWin();

        The.gameLogic.AllowSpawn(Player.Human);
        The.ui.SetGoal("nature_mis_8_goa_3");

        // Spawned with no node; this boss replaces EntKiller, and the level is won only once it
        // dies.
        EntKiller = Spawn(MonsterKind.EntBoss, Player.AgainstAll, null, false, null, false);
        ShowDialog(new DialogConfig(EntKiller, "nature_mis_8_ou_1_ent", 3f));

        hero.attackable.ClearInvul();
        yield return StartCoroutine(WaitForDeath(EntKiller));

        The.ui.SetCinematicMode(true);

        GameLogic.CollectAllResources();

        MoveAllMonstersToRight();

        yield return new WaitForSeconds(3f);

        Win();
    }
}
