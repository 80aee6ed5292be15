/*
 * Runs a night level as a set of coroutines. StartScenario spawns the hero and starts
 * MainScenario, which walks the hero toward a neutral boss archer and plays their dialog. It then
 * starts the scorpion trap, the win and lose watchers and the boss cleanup in parallel, and spawns
 * six ambush archers two seconds later. Those coroutines share the hero field and the scene nodes.
 * The win branch brings in a second boss archer for a closing exchange before Win.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class Level07scenario : Tutorial
{

    public Node HeroSpawn;
    public Node MeetingPoint;
    public Node SpawnPoint;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;
    public Node Point;

    /// <summary>
    /// ElfSpawn01 to ElfSpawn03 each receive two ambush archers, while ElfWait01 to ElfWait06 give
    /// one waiting node per archer.
    /// </summary>
    public Node ElfSpawn01;
    public Node ElfSpawn02;
    public Node ElfSpawn03;

    public Node ElfWait01;
    public Node ElfWait02;
    public Node ElfWait03;
    public Node ElfWait04;
    public Node ElfWait05;
    public Node ElfWait06;

    /// <summary>
    /// Reaching AntTrapPoint releases the scorpions. Each AntP node is both a scorpion's spawn node
    /// and the spot it drops onto.
    /// </summary>
    public Node AntTrapPoint;
    public Node AntP01;
    public Node AntP02;
    public Node AntP03;
    public Node AntP04;
    public Node AntP05;
    public Node AntP06;
    /// <summary>
    /// The first boss archer walks here, and arriving triggers its removal.
    /// </summary>
    public Node LastPoint;

    /// <summary>
    /// Used only by the win cutscene, for the second boss archer's entry.
    /// </summary>
    public Node ElfSpawnPoint;
    public Node ElfGoPoint;

    public AudioClip helloSound;

    /// <summary>
    /// Filled by Ambush with the six archers it spawns.
    /// </summary>
    private Monster archer01;
    private Monster archer02;
    private Monster archer03;
    private Monster archer04;
    private Monster archer05;
    private Monster archer06;

    public Slot NatureMain;

    protected override void StartScenario()
    {
        // Hero must be assigned before MainScenario starts, because StartCoroutine runs the
        // coroutine synchronously up to its first yield, and that code already reads
        // hero.attackable.
        SetNightImmediate(new Color(0.2606371f, 0.2798707f, 0.38805968f));
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        // Neutral, invulnerable, AI off and stopped, so the boss stays in place facing the hero
        // for the whole cutscene.
        Monster ElfArcher = Spawn(MonsterKind.ElfArcherBoss, Player.Neutral, SpawnPoint4);
        ElfArcher.attackable.SetInvul();
        ElfArcher.ai.Disable();
        ElfArcher.StopMove();
        ElfArcher.StartLookAtTarget(hero.attackable);

        yield return new WaitForSeconds(1.5f);
        // Steers the local hero right one frame at a time until it is within 9 units of the boss.
        // The null check ends the loop if the hero is gone.
        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, ElfArcher.transform.position) > 9)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        // Yielding on the dialog list holds the rest of the scenario until all five lines have
        // played.
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(ElfArcher, "hum_mis_07_in_01_ator", 5.0f),
            new DialogConfig(hero, "hum_mis_07_in_02_vince", 5.5f),
            new DialogConfig(ElfArcher, "hum_mis_07_in_03_ator", 4.0f),
            new DialogConfig(hero, "hum_mis_07_in_04_vince", 4.5f),
            new DialogConfig(ElfArcher, "hum_mis_07_in_05_ator", 4.0f)

        ));

        // Stops facing the hero before walking toward LastPoint.
        ElfArcher.StopLookAt();
        ElfArcher.SetTargetNode(LastPoint);

        // Started without yielding, so these run alongside the rest of this method. AntDrop
        // creates its scorpions now but holds them until the trap point is reached.
        StartCoroutine(AntDrop());
        StartCoroutine(LoseCondition1());
        StartCoroutine(WinCondition());

        yield return new WaitForSeconds(2f);
        // Invulnerability is cleared only after the ambush archers exist, so the boss cannot be
        // damaged during the cutscene.
        Ambush();

        ElfArcher.attackable.ClearInvul();

        StartCoroutine(WaitForArcherReachesFinalPoint(ElfArcher));

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");

        // After 65 seconds of play, starts the tier-upgrade prompt with the same goal key set just
        // above.
        yield return new WaitForSeconds(65.0f);

        StartCoroutine(Tutorial2_UpgradeTier(hero, "hum_mis_02_ig_03_vince", "tut_step_07R_goa_02"));
    }

    /*
     * Wait cycle for the archer. When she reaches the last point, hide her and remove her.
     * 
     */

    IEnumerator WaitForArcherReachesFinalPoint(Monster ElfArcher)
    {
        // Once the boss reaches LastPoint, it is force-hidden and then destroyed after a 3-second
        // pause.
        yield return StartCoroutine(WaitForUnitAppearsAt(ElfArcher, LastPoint, 1f));
        ElfArcher.attackable.HideForced();
        yield return new WaitForSeconds(3f);
        ElfArcher.Destroy();
    }

    IEnumerator LoseCondition1()
    {
        // Nothing after this runs until the default lose check finishes. The UI then goes
        // cinematic and Lose is called 3 seconds later.
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3);
        Lose();
    }

    IEnumerator WinCondition()
    {
        // Yielding the enumerator directly nests it in this coroutine, so PreWin and the cutscene
        // wait for the default win check.
        yield return DefaultWinCondition();
        PreWin();

        // Prepared the same way as the first boss: invulnerable, AI off, stopped and facing the
        // hero. It is then given ElfGoPoint as its walk target.
        Monster ElfArcher2 = Spawn(MonsterKind.ElfArcherBoss, Player.Neutral, ElfSpawnPoint, false, null, false);
        ElfArcher2.attackable.SetInvul();
        ElfArcher2.ai.Disable();
        ElfArcher2.StopMove();
        ElfArcher2.StartLookAtTarget(hero.attackable);
        The.ui.SetCinematicMode(true);

        ElfArcher2.SetTargetNode(ElfGoPoint);

        yield return StartCoroutine(
            WaitForUnitAppearsAt(ElfArcher2, ElfGoPoint, 2f)
        );

        // The remaining monsters are sent right once the boss arrives.
        MoveAllMonstersToRight();

        // The camera is locked on the boss during its line and unlocked as it leaves, then it
        // switches to the hero for the reply.
        The.ui.CameraFollow(ElfArcher2.transform);
        The.ui.LockCamera();

        yield return ShowDialog(new DialogConfig(ElfArcher2, "hum_mis_07_ou_01_ator", 4.0f, null, null));
        ElfArcher2.StartMove(GraphDirection.Right);
        The.ui.UnlockCamera();

        The.ui.CameraFollow(hero.transform);
        yield return ShowDialog(new DialogConfig(hero, "hum_mis_07_ou_02_vince", 3.5f, null, null));

        yield return new WaitForSeconds(2);
        Win();
    }

    /* Ambush
     * Spawn 6 enemy archers and send them to their waiting points.
     */

    void Ambush()
    {
        // Two archers come from each spawn node and each goes to its own wait node. They belong to
        // Player.Computer, unlike the Neutral boss.
        archer01 = Spawn(MonsterKind.ElfArcher, Player.Computer, ElfSpawn01);
        archer01.SetTargetNode(ElfWait01);

        archer02 = Spawn(MonsterKind.ElfArcher, Player.Computer, ElfSpawn01);
        archer02.SetTargetNode(ElfWait02);

        archer03 = Spawn(MonsterKind.ElfArcher, Player.Computer, ElfSpawn02);
        archer03.SetTargetNode(ElfWait03);

        archer04 = Spawn(MonsterKind.ElfArcher, Player.Computer, ElfSpawn02);
        archer04.SetTargetNode(ElfWait04);

        archer05 = Spawn(MonsterKind.ElfArcher, Player.Computer, ElfSpawn03);
        archer05.SetTargetNode(ElfWait05);

        archer06 = Spawn(MonsterKind.ElfArcher, Player.Computer, ElfSpawn03);
        archer06.SetTargetNode(ElfWait06);
    }

    IEnumerator AntDrop()
    {

        //Scorpion dropping
        Monster Ant01 = Spawn(MonsterKind.Scorpion, Player.Computer, AntP01);
        // Each scorpion is detached from the path graph and moved to the scene object named
        // AntSpawnN. It is frozen, invulnerable and AI-less until dropped. GameObject.Find returns
        // null if that object is absent.
        Ant01.graphTraveler.Detach();
        Ant01.transform.position = GameObject.Find("AntSpawn1").transform.position;
        Ant01.ai.Disable();
        // Health and scale rise together across the six: 100/0.67, 150/0.7, 165/0.73, 175/0.75,
        // 185/0.77, 200/0.8.
        Ant01.attackable.SetMaxHpCinematic(150.0f);
        Ant01.SetScale(0.7f);

        Ant01.attackable.SetInvul();
        Ant01.StopMove();

        //Scorpion dropping
        Monster Ant02 = Spawn(MonsterKind.Scorpion, Player.Computer, AntP02);
        Ant02.graphTraveler.Detach();
        Ant02.transform.position = GameObject.Find("AntSpawn2").transform.position;
        Ant02.ai.Disable();
        Ant02.attackable.SetMaxHpCinematic(175.0f);
        Ant02.SetScale(0.75f);

        Ant02.attackable.SetInvul();
        Ant02.StopMove();

        //Scorpion dropping
        Monster Ant03 = Spawn(MonsterKind.Scorpion, Player.Computer, AntP03);
        Ant03.graphTraveler.Detach();
        Ant03.transform.position = GameObject.Find("AntSpawn3").transform.position;
        Ant03.ai.Disable();
        Ant03.attackable.SetMaxHpCinematic(100.0f);
        Ant03.SetScale(0.67f);

        Ant03.attackable.SetInvul();
        Ant03.StopMove();

        //Scorpion dropping
        Monster Ant04 = Spawn(MonsterKind.Scorpion, Player.Computer, AntP04);
        Ant04.graphTraveler.Detach();
        Ant04.transform.position = GameObject.Find("AntSpawn4").transform.position;
        Ant04.ai.Disable();
        Ant04.attackable.SetMaxHpCinematic(200.0f);
        Ant04.SetScale(0.8f);

        Ant04.attackable.SetInvul();
        Ant04.StopMove();

        //Scorpion dropping
        Monster Ant05 = Spawn(MonsterKind.Scorpion, Player.Computer, AntP05);
        Ant05.graphTraveler.Detach();
        Ant05.transform.position = GameObject.Find("AntSpawn5").transform.position;
        Ant05.ai.Disable();
        Ant05.attackable.SetMaxHpCinematic(165.0f);
        Ant05.SetScale(0.73f);

        Ant05.attackable.SetInvul();
        Ant05.StopMove();

        Monster Ant06 = Spawn(MonsterKind.Scorpion, Player.Computer, AntP06);
        Ant06.graphTraveler.Detach();
        Ant06.transform.position = GameObject.Find("AntSpawn6").transform.position;
        Ant06.ai.Disable();
        Ant06.attackable.SetMaxHpCinematic(185.0f);
        Ant06.SetScale(0.77f);

        Ant06.attackable.SetInvul();
        Ant06.StopMove();

        // Holds every scorpion until the hero reaches AntTrapPoint.
        yield return StartCoroutine(
                WaitForHeroAppearsAt(AntTrapPoint, 1f)
        );

        // Each drop lands at the scorpion's AntP node, then its AI and vulnerability are restored.
        // With five 0.2-second gaps, all six land within 1 second.
        Ant01.Drop(AntP01.transform.position, 0f);
        Ant01.ai.Enable();
        Ant01.attackable.ClearInvul();

        yield return new WaitForSeconds(0.2f);

        Ant02.Drop(AntP02.transform.position, 0f);
        Ant02.ai.Enable();
        Ant02.attackable.ClearInvul();

        yield return new WaitForSeconds(0.2f);

        Ant03.Drop(AntP03.transform.position, 0f);
        Ant03.ai.Enable();
        Ant03.attackable.ClearInvul();

        yield return new WaitForSeconds(0.2f);

        Ant04.Drop(AntP04.transform.position, 0f);
        Ant04.ai.Enable();
        Ant04.attackable.ClearInvul();

        yield return new WaitForSeconds(0.2f);

        Ant05.Drop(AntP05.transform.position, 0f);
        Ant05.ai.Enable();
        Ant05.attackable.ClearInvul();

        yield return new WaitForSeconds(0.2f);

        Ant06.Drop(AntP06.transform.position, 0f);
        Ant06.ai.Enable();
        Ant06.attackable.ClearInvul();
    }
}
