/*
 * Runs one level's script as Unity coroutines that StartScenario launches together: a main
 * cutscene track, a one-shot creep setup, and separate lose and win watchers. The main track walks
 * the hero to a boss figure, plays dialogs and removes the figure with a lightning effect. It then
 * waits for the hero near LastBossWait, stages a second appearance, and starts the dragon and UFO
 * tracks side by side. Those tracks share the Drako and UFO1 fields. DrakoUFO sets DragonVsUfO,
 * which WinCondition reads to decide whether to walk the hero back before the closing dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


class Level09scenario : NativeScenario
{
    /// <summary>
    /// Hero start node. Drakon also uses it as the dragon's first movement target.
    /// </summary>
    public Node HeroSpawn;
    public Node MeetTheBoss;
    public Node LastBoss;
    public Node LastBossWait;
    public Node RunAway;
    public Node UfoSpawn;
    public Node UfoWait;
    public Node UfoEnd;
    public Node DrakoWait;

    /// <summary>
    /// Each MonsterSpawn node receives exactly one stationary archer in CreepScenario.
    /// </summary>
    public Node MonsterSpawn;
    public Node MonsterSpawn02;
    public Node MonsterSpawn03;
    public Node MonsterSpawn1;
    public Node MonsterSpawn102;
    public Node MonsterSpawn103;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;
    public Node MonsterSpawn4;
    public Node MonsterSpawn5;
    public Node MonsterSpawn6;
    public Node MonsterSpawn7;
    public Node MonsterSpawn8;
    public Node MonsterSpawn9;
    public Node MonsterSpawn10;
    public Node MonsterSpawn105;
    public Node MonsterSpawn106;
    public Node MonsterSpawn11;
    public Node MonsterSpawn115;
    public Node MonsterSpawn116;
    public Node MonsterSpawn12;
    public Node TankNode;

    public AudioClip DragonCall;
    public AudioClip Lightning;

    /// <summary>
    /// Drakon assigns this. Tarelka, DrakonHP, DrakoUFO and WinCondition read it.
    /// </summary>
    private Monster Drako;
    /// <summary>
    /// Tarelka assigns this. Drakon and DrakoUFO read it later, after several seconds of waits.
    /// </summary>
    private Monster UFO1;

    /// <summary>
    /// Only DrakoUFO sets this to true, once the dragon starts chasing the UFO. WinCondition skips
    /// the walk back to LastBossWait while it is true.
    /// </summary>
    public bool DragonVsUfO;

    /// <summary>
    /// Each StartCoroutine runs its coroutine up to its first yield before the next call, so hero
    /// must be assigned first: MainScenario and CreepScenario use it at once.
    /// </summary>
    protected override void StartScenario()
    {
		hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(CreepScenario());

        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }

    /// <summary>
    /// Intro cutscene, then a wait for the hero to reach LastBossWait. A second cutscene follows
    /// that hands off to Drakon and Tarelka.
    /// </summary>
    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        // A purely cinematic figure: its health bar is hidden, it is invulnerable, it has no AI
        // and it stays still, turned toward the hero.
        var Mother = Spawn(MonsterKind.Atara, Player.Computer, MeetTheBoss, true);
        Mother.healthBar.visible = false;
        Mother.attackable.SetInvul();
        Mother.ai.Disable();
        Mother.StopMove();
        Mother.StartLookAtTarget(hero.attackable);
        Mother.attackable.SetMaxHpCinematic(10000);
        
        yield return new WaitForSeconds(1.5f);
        // Steps the hero right one frame at a time until it is within 5 units. The null check ends
        // the loop if the local hero is gone.
        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, Mother.transform.position) > 5)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }
        yield return StartCoroutine(ShowDialogsList(0.5f,
           new DialogConfig(Mother, "hum_mis_09_in_01_atara", 4, null, "start"), 
           new DialogConfig(Mother, "hum_mis_09_in_02_atara", 4.5f, null, "start"),
           new DialogConfig(hero, "hum_mis_09_in_03_vince", 4, null, "start")));
        PlayAudio(DragonCall);
        yield return new WaitForSeconds(1.5f);
        
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_09_in_04_vince", 3, null, "start"),
            new DialogConfig(Mother, "hum_mis_09_in_05_atara", 3, null, "start")));

        yield return new WaitForSeconds(0.2f);
        
        The.ui.SetCinematicMode(false);

        yield return new WaitForSeconds(0.5f);
        Mother.StopLookAt();
        yield return new WaitForSeconds(1);

        // The figure casts lightning on itself. After the short wait for the flash, HideForced and
        // Destroy remove it from the scene.
        Mother.animator.Shooting(SpellKind.GlobalLightning, true, Mother.attackable);
        Mother.animator.Shooting(SpellKind.GlobalLightning, false);
        PlayAudio(Lightning);
        yield return new WaitForSeconds(0.1f);
        Mother.attackable.HideForced();
        yield return new WaitForSeconds(0.5f);

        Mother.Destroy();

        // Not awaited, so the tank cutscene runs alongside the goal and the hero-position wait
        // below.
        StartCoroutine(TankSupport());

        The.ui.SetGoal("tut_step_07R_goa_02");

        yield return StartCoroutine(WaitForHeroAppearsAt(LastBossWait, 5));
        // The hero stays invulnerable through the boss and dragon sequence. Drakon clears this
        // near its end.
        hero.attackable.SetInvul();
        The.ui.SetCinematicMode(true);

        // Uses the computer player's current hero, or OldHero if there is none. A living one is
        // frozen and given the same lightning exit. Either way it is hidden and destroyed, so only
        // mother2 remains.
        Monster oldMother = The.Players.Computer.Hero ?? The.Players.Computer.OldHero;
        if (oldMother != null)
        {
            if (oldMother.IsAlive())
            {
                oldMother.ai.Disable();
                oldMother.StopMove();

                oldMother.animator.Shooting(SpellKind.GlobalLightning, true, oldMother.attackable);
                oldMother.animator.Shooting(SpellKind.GlobalLightning, false);
                PlayAudio(Lightning);
                yield return new WaitForSeconds(0.1f);
            }
            if (oldMother != null)
            {
                oldMother.attackable.HideForced();
                oldMother.Destroy();
            }
        }

        // Spawned hidden. The lightning cast covers its appearance, and ClearVisibility reveals it
        // after the flash.
        var mother2 = Spawn(MonsterKind.Atara, Player.Computer, LastBossWait, true, null, false);
        mother2.attackable.SetInvul();
        mother2.attackable.HideForced();
        mother2.ai.Disable();
        mother2.StopMove();
        mother2.StartLookAtTarget(hero.attackable);
        mother2.animator.Shooting(SpellKind.GlobalLightning, true, mother2.attackable);
        mother2.animator.Shooting(SpellKind.GlobalLightning, false);
        PlayAudio(Lightning);
        yield return new WaitForSeconds(0.1f);
        mother2.attackable.ClearVisibility();
        mother2.healthBar.visible = false;

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(mother2, "hum_mis_09_ig_03_atara", 2.5f, null, "mid"),
            new DialogConfig(mother2, "hum_mis_09_ig_04_atara", 3, null, "mid")));

        yield return new WaitForSeconds(0.5f);

        mother2.StopLookAt();
        // It walks right and is destroyed 4.5 s later, about when Tarelka locks the camera on the
        // UFO.
        mother2.StartMove(GraphDirection.Right);
        // Drakon must start before Tarelka. Drakon assigns Drako before its first yield, and
        // Tarelka reads Drako.attackable immediately.
        StartCoroutine(Drakon());
        StartCoroutine(Tarelka());
        yield return new WaitForSeconds(4.5f);

        mother2.Destroy();
    }

    /// <summary>
    /// Waits until the human player has a SteamTank. It then reveals the area around the tank with
    /// radius 7 and locks the camera on it while two dialogs start. Afterwards it returns the
    /// camera to the hero.
    /// </summary>
    IEnumerator TankSupport()
    {
        yield return StartCoroutine(WaitForUnitAppears(Player.Human, MonsterKind.SteamTank));

        var TankSupport = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.SteamTank);

        The.Players.Human.Vision.UpdateVision(TankSupport.transform, 7);
        The.ui.CameraFollow(TankSupport.transform, 30);
        The.ui.LockCamera();
        yield return new WaitForSeconds(0.5f);
        ShowDialog(new DialogConfig(TankSupport, "hum_mis_09_ig_01_tank", 3.5f, null, "mid"));
        yield return new WaitForSeconds(1f);
        
        // This dialog is not awaited, so the camera unlocks and goes back to the hero right after
        // the dialog starts.
        ShowDialog(new DialogConfig(hero, "hum_mis_09_ig_02_vince", 5, null, "mid"));

        The.ui.UnlockCamera();
        The.ui.CameraFollow(hero.transform, 10);
    }

    /// <summary>
    /// Dragon track. It spawns a tough neutral dragon and sends it toward HeroSpawn while the hero
    /// runs left. The dragon changes owner twice. Once it has moved 13 units from LastBossWait, it
    /// is set to follow the UFO to UfoWait, and DrakoUFO takes over from there.
    /// </summary>
    IEnumerator Drakon()
    {
        Drako = Spawn(MonsterKind.Dragon, Player.Neutral, LastBoss, false, null, false);
        if (Drako == null)
        {
            yield break;
        }
        Drako.attackable.SetMaxHpCinematic(25000);
        Drako.attackable.AutoHealSpeed = 100;
        Drako.SetScale(1.5f);
        // Multiplies the fire attack's level-1 damage by 20 on a clone of the original config and
        // installs the clone through MakeLevel(1). A level-1 damage of 50 becomes 1000.
        var dragonAttack = Drako.SpellContainer.Get(SpellKind.FireWindAir);
        var cloned = dragonAttack.config.OriginalConfig.Clone();
        cloned.AttackDamage = cloned.AttackDamage.GetValue(1) * 20;
        dragonAttack.config = cloned.MakeLevel(1);
        // Started before the dragon takes any damage, so the staged auto-heal is in place from the
        // start.
        StartCoroutine(DrakonHP());
        Drako.SetTargetNode(HeroSpawn);
        ShowDialog(new DialogConfig(hero, "hum_mis_09_ig_05_vince", 2.5f, null, "mid"));
        yield return new WaitForSeconds(1f);
        PlayAudio(DragonCall);
        yield return new WaitForSeconds(1f);
        StartCoroutine(HeroRun());
        Drako.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
        yield return ShowDialog(new DialogConfig(hero, "hum_mis_09_ig_06_vince", 2.5f, null, "mid"));
        
        MoveAllMonstersToLeft();
        yield return ShowDialog(new DialogConfig(hero, "hum_mis_09_ig_07_vince", 3.5f, null, "mid"));
        
        The.ui.UnlockCamera();
        The.ui.CameraFollow(Drako.transform, 5);
        The.ui.LockCamera();

        // Blocks until the dragon is 13 units away from LastBossWait. The camera stays locked on
        // it until then.
        yield return StartCoroutine(WaitForUnitMovedFrom(Drako, LastBossWait, 13));

        Drako.ClearTargetNode();
        Drako.SetPlayer(The.Players.GetPlayer(Player.Computer));
        ShowDialog(new DialogConfig(hero, "hum_mis_09_ig_08_vince", 3.5f, null, "mid"));
        Drako.ai.Disable();
        // Uses UFO1 without a null check. Tarelka spawned it about three seconds earlier.
        Drako.Follow(UFO1.graphTraveler, 8);
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(0.5f);
        ShowDialog(new DialogConfig(hero, "hum_mis_09_ig_09_vince", 2.5f, null, "mid"));

        The.ui.UnlockCamera();
        The.ui.CameraFollow(hero.transform, 10);

        // Waits until the dragon is within 9 of UfoWait. Then the dragon stops following and the
        // fight is started.
        yield return StartCoroutine(WaitForUnitAppearsAt(Drako, UfoWait, 9f));

        Drako.Unfollow();
        StartCoroutine(DrakoUFO());
        yield return new WaitForSeconds(2);

        // Cinematic mode ends and hero invulnerability is cleared about 2 s after the fight
        // begins.
        The.ui.SetCinematicMode(false);
        hero.attackable.ClearInvul();
        The.ui.UnlockCamera();
        The.ui.CameraFollow(hero.transform, 20, 0.1f);

    }
    /// <summary>
    /// Steps the hero left each frame until it is within 9 units of RunAway, or until the local
    /// hero is gone.
    /// </summary>
    IEnumerator HeroRun()
    {
        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, RunAway.transform.position) > 9)
        {
            The.Players.Local.MoveHero(GraphDirection.Left);
            yield return null;
        }
    }
    /// <summary>
    /// Raises the dragon's auto-heal in stages as its HP falls below each fraction, and makes it
    /// invulnerable at the last stage. With 25000 max HP the stages start below 13750, 8750 and
    /// 6250 HP, and invulnerability below 3750. The waits run in order, so one large hit past
    /// several thresholds still passes through each stage in turn.
    /// </summary>
    IEnumerator DrakonHP()
    {
        yield return StartCoroutine(WaitForUnitHpLessPercent(Drako.attackable, 0.55f));
        Drako.attackable.AutoHealSpeed = 1000;
        yield return StartCoroutine(WaitForUnitHpLessPercent(Drako.attackable, 0.35f));
        Drako.attackable.AutoHealSpeed = 2500;
        yield return StartCoroutine(WaitForUnitHpLessPercent(Drako.attackable, 0.25f));
        Drako.attackable.AutoHealSpeed = 5000;
        yield return StartCoroutine(WaitForUnitHpLessPercent(Drako.attackable, 0.15f));
        Drako.attackable.SetInvul();
    }
    /// <summary>
    /// Spawns the UFO for the AgainstAll player with 250000 HP. It is invulnerable, its health bar
    /// is hidden and its AI is off while it flies to UfoWait facing the dragon. After 4.5 s the
    /// camera locks onto it.
    /// </summary>
    IEnumerator Tarelka()
    {
        UFO1 = Spawn(MonsterKind.Ufo, Player.AgainstAll, UfoSpawn, false, null, false);
        
        if(UFO1 == null)
        {
            yield break;
        }

        UFO1.attackable.SetMaxHpCinematic(250000);
        UFO1.healthBar.visible = false;
        UFO1.ai.Disable();
        UFO1.attackable.SetInvul();
        UFO1.SetTargetNode(UfoWait);
        UFO1.StartLookAtTarget(Drako.attackable);
        yield return new WaitForSeconds(4.5f);
        
        The.ui.CameraFollow(UFO1.transform, 5);
        The.ui.LockCamera();
    }
    /// <summary>
    /// Makes the UFO vulnerable and sends it to UfoEnd. 1.5 s later the dragon's AI is turned back
    /// on and it chases at distance 10. Both are destroyed once the UFO is within 3 of UfoEnd,
    /// whatever the fight's outcome.
    /// </summary>
    IEnumerator DrakoUFO()
    {
        UFO1.attackable.ClearInvul();
        UFO1.ai.Disable();
        yield return new WaitForSeconds(1f);
        UFO1.SetTargetNode(UfoEnd);
        yield return new WaitForSeconds(1.5f);
        Drako.ai.Enable();
        Drako.Follow(UFO1.graphTraveler, 10);
        DragonVsUfO = true;
        yield return StartCoroutine(WaitForUnitAppearsAt(UFO1, UfoEnd, 3));

        UFO1.Destroy();
        Drako.Destroy();
    }

    /// <summary>
    /// After the default lose condition fires, it holds cinematic mode for 3 s before Lose.
    /// </summary>
    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());

        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3);
        Lose();
    }

    IEnumerator WinCondition()
    {
        // Yields the enumerator directly rather than through StartCoroutine. Unity runs it as a
        // nested coroutine, so this still blocks until it ends.
        yield return DefaultWinCondition();
        PreWin();
        The.ui.SetCinematicMode(true);
        // Only if the dragon fight never started. The first loop walks the hero left until it is
        // at least 5 units from LastBossWait. The second walks it right until it is within 5, so
        // the hero always ends by approaching from the left.
        if (!DragonVsUfO)
        {
            while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, LastBossWait.transform.position) < 5)
            {
                The.Players.Local.MoveHero(GraphDirection.Left);
                yield return null;
            }
            while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, LastBossWait.transform.position) > 5)
            {
                The.Players.Local.MoveHero(GraphDirection.Right);
                yield return null;
            }
        }
        yield return new WaitForSeconds(1f);

        // A dragon still alive here adds a fixed 30 s delay before the ending.
        if (Drako != null && Drako.IsAlive())
        {
            yield return new WaitForSeconds(30f);
        }

        // Runs after every wait above, so resources collected during the delay are included.
        GameLogic.CollectAllResources();

        The.ui.ClearGoal();
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_09_ou_01_vince", 4.5f),
            new DialogConfig(hero, "hum_mis_09_ou_02_vince", 4.5f)));
        
        yield return new WaitForSeconds(1.5f);
        Win();
    }

    /// <summary>
    /// Places stationary archers for the computer player, one per MonsterSpawn node. Each gets the
    /// simple AI with movement off, so it only attacks from its spot. All are created within the
    /// first call; nothing here waits.
    /// </summary>
    IEnumerator CreepScenario()
    {
        // Scale 0.9 is the default size for most archers. The 1.1 ones are the larger variants.
        Monster archer = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn, true);
       
		archer.SetScale(.9f);

		archer.SetSimpleAi();
		archer.ai.AllowMove = false;
		archer.ai.Enable();

        Monster archer02 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn02, true);

        archer02.SetScale(.9f);
        // Archers marked flying are kept apart from the ground ones by the attackable's flying
        // state. This may change which units can hit them.
        archer02.attackable.SetFlying();
        archer02.SetSimpleAi();
        archer02.ai.AllowMove = false;
        archer02.ai.Enable();

        Monster archer03 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn03, true);

        archer03.SetScale(.9f);
        archer03.attackable.SetFlying();
        archer03.SetSimpleAi();
        archer03.ai.AllowMove = false;
        archer03.ai.Enable();
		
		Monster archer1 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn1, true);

		archer1.SetScale(.9f);

		archer1.SetSimpleAi();
		archer1.ai.AllowMove = false;
		archer1.ai.Enable();

        Monster archer102 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn102, true);

        archer102.SetScale(.9f);
        archer102.attackable.SetFlying();
        archer102.SetSimpleAi();
        archer102.ai.AllowMove = false;
        archer102.ai.Enable();

        Monster archer103 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn103, true);

        archer103.SetScale(.9f);
        archer103.attackable.SetFlying();
        archer103.SetSimpleAi();
        archer103.ai.AllowMove = false;
        archer103.ai.Enable();

        Monster archer2 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn2, true);

		archer2.SetScale(.9f);

		archer2.SetSimpleAi();
		archer2.ai.AllowMove = false;
		archer2.ai.Enable();
		
		Monster archer3 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn3, true);

		archer3.SetScale(.9f);

		archer3.SetSimpleAi();
		archer3.ai.AllowMove = false;
		archer3.ai.Enable();
		
		Monster archer4 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn4, true);

		archer4.SetScale(1.1f);

		archer4.SetSimpleAi();
		archer4.ai.AllowMove = false;
		archer4.ai.Enable();
		
		Monster archer5 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn5, true);

		archer5.SetScale(1.1f);

		archer5.SetSimpleAi();
		archer5.ai.AllowMove = false;
		archer5.ai.Enable();
		
		Monster archer6 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn6, true);

        archer6.SetScale(.9f);
        archer6.attackable.SetFlying();
        archer6.SetSimpleAi();
		archer6.ai.AllowMove = false;
		archer6.ai.Enable();
		
		Monster archer7 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn7, true);

        archer7.SetScale(.9f);
        archer7.attackable.SetFlying();
        archer7.SetSimpleAi();
		archer7.ai.AllowMove = false;
		archer7.ai.Enable();		
		
		Monster archer8 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn8, true);

		archer8.SetScale(1.1f);

		archer8.SetSimpleAi();
		archer8.ai.AllowMove = false;
		archer8.ai.Enable();		
		
		Monster archer9 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn9, true);

		archer9.SetScale(1.1f);

		archer9.SetSimpleAi();
		archer9.ai.AllowMove = false;
		archer9.ai.Enable();
		
		Monster archer10 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn10, true);

        archer10.SetScale(.9f);
        archer10.attackable.SetFlying();
        archer10.SetSimpleAi();
		archer10.ai.AllowMove = false;
		archer10.ai.Enable();

        Monster archer105 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn105, true);

        archer105.SetScale(.9f);
        archer105.attackable.SetFlying();
        archer105.SetSimpleAi();
        archer105.ai.AllowMove = false;
        archer105.ai.Enable();

        Monster archer106 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn106, true);

        archer106.SetScale(.9f);
        archer106.attackable.SetFlying();
        archer106.SetSimpleAi();
        archer106.ai.AllowMove = false;
        archer106.ai.Enable();

        Monster archer11 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn11, true);

        archer11.SetScale(.9f);
        archer11.attackable.SetFlying();
        archer11.SetSimpleAi();
        archer11.ai.AllowMove = false;
        archer11.ai.Enable();

        Monster archer115 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn115, true);

        archer115.SetScale(.9f);
        archer115.attackable.SetFlying();
        archer115.SetSimpleAi();
        archer115.ai.AllowMove = false;
        archer115.ai.Enable();

        Monster archer116 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn116, true);

        archer116.SetScale(.9f);
        archer116.attackable.SetFlying();
        archer116.SetSimpleAi();
        archer116.ai.AllowMove = false;
        archer116.ai.Enable();

		// The only archer left at its spawned scale.
		Monster archer12 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn12, true);

		archer12.SetSimpleAi();
		archer12.ai.AllowMove = false;
		archer12.ai.Enable();
        // Ends at once. It exists only so StartScenario can launch this method like the other
        // coroutines.
        yield break;
    }

}
