/*
 * Runs a timed mission whose outcome hinges on two separate win routes. Setup spawns the hero,
 * places pairs of allied archers on the configured tower nodes, and starts the intro, lose and win
 * coroutines. The intro stages an invulnerable neutral soldier, walks the hero up to it and plays
 * dialogs. It then starts a countdown coroutine by name that refreshes the goal text once per
 * second. The countdown ending and the default win condition each set their own flag. Whichever of
 * the two finishes first, while the other flag is still false, starts the shared outro that
 * rewards crystals and calls Win.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections.Generic;

// NOTE: Do not add namespaces.
// NOTE: Do not change name of the scenario classes.


class Level12scenario : NativeScenario
{
    public Node HeroSpawn;

    public Node MeetingPoint;
    public Node SoldierSpawn;
    public Node Soldierlooking;
    public Node MeetingPoint1;
    public Node MeetingPoint2;

    public List<Node> Archers;

    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;
    public Node MonsterSpawn4;
    public Node MonsterSpawn5;
    public Node MonsterSpawn6;
    public Node MonsterSpawn7;
    public Node MonsterSpawn8;
    public Node MonsterSpawn9;
    public Node MonsterSpawn10;
    public Node MonsterSpawn11;
    public Node MonsterSpawn12;
    public Node MonsterSpawn13;
    public Node MonsterSpawn14;


    public AudioClip helloSound;

    /// <summary>
    /// The intro spawns the soldier on its first step. WinCondition2 later reuses it for the
    /// camera, the follow order and the crystal drop.
    /// </summary>
    private Monster soldier;

    /// <summary>
    /// Win1 is set when the countdown runs out and Win2 when the default win condition completes.
    /// Each route checks the other's flag, so WinCondition2 is started only by whichever route
    /// finishes first.
    /// </summary>
    private bool Win1 = false;
    private bool Win2 = false;

    protected override void StartScenario ()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        ArcherTowers();
        StartCoroutine(MainScenario());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
	}

    System.Collections.IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        // The soldier is a scripted neutral prop. It has a huge cinematic HP value, no AI, a
        // hidden health bar and invulnerability, and it stands still, so nothing in play can move
        // or kill it during the cutscene.
        soldier = Spawn(MonsterKind.Hammer, Player.Neutral, SoldierSpawn);
        soldier.attackable.SetMaxHpCinematic(100000);
        soldier.ai.Disable();
        soldier.healthBar.visible = false;
        soldier.attackable.SetInvul();
        soldier.StopMove();

        // This second neutral unit is hidden and inert. Its only role is to give the soldier
        // something to face until it turns toward the hero.
        Monster SoldierLookingAt = Spawn(MonsterKind.RevoGirl, Player.Neutral, Soldierlooking);
        SoldierLookingAt.attackable.SetMaxHpCinematic(100000);
        SoldierLookingAt.ai.Disable();
        SoldierLookingAt.healthBar.visible = false;
        SoldierLookingAt.attackable.SetInvul();
        SoldierLookingAt.attackable.HideForced();

        soldier.StartLookAtTarget(SoldierLookingAt.attackable);

        yield return new WaitForSeconds(1.5f);

        // The hero is walked right each frame until it is within 4 units of the soldier, or until
        // the local hero is gone.
        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, soldier.transform.position) > 4)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        yield return StartCoroutine(WaitForHeroAppearsAt(MonsterSpawn, 6f));

        yield return new WaitForSeconds(1f);

        hero.StartLookAtTarget(soldier.attackable);

        // The dialog list is started without being awaited, so the soldier turns to the hero 1.5 s
        // in and walks off 4 s later while the lines are still playing. Control returns 2 s after
        // that, 7.5 s after the dialogs start.
        StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_12_in_01_vince", 3.0f, null, "start"),
            new DialogConfig(soldier, "hum_mis_12_in_02_since", 2.5f, null, "start"),
            new DialogConfig(hero, "hum_mis_12_in_03_vince", 4.0f, null, "start")
        ));
        
        
        yield return new WaitForSeconds(1.5f);

        soldier.StartLookAtTarget(hero.attackable);

        yield return new WaitForSeconds(4f);

        soldier.SetTargetNode(Soldierlooking);

        yield return new WaitForSeconds(2f);

        The.ui.SetCinematicMode(false);


        // The countdown is started by its string name so that WinCondition can stop it with
        // StopCoroutine("Timer"). A coroutine started from an IEnumerator reference could not be
        // stopped by name.
        StartCoroutine("Timer");


        // The mid-mission dialogs wait until the hero shows up together with a MastadontBoss.
        yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.MastadontBoss, 8.0f));

        yield return ShowDialog(new DialogConfig(hero, "hum_mis_12_ig_01_vince", 4.0f, null, "mid"));

        yield return ShowDialog(new DialogConfig(soldier, "hum_mis_12_ig_02_since", 3, null, "mid"));

    }

    System.Collections.IEnumerator Timer()
    {
        
        // The countdown is checked and the goal text refreshed once per second, so the
        // remaining-time display updates at one-second steps.
        Timer timer = new Timer(279f);

        while (!timer.IsEnded())
        {

            The.ui.SetInstantGoal("hum_mis_12_goa_01", new object[]{timer.LeftString()});

            yield return new WaitForSeconds(1f);
        }

        // When the countdown runs out, the mission counts as won. WinCondition2 is started only if
        // the default win route has not already started it.
        PreWin();
        Win1 = true;
        if (Win2 == false)
        {
            StartCoroutine(WinCondition2());
        }
    }

    System.Collections.IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());

        The.ui.SetCinematicMode(true);

        yield return new WaitForSeconds(3);
        Lose();
    }

    System.Collections.IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        PreWin();
        // If this route finishes first, it also stops the countdown, so Timer cannot later set
        // Win1 and start the outro a second time.
        Win2 = true;
        if (Win1 == false)
        {
            StartCoroutine(WinCondition2());
            StopCoroutine("Timer");
        }
    }

    System.Collections.IEnumerator WinCondition2()
    {
        // The outro ends early if the local hero or the main building is no longer alive.
        The.ui.ClearGoal();
        if (Monster.IsAlive(The.Players.Local.Hero) == false || Building.IsAlive(The.Players.Local.Main) == false)
        {
            yield break;
        }

        The.ui.SetCinematicMode(true);

        // The hero is walked left until it is within 28 units of HeroSpawn, and then right until
        // it is back at 28 or more. A hero already within 28 units skips the first loop and only
        // walks right.
        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, this.HeroSpawn.transform.position) > 28)
        {
            The.Players.Local.MoveHero(GraphDirection.Left);
            yield return null;
        }

        The.ui.CameraFollow(soldier.transform, 6.0f);
        The.ui.LockCamera();

        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, this.HeroSpawn.transform.position) < 28)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        soldier.Follow(hero.graphTraveler, 3.0f);

        MoveAllMonstersToLeft();

        yield return ShowDialog(new DialogConfig(soldier, "hum_mis_12_ou_01_since", 5.5f, null, "time"));

        // The 2000 crystals are dropped at the soldier's graph position, which by now is near the
        // hero because the soldier was set to follow it.
        The.gameLogic.DropResource(ResourceType.Crystal, 2000, soldier.graphTraveler.graphPosition, 8);

        yield return ShowDialog(new DialogConfig(hero, "hum_mis_12_ou_02_vince", 4.5f, null, "time"));

        Win();
    }


    /// <summary>
    /// Two ComputerAlly ElfArchers are placed on each node in Archers, so three nodes give six
    /// archers. They are flying, shrunk to 0.8 scale, run a simple AI with movement disabled, and
    /// so hold their node while acting.
    /// </summary>
    void ArcherTowers()
    {   
        foreach(Node spawn in Archers)
        {
            for(int i = 0; i < 2; i++)
            {
                Monster Archer = Spawn(MonsterKind.ElfArcher, Player.ComputerAlly, spawn);
                Archer.attackable.SetFlying();
                Archer.SetScale(0.8f);
                Archer.SetSimpleAi();
                Archer.ai.AllowMove = false;
                Archer.ai.Enable();
            }
        }
    }

}
