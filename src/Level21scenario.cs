/*
 * Runs one level's script: the hero spawns, then the intro, loss check and win check run as
 * parallel coroutines. The intro spawns a companion, Atara1, who follows the hero. It then starts
 * looping helpers that heal the hero, heal and shield Atara1, and make her vanish and return when
 * her HP is low, along with an enemy wave and an enemy-hero dialog. The helpers share the Atara1
 * field, which AtaraGone replaces on each return, and the win flag, which WinCondition sets to
 * stop those returns. Winning plays an outro in which a second hero flies off by jetpack before
 * Win.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


internal class Level21scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node Main;
    public Node lastSpot;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;
    public Node MonsterSpawn4;
    public AudioClip Lightning;
    /// <summary>
    /// Set by WinCondition once the win is detected; AtaraGone reads it before each respawn so no
    /// new companion appears during the outro.
    /// </summary>
    public bool win;

    /// <summary>
    /// The current companion instance; AtaraGone destroys it and assigns a new one, and the healing
    /// loops read this field afresh on each pass.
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
        // Spawned Neutral, then handed to HumanAlly with her AI off, so she only follows the hero
        // at distance 3; her 2500 max HP is the base for the percent thresholds below.
        Atara1.attackable.SetMaxHpCinematic(2500);
        Atara1.attackable.AutoHealSpeed = 50;
        Atara1.graphTraveler.SetSpeed(3.5f);
        Atara1.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        Atara1.ai.Disable();
        Atara1.Follow(hero.graphTraveler, 3);

        // Start dialog
        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_21_in_01_vince", 3.5f, null, "start", false),
            new DialogConfig(Atara1, "hum_mis_21_in_02_atara", 3.5f, null, "start", false)
        ));
        yield return new WaitForSeconds(1.0f);
        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("hum_mis_21_ig_01_goa");

        // Scenario flow
        StartCoroutine(Creep1());
        // The helpers start only after the intro dialog and cinematic mode end, so none of them
        // fire during it.
        StartCoroutine(HeroHP());
        StartCoroutine(AtaraHP());
        StartCoroutine(AtaraGone());
        StartCoroutine(Garoff());

        // The first hint fires once the hero falls below 95% HP; the two characters speak once,
        // then the goal text changes.
        yield return StartCoroutine(WaitForUnitHpLessPercent(hero.attackable, 0.95f));

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(Atara1, "hum_mis_21_ig_01_atara", 3.5f, null, null, false),
            new DialogConfig(hero, "hum_mis_21_ig_02_vince", 3.5f, null, null, false)
        ));

        yield return new WaitForSeconds(1.0f);

        The.ui.SetGoal("tut_step_07R_goa_02");


    }

    IEnumerator HeroHP()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // Each pass waits for the hero below 50% HP and Atara1 above 35% energy, then casts
            // DruidHeal on the hero; the one-second wait at the top spaces successive heals.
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
                // With no live companion, the loop stalls until a HumanAlly Atara exists again,
                // which happens only after AtaraGone's respawn.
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
                // Below 50% HP (1250 of 2500) and with over 50% energy, she heals herself and
                // turns invulnerable; that is cleared only once her HP is back above 50%.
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
            // At 25% HP (625 of 2500) she turns invulnerable, plays the lightning effect and
            // sound, hides after 0.1 seconds and is destroyed 0.5 seconds later; 15 seconds on,
            // she returns unless the level was won meanwhile.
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
                // The returning instance appears at HeroSpawn hidden, still and invulnerable,
                // faces the hero, shows after 0.1 seconds and only 2 seconds later follows and can
                // be damaged.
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

                // She stays Neutral until WaitForHeroAppearsWith with 6 completes, and only then
                // rejoins HumanAlly.
                yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.Atara, 6f));
                Atara1.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
            }
            else
            {
                yield return null;
            }
        }
    }

    IEnumerator Garoff()
    {
        // After WaitForHeroAppearsWith with 10 completes, the SteamHeroEnemy is looked up and
        // speaks its two lines; if none is found, nothing is shown.
        yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.SteamHeroEnemy, 10f));

        Monster Garoff = The.gameLogic.FindAnyMonster(Player.Computer, MonsterKind.SteamHeroEnemy);
        if (Garoff != null)
        {
            yield return StartCoroutine(ShowDialogsList(0.5f,
                new DialogConfig(Garoff, "hum_mis_21_ig_03_garoff", 3.5f, null, null, false),
                new DialogConfig(Garoff, "hum_mis_21_ig_04_garoff", 3.5f, null, null, false)
            ));
        }
    }

    IEnumerator LoseCondition()
    {
        // Lose is called 3 seconds after the default loss condition ends.
        yield return StartCoroutine(DefaultLoseCondition());
        yield return new WaitForSeconds(3.0f);
        Lose();
    }

    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();
        PreWin();

        // Set right after PreWin, before any outro wait, so AtaraGone cannot start a respawn
        // during the cinematic.
        win = true;

        MoveAllMonstersToLeft();

        The.ui.SetCinematicMode(true);

        GameLogic.CollectAllResources();
        yield return new WaitForSeconds(1.5f);

        // Walks the hero right one frame at a time until within 5 units of Main, stopping early if
        // the hero dies.
        while (Monster.IsAlive(The.Players.Local.Hero) && Vector3.Distance(The.Players.Local.Hero.transform.position, Main.transform.position) > 5)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        // A second hero is spawned Neutral at lastSpot and sent to Main, with the camera locked on
        // it for the closing dialog.
        Monster Garoff = SpawnHero(Player.Neutral, lastSpot);
        Garoff.attackable.SetEnergy(1000);
        Garoff.SetTargetNode(Main);
        The.ui.CameraFollow(Garoff.transform, 8);
        The.ui.LockCamera();

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_21_ou_01_vince", 2, null, "end", false),
            new DialogConfig(Garoff, "hum_mis_21_ou_02_garoff", 2.5f, null, "end", false),
            new DialogConfig(hero, "hum_mis_21_ou_03_vince", 2.5f, null, "end", false)
        ));

        ShowDialog(new DialogConfig(Garoff, "hum_mis_21_ou_04_garoff", 3, null, "end", false));

        // JetPack is added at level 1, then fetched and cast on itself; 1.5 seconds later it is
        // sent back to lastSpot, and Win follows 1.5 seconds after that.
        Garoff.SpellContainer.AddSpell(
            SpellsSetup.GetSpellLevelConfig(SpellKind.JetPack, MonsterKind.SteamHeroEnemy, 1),
            PrefabLibrary.GetSpellPrefabConfig(SpellKind.JetPack, true));
        Spell spell = Garoff.SpellContainer.Get(SpellKind.JetPack);
        spell.Cast(Garoff.attackable, true);
        spell.AllowAction();

        yield return new WaitForSeconds(1.5f);

        Garoff.SetTargetNode(lastSpot);

        yield return new WaitForSeconds(1.5f);

        Win();

    }

    IEnumerator Creep1()
    {
        // Three SteamoCopters spawn once WaitForHeroAppearsAt completes for MeetingPoint with 3.
        yield return StartCoroutine(WaitForHeroAppearsAt(MeetingPoint, 3));

        Spawn(MonsterKind.SteamoCopter, Player.Computer, MonsterSpawn2, true);
        Spawn(MonsterKind.SteamoCopter, Player.Computer, MonsterSpawn3, true);
        Spawn(MonsterKind.SteamoCopter, Player.Computer, MonsterSpawn4, true);
    }
}
