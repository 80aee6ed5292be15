/*
 * Runs an escort level. In the intro, the companion Atara1 speaks, walks right and is destroyed. A
 * HumanAlly SawMachineCrystal then crawls to MeetingPoint1, with the enemies already placed.
 * SawCrystalDeath, started with the escort, ends the level in a loss if the crystal drops below 3%
 * HP; on arrival the crystal turns invulnerable and the goal moves on. The win coroutine walks the
 * hero to MeetingPoint and plays the closing lines before Win.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


internal class Level23scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public Node MeetingPoint;
    public AudioClip helloSound;
    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;
    public Node Spawn1;
    public Node Spawn2;
    public Node Spawn3;

    Monster Atara1;
    Monster SawCrystal1;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        // Create Atara
        Atara1 = Spawn(MonsterKind.Atara, Player.Neutral, MeetingPoint2);
        Atara1.attackable.SetMaxHpCinematic(2500);
        Atara1.attackable.AutoHealSpeed = 50;
        Atara1.graphTraveler.SetSpeed(3.5f);
        Atara1.ai.Disable();
        // Atara1 exists only for the intro: after her line, her AI is enabled and she walks right,
        // then she is destroyed once the hero's two lines end.
        Atara1.Follow(hero.graphTraveler, 3);

        // Start dialog
        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(Atara1, "hum_mis_23_in_01_atara", 3.5f, null, "start", false)
        ));

        Atara1.ai.Enable();
        Atara1.StartMove(GraphDirection.Right);

        yield return StartCoroutine(ShowDialogsList(0.5f,

            new DialogConfig(hero, "hum_mis_23_in_02_vince", 3.5f, null, "start", false),
            new DialogConfig(hero, "hum_mis_23_in_03_vince", 6.5f, null, "start", false)
        ));

        Atara1.Destroy();


        yield return new WaitForSeconds(1.0f);
        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("hum_mis_23_ig_01_goa");

        // Scenario flow

        StartCoroutine(Creep1());
        StartCoroutine(SawCrystal());
    }

    IEnumerator SawCrystal()
    {
        // Spawned with a null node, the crystal moves at speed 0.5 toward MeetingPoint1 with its
        // next spell blocked.
        SawCrystal1 = Spawn(MonsterKind.SawMachineCrystal, Player.HumanAlly, null, false);
        SawCrystal1.SpellContainer.AllowNextSpell = false;
        SawCrystal1.graphTraveler.SetSpeed(0.5f);
        SawCrystal1.SetTargetNode(MeetingPoint1);

        // Started before the arrival wait, so the crystal can fail the level at any point on the
        // way.
        StartCoroutine(SawCrystalDeath());

        yield return StartCoroutine(WaitForUnitAppearsAt(SawCrystal1, MeetingPoint1, 2));

        // On arrival the crystal turns invulnerable, its health bar is hidden and it stops; the
        // goal is blanked while the hero's two lines play, then replaced.
        SawCrystal1.attackable.SetInvul();
        SawCrystal1.attackable.AutoHealSpeed = 50;
        SawCrystal1.healthBar.visible = false;
        SawCrystal1.StopMove();
        SawCrystal1.ai.Disable();
        The.ui.SetGoal(string.Empty);

        yield return ShowDialog(new DialogConfig(hero, "hum_mis_23_ig_01_vince", 2.5f, null, "crystal", false));
        yield return ShowDialog(new DialogConfig(hero, "hum_mis_23_ig_02_vince", 4.5f, null, "crystal", false));

        yield return new WaitForSeconds(0.5f);

        The.ui.SetGoal("tut_step_07R_goa_02");
    }

    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        yield return new WaitForSeconds(3.0f);
        Lose();
    }

    IEnumerator SawCrystalDeath()
    {
        // The 0.03 threshold triggers before HP reaches zero; the camera follows the crystal at 30
        // for the death animation, and Lose comes 3.5 seconds after the trigger.
        yield return StartCoroutine(WaitForUnitHpLessPercent(SawCrystal1.attackable, 0.03f));

        The.ui.SetCinematicMode(true);
        SawCrystal1.StopMove();
        SawCrystal1.ai.Disable();
        The.ui.CameraFollow(SawCrystal1.transform, 30);

        yield return new WaitForSeconds(1.5f);
        SawCrystal1.animator.Death = true;

        The.ui.SetGoal("los_goa_01");

        yield return new WaitForSeconds(2);
        Lose();
    }

    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        PreWin();

        MoveAllMonstersToRight();

        The.ui.SetCinematicMode(true);

        GameLogic.CollectAllResources();
        yield return new WaitForSeconds(1.5f);

        // Walks the hero right each frame until within 5 units of MeetingPoint, stopping if the
        // local hero is null.
        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, MeetingPoint.transform.position) > 5)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_23_ou_01_vince", 3, null, "start", false),
            new DialogConfig(hero, "hum_mis_23_ou_02_vince", 3.5f, null, "start", false)
        ));

        yield return new WaitForSeconds(1);

        Win();
    }

    IEnumerator Creep1()
    {
        // All seven enemies spawn at once, as soon as the flow starts this coroutine.
        Spawn(MonsterKind.ElfArcherBoss, Player.Computer, MonsterSpawn, true);
        Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn1, true);
        Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn2, true);
        Spawn(MonsterKind.Druid, Player.Computer, MonsterSpawn3, true);

        Spawn(MonsterKind.EagleSmall, Player.Computer, Spawn1, true);
        Spawn(MonsterKind.Eagle, Player.Computer, Spawn2, true);
        Spawn(MonsterKind.EagleSmall, Player.Computer, Spawn3, true);
        yield break;
    }
}
