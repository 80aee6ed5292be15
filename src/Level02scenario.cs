/*
 * Scripts the second human mission. StartScenario spawns the hero and three elf archers, then
 * starts the main, win, lose and hero-HP coroutines. MainScenario spawns the ally Nica, starts her
 * HP monitor, plays the intro once the hero is near her, and then launches Tutorial: a walk to the
 * lumbermill, Nica's construction, lumbermill and tier upgrades, then waves and reinforcements.
 * Nica is shared state, read by Tutorial, GirlHP and the win dialogs, and assigned at the start of
 * MainScenario.
 */
using UnityEngine;
using System.Collections;

class Level02scenario: Tutorial
{
	public BuildingSpawn LumbermillPoint;
	public Node HeroSpawn;
	public Node MeetingPoint;
	public Node CharlieSpawnPoint;
	public Node MonsterSpawn;
	public Node MonsterSpawn1;
	public Node MonsterSpawn2;
	public Node MonsterSpawn3;
	public Node AmbushSpawn;
	public Node AmbushSpawn1;
	public Node AmbushSpawn2;
	public Node AmbushSpawn3;
	public Node AmbushSpawn4;
	public Slot NatureMain;

	Monster Nica;
	bool upgraded;

	protected override void StartScenario()
	{
		hero = SpawnHero(Player.Human, HeroSpawn);

		Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn);
		Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn1);
		Spawn(MonsterKind.ElfArcher, Player.Computer, MonsterSpawn2);

		StartCoroutine(MainScenario());
		StartCoroutine(WinCondition());
		StartCoroutine(LoseCondition());
		StartCoroutine(HeroHP());
	}

	IEnumerator Tutorial()
	{

		yield return StartCoroutine(InitialCinematic());

		yield return StartCoroutine(Tutorial1_LumbermillConstruction(Nica, LumbermillPoint, "hum_mis_02_ig_02_nica"));

		yield return StartCoroutine(Tutorial8_UpgradeLumbermill(LumbermillPoint, hero));
		yield return StartCoroutine(Tutorial2_UpgradeTier(hero, "hum_mis_02_ig_03_vince", "tut_step_07R_goa_02"));

		StartWaves();
		StartCoroutine(Tutorial7_Reinforcements(true));
	}

	/// <summary>
	/// Turns off the cinematic mode that MainScenario switched on. The hero is walked right until
	/// within 5 units of LumbermillPoint.
	/// </summary>
	IEnumerator InitialCinematic()
	{
        The.gameLogic.gui.bottomPanel.UpdateSpellButtons();
        yield return new WaitForSeconds(0.5f);

		var dialog = Dialogs.MakeSimple(new DialogConfig(Nica, "hum_mis_02_ig_01_nica"));
		yield return new WaitForSeconds(0.5f);
		while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, LumbermillPoint.transform.position) > 5)
		{
			The.Players.Local.MoveHero(GraphDirection.Right);
			yield return null;
		}
		yield return new WaitForSeconds(1);
		The.ui.SetCinematicMode(false);
		dialog.Close();
	}

	IEnumerator MainScenario()
	{
		The.ui.SetCinematicMode(true);

		// Nica is spawned with a null node, as an ally with 2500 max HP and auto-heal, trailing
		// the hero at distance 2.5.
		Nica = Spawn(MonsterKind.RevoGirl, Player.HumanAlly, null, false);
		Nica.attackable.SetMaxHpCinematic(2500);
		Nica.attackable.AutoHealSpeed = 50;
		Nica.Follow(hero.graphTraveler, 2.5f);
		// Started before the intro, so her HP is watched from the moment she appears.
		StartCoroutine(GirlHP());
		yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.RevoGirl, 3));

		yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(Nica, "hum_mis_02_in_01_nica", 6, null, "level02_intro"),
			new DialogConfig(hero, "hum_mis_02_in_02_vince", 5.5f, null, "level02_intro"),
			new DialogConfig(Nica, "hum_mis_02_in_03_nica", 2.5f, null, "level02_intro"),
			new DialogConfig(hero, "hum_mis_02_in_04_vince", 3.5f, null, "level02_intro")
		));

		StartCoroutine(Tutorial());
	}

	/// <summary>
	/// Staged reactions to Nica's HP. With 2500 max HP, she comments at 1625 and 1125. At 625 she
	/// becomes invulnerable, retreats left for about 6 seconds, and waits while auto-heal brings
	/// her back to 1250. She then rejoins the hero, and at 1625 her category is restored.
	/// </summary>
	IEnumerator GirlHP()
	{
		yield return new WaitForSeconds(0.05f);
		yield return StartCoroutine(WaitForUnitHpLessPercent(Nica.attackable, 0.65f));

		yield return ShowDialog(new DialogConfig(Nica, "gir_hp_dia_01", 2));

		yield return StartCoroutine(WaitForUnitHpLessPercent(Nica.attackable, 0.45f));

		yield return ShowDialog(new DialogConfig(Nica, "gir_hp_dia_02", 2));

		yield return StartCoroutine(WaitForUnitHpLessPercent(Nica.attackable, 0.25f));

		// AI is disabled so the scripted retreat is not overridden. SetInvul is later undone by
		// RestoreCategory.
		Nica.ai.Disable();
		Nica.attackable.SetInvul();
		Nica.StartMove(GraphDirection.Left);
		yield return ShowDialog(new DialogConfig(Nica, "gir_hp_dia_03", 1.5f));
		yield return new WaitForSeconds(4.5f);
		Nica.StopMove();
		Nica.StartLookAtTarget(hero.attackable);

		yield return StartCoroutine(WaitForUnitHpMorePercent(Nica.attackable, 0.5f));

		Nica.ai.Enable();
		Nica.Follow(hero.graphTraveler, 3);

		yield return ShowDialog(new DialogConfig(Nica, "gir_hp_dia_04", 2));

		yield return StartCoroutine(WaitForUnitHpMorePercent(Nica.attackable, 0.65f));

		Nica.attackable.RestoreCategory();
		// Restarts as a new coroutine, so the whole cycle repeats for the rest of the level.
		StartCoroutine(GirlHP());
	}

	IEnumerator LoseCondition()
	{
		yield return StartCoroutine(DefaultLoseCondition());
		The.ui.SetCinematicMode(true);
		yield return new WaitForSeconds(3);
		Lose();
	}

	IEnumerator WinCondition()
	{
		// Victory ends with the outro dialog between Nica and the hero, followed by Win.
		yield return DefaultWinCondition();
		PreWin();
		MoveAllMonstersToRight();

		yield return new WaitForSeconds(1);
		The.ui.SetCinematicMode(true);
		yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig(Nica, "hum_mis_02_ou_01_nica", 5, null, "win"),
			new DialogConfig(hero, "hum_mis_02_ou_02_vince", 5, null, "win"),
			new DialogConfig(Nica, "hum_mis_02_ou_03_nica", 5, null, "win")));

		yield return new WaitForSeconds(1);
		Win();
	}

	/// <summary>
	/// Overrides OnStartLevel with an empty body.
	/// </summary>
	public override void OnStartLevel()
	{
	}

}
