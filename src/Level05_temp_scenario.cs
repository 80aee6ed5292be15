/*
 * Runs an escort level in which a small neutral girl follows the hero. LittleGirl spawns and
 * configures her, and MainScenario plays the intro once the hero is with her, then sets the goal
 * and starts the tutorials. GirlHP loops: on damage she stops following, becomes invulnerable and
 * runs toward MeetingPoint. After she heals she follows again and re-arms the check. GirlFollow
 * checks every few seconds and speeds her up when she lags, unless GirlRun marks her as fleeing.
 * The girl field is shared by all of these coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


class Level05_temp_scenario : Tutorial
{
    public Node HeroSpawn;

    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node MeetingPoint;
    public Node GirlSpawn;

    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;

    public AudioClip helloSound;
    public Texture2D PlayIccon;

    public bool GirlRun = false;

    private Monster girl;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);

        // LittleGirl runs to its yield break immediately, so girl is assigned before MainScenario
        // and the other coroutines read it.
        StartCoroutine(LittleGirl());
        StartCoroutine(MainScenario());

        StartCoroutine(LoseCondition());

        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true, false);

        yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.RevoGirlSmall, 3f));

        yield return StartCoroutine(
            ShowDialogsList(
                0.5f,
                new DialogConfig(girl, "hum_mis_05_in_01_kid", 3f,null,"start"),
                new DialogConfig(hero, "hum_mis_05_ig_01_vince", 4.5f,null,"start")
            ));

        The.ui.SetCinematicMode(false, false);

        StartCoroutine(GirlFollow());

        The.ui.SetGoal("tut_step_07R_goa_02");

        yield return new WaitForSeconds(10f);

        // The healing hint starts 10 s after the goal appears, and only if healing has not been
        // used yet.
        if (!Healing.wereUsed)
            StartCoroutine(HeroHP(true, true));



        yield return StartCoroutine(Tutorial2_UpgradeTier(hero, "hum_mis_02_ig_03_vince", "tut_step_07R_goa_02"));
    }

    IEnumerator LittleGirl()
    {
        girl = Spawn(MonsterKind.RevoGirlSmall, Player.Neutral, GirlSpawn, false);

        GirlRun = false;
        girl.graphTraveler.SetSpeed(1.5f);
        girl.SpellContainer.AllowNextSpell = false;
        // The huge max HP and auto-heal mean she never dies from normal damage and later heals
        // back on her own, which the recovery wait in GirlHP relies on.
        girl.attackable.SetMaxHpCinematic(300000);
        girl.attackable.AutoHealSpeed = 50;
        girl.ai.Disable();
        girl.healthBar.visible = false;
        
        girl.Follow(hero.graphTraveler, 1.5f);
        StartCoroutine(GirlHP());
        yield break;
    }

    IEnumerator GirlHP()
    {
        yield return new WaitForSeconds(0.5f);

        // With max 300000, 0.999 of it is 299700, so she flees after losing just over 300 HP.
        yield return StartCoroutine(WaitForUnitHpLessPercent(girl.attackable, 0.999f));
        GirlRun = true;
        girl.Unfollow();

        girl.graphTraveler.SetSpeed(2.5f);

        // Random.Range with int bounds 0 and 2 returns 0 or 1, so each line is picked half the
        // time.
        if (Random.Range(0, 2) == 1)
            ShowDialog(new DialogConfig(girl, "gir_hp_dia_05", 2f));
        else
            ShowDialog(new DialogConfig(girl, "gir_hp_dia_06", 2f));

        // She is invulnerable while fleeing; RestoreCategory undoes this once she is back with the
        // hero.
        girl.attackable.SetInvul();

        girl.SetTargetNode(MeetingPoint);

        // She runs for 5 s and then stops wherever she is, facing the hero.
        yield return new WaitForSeconds(5f);

        girl.StopMove();
        girl.StartLookAtTarget(hero.attackable);

        yield return new WaitForSeconds(1f);
        
        yield return StartCoroutine(WaitForUnitHpMorePercent(girl.attackable, 0.999f));

        if (Random.Range(0, 2) == 1)
            yield return ShowDialog(new DialogConfig(girl, "gir_hp_dia_07", 2f));
        else
            yield return ShowDialog(new DialogConfig(girl, "gir_hp_dia_08", 2f));

        GirlRun = false;
        girl.graphTraveler.SetSpeed(1.5f);
        girl.Follow(hero.graphTraveler, 1.5f);
        yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.RevoGirlSmall, 3f));
        girl.attackable.RestoreCategory();
        // Starts a fresh GirlHP instead of looping, so each cycle begins with another 0.5 s grace
        // period.
        StartCoroutine(GirlHP());
    }

    IEnumerator GirlFollow()
    {
        // If she is more than 2 units from the local hero and not fleeing, she runs at 3.5 until
        // she is with the hero, then drops back to 1.5.
        if (girl != null && The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, girl.transform.position) > 2f && !GirlRun)
        {
            girl.graphTraveler.SetSpeed(3.5f);
            yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.RevoGirlSmall, 3f));            
            girl.graphTraveler.SetSpeed(1.5f);
        }
        else
            yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(2f);
        // Each run schedules the next and then ends, so the check repeats about every 3 s when she
        // is close.
        StartCoroutine(GirlFollow());
    }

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

        The.ui.ClearGoal();

        The.ui.SetCinematicMode(true, false);

        MoveAllMonstersToRight();

        yield return StartCoroutine(
            ShowDialogsList(
                0.5f,
                 new DialogConfig(hero, "hum_mis_05_ou_01_vince", 3f,null,"end"),
                new DialogConfig(girl, "hum_mis_05_ou_02_kid", 2f,null,"end"),
                new DialogConfig(hero, "hum_mis_05_ou_04_vince", 2.5f,null,"end")
            ));

        // Resources are collected before the final 1.5 s pause and Win.
        GameLogic.CollectAllResources();

        yield return new WaitForSeconds(1.5f);


        Win();
    }
}
