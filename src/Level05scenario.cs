/*
 * Runs a base-defence level. StartScenario spawns the hero, removes fog and adds RevoGirl and
 * Hammer build spells; MonsterDelegate turns each built unit into a stationary simple AI.
 * MainScenario shows the main building, then a hidden Scorpion used as a camera anchor, then
 * starts a 30 count. When the count ends, the hero's lines play and the win and base-loss checks
 * start. Two tunnel loops switch the hero between a normal state and an invulnerable state with
 * spells and AI off as it passes tunnel nodes. LoseCondition2 ends the level on the default lose
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


class Level05scenario : Tutorial
{
    public Node HeroSpawn;
    public Node TunnelPoint;
    public Node TunnelPoint1;
    public Node TunnelPoint2;
    public Node TunnelPoint3;
    public Node UnitCamera;

    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;

    public AudioClip helloSound;
    public Texture2D PlayIccon;



    

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);



        StartCoroutine(MainScenario());

        StartCoroutine(LoseCondition());

        StartCoroutine(LoseCondition2());

        StartCoroutine(TunnelScenario());

        StartCoroutine(TunnelScenario2());

        StartCoroutine(Tutorial_LearnJetPack(hero));

        if (!Healing.wereUsed)
            StartCoroutine(HeroHP(false, true));
        else
            StartCoroutine(HeroHP(false, true));

        The.Players.Local.Vision.DisableFog();

        The.Players.Local.UnlockMonsterForScene(MonsterKind.RevoGirl, 1);

        // The build spell level comes from the local player's current MonsterLevel entry for that
        // kind.
        The.Players.Local.AddMonsterBuildSpell(MonsterKind.RevoGirl, (int)(The.Players.Local.MonsterLevel[MonsterKind.RevoGirl]), SpellKind.BuildUnitOnSlot, false, MonsterDelegate);
        The.Players.Local.UnlockMonsterForScene(MonsterKind.Hammer, 1);
        The.Players.Local.AddMonsterBuildSpell(MonsterKind.Hammer, (int)(The.Players.Local.MonsterLevel[MonsterKind.Hammer]), SpellKind.BuildUnitOnSlot, false, MonsterDelegate);

    }



    /// <summary>
    /// Called for each unit built through these spells: AllowMove false keeps it where it was
    /// placed, and the AI is enabled after it is configured.
    /// </summary>
    private void MonsterDelegate(Monster monster)
    {
        monster.SetSimpleAi();
        monster.ai.AllowMove = false;
        monster.ai.Enable();
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true, false);


        The.ui.SetGoal("Reinforce your base and place your combat units");

        // This local shadows the UnitCamera field; the Scorpion spawns at that field's node and,
        // disabled, invulnerable and hidden, serves only as a camera target.
        Monster UnitCamera = Spawn(MonsterKind.Scorpion, Player.Computer, this.UnitCamera);
        UnitCamera.ai.Disable();
        UnitCamera.StopMove();
        UnitCamera.attackable.SetInvul();
        UnitCamera.attackable.HideForced();

        Building humanMain = The.gameLogic.FindAnyBuilding(Player.Human, BuildingRole.Main);

        // The camera holds 1 s on the main building, then 13 s on the anchor, before returning to
        // the hero.
        The.ui.CameraFollow(humanMain.transform, 30f);
        The.ui.LockCamera();
        yield return new WaitForSeconds(1f);
        The.ui.UnlockCamera();


        The.ui.CameraFollow(UnitCamera.transform, 7f);
        The.ui.LockCamera();
        yield return new WaitForSeconds(13f);
        The.ui.UnlockCamera();
        The.ui.CameraFollowHero(hero, 1f, 2f);
        // Reveals a radius of 10 around the anchor.
        The.Players.Human.Vision.UpdateVision(UnitCamera.transform, 10f);

        The.ui.SetCinematicMode(false, false);

        StartCoroutine(Timer());

        // The anchor lives 250 s after the countdown starts.
        yield return new WaitForSeconds(250f);

        UnitCamera.Destroy();
    }

    IEnumerator Timer()
    {
        // Each second the goal text shows the time left with no decimals, for example 29.6 shows
        // as 30.
        Timer timer = new Timer(30);

        while (!timer.IsEnded())
        {
            The.ui.SetInstantGoal("[FF0000]{0:0} seconds[-] till enemy arrival\nReinforce your base and place your combat units", timer.Left());
            yield return new WaitForSeconds(1f);
        }

        The.ui.SetGoal("Guard your base from incoming enemy forces");
        yield return ShowDialog(new DialogConfig(hero, "Incoming attack! Men, take your positions!", 2f));

        yield return ShowDialog(new DialogConfig(hero, "We need to defend this camp no matter what!", 2f));

        yield return ShowDialog(new DialogConfig(hero, "Battle horns..? Are you serious??", 2f));

        yield return ShowDialog(new DialogConfig(hero, "Lets see if our strategy will hold them!", 2f));

        // WinCondition is started only here, so no win check runs during the countdown.
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());

    }

    /// <summary>
    /// Waits for each node in turn: reaching TunnelPoint gives the hero back damage, spells and AI,
    /// and reaching TunnelPoint1 takes them away, repeating for every pass.
    /// </summary>
    IEnumerator TunnelScenario()
    {
        for (;;)
        {
            yield return StartCoroutine(WaitForHeroAppearsAt(TunnelPoint, 2f));
            hero.attackable.RestoreCategory();
            hero.SpellContainer.AllowNextSpell = true;
            hero.ai.Enable();

            yield return StartCoroutine(WaitForHeroAppearsAt(TunnelPoint1, 2f));
            hero.attackable.SetInvul();
            hero.SpellContainer.AllowNextSpell = false;
            hero.ai.Disable();
        }
    }

    /// <summary>
    /// Same toggle for the second tunnel, where TunnelPoint3 restores the hero and TunnelPoint2
    /// disables it.
    /// </summary>
    IEnumerator TunnelScenario2()
    {
        for (; ; )
        {
            yield return StartCoroutine(WaitForHeroAppearsAt(TunnelPoint3, 2f));
            hero.attackable.RestoreCategory();
            hero.SpellContainer.AllowNextSpell = true;
            hero.ai.Enable();


            yield return StartCoroutine(WaitForHeroAppearsAt(TunnelPoint2, 2f));
            hero.attackable.SetInvul();
            hero.SpellContainer.AllowNextSpell = false;
            hero.ai.Disable();

        }
    }

    IEnumerator LoseCondition()
    {
        // Fires when the human main building is destroyed.
        yield return WaitForBuildingDestruction(Player.Human, BuildingRole.Main);

        The.ui.SetCinematicMode(true, false);

        yield return ShowDialog(new DialogConfig(hero, "Our base is lost! Everyone retreat!", 2.5f));
            

        Lose();
    }

    IEnumerator LoseCondition2()
    {
        yield return StartCoroutine(DefaultLoseCondition());

        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(3f);

        Lose();
    }


    IEnumerator WinCondition()
    {
        // Win requires that Player.Computer has no units left.
        yield return StartCoroutine(WaitForNoUnits(Player.Computer));
        PreWin();
        The.ui.SetCinematicMode(true, false);
        GameLogic.CollectAllResources();
        The.ui.ClearGoal();

        yield return new WaitForSeconds(1f);

        yield return ShowDialog(new DialogConfig(hero, "I think that was the last wave.", 1.5f));

        yield return new WaitForSeconds(1f);

        // The hero is made invulnerable immediately before Win.
        hero.attackable.SetInvul();
        Win();
    }
}
