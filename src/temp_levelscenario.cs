/*
 * Runs a sandbox level. The hero gets 25000 cinematic HP and fast auto-heal, a RevoGirl and a
 * following Atara are spawned, and the level is won automatically after 300 s. A small allied girl
 * follows the hero. GirlHP and GirlFollow each restart themselves at their end, so both loop for
 * the rest of the level. They share the GirlRun flag: GirlHP sets it while the girl flees, and
 * GirlFollow reads it so it does not speed her back toward the hero during that time.
 */
using System.Collections;
using UnityEngine;

class temp_levelscenario : NativeScenario 
{
	public Node HeroSpawn;

	public Node MeetingPoint;
	public Node MeetingPoint1;
	public Node MeetingPoint2;

	public Node MonsterSpawn;
	public Node MonsterSpawn1;
	public Node MonsterSpawn2;
	
	public Node unit01;
	public Node unit02;
	public Node unit03;
	public Node unit04;
	public Node unit05;
	public Node unit06;
	public Node unit07;
	public Node unit08;
	public Node unit09;
	public Node unit10;
	public Node unit11;
	public Node unit12;
	public Node unit13;
	public Node unit14;
	public Node unit15;

	public AudioClip helloSound;

	public Node weaponDrop;
	public Transform weaponPrefab;
	
	protected override void StartScenario() 
	{
		hero = SpawnHero(Player.Human, HeroSpawn);

		StartCoroutine(MainScenario());
		StartCoroutine(LittleGirl());
	}

	IEnumerator MainScenario()
	{
		hero.attackable.SetMaxHpCinematic(25000); 
		hero.attackable.AutoHealSpeed = 750; 

		Monster Girl1 = Spawn(MonsterKind.RevoGirl, Player.Computer, unit01, true, null, true); 
		Girl1.attackable.SetMaxHpCinematic(10000);


		Monster Atara1 = Spawn(MonsterKind.Atara, Player.Computer, unit03, false, null, true);
		Atara1.SetSimpleAi();
		Atara1.ai.Enable();
		Atara1.Follow(hero.graphTraveler, 3);
		
		yield return new WaitForSeconds(300.0f);
		Win();
		


	}
	
	IEnumerator LoseCondition()
	{
		yield return StartCoroutine(DefaultLoseCondition());
		Lose();
	}

	Monster girl;
	public bool GirlRun;
	IEnumerator LittleGirl()
	{
		girl = Spawn(MonsterKind.RevoGirlSmall, Player.HumanAlly, HeroSpawn, false, null, true);
		GirlRun = false;
		girl.graphTraveler.SetSpeed(1.5f);
		girl.SpellContainer.AllowNextSpell = false;
		girl.attackable.SetMaxHpCinematic(3000);
		girl.attackable.AutoHealSpeed = 50; 
		girl.ai.Disable();
		girl.healthBar.visible = false;
		girl.Follow(hero.graphTraveler, 1.5f);
		StartCoroutine(GirlHP());
		StartCoroutine(GirlFollow());
		yield break;
	}
	
	IEnumerator GirlHP()
	{
		yield return new WaitForSeconds(.5f);
		// Triggers on any real damage: with 3000 max HP the threshold is 2997, so losing more than
		// 3 HP starts the flee.
		yield return StartCoroutine(WaitForUnitHpLessPercent(girl.attackable, .999f));
		GirlRun = true;
		girl.Unfollow();
		girl.graphTraveler.SetSpeed(2.5f);
		// Random.Range with int arguments excludes the upper bound, so it returns 0 or 1 and each
		// line has a 50% chance.
		if (Random.Range(0,2) == 1) ShowDialog(new DialogConfig(girl, "gir_hp_dia_05", 2));
		else ShowDialog(new DialogConfig(girl, "gir_hp_dia_06", 2));
		// Invulnerable, she runs to MeetingPoint at speed 2.5 for 5 s, then stops and faces the
		// hero until auto-heal brings her back above 99.9%.
		girl.attackable.SetInvul();
		girl.SetTargetNode(MeetingPoint);
		yield return new WaitForSeconds(5);
		girl.StopMove();
		girl.StartLookAtTarget(hero.attackable);
		yield return new WaitForSeconds(1);
		yield return StartCoroutine(WaitForUnitHpMorePercent(girl.attackable, .999f));
		if (Random.Range(0, 2) == 1) yield return ShowDialog(new DialogConfig(girl, "gir_hp_dia_07", 2));
		else yield return ShowDialog(new DialogConfig(girl, "gir_hp_dia_08", 2));
		GirlRun = false;
		girl.graphTraveler.SetSpeed(1.5f);
		girl.Follow(hero.graphTraveler, 1.5f);
		// Waits for the hero to rejoin her before restoring her category and starting a new GirlHP
		// to watch for the next hit.
		yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.RevoGirlSmall, 3));
		girl.attackable.RestoreCategory();
		StartCoroutine(GirlHP());
		

	}
	
	
	IEnumerator GirlFollow()
	{
		// Each pass checks whether a hero exists, is over 2 units away, and the girl is not
		// fleeing. If so, her speed is raised to 3.5 until the hero is near, then set back to 1.5.
		// Otherwise the pass waits 1 s. Either way it pauses 2 s more and starts a new pass.
		if (The.Players.Local.Hero != null &&
		    Vector3.Distance(The.Players.Local.Hero.transform.position, girl.transform.position) > 2 && !GirlRun)
		{
			girl.graphTraveler.SetSpeed(3.5f);
			yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.RevoGirlSmall, 3));
			girl.graphTraveler.SetSpeed(1.5f);
		}
		else
			yield return new WaitForSeconds(1);

		yield return new WaitForSeconds(2);
		StartCoroutine(GirlFollow());
	}
	
}
