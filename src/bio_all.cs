/*
 * Three level scripts each spawn the hero and then run several Unity coroutines side by side: a
 * main script of dialogs and goals, a lose watcher, a win watcher, and level-specific spawn
 * routines. The coroutines share only the hero and a few Monster fields, and these fields are
 * assigned before any coroutine reads them. Nested waits use yield return on StartCoroutine, which
 * suspends the caller until the inner coroutine finishes. Each win path calls PreWin, plays an
 * outro and then Win. Each lose path waits three seconds after its trigger and then calls Lose.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Level 15 adds a robot target the hero meets at RobotSpot, a hostile archer squad with scorpions,
/// and a group of idle units that switch to the ally side when triggered.
/// </summary>
internal class Level15scenario : NativeScenario
{
	public Node HeroSpawn;

	public Node RobotSpot;

	public Node EntSpawn;

	public Node HitTargetPoint;

	public Node MastaPoint;

	public Node MeetingPoint;

	public Node MeetingPoint1;

	public Node GirlSpawn;

	public Node MonsterSpawn;

	public Node MonsterSpawn1;

	public Node MonsterSpawn2;

	public Node MonsterSpawn3;

	public Node MonsterSpawn4;

	public Node MonsterSpawn5;

	public Node MonsterSpawn6;

	public Node MonsterSpawn7;

	public Node SpawnPoint;

	public Node SpawnPoint1;

	public Node SpawnPoint2;

	public Node SpawnPoint3;

	public Node SpawnPoint4;

	public AudioClip helloSound;

	/// <summary>
	/// Set only in WinCondition, for the outro; before then it is null.
	/// </summary>
	private Monster girl;

	/// <summary>
	/// Assigned in RobotBash and read by both MainScenario and RobotLife, so each call on it checks
	/// IsAlive first.
	/// </summary>
	private Monster Robot;

	/// <summary>
	/// Cr1 to Cr5 are assigned in Creep2 before Distance starts, so Distance can read them at once.
	/// </summary>
	private Monster Cr1;

	private Monster Cr2;

	private Monster Cr3;

	private Monster Cr4;

	private Monster Cr5;

	/// <summary>
	/// The hero must be spawned before the coroutines start, because MainScenario and WinCondition
	/// build dialogs from it. Creep1 and Creep2 finish their first spawns during these calls, since
	/// StartCoroutine runs each body up to its first yield.
	/// </summary>
	protected override void StartScenario()
	{
		hero = SpawnHero(Player.Human, HeroSpawn);
		StartCoroutine(MainScenario());
		StartCoroutine(LoseCondition());
		StartCoroutine(WinCondition());
		StartCoroutine(Creep1());
		StartCoroutine(Creep2());
	}

	private IEnumerator MainScenario()
	{
		The.ui.SetCinematicMode(true);
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(hero, "hum_mis_15_in_01_vince", 3, null, "start"), new DialogConfig(hero, "hum_mis_15_in_02_vince", 3, null, "start")));
		yield return new WaitForSeconds(0.5f);
		The.ui.SetCinematicMode(false);
		The.ui.SetGoal("tut_step_07R_goa_02");
		// The robot scene waits for the hero near RobotSpot. The second wait below uses the same
		// node with a smaller argument, 6 instead of 15.
		yield return StartCoroutine(WaitForHeroAppearsAt(RobotSpot, 15f));
		// RobotBash has no yield before its end, so Robot is already assigned when this call
		// returns. The IsAlive check below depends on that.
		StartCoroutine(RobotBash());
		Spawn(MonsterKind.Ent, Player.ComputerAlly, EntSpawn);
		yield return StartCoroutine(WaitForHeroAppearsAt(RobotSpot, 6f));
		yield return ShowDialog(new DialogConfig(hero, "hum_mis_15_ig_01_vince", 2f), false);
		// RobotLife may already have removed the robot after 60 seconds, so Destroy runs only if
		// it is still alive.
		if (Robot.IsAlive())
		{
			Robot.Destroy();
		}
		yield return new WaitForSeconds(0.5f);
		yield return ShowDialog(new DialogConfig(hero, "hum_mis_15_ig_02_vince", 3f), false);
	}

	/// <summary>
	/// Once DefaultLoseCondition completes, the three-second pause lets the player see the defeat
	/// before Lose is called.
	/// </summary>
	private IEnumerator LoseCondition()
	{
		yield return StartCoroutine(DefaultLoseCondition());
		yield return new WaitForSeconds(3f);
		Lose();
	}

	/// <summary>
	/// After the win trigger, a neutral girl walks to MeetingPoint and speaks in the outro. She
	/// cannot be damaged, her AI is off and her health bar is hidden, so nothing can interrupt the
	/// scene.
	/// </summary>
	private IEnumerator WinCondition()
	{
		yield return DefaultWinCondition();
		PreWin();
		The.ui.SetCinematicMode(true);
		MoveAllMonstersToRight();
		girl = Spawn(MonsterKind.RevoGirl, Player.Neutral, GirlSpawn, false, null, false);
		girl.healthBar.visible = false;
		girl.attackable.SetInvul();
		girl.ai.Disable();
		girl.SetTargetNode(MeetingPoint);
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(hero, "hum_mis_15_ou_01_vince", 2.5f, null, "end"), new DialogConfig(girl, "hum_mis_15_ou_02_nica", 3.5f, null, "end")));
		yield return new WaitForSeconds(1.5f);
		Win();
	}

	/// <summary>
	/// Spawns one computer archer boss leading four archers, plus five small scorpions. Everything
	/// is done in one frame and no reference is kept.
	/// </summary>
	private IEnumerator Creep1()
	{
		Monster cr = Spawn(MonsterKind.ElfArcherBoss, Player.Computer, MonsterSpawn);
		Monster cr2 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn1, false);
		Monster cr3 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn2, false);
		Monster cr4 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn2, false);
		Monster cr5 = Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn2, false);
		// Each follower tracks the boss's graph traveler, with the values 3 to 6 giving each
		// follower a different setting.
		cr2.Follow(cr.graphTraveler, 3f);
		cr3.Follow(cr.graphTraveler, 4f);
		cr4.Follow(cr.graphTraveler, 5f);
		cr5.Follow(cr.graphTraveler, 6f);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn3);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn4);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn5);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn6);
		Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn7);
		yield break;
	}

	/// <summary>
	/// The robot is an Ent owned by AgainstAll, with AI off, a very large cinematic HP and forced
	/// hiding. Two allied mastodons spawn at MastaPoint alongside it.
	/// </summary>
	private IEnumerator RobotBash()
	{
		Robot = Spawn(MonsterKind.Ent, Player.AgainstAll, HitTargetPoint);
		Robot.attackable.SetMaxHpCinematic(100000f);
		Robot.attackable.HideForced();
		Robot.ai.Disable();
		StartCoroutine(RobotLife());
		Spawn(MonsterKind.Mastadont, Player.ComputerAlly, MastaPoint, false);
		Spawn(MonsterKind.Mastadont, Player.ComputerAlly, MastaPoint, false);
		yield break;
	}

	/// <summary>
	/// Removes the robot 60 seconds after it spawns, unless MainScenario has already destroyed it.
	/// </summary>
	private IEnumerator RobotLife()
	{
		yield return new WaitForSeconds(60f);
		if (Robot.IsAlive())
		{
			Robot.Destroy();
		}
	}

	/// <summary>
	/// Four neutral units and one allied archer boss stand idle with AI off. The four face the
	/// boss, and the boss faces Cr3. Two things can release them. One is the boss losing over 1% of
	/// its HP, watched here. The other is the hero coming near an archer boss, watched by Distance.
	/// </summary>
	private IEnumerator Creep2()
	{
		Cr1 = Spawn(MonsterKind.ElfArcher, Player.Neutral, SpawnPoint);
		Cr3 = Spawn(MonsterKind.ElfArcher, Player.Neutral, SpawnPoint1);
		Cr2 = Spawn(MonsterKind.Mastadont, Player.Neutral, SpawnPoint2);
		Cr5 = Spawn(MonsterKind.ElfArcherBoss, Player.ComputerAlly, SpawnPoint3);
		Cr4 = Spawn(MonsterKind.Mastadont, Player.Neutral, SpawnPoint4);
		// The AI must be off before StartLookAtTarget, so that nothing overrides the facing.
		Cr1.ai.Disable();
		Cr2.ai.Disable();
		Cr3.ai.Disable();
		Cr4.ai.Disable();
		Cr5.ai.Disable();
		Cr1.StartLookAtTarget(Cr5.attackable);
		Cr2.StartLookAtTarget(Cr5.attackable);
		Cr3.StartLookAtTarget(Cr5.attackable);
		Cr4.StartLookAtTarget(Cr5.attackable);
		Cr5.StartLookAtTarget(Cr3.attackable);
		// Distance is started before the HP wait, so both triggers are watched at the same time.
		// Whichever fires first releases the units. The other may later repeat the same steps on
		// units that are still alive.
		StartCoroutine(Distance());
		// Example: with the 0.99 threshold, a boss at 1000 max HP releases the group once its HP
		// falls below 990.
		yield return StartCoroutine(WaitForUnitHpLessPercent(Cr5.attackable, 0.99f));
		Cr5.ai.Enable();
		// Each living unit switches to ComputerAlly, turns its AI on and moves left, with 0.5,
		// 0.5, 1 and 1 second gaps. A dead unit skips its own gap, so if Cr2 is dead, Cr3 starts
		// 0.5 seconds after Cr1.
		if (Cr1.IsAlive())
		{
			Cr1.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
			Cr1.ai.Enable();
			Cr1.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(0.5f);
		}
		if (Cr2.IsAlive())
		{
			Cr2.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
			Cr2.ai.Enable();
			Cr2.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(0.5f);
		}
		if (Cr3.IsAlive())
		{
			Cr3.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
			Cr3.ai.Enable();
			Cr3.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(1f);
		}
		if (Cr4.IsAlive())
		{
			Cr4.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
			Cr4.ai.Enable();
			Cr4.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// This is the second release trigger. It waits for the hero to come near a unit of kind
	/// ElfArcherBoss, then runs the same release steps as Creep2.
	/// </summary>
	private IEnumerator Distance()
	{
		yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.ElfArcherBoss, 5f));
		if (Cr5.IsAlive())
		{
			Cr5.ai.Enable();
		}
		if (Cr1.IsAlive())
		{
			Cr1.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
			Cr1.ai.Enable();
			Cr1.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(0.5f);
		}
		if (Cr2.IsAlive())
		{
			Cr2.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
			Cr2.ai.Enable();
			Cr2.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(0.5f);
		}
		if (Cr3.IsAlive())
		{
			Cr3.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
			Cr3.ai.Enable();
			Cr3.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(1f);
		}
		if (Cr4.IsAlive())
		{
			Cr4.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
			Cr4.ai.Enable();
			Cr4.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(1f);
		}
	}
}
/// <summary>
/// Level 16 has decorative ant streams, four waves of attacking ants that start once the hero
/// reaches MeetingPoint, and a group of computer Ents.
/// </summary>
internal class Level16scenario : NativeScenario
{
	public Node HeroSpawn;

	public Node MeetingPoint;

	public Node MeetingPoint1;

	public Node MeetingPoint2;

	public Node MonsterSpawn;

	public Node MonsterSpawn1;

	public Node MonsterSpawn2;

	public Node SpawnPoint1;

	public Node SpawnPoint2;

	public Node SpawnPoint3;

	public Node SpawnPoint4;

	public Node Antpoint1;

	public Node Antpoint2;

	public Node Antpoint3;

	public Node Antpoint4;

	public Node CrSpawn1;

	public Node CrSpawn2;

	public Node CrSpawn3;

	public Node CrSpawn4;

	public Node CrSpawn5;

	public Node CrSpawn6;

	public AudioClip helloSound;

	/// <summary>
	/// The two side scenarios start first. Their ant count depends on the quality level, not on
	/// story progress.
	/// </summary>
	protected override void StartScenario()
	{
		hero = SpawnHero(Player.Human, HeroSpawn);
		StartCoroutine(SideScenario());
		StartCoroutine(SideScenario2());
		StartCoroutine(MainScenario());
		StartCoroutine(LoseCondition());
		StartCoroutine(WinCondition());
	}

	private IEnumerator MainScenario()
	{
		The.ui.SetCinematicMode(true);
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(hero, "hum_mis_16_in_01_vince", 3, null, "start"), new DialogConfig(hero, "hum_mis_16_in_02_vince", 3, null, "start")));
		yield return new WaitForSeconds(0.5f);
		The.ui.SetCinematicMode(false);
		The.ui.SetGoal("tut_step_07R_goa_02");
		// Nothing attacks until the hero reaches MeetingPoint. The waves and the Ents all start in
		// the same frame after that.
		yield return StartCoroutine(WaitForHeroAppearsAt(MeetingPoint, 3f));
		StartCoroutine(AntWave());
		StartCoroutine(AntWave2());
		StartCoroutine(AntWave3());
		StartCoroutine(AntWave4());
		StartCoroutine(Creep1());
	}

	/// <summary>
	/// Background ants are spawned by this loop. They are neutral, have no AI and no health bar,
	/// and march left. How many depends on the device quality level.
	/// </summary>
	private IEnumerator SideScenario()
	{
		int[] antDelay = new int[8] { 1, 1, 3, 1, 5, 1, 1, 0 };
		float[] antScale = new float[8] { 0.15f, 0.2f, 0.15f, 0.15f, 0.2f, 0.15f, 0.2f, 0.15f };
		// Quality levels 0 to 6 map to 0, 0, 0, 2, 4, 8 and 8 ants. Since no count is above 8, i
		// stays inside the eight-entry delay and scale tables.
		int[] antCount = new int[7] { 0, 0, 0, 2, 4, 8, 8 };
		// Example: level 4 gives 4 ants with delays 1, 1, 3 and 1. Ants appear at 0, 1, 2 and 5
		// seconds, and the loop ends at 6 seconds.
		int count = antCount[QualityDetection.GetLevel()];
		int i = 0;
		while (i < count)
		{
			Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Neutral, MonsterSpawn);
			Ant.SetScale(antScale[i]);
			Ant.healthBar.visible = false;
			Ant.ai.Disable();
			// The ant is stopped before its new move starts.
			Ant.StopMove();
			Ant.StartMove(GraphDirection.Left);
			yield return new WaitForSeconds(antDelay[i]);
			i++;
		}
	}

	/// <summary>
	/// Works like SideScenario, but the ants spawn at MeetingPoint1 and head for MeetingPoint2
	/// rather than moving left. Its scales are slightly larger.
	/// </summary>
	private IEnumerator SideScenario2()
	{
		int[] antDelay = new int[8] { 1, 1, 3, 1, 5, 1, 1, 0 };
		float[] antScale = new float[8] { 0.2f, 0.25f, 0.2f, 0.25f, 0.2f, 0.2f, 0.25f, 0.2f };
		int[] antCount = new int[7] { 0, 0, 0, 2, 4, 8, 8 };
		int count = antCount[QualityDetection.GetLevel()];
		int i = 0;
		while (i < count)
		{
			Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Neutral, MeetingPoint1);
			Ant.SetScale(antScale[i]);
			Ant.healthBar.visible = false;
			Ant.ai.Disable();
			Ant.StopMove();
			// SetTargetNode is used instead of StartMove, so these ants walk to a set node.
			Ant.SetTargetNode(MeetingPoint2);
			yield return new WaitForSeconds(antDelay[i]);
			i++;
		}
	}

	private IEnumerator LoseCondition()
	{
		yield return StartCoroutine(DefaultLoseCondition());
		yield return new WaitForSeconds(3f);
		Lose();
	}

	private IEnumerator WinCondition()
	{
		yield return DefaultWinCondition();
		PreWin();
		The.ui.SetCinematicMode(true);
		MoveAllMonstersToRight();
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(hero, "hum_mis_16_ou_01_vince", 2.5f, null, "end"), new DialogConfig(hero, "hum_mis_16_ou_02_vince", 3.5f, null, "end")));
		yield return new WaitForSeconds(1.5f);
		Win();
	}

	/// <summary>
	/// Spawns one large Ent and five small Ents for the computer all at once. None of them is
	/// tracked afterwards.
	/// </summary>
	private IEnumerator Creep1()
	{
		Spawn(MonsterKind.Ent, Player.Computer, CrSpawn3);
		Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn1);
		Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn2);
		Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn4);
		Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn5);
		Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn6);
		yield break;
	}

	/// <summary>
	/// Sends four ants from SpawnPoint1 toward HeroSpawn, one after another. Each ant is
	/// invulnerable until it reaches Antpoint1, which keeps it from being killed before it arrives.
	/// Only after that does the next ant spawn.
	/// </summary>
	private IEnumerator AntWave()
	{
		Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint1);
		Ant.SetScale(0.55f);
		// Invulnerability is set before the HP change, so the ant cannot be hit while it is set
		// up.
		Ant.attackable.SetInvul();
		// The four ants get 50, 65, 100 and 85 HP, with scales 0.55, 0.6, 0.7 and 0.65.
		Ant.attackable.SetMaxHpCinematic(50f);
		Ant.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant, Antpoint1, 1f));
		// The ant becomes damageable only after the wait completes. If this step ran earlier, ants
		// could be killed at the spawn point.
		Ant.attackable.ClearInvul();
		Monster Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint1);
		Ant2.SetScale(0.6f);
		Ant2.attackable.SetInvul();
		Ant2.attackable.SetMaxHpCinematic(65f);
		Ant2.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant2, Antpoint1, 1f));
		Ant2.attackable.ClearInvul();
		Monster Ant3 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint1);
		Ant3.SetScale(0.7f);
		Ant3.attackable.SetInvul();
		Ant3.attackable.SetMaxHpCinematic(100f);
		Ant3.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant3, Antpoint1, 1f));
		Ant3.attackable.ClearInvul();
		Monster Ant4 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint1);
		Ant4.SetScale(0.65f);
		Ant4.attackable.SetInvul();
		Ant4.attackable.SetMaxHpCinematic(85f);
		Ant4.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant4, Antpoint1, 1f));
		Ant4.attackable.ClearInvul();
	}

	/// <summary>
	/// Same four-ant sequence as AntWave, from SpawnPoint2 and checked at Antpoint2.
	/// </summary>
	private IEnumerator AntWave2()
	{
		Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint2);
		Ant.SetScale(0.55f);
		Ant.attackable.SetInvul();
		Ant.attackable.SetMaxHpCinematic(50f);
		Ant.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant, Antpoint2, 1f));
		Ant.attackable.ClearInvul();
		Monster Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint2);
		Ant2.SetScale(0.6f);
		Ant2.attackable.SetInvul();
		Ant2.attackable.SetMaxHpCinematic(65f);
		Ant2.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant2, Antpoint2, 1f));
		Ant2.attackable.ClearInvul();
		Monster Ant3 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint2);
		Ant3.SetScale(0.7f);
		Ant3.attackable.SetInvul();
		Ant3.attackable.SetMaxHpCinematic(100f);
		Ant3.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant3, Antpoint2, 1f));
		Ant3.attackable.ClearInvul();
		Monster Ant4 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint2);
		Ant4.SetScale(0.65f);
		Ant4.attackable.SetInvul();
		Ant4.attackable.SetMaxHpCinematic(85f);
		Ant4.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant4, Antpoint2, 1f));
		Ant4.attackable.ClearInvul();
	}

	/// <summary>
	/// Same four-ant sequence as AntWave, from SpawnPoint3 and checked at Antpoint3.
	/// </summary>
	private IEnumerator AntWave3()
	{
		Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint3);
		Ant.SetScale(0.55f);
		Ant.attackable.SetInvul();
		Ant.attackable.SetMaxHpCinematic(50f);
		Ant.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant, Antpoint3, 1f));
		Ant.attackable.ClearInvul();
		Monster Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint3);
		Ant2.SetScale(0.6f);
		Ant2.attackable.SetInvul();
		Ant2.attackable.SetMaxHpCinematic(65f);
		Ant2.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant2, Antpoint3, 1f));
		Ant2.attackable.ClearInvul();
		Monster Ant3 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint3);
		Ant3.SetScale(0.7f);
		Ant3.attackable.SetInvul();
		Ant3.attackable.SetMaxHpCinematic(100f);
		Ant3.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant3, Antpoint3, 1f));
		Ant3.attackable.ClearInvul();
		Monster Ant4 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint3);
		Ant4.SetScale(0.65f);
		Ant4.attackable.SetInvul();
		Ant4.attackable.SetMaxHpCinematic(85f);
		Ant4.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant4, Antpoint3, 1f));
		Ant4.attackable.ClearInvul();
	}

	/// <summary>
	/// Same four-ant sequence as AntWave, from SpawnPoint4 and checked at Antpoint4. The four waves
	/// run side by side, so up to 16 ants come in total.
	/// </summary>
	private IEnumerator AntWave4()
	{
		Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint4);
		Ant.SetScale(0.55f);
		Ant.attackable.SetInvul();
		Ant.attackable.SetMaxHpCinematic(50f);
		Ant.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant, Antpoint4, 1f));
		Ant.attackable.ClearInvul();
		Monster Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint4);
		Ant2.SetScale(0.6f);
		Ant2.attackable.SetInvul();
		Ant2.attackable.SetMaxHpCinematic(65f);
		Ant2.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant2, Antpoint4, 1f));
		Ant2.attackable.ClearInvul();
		Monster Ant3 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint4);
		Ant3.SetScale(0.7f);
		Ant3.attackable.SetInvul();
		Ant3.attackable.SetMaxHpCinematic(100f);
		Ant3.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant3, Antpoint4, 1f));
		Ant3.attackable.ClearInvul();
		Monster Ant4 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint4);
		Ant4.SetScale(0.65f);
		Ant4.attackable.SetInvul();
		Ant4.attackable.SetMaxHpCinematic(85f);
		Ant4.SetTargetNode(HeroSpawn);
		yield return StartCoroutine(WaitForUnitAppearsAt(Ant4, Antpoint4, 1f));
		Ant4.attackable.ClearInvul();
	}
}
/// <summary>
/// Level 17 has only an intro, the default win and lose watchers, and an outro. It spawns no units
/// of its own.
/// </summary>
internal class Level17scenario : NativeScenario
{
	public Node HeroSpawn;

	public Node MeetingPoint;

	public Node MeetingPoint1;

	public Node MeetingPoint2;

	public Node MonsterSpawn;

	public Node MonsterSpawn1;

	public Node MonsterSpawn2;

	public AudioClip helloSound;

	private Monster MegaCannon;

	protected override void StartScenario()
	{
		hero = SpawnHero(Player.Human, HeroSpawn);
		StartCoroutine(MainScenario());
		StartCoroutine(LoseCondition());
		StartCoroutine(WinCondition());
	}

	/// <summary>
	/// Cinematic mode stays on through the 1.5-second pauses around the intro dialogs. The goal
	/// appears only after control returns to the player.
	/// </summary>
	private IEnumerator MainScenario()
	{
		The.ui.SetCinematicMode(true);
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(hero, "hum_mis_17_in_01_vince", 2.5f, null, "start"), new DialogConfig(hero, "hum_mis_17_in_02_vince", 3.5f, null, "start")));
		yield return new WaitForSeconds(1.5f);
		The.ui.SetCinematicMode(false);
		The.ui.SetGoal("tut_step_07R_goa_02");
	}

	private IEnumerator LoseCondition()
	{
		yield return StartCoroutine(DefaultLoseCondition());
		yield return new WaitForSeconds(3f);
		Lose();
	}

	/// <summary>
	/// Here monsters are moved right before cinematic mode is turned on, the reverse of the order
	/// in levels 15 and 16.
	/// </summary>
	private IEnumerator WinCondition()
	{
		yield return DefaultWinCondition();
		PreWin();
		MoveAllMonstersToRight();
		The.ui.SetCinematicMode(true);
		// All resources are collected before the outro dialog, so the collection happens while the
		// player watches.
		GameLogic.CollectAllResources();
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(hero, "hum_mis_17_ou_01_vince", 2.5f, null, "end")));
		yield return new WaitForSeconds(1.5f);
		// The goal is cleared before Win. Levels 15 and 16 leave theirs set.
		The.ui.ClearGoal();
		Win();
	}
}
