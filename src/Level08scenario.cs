/*
 * Runs a level where StartScenario spawns the hero and starts four coroutines at once: the intro,
 * win and lose watchers, and MastaCreeps. The win and lose watchers therefore run during the intro
 * rather than after it. After the intro the goal is set, two archers spawn, and the tier-upgrade
 * prompt follows 65 seconds later. Winning collects all resources, clears the goal, moves the
 * monsters right and plays one closing line before Win.
 */
using UnityEngine;
using System.Collections;

internal class Level08scenario : Tutorial
{
    public Slot NatureMain;
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;
    public Node SpawnPoint5;
    /// <summary>
    /// Spawn nodes for the three creep groups placed by MastaCreeps.
    /// </summary>
    public Node MastaSpawn1;
    public Node MastaSpawn2;
    public Node MastaSpawn3;
    public Node MastaSpawn4;
    public Node MastaSpawn5;
    public Node MastaSpawn6;

    public AudioClip helloSound;
    public AudioClip DragonCall;

    protected override void StartScenario()
    {
        // The hero is assigned first because MainScenario and the other coroutines read it.
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(WinCondition());
        StartCoroutine(LoseCondition1());
        StartCoroutine(MastaCreeps());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_08_in_01_vince", 4.0f),
            new DialogConfig(hero, "hum_mis_08_in_02_vince", 3.5f)
        ));

        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");

        // These two archers appear only once the intro dialog has finished.
        Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint4);
        Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint5);

        yield return new WaitForSeconds(65.0f);

        StartCoroutine(Tutorial2_UpgradeTier(hero, "hum_mis_02_ig_03_vince", "tut_step_07R_goa_02"));
    }

    IEnumerator LoseCondition1()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        // The goal text is cleared before the 3-second pause that leads to Lose.
        The.ui.ClearGoal();
        yield return new WaitForSeconds(3);
        Lose();
    }

    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();
        PreWin();

        The.ui.SetCinematicMode(true);

        // Resources are collected before the goal is cleared and the monsters are sent right.
        GameLogic.CollectAllResources();

        The.ui.ClearGoal();

        MoveAllMonstersToRight();

        yield return new WaitForSeconds(1.5f);
        yield return ShowDialog(new DialogConfig(hero, "hum_mis_08_ou_01_vince", 3.5f, null, null));
        yield return new WaitForSeconds(2);
        Win();
    }

    IEnumerator MastaCreeps()
    {
        // Each group has one leader and three followers. The followers often spawn at a different
        // node from their leader, and each group passes 3, 1 and 5 to Follow in the same order.
        Monster Masta1 = Spawn(MonsterKind.ElfArcherBoss, Player.Computer, MastaSpawn1);

        Monster MastaS1 = Spawn(MonsterKind.Eagle, Player.Computer, MastaSpawn2);
        Monster MastaS2 = Spawn(MonsterKind.ElfArcher, Player.Computer, MastaSpawn2);
        Monster MastaS3 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MastaSpawn2);

        MastaS1.Follow(Masta1.graphTraveler, 3f);
        MastaS2.Follow(Masta1.graphTraveler, 1f);
        MastaS3.Follow(Masta1.graphTraveler, 5f);

        Monster Masta2 = Spawn(MonsterKind.Scorpion, Player.Computer, MastaSpawn2);

        Monster MastaS4 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MastaSpawn3);
        Monster MastaS5 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MastaSpawn5);
        Monster MastaS6 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MastaSpawn5);

        MastaS4.Follow(Masta2.graphTraveler, 3f);
        MastaS5.Follow(Masta2.graphTraveler, 1f);
        MastaS6.Follow(Masta2.graphTraveler, 5f);

        Monster Masta3 = Spawn(MonsterKind.EntSmall, Player.Computer, MastaSpawn4);

        Monster MastaS7 = Spawn(MonsterKind.MastadontSmall, Player.Computer, MastaSpawn5);
        Monster MastaS8 = Spawn(MonsterKind.MastadontSmall, Player.Computer, MastaSpawn6);
        Monster MastaS9 = Spawn(MonsterKind.MastadontSmall, Player.Computer, MastaSpawn6);

        MastaS7.Follow(Masta3.graphTraveler, 3f);
        MastaS8.Follow(Masta3.graphTraveler, 1f);
        MastaS9.Follow(Masta3.graphTraveler, 5f);
        // No yield comes before this, so all twelve monsters spawn within the StartScenario call.
        yield break;
    }
}
