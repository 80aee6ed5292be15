/*
 * Scripts a mission as a set of coroutines launched together from StartScenario. MainScenario
 * plays the intro, spawns the allied RevoGirl (girl) and the enemy Mastadont (Masta1) and then
 * starts the helper coroutines that drive tutorials, goals and AI hand-offs. The fields Masta1,
 * girl and girlRetreating are shared across these coroutines; girlRetreating lets GirlHP's retreat
 * take priority over GirlFollow. GirlHP and GirlFollow repeat by starting a fresh copy of
 * themselves at the end of each pass. WinCondition plays the scripted ending, spawning its actors
 * through Characters only after the default win check passes.
 */
using System.Collections;
using UnityEngine;

class Level03scenario : Tutorial
{
    public Node AdditionalCameraNode;
    
    public Node HeroSpawn;
    public Node StartPoint;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public Node MeetingPoint3;
    public Node DeadEnd;
    public Node UFOSpawn;
    public Node WallSpawn;
    
    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;
    public Node MonsterSpawn4;
    public Node MonsterSpawn5;
    public Node MonsterSpawn6;
    public Node DisenergizerSpawn;

    public BuildingSpawn BuildingSpawnFirst;
    public BuildingSpawn BuildingSpawn;

    private Monster Charlie;
    private Monster girl;
    private Monster Masta1;
    private Monster Disen;
    private Monster Tarelka;
    
    float mastaCurrentHp = 350f;
    float mastaMaxHp = 1500f;
    private bool girlRetreating;
    /// <summary>
    /// Spawns the hero first because every coroutine below reads it. The four coroutines run
    /// concurrently, and whichever of the win or lose paths finishes first ends the level.
    /// </summary>
    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(Reinforcements());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true, false);
        // Masta1 starts at a partial HP value of mastaCurrentHp, with its maximum set to
        // mastaMaxHp. Auto-heal is zero so damage persists, which MastaGotHit's percentage check
        // depends on. It stays invulnerable until the intro ends. The 0.1 s move to the right only
        // nudges it before it is stopped with AI off.
        Masta1 = Spawn(MonsterKind.Mastadont, Player.Computer, MonsterSpawn, true, null, true);
        Masta1.attackable.SetMaxHpCinematic(mastaCurrentHp);
        Masta1.attackable.SetMaxHP(mastaMaxHp);
        Masta1.attackable.AutoHealSpeed = 0f;
        Masta1.StartMove(GraphDirection.Right);
        Masta1.attackable.SetInvul();
        yield return new WaitForSeconds(0.1f);
        Masta1.StopMove();
        Masta1.ai.Disable();
        yield return new WaitForSeconds(0.5f);
        // Girl
        girl = Spawn(MonsterKind.RevoGirl, Player.Human, null, true, null, true);
        girl.attackable.SetMaxHpCinematic(2500f);
        girl.attackable.AutoHealSpeed = 50f;
        girl.graphTraveler.SetSpeed(2.5f);
        StartCoroutine(GirlHP());
        StartCoroutine(LoseCondition2());
        StartCoroutine(HeroHP(true, false));
        // Four stationary archers are placed, two at MonsterSpawn5 and two at MonsterSpawn6.
        // Simple AI with AllowMove false lets them attack without leaving their nodes.
        Monster Archer = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn5, true, null, true);
        Archer.SetSimpleAi();
        Archer.ai.AllowMove = false;
        Archer.ai.Enable();
        Monster Archer1 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn5, true, null, true);
        Archer1.SetSimpleAi();
        Archer1.ai.AllowMove = false;
        Archer1.ai.Enable();
        Monster Archer2 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn6, true, null, true);
        Archer2.SetSimpleAi();
        Archer2.ai.AllowMove = false;
        Archer2.ai.Enable();
        Monster Archer3 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn6, true, null, true);
        Archer3.SetSimpleAi();
        Archer3.ai.AllowMove = false;
        Archer3.ai.Enable();
        yield return new WaitForSeconds(1.5f);
        // Move Girl
        girl.StartMove(GraphDirection.Right);
        yield return new WaitForSeconds(2f);
        girl.ai.Disable();
        girl.StopMove();
        girl.StartLookAtTarget(hero.attackable);
        girl.ai.Enable();
        girl.Follow(hero.graphTraveler, 3f);

        The.Players.Local.Vision.UpdateVision(Masta1.transform, 20f);
        The.ui.CameraFollow(Masta1.transform, 3f, 0f);
        The.ui.LockCamera();
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[]{
            new DialogConfig(hero, "hum_mis_03_in_01_vince", 4f, null, "start"),
            new DialogConfig(girl, "hum_mis_03_in_02_nica", 3.5f, null, "start")  
        }));
        // Turns off the girl's AI once the intro dialog ends. MastaGotHit is the step that turns
        // it back on.
        girl.ai.Disable();
        The.ui.CameraFollow(Masta1.transform, 30f, 0f);
        The.ui.LockCamera();
        Masta1.SetTargetNode(MeetingPoint1);
        yield return new WaitForSeconds(1f);
        The.ui.UnlockCamera();
        The.ui.CameraFollow(hero.transform, 10f, 0f);
        The.ui.LockCamera();
        // Walks the hero right one frame at a time until it is within 6 units of BuildingSpawn.
        // There is no timeout, so the loop ends only when that distance is reached.
        while (Vector3.Distance(BuildingSpawn.transform.position, hero.transform.position) > 6f)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }
        The.ui.UnlockCamera();
        girl.StartLookAtTarget(Masta1.attackable);
        The.ui.CameraFollow(BuildingSpawn.transform, 3f, 0f);

        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[]{
            new DialogConfig(hero, "hum_mis_03_in_03_vince", 2.5f, null, "dialog02")
        }));
        // Gameplay begins here: BaseUpgrade runs the building goals in parallel, Masta1 loses
        // invulnerability, and the girl may not cast until MastaGotHit allows it.
        StartCoroutine(BaseUpgrade());
        The.ui.SetCinematicMode(false, false);
        Masta1.attackable.ClearInvul();

        girl.SpellContainer.AllowNextSpell = false;

        StartCoroutine(MastaGotHit());
        // Started by name rather than through the IEnumerator, so Unity's string overload of
        // StopCoroutine can stop it. Together with MastaGotHit it forms a race: whichever finishes
        // first wakes Masta1.
        StartCoroutine("MastaAIon");

        StartCoroutine(GirlFollow());
        StartCoroutine(Tutorial_LearnJetPack(hero));

        yield return StartCoroutine(WaitForHeroAppearsAt(WallSpawn, 12f));
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[]{
            new DialogConfig(hero, "hum_mis_03_ig_01_vince", 3.2f, null, "dialog01"),
            new DialogConfig(girl, "hum_mis_03_ig_02_nica", 3f, null, "dialog01"),
            new DialogConfig(hero, "hum_mis_03_ig_03_vince", 3.2f, null, "dialog01")
        }));
        The.ui.SetGoal("hum_mis_03_ig_05_goa");
    }

    /// <summary>
    /// Waits for the player to own a SteamoCopter, then frames the first one found for a short
    /// dialog.
    /// </summary>
    IEnumerator Reinforcements()
    {
        yield return StartCoroutine(WaitForUnitAppears(Player.Human, MonsterKind.SteamoCopter));
        var Copter01 = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.SteamoCopter);
        The.ui.SetCinematicMode(true, false);
        The.ui.CameraFollow(Copter01.transform, 10f, 0f);
        The.ui.LockCamera();
        yield return new WaitForSeconds(0.5f);
        yield return ShowDialog(new DialogConfig(Copter01, "hum_mis_03_ig_09_copter", 3f), false);
        The.ui.UnlockCamera();
        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false, false);
    }

    /// <summary>
    /// Runs once per pass and then restarts itself after 5 s. When the hero is more than 10 units
    /// away, the girl is disabled and made invulnerable. Half the time one of two lines is shown
    /// (chosen 50/50), otherwise the pass waits 2 s. When the hero is close and she is not
    /// retreating, her AI and vulnerability are restored. The girlRetreating check keeps this pass
    /// from undoing GirlHP's retreat state.
    /// </summary>
    IEnumerator GirlFollow()
    {
                if (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, girl.transform.position) > 10f)
                {
                    girl.ai.Disable();
                    girl.attackable.SetInvul();
                    
                    if (Random.Range(0, 2) == 1)
                    {
                        if (Random.Range(0, 2) == 1)
                        {
                            yield return ShowDialog(new DialogConfig(girl, "gir_fol_dia_01", 2f), false);
                        }
                        else
                        {
                            yield return ShowDialog(new DialogConfig(girl, "gir_fol_dia_02", 2f), false);
                        }
                    }
                    else
                    {
                        yield return new WaitForSeconds(2f);
                    }
                    yield return null;
                }
                else if (!girlRetreating)
                {
                    girl.ai.Enable();
                    girl.attackable.ClearInvul();
                }
                yield return new WaitForSeconds(5f);
                StartCoroutine(GirlFollow());
    }

    IEnumerator MastaGotHit()
    {
        // The threshold is the starting HP ratio minus one percentage point: 350/1500 − 0.01 ≈
        // 0.223. Assuming Masta1 starts at 350 of 1500, this fires after about 15 HP of damage. It
        // is the first of the two paths that wake Masta1 and let the girl cast again.
        yield return StartCoroutine(WaitForUnitHpLessPercent(Masta1.attackable, mastaCurrentHp / mastaMaxHp - 0.01f));
        Masta1.ClearTargetNode();
        Masta1.ai.Enable();
        girl.SpellContainer.AllowNextSpell = true;
        girl.ai.Enable();
    }

    IEnumerator MastaAIon()
    {
        yield return StartCoroutine(WaitForAnyBuildingAtSlotOrQueued(BuildingSpawn));
        // Masta1 may already be dead by the time a building is placed, so its AI is only
        // re-enabled while it is alive.
        if (Masta1.IsAlive())
        {
            Masta1.ClearTargetNode();
            Masta1.ai.Enable();
        }
    }

    /// <summary>
    /// Drives the building goals. It highlights the WoodGenerator button on BuildingSpawn until a
    /// building is placed or queued, then shows a live countdown while that building upgrades.
    /// </summary>
    IEnumerator BaseUpgrade()
    {
        The.ui.SetGoal("hum_mis_03_ig_07_goa");
        The.gameLogic.gui.AnimateBuildIcon(true, false);
        The.gameLogic.gui.AnimateSpawnButton(BuildingSpawn, BuildingRole.WoodGenerator, true, false);
        yield return StartCoroutine(WaitForAnyBuildingAtSlotOrQueued(BuildingSpawn));
        The.gameLogic.gui.AnimateBuildIcon(false, false);
        The.gameLogic.gui.AnimateSpawnButton(BuildingSpawn, BuildingRole.WoodGenerator, false, false);

        // Refreshes every fixed update, formatting the upgrade's remaining time into the localized
        // template. The loop also ends if the slot's building disappears.
        while (BuildingSpawn.building != null && BuildingSpawn.building.IsUpgrading())
        {
            The.ui.SetGoalUntranslated(string.Format(
                Localization.Localize("tut_step_01_dia_02"),
                BuildingSpawn.building.upgradeProcess.Left()), true);
            yield return new WaitForFixedUpdate();
        }
        // If the first slot's building is below level 2 and is not already upgrading, prompts the
        // player and waits up to 20 s for level 2, checking once per second.
        if (BuildingSpawnFirst.building.state != Building.State.Upgrading && BuildingSpawnFirst.building.level < 2)
        {
            The.ui.SetGoal("hum_mis_03_ig_08_goa");
            yield return ShowDialog(new DialogConfig(hero, "hum_mis_03_in_05_vince", 3f), false);
            Timer timer = new Timer(20f);
            while (BuildingSpawnFirst.building.level < 2 && !timer.IsEnded())
            {
                yield return new WaitForSeconds(1.0f);
            }
        }
        The.ui.SetGoal("hum_mis_03_ig_04_goa");
        yield return StartCoroutine(Tutorial2_UpgradeTier(hero, "hum_mis_02_ig_03_vince", "hum_mis_03_ig_04_goa"));
        // The RevoGirl UI is only highlighted for 3 s after the hero reaches MeetingPoint1, and
        // only if ShouldBuildRevoGirl agrees.
        yield return StartCoroutine(WaitForHeroAppearsAt(MeetingPoint1, 2.5f));
        if (ShouldBuildRevoGirl())
        {
            yield return ShowDialog(new DialogConfig(girl, "hum_mis_03_in_07_nica", 3.2f), false);
            The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, true, false);
            yield return new WaitForSeconds(3.0f);
            The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, false, false);
        }
    }

    /// <summary>
    /// Spawns the two ending actors. Disen has 1 HP but is invulnerable until WinCondition clears
    /// it. Charlie has 10000 HP, a hidden health bar and auto-heal. Both start idle with AI off,
    /// facing each other and the hero. This must run after the hero exists.
    /// </summary>
    void Characters()
    {
        Disen = Spawn(MonsterKind.Disenergizer, Player.AgainstAll, DisenergizerSpawn, true, null, false);
        Disen.attackable.SetMaxHpCinematic(1f);
        Disen.attackable.SetInvul();
        Disen.ai.Disable();
        Disen.StopMove();

        Charlie = Spawn(MonsterKind.Hammer, Player.HumanAlly, MeetingPoint, true, null, false);
        Charlie.healthBar.visible = false;
        Charlie.attackable.SetMaxHpCinematic(10000f);
        Charlie.attackable.AutoHealSpeed = 50f;
        Charlie.ai.Disable();
        Charlie.StartLookAtTarget(hero.attackable);
        Charlie.StopMove();

        Disen.StartLookAtTarget(Charlie.attackable);
    }

    /// <summary>
    /// Reacts to the girl's HP in steps. Lines play below 65% and 45%. Below 25% she turns
    /// invulnerable, sets girlRetreating and walks left for about 4.5 s after her line. She then
    /// waits until auto-heal lifts her above 50% before following the hero again. Above 65% the
    /// flag clears and a new pass starts, watching again for a drop below 65%.
    /// </summary>
    IEnumerator GirlHP()
    {
        yield return new WaitForSeconds(0.05f);
        yield return StartCoroutine(WaitForUnitHpLessPercent(girl.attackable, 0.65f));
        yield return ShowDialog(new DialogConfig(girl, "gir_hp_dia_01", 2f), false);
        yield return StartCoroutine(WaitForUnitHpLessPercent(girl.attackable, 0.45f));
        yield return ShowDialog(new DialogConfig(girl, "gir_hp_dia_02", 2f), false);
        yield return StartCoroutine(WaitForUnitHpLessPercent(girl.attackable, 0.25f));
        girl.ai.Disable();
        girl.attackable.SetInvul();
        girlRetreating = true;
        girl.StartMove(GraphDirection.Left);
        yield return ShowDialog(new DialogConfig(girl, "gir_hp_dia_03", 1.5f), false);
        yield return new WaitForSeconds(4.5f);
        girl.StopMove();
        girl.StartLookAtTarget(hero.attackable);
        yield return StartCoroutine(WaitForUnitHpMorePercent(girl.attackable, 0.5f));
        girl.ai.Enable();
        girl.Follow(hero.graphTraveler, 3f);
        yield return ShowDialog(new DialogConfig(girl, "gir_hp_dia_04", 2f), false);
        yield return StartCoroutine(WaitForUnitHpMorePercent(girl.attackable, 0.65f));
        girl.attackable.RestoreCategory();
        girlRetreating = false;
        StartCoroutine(GirlHP());
    }

    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true, false);

        yield return new WaitForSeconds(3.0f);
        Lose();
    }

    IEnumerator LoseCondition2()
    {
        yield return StartCoroutine(WaitForDeath(girl));
        The.ui.SetCinematicMode(true, false);
        // The dialog is started without waiting on it, so the 3 s delay before losing runs
        // alongside it.
        ShowDialog(new DialogConfig(hero, "los_dia_01", 2f), false);
        yield return new WaitForSeconds(3);
        Lose();
    }

    IEnumerator WinCondition()
    {
        // Everything after this line is the scripted ending. Characters runs here, so Disen and
        // Charlie exist only from this point on.
        yield return DefaultWinCondition();
        PreWin(); 
        Characters();
        MoveAllMonstersToLeft();
        yield return new WaitForSeconds(0.25f);
        
        The.ui.SetCinematicMode(true, false);
        yield return ShowDialog(new DialogConfig(hero, "hum_mis_03_ou_01_vince", 2.5f), false);
        // Turning this node into a camera node only matters once the scroller rebuilds its graph,
        // so the rebuild must follow the change.
        AdditionalCameraNode.NodeKind = NodeKind.Camera;
        The.gameLogic.cameraScroller.RebuildGraph();
        The.ui.UnlockCamera();
        The.ui.CameraFollow(Charlie.transform, 4f, 0f);
        The.ui.LockCamera();
        while (Vector3.Distance(Charlie.transform.position, hero.transform.position) > 4f)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }
        Charlie.SetSimpleAi();
        Charlie.ai.AllowMove = false;
        Charlie.ai.Enable();
        yield return ShowDialog(new DialogConfig(hero, "hum_mis_03_ou_02_vince", 3f), false);
        Disen.StartLookAtTarget(Charlie.attackable);
        yield return ShowDialog(new DialogConfig(girl, "hum_mis_03_ou_03_nica", 3f), false);
        Charlie.StartLookAtTarget(Disen.attackable);
        yield return new WaitForSeconds(0.5f);
        yield return ShowDialog(new DialogConfig(Charlie, "hum_mis_03_ou_04_ham", 3f), false);
        yield return ShowDialog(new DialogConfig(hero, "hum_mis_03_ou_05_vince", 2f), false);
        yield return ShowDialog(new DialogConfig(Disen, "*#^%$!", 1.5f), false);
        yield return new WaitForSeconds(0.5f);

        // The lightning hit is followed by Charlie's death animation flag. The flag is cleared
        // again after the grenade sequence, so Charlie is shown as downed but not killed.
        Disen.SpellContainer.Get(SpellKind.ChainLightning).Cast(Charlie.attackable, true);
        
        yield return new WaitForSeconds(0.1f);
        Charlie.animator.Death = true;
        
        yield return new WaitForSeconds(2f);
        yield return ShowDialog(new DialogConfig(girl, "hum_mis_03_ou_06_nica", 1.5f), false);
        ShowDialog(new DialogConfig(hero, "hum_mis_03_ou_07_vince", 3f), false);
        girl.ai.Disable();
        girl.SpellContainer.AllowNextSpell = false;
        // Unlocks and researches Grenade for this scene and adds 200 Wood and 200 Crystal. The
        // hero then casts it automatically at Disen's graph position. Disen's invulnerability is
        // cleared so the hit can land.
        The.Players.Local.UnlockSpellForScene(SpellKind.Grenade, 1);
        The.Players.Local.ResearchSpell(SpellKind.Grenade, false);
        Spell spell = hero.SpellContainer.Get(SpellKind.Grenade);
        The.Players.Local[ResourceType.Wood] += 200;
        The.Players.Local[ResourceType.Crystal] += 200;
        spell.Cast(Disen.attackable, true);
        spell.ProcessGraphTouchInput(Disen.graphTraveler.graphPosition);
        spell.AllowAction();
        Disen.attackable.ClearInvul();
        yield return new WaitForSeconds(2.5f);

        Charlie.animator.Death = false;
        yield return new WaitForSeconds(1f);
        Charlie.StartLookAtTarget(hero.attackable);
        yield return new WaitForSeconds(0.5f);
        // The UFO arrives with AI off and walks to MeetingPoint. Its AI is only enabled once it is
        // within 2 units of that node, just before it casts StealUnit on Charlie.
        Tarelka = Spawn(MonsterKind.Ufo, Player.AgainstAll, UFOSpawn, true, null, false);
        Tarelka.attackable.SetMaxHpCinematic(25000f);
        Tarelka.healthBar.visible = false;
        Tarelka.ai.Disable();
        Tarelka.SetTargetNode(MeetingPoint);
        yield return ShowDialog(new DialogConfig(Charlie, "hum_mis_03_ou_08_ham", 2f), false);
        girl.StartLookAtTarget(Tarelka.attackable);
        hero.StartLookAtTarget(Tarelka.attackable);
        yield return ShowDialog(new DialogConfig(Charlie, "hum_mis_03_ou_09_ham", 2f), false);
        Charlie.StartLookAtTarget(Tarelka.attackable);
        ShowDialog(new DialogConfig(Charlie, "hum_mis_03_ou_09_ham2", 2f), false);
        yield return StartCoroutine(WaitForUnitAppearsAt(Tarelka, MeetingPoint, 2f));
        yield return new WaitForSeconds(1f);
        Tarelka.ai.Enable();
        Tarelka.SpellContainer.Get(SpellKind.StealUnit).Cast(Charlie.attackable, true);
        girl.SpellContainer.AllowNextSpell = true;
        girl.ai.Enable();
        yield return new WaitForSeconds(2.5f);
        ShowDialog(new DialogConfig(hero, "hum_mis_03_ou_10_vince", 2f), false);
        // Auto-walks the hero to within 2 units of MeetingPoint, then waits for Charlie to die
        // before the closing fade.
        while (Vector3.Distance(MeetingPoint.transform.position, hero.transform.position) > 2f)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }
        yield return StartCoroutine(WaitForDeath(Charlie));
        // Tops up the hero's HP before the hero is detached from the graph and shown dead, while
        // the UFO leaves to the right. Win is called 4.5 s later.
        hero.attackable.AddHP(10000f);
        The.ui.ClearGoal();
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(SetNight(4f, new Color(0, 0, 0)));
        hero.ai.Disable();
        hero.SpellContainer.AllowNextSpell = false;
        hero.graphTraveler.Detach();
        hero.animator.Death = true;
        Tarelka.ai.Disable();
        Tarelka.StartMove(GraphDirection.Right);
        yield return new WaitForSeconds(4.5f);
        Win();
    }
}
