/*
 * Sets up a level with a fixed force owned by Player.Computer: an ElfArcherBoss, ten ElfArchers in
 * pairs at SpawnPoint1 through SpawnPoint5, and an Eagle with three EagleSmall units trailing it.
 * StartScenario spawns the hero and runs the spawn, win and lose coroutines side by side. The win
 * path ends with a dialog before Win is called.
 */
using System.Collections;
using UnityEngine;

class Nature20Scenario : NativeScenario
{
    public Node HeroSpawn;

    public Node SpawnPoint;

    public Node SpawnPoint1;

    public Node SpawnPoint2;

    public Node SpawnPoint3;

    public Node SpawnPoint4;

    public Node SpawnPoint5;

    public Node SpawnPoint6;

    public Node SpawnPoint7;

    public Node SpawnPoint8;

    public Node SpawnPoint9;

    public Node MeetingPoint;

    public Node MeetingPoint1;

    public Node MeetingPoint2;

    public AudioClip helloSound;

    protected override void StartScenario() {
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());

        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());

    }

    IEnumerator MainScenario() {
        yield break;
    }
		
    IEnumerator LoseCondition() {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3);
        Lose();
    }

    /// <summary>
    /// PreWin is called first, then monsters are sent right and resources collected. The 1.5-second
    /// wait, the dialog and a further 2 seconds all finish before Win.
    /// </summary>
    IEnumerator WinCondition() {
				yield return DefaultWinCondition();
				PreWin();
				MoveAllMonstersToRight();
				The.ui.SetCinematicMode(true);
				GameLogic.CollectAllResources();
				yield return new WaitForSeconds(1.5f);
				yield return StartCoroutine(ShowDialogsList(0.5f, 
					new DialogConfig(hero, "nature_mis_20_ou_1_atara", 3, null, "end", false))
				);	
				yield return new WaitForSeconds(2);
				Win();
    }
		
		IEnumerator Creep1 () {
			Spawn(MonsterKind.ElfArcherBoss, Player.Computer, SpawnPoint);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint1);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint1);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint2);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint2);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint3);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint3);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint4);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint4);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint5);
			Spawn(MonsterKind.ElfArcher, Player.Computer, SpawnPoint5);
			// The Eagle's AI is never switched off here. The small eagles follow its graphTraveler
			// at 2.5, 3.5 and 5.0, so they go wherever its AI takes it.
			Monster eM = Spawn(MonsterKind.Eagle, Player.Computer, SpawnPoint6);
			Monster eS1 = Spawn(MonsterKind.EagleSmall, Player.Computer, SpawnPoint7);
			eS1.Follow(eM.graphTraveler, 2.5f);
			Monster eS2 = Spawn(MonsterKind.EagleSmall, Player.Computer, SpawnPoint8);
			eS2.Follow(eM.graphTraveler, 3.5f);
			Monster eS3 = Spawn(MonsterKind.EagleSmall, Player.Computer, SpawnPoint9);	
			eS3.Follow(eM.graphTraveler, 5.0f);
			yield break;
		}
}
