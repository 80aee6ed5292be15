/*
 * Scripts one level as a set of Unity coroutines that StartScenario launches together. The main
 * thread plays the intro dialog, sets the goal and runs a cannon reveal. Once the hero reaches a
 * marker, a second squad is released. Two squads, one allied and one hostile, spawn shrunken,
 * invulnerable and with hidden health bars. Each unit returns to full size at a checkpoint,
 * regroups at a meeting point and becomes vulnerable 5 seconds later. When the win condition
 * fires, a scripted final battle spawns waves for both sides while the hero is driven along the
 * path, and the level ends with Win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Uses NativeScenario helpers such as SpawnHero, Spawn, ShowDialog and the WaitFor coroutines,
/// plus the inherited hero field. Squad and unit fields are only set by the squad coroutines, so
/// each per-unit coroutine must be started after its field has been assigned.
/// </summary>
internal class Level10scenario : NativeScenario
{
    /// <summary>
    /// Leader of the allied squad. S1member3 and S1member7 follow its graphTraveler directly, and
    /// the other members follow them in a chain.
    /// </summary>
    private Monster Leader1;
    /// <summary>
    /// Node where the hero is spawned at scenario start.
    /// </summary>
    public Node HeroSpawn;
    public Node CaneraPoint;
    /// <summary>
    /// Final destination of squad one. It is also the node each squad-one member heads to on its
    /// own after passing MeetingPoint1.
    /// </summary>
    public Node MeetingPoint;
    /// <summary>
    /// Checkpoint for squad one, where each unit regains full scale and a visible health bar.
    /// </summary>
    public Node MeetingPoint1;
    /// <summary>
    /// MainScenario blocks until the hero reaches this node, and only then starts squad two.
    /// </summary>
    public Node MeetingPoint2;
    /// <summary>
    /// Checkpoint for squad two, used in the same way as MeetingPoint1.
    /// </summary>
    public Node MeetingPoint3;
    /// <summary>
    /// Final destination of squad two and the regroup node for its members.
    /// </summary>
    public Node MeetingPoint4;
    /// <summary>
    /// Spawn node for every squad-two unit.
    /// </summary>
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    /// <summary>
    /// Spawn node for every squad-one unit.
    /// </summary>
    public Node MonsterSpawn;
    /// <summary>
    /// Spawn node for the computer units in the final battle. The hero's distance from this node
    /// drives the scripted movement in LastPush.
    /// </summary>
    public Node LastPoint;
    /// <summary>
    /// Spawn node for the human reinforcements in the final battle.
    /// </summary>
    public Node LastPoint2;
    public Node LastPoint3;
    /// <summary>
    /// Squad-one members, assigned in SquadeOne. S1member6 follows S1member3, and S1member8 and
    /// S1member9 follow S1member7.
    /// </summary>
    private Monster S1member3;
    private Monster S1member5;
    private Monster S1member6;
    private Monster S1member7;
    private Monster S1member8;
    private Monster S1member9;

    /// <summary>
    /// Leader of the computer-owned squad two, which is built the same way as squad one.
    /// </summary>
    private Monster Leader2;
    private Monster S2member1;
    private Monster S2member4;
    private Monster S2member7;
    private Monster S2member8;
    private Monster S2member9;

    /// <summary>
    /// Sound clip assigned in the editor.
    /// </summary>
    public AudioClip helloSound;

    /// <summary>
    /// Assigns hero before starting the coroutines, because every one of them reads this.hero. All
    /// four run at the same time, and none waits on another here.
    /// </summary>
    protected override void StartScenario()
    {
        this.hero = this.SpawnHero(Player.Human, this.HeroSpawn);
        base.StartCoroutine(this.MainScenario());
        base.StartCoroutine(this.SquadeOne());
        base.StartCoroutine(this.LoseCondition());
        base.StartCoroutine(this.WinCondition());
    }

    /// <summary>
    /// The player's main progression: intro cinematic, goal, cannon reveal, then a gate on the
    /// hero's position that releases squad two.
    /// </summary>
    private IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(1.5f);
        yield return base.StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(hero, "hum_mis_10_in_01_vince", 4.5f, null, "start", false), new DialogConfig(hero, "hum_mis_10_in_02_vince", 4.5f, null, "start", false)));
        The.ui.SetCinematicMode(false, false);
        The.ui.SetGoal("tut_step_07R_goa_02");
        // Started without waiting, so the cannon cutscene's 10-second delay runs alongside the
        // hero-position wait below.
        base.StartCoroutine(Cannon1());
        // SquadeTwo starts only after this wait completes. If the hero never reaches
        // MeetingPoint2, squad two never spawns.
        yield return base.StartCoroutine(this.WaitForHeroAppearsAt(this.MeetingPoint2, 2f));
        base.StartCoroutine(this.SquadeTwo());
    }
    /// <summary>
    /// Short cutscene that reveals a human Cannon. The camera stays on the cannon for 0.5 + 2.4 =
    /// 2.9 seconds and then returns to the hero.
    /// </summary>
    private IEnumerator Cannon1()
    {
        yield return new WaitForSeconds(10f);
        // The node argument is null here, unlike the other Spawn calls in this class.
        this.S1member5 = this.Spawn(MonsterKind.Cannon, Player.Human, null, false, null, true);
        // Opens vision within radius 7 of the cannon, so it is visible while the camera is on it.
        The.Players.Human.Vision.UpdateVision(this.S1member5.transform, 7f);
        The.ui.CameraFollow(this.S1member5.transform, 30f, 0f);
        // Locks the camera so the player cannot pan away during the cannon line. The lock is
        // released after the camera is sent back to the hero.
        The.ui.LockCamera();
        yield return new WaitForSeconds(0.5f);
        // Not awaited. The 3.5-second line is still playing when the camera returns to the hero
        // 2.4 seconds later.
        this.ShowDialog(new DialogConfig(this.S1member5, "hum_mis_10_ig_01_cannon", 3.5f, null, null, false), false);
        yield return new WaitForSeconds(2.4f);
        The.ui.CameraFollow(this.hero.transform, 1f, 2f);
        The.ui.UnlockCamera();
        yield return new WaitForSeconds(1f);
        this.ShowDialog(new DialogConfig(this.hero, "hum_mis_10_ig_02_vince", 3f, null, null, false), false);
        yield return new WaitForSeconds(2f);
    }



    /// <summary>
    /// Waits for the base lose condition, then holds a 3-second cinematic pause before calling
    /// Lose.
    /// </summary>
    private IEnumerator LoseCondition()
    {
        yield return base.StartCoroutine(this.DefaultLoseCondition());
        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(3f);
        this.Lose();
    }
    /// <summary>
    /// When the base win condition is met, this does not win at once. It makes the hero
    /// invulnerable, starts the scripted final battle and switches to cinematic mode; LastPush or
    /// End later calls Win.
    /// </summary>
    private IEnumerator WinCondition()
    {
        // Yields the IEnumerator directly rather than through StartCoroutine; Unity runs it as a
        // nested coroutine either way.
        yield return this.DefaultWinCondition();
        this.PreWin();
        // Keeps the hero alive through the scripted battle that follows.
        this.hero.attackable.SetInvul();
        // LastPush and LastResist run in parallel. The human and computer waves spawn at
        // LastPoint2 and LastPoint respectively.
        base.StartCoroutine(this.LastPush());
        base.StartCoroutine(this.LastResist());
        The.ui.SetCinematicMode(true, false);
        // Called while the battle is starting, before either wave coroutine finishes.
        GameLogic.CollectAllResources();
        The.ui.ClearGoal();
        yield break;
    }

    /// <summary>
    /// Spawns human waves at LastPoint2 and steers the hero by calling MoveHero each frame. It ends
    /// in Win once the hero is at least 160 units from LastPoint.
    /// </summary>
    private IEnumerator LastPush()
    {

        // Four RevoGirls, 0.5 seconds apart, so the ending dialog starts 2 seconds in.
        this.Spawn(MonsterKind.RevoGirl, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.RevoGirl, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.RevoGirl, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.RevoGirl, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.ShowDialog(new DialogConfig(this.hero, "hum_mis_10_ou_03_vince", 2f, null, "end", false), false);
        // The first loop moves the hero left each frame while it is closer than 30 units to
        // LastPoint. The second loop moves it right while it is farther than 30. The hero
        // therefore ends up at about 30 units, whichever side it started on. For example, starting
        // at 45 units skips the first loop and runs only the second.
        while (Vector3.Distance(this.LastPoint.transform.position, this.hero.transform.position) < 30f)
        {
            The.Players.Local.MoveHero(GraphDirection.Left);
            yield return null;
        }
        while (Vector3.Distance(this.LastPoint.transform.position, this.hero.transform.position) > 30f)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }
        // Spawn schedule after repositioning: 3 SawMachines at 1-second gaps, 4 Hammers at
        // 0.5-second gaps, 3 SteamoCopters at 2-second gaps, then 2 SteamTankSmall with 1-second
        // and 5-second gaps. That is 3 + 2 + 6 + 6 = 17 seconds before the closing dialog.
        this.Spawn(MonsterKind.SawMachine, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(1f);
        this.Spawn(MonsterKind.SawMachine, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(1f);
        this.Spawn(MonsterKind.SawMachine, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(1f);

        this.Spawn(MonsterKind.Hammer, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.Hammer, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.Hammer, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.Hammer, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(0.5f);

        this.Spawn(MonsterKind.SteamoCopter, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(2f);
        this.Spawn(MonsterKind.SteamoCopter, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(2f);
        this.Spawn(MonsterKind.SteamoCopter, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(2f);

        this.Spawn(MonsterKind.SteamTankSmall, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(1f);
        this.Spawn(MonsterKind.SteamTankSmall, Player.Human, this.LastPoint2, false, null, false);
        yield return new WaitForSeconds(5f);
        // Unlike the other ShowDialog calls, this one's return value is yielded before the second
        // closing line is shown.
        yield return this.ShowDialog(new DialogConfig(this.hero, "hum_mis_10_ou_01_vince", 4f, null, "end", false), false);
        this.ShowDialog(new DialogConfig(this.hero, "hum_mis_10_ou_02_vince", 3f, null, "end", false), false);
        this.MoveAllMonstersToLeft();
        // End acts as a 6-second fallback. Win is reached by this timer or by the loop below,
        // whichever finishes first.
        base.StartCoroutine(this.End());
        // Moves the hero left each frame until it is at least 160 units from LastPoint.
        while (Vector3.Distance(this.LastPoint.transform.position, this.hero.transform.position) < 160f)
        {
            The.Players.Local.MoveHero(GraphDirection.Left);
            yield return null;
        }
        this.Win();

    }
    /// <summary>
    /// Timer started by LastPush that calls Win after 6 seconds, whatever the hero's position.
    /// </summary>
    private IEnumerator End()
    {
        yield return new WaitForSeconds(6f);
        this.Win();
    }
    /// <summary>
    /// Spawns the computer side of the final battle at LastPoint, from archers up to several boss
    /// kinds. The waits add up to about 16.7 seconds. Nothing waits on this coroutine, and it does
    /// not affect the win timing.
    /// </summary>
    private IEnumerator LastResist()
    { 
        this.Spawn(MonsterKind.ElfArcher, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.ElfArcher, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.ElfArcher, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.ElfArcher, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);

        this.Spawn(MonsterKind.Mastadont, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(1f);
        this.Spawn(MonsterKind.Mastadont, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(1f);

        this.Spawn(MonsterKind.Scorpion, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.Scorpion, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.Scorpion, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.Scorpion, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);


        this.Spawn(MonsterKind.EagleBoss, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(1f);
        this.Spawn(MonsterKind.Eagle, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(1f);
        this.Spawn(MonsterKind.Eagle, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(1.5f);


        this.Spawn(MonsterKind.ElfArcher, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.3f);
        this.Spawn(MonsterKind.ElfArcher, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.3f);

        this.Spawn(MonsterKind.ElfArcherBoss, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.3f);
        this.Spawn(MonsterKind.ElfArcherBoss, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.3f);
      
        this.Spawn(MonsterKind.ScorpionBoss, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);

        this.Spawn(MonsterKind.ScorpionBoss, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(0.5f);
        this.Spawn(MonsterKind.MastadontBoss, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(2f);
        this.Spawn(MonsterKind.EagleBoss, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(1f);
        this.Spawn(MonsterKind.EntBoss, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(1f);
        this.Spawn(MonsterKind.Eagle, Player.Computer, this.LastPoint, false, null, false);
        yield return new WaitForSeconds(1f);

    }
 
    /// <summary>
    /// Builds the allied squad after 2 seconds. The leader and the first two members spawn
    /// together; the Eagle and the two EagleSmall units follow 6, 9 and 11 seconds later. The six
    /// per-unit coroutines are started only after the last field is assigned.
    /// </summary>
    private IEnumerator SquadeOne()
    {
        yield return new WaitForSeconds(2f);

        // The fourth Spawn argument is true only for the two squad leaders.
        this.Leader1 = this.Spawn(MonsterKind.Druid, Player.ComputerAlly, this.MonsterSpawn, true, null, true);
        // The cinematic max HP of 1000 and the heal speed of 500 apply while the leader marches.
        // The heal speed drops to 100 once it reaches MeetingPoint.
        this.Leader1.attackable.SetMaxHpCinematic(1000);
        this.Leader1.SetScale(0.85f);
        this.Leader1.attackable.AutoHealSpeed = 500;
        this.Leader1.healthBar.visible = false;
        this.Leader1.attackable.SetInvul();
        // AI is disabled so the leader keeps walking to its target node at speed 2.5 instead of
        // acting on its own. It is re-enabled at MeetingPoint.
        this.Leader1.ai.Disable();
        this.Leader1.graphTraveler.SetSpeed(2.5f);
        this.S1member3 = this.Spawn(MonsterKind.ElfArcher, Player.ComputerAlly, this.MonsterSpawn, false, null, true);
        this.S1member3.attackable.SetInvul();
        this.S1member3.SetScale(0.85f);
        this.S1member3.healthBar.visible = false;
        // Follow distance 3 behind the leader. waitS1M3 restores the same target and distance
        // after the regroup, so the two should be changed together.
        this.S1member3.Follow(this.Leader1.graphTraveler, 3f);
        this.S1member6 = this.Spawn(MonsterKind.Mastadont, Player.ComputerAlly, this.MonsterSpawn, false, null, true);
        this.S1member6.attackable.SetInvul();
        this.S1member6.SetScale(0.85f);
        this.S1member6.healthBar.visible = false;
        this.S1member6.Follow(this.S1member3.graphTraveler, 5f);
        // Set after the first two followers are attached, so all three leave MeetingPoint
        // together.
        this.Leader1.SetTargetNode(this.MeetingPoint);
        yield return new WaitForSeconds(6f);
        this.S1member7 = this.Spawn(MonsterKind.Eagle, Player.ComputerAlly, this.MonsterSpawn, false, null, true);
        this.S1member7.attackable.SetInvul();
        this.S1member7.SetScale(0.85f);
        this.S1member7.healthBar.visible = false;
        // Follows Leader1 directly at distance 5. The two EagleSmall units then chain behind this
        // Eagle at distances 2 and 4.
        this.S1member7.Follow(this.Leader1.graphTraveler, 5f);
        yield return new WaitForSeconds(3f);
        this.S1member8 = this.Spawn(MonsterKind.EagleSmall, Player.ComputerAlly, this.MonsterSpawn, false, null, true);
        this.S1member8.attackable.SetInvul();
        this.S1member8.SetScale(0.85f);
        this.S1member8.healthBar.visible = false;
        this.S1member8.Follow(this.S1member7.graphTraveler, 2f);
        yield return new WaitForSeconds(2f);
        this.S1member9 = this.Spawn(MonsterKind.EagleSmall, Player.ComputerAlly, this.MonsterSpawn, false, null, true);
        this.S1member9.attackable.SetInvul();
        this.S1member9.SetScale(0.85f);
        this.S1member9.healthBar.visible = false;
        this.S1member9.Follow(this.S1member7.graphTraveler, 4f);
        // Each wait coroutine reads its unit field. Starting them here guarantees all six fields
        // are already set.
        base.StartCoroutine(this.waitL1());
        base.StartCoroutine(this.waitS1M3());
        base.StartCoroutine(this.waitS1M6());
        base.StartCoroutine(this.waitS1M7());
        base.StartCoroutine(this.waitS1M8());
        base.StartCoroutine(this.waitS1M9());
        // Blocks until Leader1 reaches MeetingPoint, with 1f as the third argument, and then hands
        // the leader over to its AI.
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.Leader1, this.MeetingPoint, 1f));
        this.Leader1.ai.Enable();
        this.Leader1.attackable.AutoHealSpeed = 100;
        // After the hero-related wait on the Druid kind, the AI is enabled a second time.
        yield return base.StartCoroutine(WaitForHeroAppearsWith(MonsterKind.Druid, 7f));
        this.Leader1.ai.Enable();
    }
    /// <summary>
    /// When Leader1 passes MeetingPoint1, it grows to full size and shows its health bar, and it
    /// becomes vulnerable 5 seconds later. Its target node is left as MeetingPoint.
    /// </summary>
    private IEnumerator waitL1()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.Leader1, this.MeetingPoint1, 1f));
        this.Leader1.SetScale(1f);
        this.Leader1.healthBar.visible = true;
        yield return new WaitForSeconds(5f);
        this.Leader1.attackable.ClearInvul();
    }
    /// <summary>
    /// Each member is unfollowed and sent straight to MeetingPoint for 5 seconds. It then rejoins
    /// its original follow target at its original distance and loses invulnerability. Later waitS1M
    /// coroutines repeat this pattern with their own targets.
    /// </summary>
    private IEnumerator waitS1M3()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S1member3, this.MeetingPoint1, 1f));
        this.S1member3.SetScale(1f);
        this.S1member3.healthBar.visible = true;
        this.S1member3.Unfollow();
        this.S1member3.SetTargetNode(this.MeetingPoint);
        yield return new WaitForSeconds(5f);
        this.S1member3.Follow(this.Leader1.graphTraveler, 3f);
        this.S1member3.attackable.ClearInvul();
    }
    private IEnumerator waitS1M6()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S1member6, this.MeetingPoint1, 1f));
        this.S1member6.SetScale(1f);
        this.S1member6.healthBar.visible = true;
        this.S1member6.Unfollow();
        this.S1member6.SetTargetNode(this.MeetingPoint);
        yield return new WaitForSeconds(5f);
        this.S1member6.Follow(this.S1member3.graphTraveler, 5f);
        this.S1member6.attackable.ClearInvul();
    }

    private IEnumerator waitS1M7()
    {
        // Air units pass 3f as the third argument, where ground units pass 1f.
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S1member7, this.MeetingPoint1, 3f));
        this.S1member7.SetScale(1f);
        this.S1member7.healthBar.visible = true;
        this.S1member7.Unfollow();
        this.S1member7.SetTargetNode(this.MeetingPoint);
        yield return new WaitForSeconds(5f);
        this.S1member7.Follow(this.Leader1.graphTraveler, 5f);
        this.S1member7.attackable.ClearInvul();
    }
    private IEnumerator waitS1M8()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S1member8, this.MeetingPoint1, 3f));
        this.S1member8.SetScale(1f);
        this.S1member8.healthBar.visible = true;
        this.S1member8.Unfollow();
        this.S1member8.SetTargetNode(this.MeetingPoint);
        yield return new WaitForSeconds(5f);
        this.S1member8.Follow(this.S1member7.graphTraveler, 2f);
        this.S1member8.attackable.ClearInvul();
    }
    private IEnumerator waitS1M9()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S1member9, this.MeetingPoint1, 3f));
        this.S1member9.SetScale(1f);
        this.S1member9.healthBar.visible = true;
        this.S1member9.Unfollow();
        this.S1member9.SetTargetNode(this.MeetingPoint);
        yield return new WaitForSeconds(5f);
        this.S1member9.Follow(this.S1member7.graphTraveler, 4f);
        this.S1member9.attackable.ClearInvul();
    }

    /// <summary>
    /// Builds the hostile squad with the same pattern as SquadeOne, but for Player.Computer from
    /// MonsterSpawn1 to MeetingPoint4. All six units spawn in the same frame, and the wait
    /// coroutines start right after.
    /// </summary>
    private IEnumerator SquadeTwo()
    {
        yield return new WaitForSeconds(2f);

        this.Leader2 = this.Spawn(MonsterKind.Druid, Player.Computer, this.MonsterSpawn1, true, null, true);
        this.Leader2.attackable.SetInvul();
        this.Leader2.attackable.SetMaxHpCinematic(1000);
        this.Leader2.SetScale(0.85f);
        this.Leader2.attackable.AutoHealSpeed = 500;
        this.Leader2.healthBar.visible = false;
        this.Leader2.ai.Disable();
        this.Leader2.graphTraveler.SetSpeed(2.5f);
        this.S2member1 = this.Spawn(MonsterKind.ElfArcher, Player.Computer, this.MonsterSpawn1, false, null, true);
        this.S2member1.attackable.SetInvul();
        this.S2member1.SetScale(0.85f);
        this.S2member1.healthBar.visible = false;
        // Follow distances in squad two (1, 3, 4, 5, 2) differ from squad one's. Each waitS2M
        // coroutine restores the same pair of target and distance.
        this.S2member1.Follow(this.Leader2.graphTraveler, 1f);
        this.S2member4 = this.Spawn(MonsterKind.Mastadont, Player.Computer, this.MonsterSpawn1, false, null, true);
        this.S2member4.attackable.SetInvul();
        this.S2member4.SetScale(0.85f);
        this.S2member4.healthBar.visible = false;
        this.S2member4.Follow(this.S2member1.graphTraveler, 3f);
        this.Leader2.SetTargetNode(this.MeetingPoint4);
        this.S2member7 = this.Spawn(MonsterKind.Eagle, Player.Computer, this.MonsterSpawn1, false, null, true);
        this.S2member7.attackable.SetInvul();
        this.S2member7.SetScale(0.85f);
        this.S2member7.healthBar.visible = false;
        this.S2member7.Follow(this.Leader2.graphTraveler, 4f);
        this.S2member8 = this.Spawn(MonsterKind.EagleSmall, Player.Computer, this.MonsterSpawn1, false, null, true);
        this.S2member8.attackable.SetInvul();
        this.S2member8.SetScale(0.85f);
        this.S2member8.healthBar.visible = false;
        this.S2member8.Follow(this.S2member7.graphTraveler, 5f);
        this.S2member9 = this.Spawn(MonsterKind.EagleSmall, Player.Computer, this.MonsterSpawn1, false, null, true);
        this.S2member9.attackable.SetInvul();
        this.S2member9.SetScale(0.85f);
        this.S2member9.healthBar.visible = false;
        this.S2member9.Follow(this.S2member7.graphTraveler, 2f);
        base.StartCoroutine(this.waitL2());
        base.StartCoroutine(this.waitS2M1());
        base.StartCoroutine(this.waitS2M4());
        base.StartCoroutine(this.waitS2M7());
        base.StartCoroutine(this.waitS2M8());
        base.StartCoroutine(this.waitS2M9());
        // The leader's AI is enabled and its heal speed lowered only on reaching MeetingPoint4.
        // Unlike SquadeOne, no hero-related wait follows.
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.Leader2, this.MeetingPoint4, 1f));
        this.Leader2.ai.Enable();
        this.Leader2.attackable.AutoHealSpeed = 100;
    }
    /// <summary>
    /// Squad-two checkpoint at MeetingPoint3. The leader grows to full size, shows its bar and
    /// becomes vulnerable 5 seconds later, keeping MeetingPoint4 as its target.
    /// </summary>
    private IEnumerator waitL2()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.Leader2, this.MeetingPoint3, 1f));
        this.Leader2.SetScale(1f);
        this.Leader2.healthBar.visible = true;
        yield return new WaitForSeconds(5f);
        this.Leader2.attackable.ClearInvul();
    }
    /// <summary>
    /// Same pattern as the waitS1M coroutines: the member heads alone to MeetingPoint4 for 5
    /// seconds, then re-follows at its original distance and becomes vulnerable.
    /// </summary>
    private IEnumerator waitS2M1()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S2member1, this.MeetingPoint3, 1f));
        this.S2member1.SetScale(1f);
        this.S2member1.healthBar.visible = true;
        this.S2member1.Unfollow();
        this.S2member1.SetTargetNode(this.MeetingPoint4);
        yield return new WaitForSeconds(5f);
        this.S2member1.Follow(this.Leader2.graphTraveler, 1f);
        this.S2member1.attackable.ClearInvul();
    }
    private IEnumerator waitS2M4()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S2member4, this.MeetingPoint3, 1f));
        this.S2member4.SetScale(1f);
        this.S2member4.healthBar.visible = true;
        this.S2member4.Unfollow();
        this.S2member4.SetTargetNode(this.MeetingPoint4);
        yield return new WaitForSeconds(5f);
        this.S2member4.Follow(this.S2member1.graphTraveler, 3f);
        this.S2member4.attackable.ClearInvul();
    }

    private IEnumerator waitS2M7()
    {
        // Air units use 3f as the third argument here, like their squad-one counterparts.
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S2member7, this.MeetingPoint3, 3f));
        this.S2member7.SetScale(1f);
        this.S2member7.healthBar.visible = true;
        this.S2member7.Unfollow();
        this.S2member7.SetTargetNode(this.MeetingPoint4);
        yield return new WaitForSeconds(5f);
        this.S2member7.Follow(this.Leader2.graphTraveler, 4f);
        this.S2member7.attackable.ClearInvul();
    }
    private IEnumerator waitS2M8()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S2member8, this.MeetingPoint3, 3f));
        this.S2member8.SetScale(1f);
        this.S2member8.healthBar.visible = true;
        this.S2member8.Unfollow();
        this.S2member8.SetTargetNode(this.MeetingPoint4);
        yield return new WaitForSeconds(5f);
        this.S2member8.Follow(this.S2member7.graphTraveler, 5f);
        this.S2member8.attackable.ClearInvul();
    }
    private IEnumerator waitS2M9()
    {
        yield return base.StartCoroutine(WaitForUnitAppearsAt(this.S2member9, this.MeetingPoint3, 3f));
        this.S2member9.SetScale(1f);
        this.S2member9.healthBar.visible = true;
        this.S2member9.Unfollow();
        this.S2member9.SetTargetNode(this.MeetingPoint4);
        yield return new WaitForSeconds(5f);
        this.S2member9.Follow(this.S2member7.graphTraveler, 2f);
        this.S2member9.attackable.ClearInvul();
    }
}
