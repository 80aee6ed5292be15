/*
 * Runs one level: it spawns the hero, plays a two-line intro, then spawns a scorpion pack in which
 * seven small scorpions follow a scorpion boss and keep facing it. On winning, a scripted ending
 * takes control of the hero. The hero is walked right until within 15 units of Main, then left
 * until 15 units or more away. Next, a neutral force led by Garoff spawns at Main, Tank1, Tank2
 * and Copter1 and follows the hero in two waves. Finally the hero is walked right until within 5
 * units of Garoff, and a four-line exchange plays before Win.
 */
using UnityEngine;
using System.Collections;

class Level19scenario : NativeScenario
{
    public Node HeroSpawn;
	public Node Main;
	public Node Tank1;
	public Node Tank2;
	public Node Copter1;

    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;


    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;
    public Node MonsterSpawn4;
	public Node MonsterSpawn5;
	public Node MonsterSpawn6;
	public Node MonsterSpawn7;
	public Node MonsterSpawn8;
	public Node MonsterSpawn9;
	public Node MonsterSpawn10;
	public Node MonsterSpawn11;
	public Node MonsterSpawn12;
	public Node MonsterSpawn13;
	public Node MonsterSpawn14;

    public AudioClip helloSound;

	Monster scorp;
	/// <summary>
	/// Garoff is the speaker in the closing dialog and the target of the last approach loop. Both
	/// uses come after it is spawned in WinCondition.
	/// </summary>
	Monster Garoff; 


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
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(ShowDialogsList(0.5f,
			new DialogConfig(hero, "hum_mis_19_in_01_vince", 3f, null, "start"),
			new DialogConfig(hero, "hum_mis_19_in_02_vince", 2.5f, null, "start")
			));
		yield return new WaitForSeconds(1f);

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");
		// The scorpions are spawned only after the intro dialog has ended and cinematic mode is
		// off.
		StartCoroutine(Creep1());
	}

	 

    IEnumerator LoseCondition()
    {

        yield return StartCoroutine(DefaultLoseCondition());
        yield return new WaitForSeconds(3f);

        Lose();
    }
    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();
        PreWin();
		MoveAllMonstersToLeft();
		The.ui.SetCinematicMode(true);
		GameLogic.CollectAllResources();
		yield return new WaitForSeconds(1.5f);

		The.ui.CameraFollow(Main.transform, 25f);
		The.ui.LockCamera();
		// Each frame moves the local hero one step right until it is 15 units or less from Main,
		// checking for null first so the loop ends if the hero is gone. A hero starting 40 units
		// away keeps moving right until the distance reaches 15.
		while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, Main.transform.position) > 15)
		{
            The.Players.Local.MoveHero(GraphDirection.Right);
			yield return null;
		}
		// After the first loop the distance is 15 or less. This loop walks the hero left until the
		// distance is back to at least 15, so the hero ends about 15 units from Main.
		while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, Main.transform.position) < 15)
		{
            The.Players.Local.MoveHero(GraphDirection.Left);
			yield return null;
		}

		yield return new WaitForSeconds(1f);
		// All of Garoff's side is spawned under Player.Neutral with the same three trailing
		// arguments. The first wave follows the hero with values from 5.7 to 14.
		Garoff = Spawn(MonsterKind.SteamHeroEnemy, Player.Neutral, Main, false, null, false);
		var tank1= Spawn(MonsterKind.SteamTankSmall, Player.Neutral, Tank2, false, null, false);
		var tank2= Spawn(MonsterKind.SteamTankSmall, Player.Neutral, Main, false, null, false);
		var ham1= Spawn(MonsterKind.Hammer, Player.Neutral, Main, false, null, false);
		var ham2= Spawn(MonsterKind.Hammer, Player.Neutral, Main, false, null, false);
		var ham3= Spawn(MonsterKind.Hammer, Player.Neutral, Main, false, null, false);
		var ham4= Spawn(MonsterKind.Hammer, Player.Neutral, Main, false, null, false);
		var ham5= Spawn(MonsterKind.Hammer, Player.Neutral, Tank2, false, null, false);
		var ham6= Spawn(MonsterKind.Hammer, Player.Neutral, Tank2, false, null, false);

		tank1.Follow(hero.graphTraveler, 5.7f);
		tank2.Follow(hero.graphTraveler, 6.5f);
		ham1.Follow(hero.graphTraveler, 13f);
		// SetSpeed(2) is applied before Follow only to ham2, ham6, ham4 and girl4. Their partners
		// at nearly the same Follow values keep their own speed.
		ham2.graphTraveler.SetSpeed(2);
		ham2.Follow(hero.graphTraveler, 14f);
		ham5.Follow(hero.graphTraveler, 12f);
		ham6.graphTraveler.SetSpeed(2);
		ham6.Follow(hero.graphTraveler, 13f);

		yield return new WaitForSeconds(1.5f);

		// The second wave, 1.5 s later, adds two steam tanks, five RevoGirls and two copter
		// bosses. The copters follow at 5.5, and ham3 and ham4 only start following now.
		var tank3= Spawn(MonsterKind.SteamTank, Player.Neutral, Main, false, null, false);
		var tank4= Spawn(MonsterKind.SteamTank, Player.Neutral, Tank1, false, null, false);
		var girl1= Spawn(MonsterKind.RevoGirl, Player.Neutral, Main, false, null, false);
		var girl2= Spawn(MonsterKind.RevoGirl, Player.Neutral, Main, false, null, false);
		var girl3= Spawn(MonsterKind.RevoGirl, Player.Neutral, Tank1, false, null, false);
		var girl4= Spawn(MonsterKind.RevoGirl, Player.Neutral, Tank1, false, null, false);
		var girl5= Spawn(MonsterKind.RevoGirl, Player.Neutral, Tank1, false, null, false);
		var copter1= Spawn(MonsterKind.SteamoCopterBoss, Player.Neutral, Main, false, null, false);
		var copter2= Spawn(MonsterKind.SteamoCopterBoss, Player.Neutral, Copter1, false, null, false);

		tank3.Follow(hero.graphTraveler, 9.5f);
		tank4.Follow(hero.graphTraveler, 10.5f);

		copter1.Follow(hero.graphTraveler, 5.5f);
		copter2.Follow(hero.graphTraveler, 5.5f);

		ham3.Follow(hero.graphTraveler, 13.5f);
		ham4.graphTraveler.SetSpeed(2);
		ham4.Follow(hero.graphTraveler, 14f);

		girl1.Follow(hero.graphTraveler, 14.3f);
		girl3.Follow(hero.graphTraveler, 14.5f);
		girl4.graphTraveler.SetSpeed(2);
		girl4.Follow(hero.graphTraveler, 15.6f);

		yield return new WaitForSeconds(.5f);

		// girl2 and girl5 start following half a second after the others. Garoff does not follow
		// the hero; he is sent to MeetingPoint instead.
		girl2.Follow(hero.graphTraveler, 14.8f);
		Garoff.SetTargetNode(MeetingPoint);
		girl5.Follow(hero.graphTraveler, 14.9f);


		yield return new WaitForSeconds(1.5f);

		// A second call, made after the neutral units exist and before the hero is walked toward
		// Garoff.
		MoveAllMonstersToLeft();
		// This loop checks the hero for null but reads Garoff's position directly, so it depends
		// on Garoff having been assigned above. It stops once the hero is within 5 units.
		while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, Garoff.transform.position) > 5)
		{
            The.Players.Local.MoveHero(GraphDirection.Right);
			yield return null;
		}


		yield return new WaitForSeconds(2.5f);



        // Lines alternate Garoff, Garoff, hero, Garoff, with durations of 2, 2.5, 2.5 and 3
        // seconds and 0.5 s between them.
        yield return StartCoroutine(ShowDialogsList(0.5f,
			new DialogConfig(Garoff, "hum_mis_19_ou_01_garoff", 2f, null, "end"),
			new DialogConfig(Garoff, "hum_mis_19_ou_02_garoff", 2.5f, null, "end"),
			new DialogConfig(hero, "hum_mis_19_ou_03_vince", 2.5f, null, "end"),
			new DialogConfig(Garoff, "hum_mis_19_ou_04_garoff", 3f, null, "end")
			));

	

		yield return new WaitForSeconds(2.5f);

		The.ui.ClearGoal();

		Win();


	}
	IEnumerator Creep1()
	{
		// The first seven scorpions are not kept and get no Follow, so they stay independent of
		// the boss.
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn1);
		Spawn(MonsterKind.Scorpion, Player.Computer, MonsterSpawn2);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn3);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn4);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn5);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn6);
		var cr1 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn7);
		var cr2 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn8);
		var cr3 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn9);
		var crB = Spawn(MonsterKind.ScorpionBoss, Player.Computer, MonsterSpawn10);
		var cr4 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn11);
		var cr5 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn12);
		var cr6 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn13);
		var cr7 = Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn14);

		// The seven kept small scorpions follow the boss's graph traveler with values 1 to 7, one
		// each, in the order 3, 2, 4, 5, 1, 6, 7.
		cr1.Follow(crB.graphTraveler , 3);
		cr2.Follow(crB.graphTraveler , 2);
		cr3.Follow(crB.graphTraveler , 4);
		cr4.Follow(crB.graphTraveler , 5);
		cr5.Follow(crB.graphTraveler , 1);
		cr6.Follow(crB.graphTraveler , 6);
		cr7.Follow(crB.graphTraveler , 7);

		// Each follower is also made to keep facing the boss through its attackable.
		cr1.StartLookAtTarget(crB.attackable);
		cr2.StartLookAtTarget(crB.attackable);
		cr3.StartLookAtTarget(crB.attackable);
		cr4.StartLookAtTarget(crB.attackable);
		cr5.StartLookAtTarget(crB.attackable);
		cr6.StartLookAtTarget(crB.attackable);
		cr7.StartLookAtTarget(crB.attackable);
		yield break;
	}
}
