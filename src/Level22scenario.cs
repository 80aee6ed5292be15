/*
 * Runs a level on the same companion scheme: the hero spawns, Atara1 speaks in the intro and then
 * follows, and looping helpers heal the hero, heal and shield Atara1, and make her vanish and
 * return at low HP. The enemies are ten stationary units, all placed at once. The win coroutine
 * sets the shared win flag to stop returns, places a crystal, walks the hero to Main, and brings
 * Atara1 back if she is not alive so she can speak in the outro before Win.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


internal class Level22scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node Main;
    public AudioClip Lightning;
    public Node AtaraSpawn;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public Node MeetingPoint;
    public Node MonsterSpawn1_1;
    public Node MonsterSpawn1_2;
    public Node MonsterSpawn1_3;
    public Node MonsterSpawn2_1;
    public Node MonsterSpawn2_2;
    public Node MonsterSpawn2_3;
    public Node Spawn1;
    public Node Spawn2;
    public Node Spawn3;
    public Node Spawn4;
    public Node Spawn5;

    /// <summary>
    /// Set in WinCondition after the win is detected; AtaraGone checks it before each respawn so no
    /// new companion appears in the outro.
    /// </summary>
    public bool win;

    /// <summary>
    /// Holds the current companion; both AtaraGone and WinCondition can replace it, and the loops
    /// read it afresh each pass.
    /// </summary>
    Monster Atara1;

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
        // With max HP 2500, the helper thresholds fall at 1250 HP (0.5) and 625 HP (0.25); her AI
        // is off, so she only follows the hero at distance 3.
        Atara1.attackable.SetMaxHpCinematic(2500);
        Atara1.attackable.AutoHealSpeed = 50;
        Atara1.graphTraveler.SetSpeed(3.5f);
        Atara1.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        Atara1.ai.Disable();
        Atara1.Follow(hero.graphTraveler, 3);

        // Start dialog
        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_22_in_01_vince", 3.5f, null, "start", false),
            new DialogConfig(Atara1, "hum_mis_22_in_02_atara", 3.5f, null, "start", false)

        ));
        yield return new WaitForSeconds(1.0f);
        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");

        // Scenario flow
        StartCoroutine(Creep1());
        // All helpers start right after the intro ends; Creep1 places every enemy at that moment
        // rather than on a trigger.
        StartCoroutine(HeroHP());
        StartCoroutine(AtaraHP());
        StartCoroutine(AtaraGone());
    }

    IEnumerator HeroHP()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // Waits for the hero below 50% HP and Atara1 above 35% energy, then casts DruidHeal on
            // the hero; the one-second pause starting each pass spaces the heals.
            yield return StartCoroutine(WaitForUnitHpLessPercent(hero.attackable, 0.5f));
            yield return StartCoroutine(WaitForUnitEnergyMorePercent(Atara1.attackable, 0.35f));
            if (Atara1.IsAlive())
            {
                // heal other
                Spell spellHealOther = Atara1.SpellContainer.Get(SpellKind.DruidHeal);
                spellHealOther.Cast(hero.attackable, true);
                spellHealOther.AllowAction();
            }
            else
            {
                // With no live companion, this waits until a HumanAlly Atara exists again, which
                // happens only after AtaraGone's respawn hands her back to that player.
                yield return StartCoroutine(WaitForUnitAppears(Player.HumanAlly, MonsterKind.Atara));
            }
        }
    }

    IEnumerator AtaraHP()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            if (Atara1.IsAlive())
            {
                // She heals herself at under 50% HP with over 50% energy and stays invulnerable
                // until HP climbs back above 50%; if she is not alive, the pass goes straight to
                // that wait.
                yield return StartCoroutine(WaitForUnitHpLessPercent(Atara1.attackable, 0.5f));
                yield return StartCoroutine(WaitForUnitEnergyMorePercent(Atara1.attackable, 0.5f));
                //heal self
                Spell spellHealSelf = Atara1.SpellContainer.Get(SpellKind.Healing);
                spellHealSelf.Cast(Atara1.attackable, true);
                spellHealSelf.AllowAction();

                Atara1.attackable.SetInvul();
            }

            yield return StartCoroutine(WaitForUnitHpMorePercent(Atara1.attackable, 0.5f));
            Atara1.attackable.ClearInvul();
        }
    }

    IEnumerator AtaraGone()
    {
        while (!win)
        {
            // Below 25% HP she turns invulnerable, plays the lightning effect and sound, hides
            // after 0.1 seconds and is destroyed 0.5 seconds later; a new Atara1 appears 15
            // seconds on unless the level was won.
            yield return StartCoroutine(WaitForUnitHpLessPercent(Atara1.attackable, 0.25f));
            Atara1.attackable.SetInvul();
            Atara1.animator.Shooting(SpellKind.GlobalLightning, true, Atara1.attackable);
            Atara1.animator.Shooting(SpellKind.GlobalLightning, false, null);
            PlayAudio(Lightning);
            yield return new WaitForSeconds(0.1f);
            Atara1.attackable.HideForced();
            yield return new WaitForSeconds(0.5f);
            Atara1.Destroy();

            yield return new WaitForSeconds(15);

            if (!win)
            {
                // The returning instance spawns hidden, invulnerable and still, turns to the hero
                // and plays the lightning effect, shows after 0.1 seconds, then 2 seconds later
                // follows and can be damaged.
                Atara1 = Spawn(MonsterKind.Atara, Player.Neutral, HeroSpawn);
                Atara1.attackable.SetMaxHpCinematic(2500);
                Atara1.attackable.AutoHealSpeed = 50;
                Atara1.graphTraveler.SetSpeed(3.5f);
                Atara1.ai.Disable();
                Atara1.attackable.SetInvul();
                Atara1.attackable.HideForced();
                Atara1.ai.Disable();
                Atara1.StopMove();
                Atara1.StartLookAtTarget(hero.attackable);
                Atara1.animator.Shooting(SpellKind.GlobalLightning, true, Atara1.attackable);
                Atara1.animator.Shooting(SpellKind.GlobalLightning, false, null);
                PlayAudio(Lightning);
                yield return new WaitForSeconds(0.1f);
                Atara1.attackable.ClearVisibility();
                yield return new WaitForSeconds(2);
                Atara1.Follow(hero.graphTraveler, 3);
                Atara1.attackable.ClearInvul();

                // She rejoins HumanAlly only once WaitForHeroAppearsWith with 6 completes.
                yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.Atara, 6f));
                Atara1.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
            }
            else
            {
                yield return null;
            }
        }
    }

    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        yield return new WaitForSeconds(3.0f);
        Lose();
    }

    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();
        PreWin();
        // A SawMachineCrystal is placed at Main for the outro right after PreWin.
        Spawn(MonsterKind.SawMachineCrystal, Player.Neutral, Main, true, null, false);

        win = true;

        MoveAllMonstersToLeft();

        The.ui.SetCinematicMode(true);

        GameLogic.CollectAllResources();
        yield return new WaitForSeconds(1.5f);

        // Walks the hero right each frame until within 5 units of Main; the null check ends the
        // walk if the local hero is gone.
        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, Main.transform.position) > 5)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        // If the companion is not alive at the win, a new one spawns at AtaraSpawn with the same
        // setup as a return, giving the outro dialog an Atara1 to attach her line to.
        if (!Atara1.IsAlive())
        {
            Atara1 = Spawn(MonsterKind.Atara, Player.Neutral, AtaraSpawn, false, null, false);
            Atara1.attackable.SetMaxHpCinematic(2500);
            Atara1.attackable.AutoHealSpeed = 50;
            Atara1.graphTraveler.SetSpeed(3.5f);
            Atara1.ai.Disable();
            Atara1.attackable.SetInvul();
            Atara1.attackable.HideForced();
            Atara1.ai.Disable();
            Atara1.StopMove();
            Atara1.StartLookAtTarget(hero.attackable);
            Atara1.animator.Shooting(SpellKind.GlobalLightning, true, Atara1.attackable);
            Atara1.animator.Shooting(SpellKind.GlobalLightning, false, null);
            PlayAudio(Lightning);
            yield return new WaitForSeconds(0.1f);
            Atara1.attackable.ClearVisibility();
            // Here she waits only 0.5 seconds before following, against 2 in AtaraGone, and her
            // invulnerability is left on through the outro.
            yield return new WaitForSeconds(0.5f);
            Atara1.Follow(hero.graphTraveler, 3);
        }

        // Four lines play: the hero, Atara1, then the hero twice; Win comes 2 seconds after the
        // last.
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_22_ou_01_vince", 3, null, "start", false),
            new DialogConfig(Atara1, "hum_mis_22_ou_02_atara", 3.5f, null, "start", false),
            new DialogConfig(hero, "hum_mis_22_ou_03_vince", 2.5f, null, "start", false),
            new DialogConfig(hero, "hum_mis_22_ou_04_vince", 3f, null, "start", false)

        ));

        yield return new WaitForSeconds(2f);

        Win();

    }

    IEnumerator Creep1()
    {
        // Five CannonSmall and five RevoGirl units each get simple AI with movement off before it
        // is enabled, so they fight from their spawn nodes; the coroutine ends at once.
        Monster Cr1 = Spawn(MonsterKind.CannonSmall, Player.Computer, MonsterSpawn1_1, true);
        Cr1.SetSimpleAi();
        Cr1.ai.AllowMove = false;
        Cr1.ai.Enable();

        Monster Cr2 = Spawn(MonsterKind.CannonSmall, Player.Computer, MonsterSpawn1_2, true);
        Cr2.SetSimpleAi();
        Cr2.ai.AllowMove = false;
        Cr2.ai.Enable();

        Monster Cr3 = Spawn(MonsterKind.CannonSmall, Player.Computer, MonsterSpawn2_1, true);
        Cr3.SetSimpleAi();
        Cr3.ai.AllowMove = false;
        Cr3.ai.Enable();

        Monster Cr4 = Spawn(MonsterKind.CannonSmall, Player.Computer, MonsterSpawn2_2, true);
        Cr4.SetSimpleAi();
        Cr4.ai.AllowMove = false;
        Cr4.ai.Enable();

        Monster Cr5 = Spawn(MonsterKind.CannonSmall, Player.Computer, MonsterSpawn2_3, true);
        Cr5.SetSimpleAi();
        Cr5.ai.AllowMove = false;
        Cr5.ai.Enable();

        // revo girl
        Monster Gr1 = Spawn(MonsterKind.RevoGirl, Player.Computer, Spawn1, true);
        Gr1.SetSimpleAi();
        Gr1.ai.AllowMove = false;
        Gr1.ai.Enable();

        Monster Gr2 = Spawn(MonsterKind.RevoGirl, Player.Computer, Spawn2, true);
        Gr2.SetSimpleAi();
        Gr2.ai.AllowMove = false;
        Gr2.ai.Enable();

        Monster Gr3 = Spawn(MonsterKind.RevoGirl, Player.Computer, Spawn3, true);
        Gr3.SetSimpleAi();
        Gr3.ai.AllowMove = false;
        Gr3.ai.Enable();

        Monster Gr4 = Spawn(MonsterKind.RevoGirl, Player.Computer, Spawn4, true);
        Gr4.SetSimpleAi();
        Gr4.ai.AllowMove = false;
        Gr4.ai.Enable();

        Monster Gr5 = Spawn(MonsterKind.RevoGirl, Player.Computer, Spawn5, true);
        Gr5.SetSimpleAi();
        Gr5.ai.AllowMove = false;
        Gr5.ai.Enable();

        yield break;
    }
}
