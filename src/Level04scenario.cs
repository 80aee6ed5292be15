/*
 * Runs a scripted level in which a wave of friendly Hammer units is struck down in a cutscene, and
 * the player then escorts the hero to a win. StartScenario spawns the hero and starts several
 * coroutines that run side by side: the healing hint, the intro, the creep spawn, the lose and win
 * watchers, and the Hammer cutscene. MainScenario turns cinematic mode on, plays the intro and
 * spawns the Hammer wave. WaitForAnyHammer reacts to that wave and turns cinematic mode off at the
 * end. The Mother field holds the hidden Atara unit from its spawn in the cutscene until it is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


class Level04scenario : Tutorial
{
    public Node HeroSpawn;
    public Node MeetingPoint;

    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;

    public Node MastaPlayPoint1;
    public Node MastaPlayPoint2;

    public Node GirlSpot;

    public Node CreepSpawn;
    public Node CreepSpawn1;
    public Node CreepSpawn2;
    public Node CreepSpawn3;
    public Node CreepSpawn4;
    public Node CreepSpawn5;
    public Node CreepSpawn6;
    public Node CreepSpawn7;
    public Node CreepSpawn8;

    public Node TrapPoint;

    public AudioClip Lightning;

    public BuildingSpawn BuildingSpawn;
    Monster Mother;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);

        // Only HeroHP's first argument depends on whether healing was already used; the second is
        // true in both branches.
        if (!Healing.wereUsed)
            StartCoroutine(HeroHP(true, true));
        else
            StartCoroutine(HeroHP(false, true));

        // Each StartCoroutine returns at its first yield, so every coroutine below runs
        // concurrently and StartScenario itself never waits.
        StartCoroutine(MainScenario());

        StartCoroutine(Creep1());

        StartCoroutine(LoseCondition());

        StartCoroutine(WaitForAnyHammer());

        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        // Cinematic mode stays on after this coroutine ends; WaitForAnyHammer switches it off once
        // its cutscene is over.
        The.ui.SetCinematicMode(true, false);

        yield return StartCoroutine(
            ShowDialogsList(
                0.5f,
                new DialogConfig(hero, "hum_mis_04_in_01_vince", 3f, null, "dialog01"),
                new DialogConfig(hero, "hum_mis_04_in_02_vince", 3f, null, "dialog01")
                ));

        // The Hammer units this wave produces for Player.Human are what WaitForAnyHammer is
        // blocked on.
        yield return StartCoroutine(
            SpawnWave(
                MonsterKind.Hammer,
                Player.Human,
                1f,
                6));
    }

    IEnumerator WaitForAnyHammer()
    {
        // Blocks until the first human Hammer exists, so the cutscene starts as soon as the wave
        // from MainScenario begins.
        yield return StartCoroutine(
               WaitForUnitAppears(
                   Player.Human,
                   MonsterKind.Hammer));

        // HammerOne is the lightning target; the local keeps it reachable after it changes owner,
        // until it is destroyed near the end.
        var HammerOne = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.Hammer);
        HammerOne.healthBar.visible = false;
        // Reveals a radius of 7 around the target and locks the camera on it so the player watches
        // the strike.
        The.Players.Human.Vision.UpdateVision(HammerOne.transform, 7f);
        The.ui.CameraFollow(HammerOne.transform, 30f);
        The.ui.LockCamera();

        yield return new WaitForSeconds(0.5f);

        ShowDialog(
                new DialogConfig(
                    HammerOne,
                    "hum_mis_04_in_04_hammer",
                    3.5f));

        yield return new WaitForSeconds(1.7f);
        // The camera starts back toward the hero after 1.7 s, while the hammer's 3.5 s line is
        // still on screen.
        The.ui.CameraFollow(hero.transform, 1f, 2f);
        yield return new WaitForSeconds(3f);

        // Изображение Атары

        Mother = Spawn(MonsterKind.Atara, Player.Human);
        // Invulnerable, hidden and without a health bar, Atara only supplies the lightning
        // animation aimed at HammerOne.
        Mother.attackable.SetInvul();
        Mother.attackable.HideForced();
        Mother.healthBar.visible = false;
        Mother.animator.Shooting(SpellKind.GlobalLightning, true, HammerOne.attackable);
        // The damaging ChainLightning is cast for Player.Computer, separate from Atara's
        // animation.
        Cast(SpellKind.ChainLightning, Player.Computer, HammerOne.attackable);
        PlayAudio(Lightning);

        yield return new WaitForSeconds(0.05f);

        // The short waits stagger death animation, stop, owner change and AI disable so each takes
        // effect on a later frame.
        HammerOne.animator.Death = true;

        yield return new WaitForSeconds(0.05f);

        HammerOne.StopMove();
        // HammerOne is handed to Player.Neutral before the later searches for human Hammers.
        HammerOne.SetPlayer(The.Players.GetPlayer(Player.Neutral));

        yield return new WaitForSeconds(0.25f);

        HammerOne.ai.Disable();
        HammerOne.animator.Death = true;

        yield return new WaitForSeconds(0.25f);

        // The loop walks a snapshot list because it yields between units, freezing each remaining
        // Hammer 0.05 s apart.
        foreach (var monster in new List<Attackable>(The.gameLogic.FindAllMonsters(Player.Human, MonsterKind.Hammer)))
        {
            monster.monster.ai.Disable();
            monster.monster.StopMove();
            yield return new WaitForSeconds(0.05f);
        }


        yield return new WaitForSeconds(2f);

        yield return StartCoroutine(
                ShowDialogsList(
                    0.5f,
                    new DialogConfig(hero, "hum_mis_04_in_05_vince", 2f, null, "start"),
                    new DialogConfig(hero, "hum_mis_04_in_06_vince", 3f, null, "start")
                ));

        // Atara is removed only after both of the hero's lines have finished.
        Mother.Destroy();


        foreach (var monster in new List<Attackable>(The.gameLogic.FindAllMonsters(Player.Human, MonsterKind.Hammer)))
        {
            monster.monster.StartLookAtTarget(hero.attackable);
        }
        

        // The second Hammer becomes the speaker; the others turn to it during its line and back to
        // the hero 2 s later.
        Monster HammerTwo = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.Hammer);

        The.ui.CameraFollow(HammerTwo.transform, 1f, 2f);
        The.Players.Human.Vision.UpdateVision(HammerTwo.transform, 7f);
        The.ui.CameraFollow(HammerTwo.transform, 30f);
        HammerTwo.animator.Idle = true;

        ShowDialog(
                new DialogConfig(
                    HammerTwo,
                    "hum_mis_04_in_07_hammer",
                    2.5f));

        foreach (var monster in new List<Attackable>(The.gameLogic.FindAllMonsters(Player.Human, MonsterKind.Hammer)))
        {
            monster.monster.StartLookAtTarget(HammerTwo.attackable);
        }

        yield return new WaitForSeconds(2f);

        foreach (var monster in new List<Attackable>(The.gameLogic.FindAllMonsters(Player.Human, MonsterKind.Hammer)))
        {
            monster.monster.StartLookAtTarget(hero.attackable);
        }

        HammerTwo.StopLookAt();
        The.ui.UnlockCamera();
        The.ui.CameraFollowHero(hero, 1f, 2f);

        yield return new WaitForSeconds(1.5f);

        ShowDialog(
            new DialogConfig(
                hero,
                "hum_mis_04_in_08_vince",
                3f));

        // Drives the hero to the right once per frame until the timer ends.
        Timer timer = new Timer(3);
        while (!timer.IsEnded())
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        // Hammer AI comes back only after the scripted walk, so they stay still while the hero
        // moves.
        foreach (var monster in new List<Attackable>(The.gameLogic.FindAllMonsters(Player.Human, MonsterKind.Hammer)))
        {
            monster.monster.ai.Enable();
        }

        The.ui.SetCinematicMode(false, false);
        The.ui.SetGoal("tut_step_07R_goa_02");
        yield return new WaitForSeconds(5f);
        // HammerOne stays in the scene for 5 s after control returns before it is removed.
        HammerOne.Destroy();

        // The jetpack tutorial starts, and 10 s later the tier-upgrade tutorial starts; neither is
        // awaited.
        StartCoroutine(Tutorial_LearnJetPack(hero));

        yield return new WaitForSeconds(10f);

        StartCoroutine(Tutorial2_UpgradeTier(hero, "hum_mis_02_ig_03_vince", "tut_step_07R_goa_02"));
    }
    /// <summary>
    /// After the default lose check fires, a 3 s cinematic pause precedes Lose.
    /// </summary>
    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());

        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(3f);

        Lose();
    }

    IEnumerator WinCondition()
    {

        yield return DefaultWinCondition();

        PreWin();

        MoveAllMonstersToRight();

        The.ui.ClearGoal();
        The.ui.SetCinematicMode(true,false);

        // Moves the hero right each frame until it is within 5 units of BuildingSpawn.
        while (Vector3.Distance(BuildingSpawn.transform.position, hero.transform.position) > 5f)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        // The girl is spawned for Player.Neutral and trails the hero at distance 3 during the
        // closing dialog.
        Monster nica = Spawn(MonsterKind.RevoGirl, Player.Neutral, GirlSpot, false, null, false);
        nica.Follow(hero.graphTraveler, 3f);

        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(
            ShowDialogsList(
               0.5f,
               new DialogConfig(nica, "hum_mis_04_ou_01_nica", 3.5f,null,"end"),
               new DialogConfig(hero, "hum_mis_04_ou_02_vince", 5f,null,"end"),
               new DialogConfig(nica, "hum_mis_04_ou_03_nica", 2f,null,"end")
               ));

        yield return new WaitForSeconds(1f);

        Win();
    }
    /// <summary>
    /// Spawns nine Player.Computer units at once, one on each CreepSpawn node; yield break only
    /// makes it a coroutine.
    /// </summary>
    IEnumerator Creep1()
    {
        Spawn(MonsterKind.ScorpionSmall, Player.Computer, CreepSpawn);
        Spawn(MonsterKind.ScorpionSmall, Player.Computer, CreepSpawn1);
        Spawn(MonsterKind.Scorpion, Player.Computer, CreepSpawn2);
        Spawn(MonsterKind.ElfArcher, Player.Computer, CreepSpawn3);
        Spawn(MonsterKind.ElfArcher, Player.Computer, CreepSpawn4);
        Spawn(MonsterKind.MastadontSmall, Player.Computer, CreepSpawn5);
        Spawn(MonsterKind.MastadontSmall, Player.Computer, CreepSpawn6);
        Spawn(MonsterKind.ElfArcher, Player.Computer, CreepSpawn7);
        Spawn(MonsterKind.Mastadont, Player.Computer, CreepSpawn8);
        
        yield break;
    }
}
