/*
 * Scripts the first human mission as a set of Unity coroutines. StartScenario places the hero and
 * idle enemy ants and archers at scene nodes, shortens the hero's healing cooldown, then starts
 * the lose, win, tutorial and hero-HP coroutines side by side. Tutorial runs its steps strictly in
 * order: an intro walk to the lumbermill, building and tier upgrade, recruiting revo girls,
 * following the lead girl to a second lumbermill, shooting practice against ant waves, then
 * reinforcements. The.ui.AllowHeroMove is the shared switch that holds the hero in place during
 * these steps; the camera-follow loop ends only once it is set back to true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


class Level01Scenario : Tutorial
{
	public Node HeroSpawn;
	public BuildingSpawn LumbermillPoint;
	public BuildingSpawn SecondLumbermillPoint;
	public Node ShootTraningPoint;
	public Node ShootTraningSpawnPoint;
	public Node ShootTraningSpawnPoint2;
	public Node girlsStopPoint;
	public Node AntMove;
	public List<Node> IdleAnts;
	public List<Node> IdleArchers;

    protected override void StartScenario()
    {
		hero = SpawnHero(Player.Human, HeroSpawn);

		SetHealingCooldown(0.3f);

		foreach (var ant in IdleAnts)
		{
			Spawn(MonsterKind.GiantAntSmall, Player.Computer, ant);
		}
		foreach (var archer in IdleArchers)
		{
			Spawn(MonsterKind.ElfArcher, Player.Computer, archer);
		}

		StartCoroutine(LoseCondition());
		StartCoroutine(WinCondition());
		StartCoroutine(Tutorial());
        StartCoroutine(HeroHP());
    }

	/// <summary>
	/// Reads hero, so it must run after SpawnHero has assigned it. It clones OriginalConfig rather
	/// than editing the live config, changes only CooldownDelay, and installs the result through
	/// MakeLevel(1).
	/// </summary>
	void SetHealingCooldown(float newCooldown)
	{
		var spell = hero.SpellContainer.Get(SpellKind.Healing);
		var config = spell.config.OriginalConfig.Clone();
		config.CooldownDelay = newCooldown;
		spell.config = config.MakeLevel(1);
	}

	/// <summary>
	/// Runs once per frame until the hero is allowed to move again. It tracks the lead friendly
	/// non-hero unit, keeps the camera on it, and builds the second lumbermill when that unit gets
	/// close.
	/// </summary>
	IEnumerator FollowCameraByRevogirlsToLumbermill()
	{
		The.ui.AllowHeroMove = false;

		Monster firstGirl = null;
		bool lumbermillDone = false;
		Timer helpTimeout = null;
		while (!The.ui.AllowHeroMove)
		{
			if (firstGirl == null || !firstGirl.IsAlive())
			{
				Monster closestFriendlyToBase = null;
				foreach (var unit in The.Cells.GetAllUnitsForPlayer(The.Players.Local))
				{
					if (unit.monster != null && !unit.monster.IsHero)
					{
						// The largest x wins; for units at x=3 and x=7, the one at 7 becomes the
						// lead.
						if (closestFriendlyToBase == null || unit.Position.x > closestFriendlyToBase.attackable.Position.x)
							closestFriendlyToBase = unit.monster;
					}
				}

				if (closestFriendlyToBase != null)
				{
					The.ui.CameraFollowHero(closestFriendlyToBase, 1, 2);
					firstGirl = closestFriendlyToBase;
				}
				else
				{
					// When there is no friendly non-hero unit, the camera falls back to the hero.
					// The search repeats on the next frame.
					The.ui.CameraFollowHero(hero, 1, 2);
				}
			}
			if (firstGirl != null)
			{
				// Releases the hero once the lead girl drops below 90% HP or 10 seconds after her
				// lumbermill is built, whichever comes first.
				if (firstGirl.attackable.HpPercent < 0.9f || (helpTimeout != null && helpTimeout.IsEnded()))
				{
					yield return ShowDialog(new DialogConfig(firstGirl, "hum_mis_01_ig_14_revo", 2));
					The.ui.AllowHeroMove = true;

					yield return new WaitForSeconds(1);
					The.ui.CameraFollowHero(hero, 1, 2);
				}
				// lumbermillDone limits this branch to one run. It fires when the girl is within 4
				// units of SecondLumbermillPoint.
				if (!lumbermillDone && Vector3.Distance(firstGirl.attackable.Position, SecondLumbermillPoint.transform.position) < 4)
				{
					firstGirl.ai.Disable();
					firstGirl.StopMove();
					The.ui.CameraFollow(SecondLumbermillPoint.transform, 1, 2);
					// Her AI is off while she builds. This blocker on her holds friendly ground
					// units moving right, and it is destroyed once construction finishes.
					var blocker = firstGirl.gameObject.AddComponent<Blocker>();
					blocker.offsetDirection = GraphDirection.Left;
					blocker.includeCategory = UnitCategory.Ground;
					blocker.blockDirection = GraphDirection.Right;
					blocker.blockFriendlies = true;
					blocker.offsetDistance = 1;

					// Grants 200 wood so the construction step can be paid for.
					The.Players.Local.Increase(ResourceType.Wood, 200);
					The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, false, true);
					yield return StartCoroutine(Tutorial1_LumbermillConstruction(firstGirl, SecondLumbermillPoint, "hum_mis_01_ig_13_nica"));

					helpTimeout = new Timer(10);
					lumbermillDone = true;
					Destroy(blocker);
					firstGirl.ai.Enable();
					// If the girl died during construction, the goal reveal is skipped.
					if (firstGirl.IsAlive())
					{
						The.ui.CameraFollow(firstGirl.transform, 1, 2);
						yield return StartCoroutine(ShowGoal(firstGirl));
						The.ui.CameraFollow(firstGirl.transform, 1, 2);
					}

				}
			}
			yield return null;
		}
	}

	IEnumerator Tutorial()
	{
		The.ui.AllowHeroMove = false;
		yield return StartCoroutine(InitialCinematic());

		The.ui.AllowHeroMove = false;
		yield return StartCoroutine(Tutorial1_LumbermillConstruction(hero, LumbermillPoint, "hum_mis_01_tut_01"));

		yield return StartCoroutine(Tutorial2_UpgradeTier(hero, "hum_mis_01_tut_02", "tut_step_07R_goa_02"));
		The.ui.AllowHeroMove = false;

		// The research step is only shown when units are not researched automatically.
		if (!GlobalSetup.AllowAutoResearchUnits)
		{
			yield return StartCoroutine(Tutorial3_ResearchRevoGirls());
		}

		yield return StartCoroutine(BuildFirstRevogirl(hero));
		// These two are not awaited, so they run alongside the camera-follow loop.
		StartCoroutine(BuildSecondRevogirl());
		StartCoroutine(StopGirlsUntilHeroMove());

		
		//CAMERA FOLLOW BY REVO GIRLS && STOP ON HP LOSE
		yield return StartCoroutine(FollowCameraByRevogirlsToLumbermill());
		yield return StartCoroutine(WaitForDialogClose());

		yield return StartCoroutine(Tutorial5_HeroMove(hero, HeroSpawn));
		yield return StartCoroutine(WaitForHeroAppearsAt(ShootTraningPoint, 8));

		// The loop count comes from hero Energy, checked on every pass. With Energy 3, it spawns
		// three pairs of ants, each with 20 max HP; the shoot tutorial plays once, after the first
		// pair.
		for (int i = 0; i < hero.attackable.Energy; i++)
		{
			var Ant1 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, ShootTraningSpawnPoint, false);
			Ant1.SetTargetNode(AntMove);
			Ant1.attackable.SetMaxHpCinematic(20);
			yield return new WaitForSeconds(0.5f);
			var Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, ShootTraningSpawnPoint2, false);
			Ant2.SetTargetNode(AntMove);
			Ant2.attackable.SetMaxHpCinematic(20);
			yield return new WaitForSeconds(0.8f);
			if (i == 0)
			{
				yield return StartCoroutine(Tutorial7_HeroShoot(hero, hero));
			}
		}

		yield return StartCoroutine(Tutorial7_Reinforcements(true));
	}

	/// <summary>
	/// Attaches a blocker to an edge at girlsStopPoint. It holds friendly ground units moving right
	/// until the hero comes within 4 units. The blocker is then detached from the edge before it is
	/// destroyed.
	/// </summary>
	IEnumerator StopGirlsUntilHeroMove()
	{
		var blocker = girlsStopPoint.gameObject.AddComponent<Blocker>();
		blocker.blockDirection = GraphDirection.Right;
		blocker.blockFriendlies = true;
		blocker.includeCategory = UnitCategory.Ground;

		var stopEdge = girlsStopPoint.GetAnyEdge();
		stopEdge.AddObject(blocker);
		yield return StartCoroutine(WaitForHeroAppearsAt(girlsStopPoint, 4));
		stopEdge.RemoveObject(blocker);
		Destroy(blocker);
	}

    /// <summary>
    /// The hero is pushed right every frame until within 5 units of LumbermillPoint, or until the
    /// hero no longer exists. The dialog stays open 2 seconds longer.
    /// </summary>
    IEnumerator InitialCinematic()
	{
		The.gameLogic.gui.bottomPanel.UpdateSpellButtons();
		The.ui.SetCinematicMode(true);
		yield return new WaitForSeconds(0.5f);

		yield return ShowDialog(new DialogConfig(hero, "hum_mis_01_in_01_vince", 2));
		var dialog = Dialogs.MakeSimple(new DialogConfig(hero, "hum_mis_01_in_02_vince"));
		while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, LumbermillPoint.transform.position) > 5)
		{
			The.Players.Local.MoveHero(GraphDirection.Right);
			yield return null;
		}
		yield return new WaitForSeconds(2);
		dialog.Close();
		The.ui.SetCinematicMode(false);

	}

	IEnumerator ShowGoal(Monster speaker)
	{

		// Not yielded, so the dialog stays up while the camera pans to the enemy main building.
		ShowDialog(new DialogConfig(speaker, "hum_mis_01_tut_03", 8));
		yield return new WaitForSeconds(2);

		var natureMain = The.gameLogic.FindAnyBuilding(Player.Computer, BuildingRole.Main);
		The.ui.CameraFollow(natureMain.transform, 30f, 0f);
		// The camera stays locked on the enemy base for about 5 seconds, with a vision radius of
		// 10 revealed around it.
		The.ui.LockCamera();
		The.Players.Human.Vision.UpdateVision(natureMain.transform, 10);
		yield return new WaitForSeconds(2);
		The.ui.SetGoal("tut_step_07R_goa_02");
		yield return new WaitForSeconds(3);

		The.ui.UnlockCamera();
	}

	/// <summary>
	/// After the default lose check passes, 3 seconds of cinematic mode run before Lose.
	/// </summary>
	IEnumerator LoseCondition()
	{
		yield return StartCoroutine(DefaultLoseCondition());
		The.ui.SetCinematicMode(true);
		yield return new WaitForSeconds(3);
		Lose();
	}

	/// <summary>
	/// On victory, all monsters are marched right under cinematic mode, and Win follows 3 seconds
	/// later.
	/// </summary>
	IEnumerator WinCondition()
	{
		yield return DefaultWinCondition();
		PreWin();

		The.ui.SetCinematicMode(true);
		The.ui.SetGoal("win_goa_01");
		MoveAllMonstersToRight();

		yield return new WaitForSeconds(3);
		Win();
	}
}
