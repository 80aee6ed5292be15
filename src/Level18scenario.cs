/*
 * Runs one level: it spawns the human hero and starts four coroutines side by side, which are an
 * opening cinematic, enemy spawning and patrol, and lose and win watchers. Patrols spawns two boss
 * archers, each with mastodonts and archers following it, then moves the first boss archer back
 * and forth between two meeting points through four coroutines that each start the next. That
 * archer starts with its AI switched off. Its AI is switched on when the hero appears alongside a
 * boss archer or when its health falls below 99 percent. The win path moves monsters right,
 * collects resources and plays a closing line before Win.
 */
using UnityEngine;
using System.Collections;

class Level18scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;


    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;
    public Node MonsterSpawn4;
    public Node MonsterEndPoint;
    public Node MonsterEndPoint1;
    public Node MonsterEndPoint2;


    public BuildingSpawn Boiler;

    public AudioClip helloSound;

    /// <summary>
    /// Archer is shared by Patrols, ArcherHP and all four patrol steps. It is assigned in Patrols
    /// before either ArcherHP or PatroleStep1 is started, so those coroutines never see it unset.
    /// </summary>
    Monster Archer;
    Monster Archer1;
    protected override void StartScenario()
    {
      
        // hero must be set before the coroutines start, because MainScenario and WinCondition
        // build their dialogs from it.
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(Patrols());

        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }
   
    IEnumerator MainScenario()
    {
        
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(ShowDialogsList(0.5f,

            new DialogConfig(hero, "hum_mis_18_in_01_vince", 3f, null, "start")
            ));

        // Holds the camera on the boiler building for three seconds, then gives it back to the
        // hero and ends cinematic mode before the in-game line plays.
        The.ui.CameraFollow(Boiler.transform, 25f);
        The.ui.LockCamera();
        yield return new WaitForSeconds(3f);
        The.ui.UnlockCamera();
        The.ui.CameraFollow(hero.transform, 35f);
        The.ui.SetCinematicMode(false);

        yield return ShowDialog(
          new DialogConfig(hero, "hum_mis_18_ig_01_vince", 3f));

        The.ui.SetGoal("tut_step_07R_goa_02");

    }
    IEnumerator LoseCondition()
    {

        // Lose is called three seconds after the default lose condition finishes, which leaves
        // time before the result is shown.
        yield return StartCoroutine(DefaultLoseCondition());
        yield return new WaitForSeconds(3f);

        Lose();
    }
    IEnumerator WinCondition()
    {

        yield return DefaultWinCondition();
        PreWin();
        // Once the default win condition finishes, the closing sequence runs in cinematic mode and
        // the goal is cleared just before Win.
        MoveAllMonstersToRight();
        The.ui.SetCinematicMode(true);
        GameLogic.CollectAllResources();
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_18_ou_01_vince", 3.5f, null, "end")
            ));
        yield return new WaitForSeconds(1.5f);
        The.ui.ClearGoal();

        Win();
    }
    IEnumerator Patrols()
    {
        Archer = Spawn(MonsterKind.ElfArcherBoss, Player.Computer, MonsterSpawn);
      
         
        // While its AI is off, the boss archer only walks toward MeetingPoint, which is set on the
        // next line. It does not act on its own until ArcherHP or the proximity wait below enables
        // its AI.
        Archer.ai.Disable();
        Archer.SetTargetNode( MeetingPoint);

        yield return new WaitForSeconds(2f);
        
        var Mastadont1 = Spawn(MonsterKind.Mastadont, Player.Computer, MonsterSpawn);
        // Followers are split between the two boss archers' graph travelers. Each gets its own
        // Follow value (2, 3, 4 or 7), so the spawns form two groups.
        Mastadont1.Follow(Archer.graphTraveler, 4);

        Archer1 = Spawn(MonsterKind.ElfArcherBoss, Player.Computer, MonsterSpawn1);
        // Archer1 is stopped straight away and gets no target node in this file, so only Archer
        // patrols. Archer1's followers stay with Archer1.
        Archer1.StopMove();

        var Mastadont0 = Spawn(MonsterKind.Mastadont, Player.Computer, MonsterSpawn, false);
        Mastadont0.Follow(Archer1.graphTraveler, 4);


        yield return new WaitForSeconds(5f);
        

        var Archer2 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn);
        Archer2.Follow(Archer1.graphTraveler, 3);

        yield return new WaitForSeconds(1f);
        var Archer3 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn);
        Archer3.Follow(Archer.graphTraveler, 2);

        yield return new WaitForSeconds(.5f);
        var Archer4 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn);
        Archer4.Follow(Archer1.graphTraveler, 2);

        yield return new WaitForSeconds(1f);
        var Mastadont2 = Spawn(MonsterKind.Mastadont, Player.Computer, MonsterSpawn);
        Mastadont2.Follow(Archer.graphTraveler, 7);

        // The patrol chain and the health watcher start only after every spawn, so Archer is
        // already assigned when they read it.
        StartCoroutine(PatroleStep1());

        StartCoroutine(ArcherHP ());

        // Whichever finishes first, this wait or ArcherHP, turns Archer's AI on. The other one
        // then calls Enable again later.
        yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.ElfArcherBoss, 6));

        Archer.ai.Enable();
    }
    IEnumerator ArcherHP ()
    {
        // A threshold of 0.99 means any damage that takes Archer below 99 percent of its health
        // wakes it up. In practice that is the first real hit.
        yield return StartCoroutine(WaitForUnitHpLessPercent(Archer.attackable,0.99f));

        Archer.ai.Enable();
    }

    /// <summary>
    /// The patrol cycle runs in this order: Step1 waits until Archer reaches MeetingPoint and
    /// pauses 3 s, Step2 sends it to MeetingPoint1, Step3 waits for arrival and pauses 3 s, and
    /// Step4 sends it back and restarts Step1. Each step checks IsAlive only at its start.
    /// </summary>
    IEnumerator PatroleStep1()
    {
        if (Archer.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Archer, MeetingPoint, 3));
            yield return new WaitForSeconds(3);
            // The next step is started by its name as a string, the same form the StopCoroutine
            // calls use.
            StartCoroutine("PatroleStep2");
        }
        else
        {
            // When Archer is dead, this step ends without starting the next one, and that ends the
            // patrol cycle.
            StopCoroutine("PatroleStep1");
        }
    }

    IEnumerator PatroleStep2()
    {
        if (Archer.IsAlive())
        {
            Archer.SetTargetNode( MeetingPoint1);
            StartCoroutine("PatroleStep3");
        }
        else
        {
            StopCoroutine("PatroleStep2");
        }
        yield break;
    }

    IEnumerator PatroleStep3()
    {
        if (Archer.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Archer, MeetingPoint1, 3));
            yield return new WaitForSeconds(3);
            StartCoroutine("PatroleStep4");
        }
        else
        {
            StopCoroutine("PatroleStep3");
        }
    }

    IEnumerator PatroleStep4()
    {
        if (Archer.IsAlive())
        {
            Archer.SetTargetNode( MeetingPoint);
            StartCoroutine("PatroleStep1");
        }
        else
        {
            StopCoroutine("PatroleStep4");
        }
        yield break;
    }
}
