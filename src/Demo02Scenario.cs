/*
 * Plays a wave level: once the hero reaches MeetingPoint, four ant-wave coroutines and a creep
 * group start together. Each wave spawns four small giant ants one at a time at its own spawn
 * node. Each ant is scaled, made invulnerable and given a cinematic max HP; it loses
 * invulnerability only after reaching that wave's Antpoint, and only then does the next ant spawn.
 * The four wave methods differ only in the spawn node and the target node. Win and lose run in
 * parallel coroutines that are independent of the waves.
 */
using System.Collections;
using UnityEngine;

class Demo02Scenario : NativeScenario 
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
	
	protected override void StartScenario() 
	{
		hero = SpawnHero(Player.Human, HeroSpawn);
		StartCoroutine(MainScenario());
		StartCoroutine(LoseCondition());
		StartCoroutine(WinCondition());
	}
	
	IEnumerator MainScenario()
	{
		yield return StartCoroutine(WaitForHeroAppearsAt(MeetingPoint, 3));

		// None of these are awaited, so all five run concurrently and MainScenario ends right
		// after starting them.
		StartCoroutine(AntWave());
		StartCoroutine(AntWave2());
		StartCoroutine(AntWave3());
		StartCoroutine(AntWave4());
		StartCoroutine(Creep1());

	}
	
	IEnumerator LoseCondition()
	{
		yield return StartCoroutine(DefaultLoseCondition());
		Lose();
	}
	
	IEnumerator WinCondition()
	{
		// Once the default win check passes, PreWin runs and a 2 s pause follows before Win.
		yield return DefaultWinCondition();
        
		PreWin();
        yield return new WaitForSeconds(2.0f);
        
		Win();
	}

	/// <summary>
	/// Places one Ent at CrSpawn3 and an EntSmall at each of the other five CrSpawn nodes, all in
	/// the same frame; yield break then ends the coroutine at once.
	/// </summary>
	IEnumerator Creep1()
	{
		Monster E1 = Spawn(MonsterKind.Ent, Player.Computer, CrSpawn3, true, null, true);

		Monster E11 = Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn1, true, null, true);
		Monster E12 = Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn2, true, null, true);
		Monster E13 = Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn4, true, null, true);
		Monster E14 = Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn5, true, null, true);
		Monster E15 = Spawn(MonsterKind.EntSmall, Player.Computer, CrSpawn6, true, null, true);
		yield break;

	}



	/// <summary>
	/// Ant sizes and HP in spawn order: 0.55/50, 0.6/65, 0.7/100, 0.65/85, so the larger ants carry
	/// more HP.
	/// </summary>
	IEnumerator AntWave()
	{
		Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint1, false, null, true);
		Ant.SetScale(.55f);
		Ant.attackable.SetInvul();
		Ant.attackable.SetMaxHpCinematic(50); 

		
		// The ant stays invulnerable until it arrives. If it never reaches Antpoint1, this wave
		// stops here and the remaining ants never spawn.
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant, Antpoint1, 1));
		Ant.attackable.ClearInvul();
		
		Monster Ant1 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint1, false, null, true);
		Ant1.SetScale(.6f);
		Ant1.attackable.SetInvul();
		Ant1.attackable.SetMaxHpCinematic(65); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant1, Antpoint1, 1));
		Ant1.attackable.ClearInvul();		
		
		Monster Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint1, false, null, true);
		Ant2.SetScale(.7f);
		Ant2.attackable.SetInvul();
		Ant2.attackable.SetMaxHpCinematic(100); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant2, Antpoint1, 1));
		Ant2.attackable.ClearInvul();	
		
		Monster Ant3 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint1, false, null, true);
		Ant3.SetScale(.65f);
		Ant3.attackable.SetInvul();
		Ant3.attackable.SetMaxHpCinematic(85); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant3, Antpoint1, 1));
		Ant3.attackable.ClearInvul();		
	}	

	/// <summary>
	/// Same sequence as AntWave, using SpawnPoint2 and Antpoint2.
	/// </summary>
	IEnumerator AntWave2()
	{
		Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint2, false, null, true);
		Ant.SetScale(.55f);
		Ant.attackable.SetInvul();
		Ant.attackable.SetMaxHpCinematic(50); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant, Antpoint2, 1));
		Ant.attackable.ClearInvul();
		
		Monster Ant1 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint2, false, null, true);
		Ant1.SetScale(.6f);
		Ant1.attackable.SetInvul();
		Ant1.attackable.SetMaxHpCinematic(65); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant1, Antpoint2, 1));
		Ant1.attackable.ClearInvul();		
		
		Monster Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint2, false, null, true);
		Ant2.SetScale(.7f);
		Ant2.attackable.SetInvul();
		Ant2.attackable.SetMaxHpCinematic(100); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant2, Antpoint2, 1));
		Ant2.attackable.ClearInvul();	
		
		Monster Ant3 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint2, false, null, true);
		Ant3.SetScale(.65f);
		Ant3.attackable.SetInvul();
		Ant3.attackable.SetMaxHpCinematic(85); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant3, Antpoint2, 1));
		Ant3.attackable.ClearInvul();		
	}	

	/// <summary>
	/// Same sequence as AntWave, using SpawnPoint3 and Antpoint3.
	/// </summary>
	IEnumerator AntWave3()
	{
		Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint3, false, null, true);
		Ant.SetScale(.55f);
		Ant.attackable.SetInvul();
		Ant.attackable.SetMaxHpCinematic(50); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant, Antpoint3, 1));
		Ant.attackable.ClearInvul();
		
		Monster Ant1 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint3, false, null, true);
		Ant1.SetScale(.6f);
		Ant1.attackable.SetInvul();
		Ant1.attackable.SetMaxHpCinematic(65); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant1, Antpoint3, 1));
		Ant1.attackable.ClearInvul();		
		
		Monster Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint3, false, null, true);
		Ant2.SetScale(.7f);
		Ant2.attackable.SetInvul();
		Ant2.attackable.SetMaxHpCinematic(100); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant2, Antpoint3, 1));
		Ant2.attackable.ClearInvul();	
		
		Monster Ant3 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint3, false, null, true);
		Ant3.SetScale(.65f);
		Ant3.attackable.SetInvul();
		Ant3.attackable.SetMaxHpCinematic(85); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant3, Antpoint3, 1));
		Ant3.attackable.ClearInvul();		
	}	

	/// <summary>
	/// Same sequence as AntWave, using SpawnPoint4 and Antpoint4.
	/// </summary>
	IEnumerator AntWave4()
	{
		Monster Ant = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint4, false, null, true);
		Ant.SetScale(.55f);
		Ant.attackable.SetInvul();
		Ant.attackable.SetMaxHpCinematic(50); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant, Antpoint4, 1));
		Ant.attackable.ClearInvul();
		
		Monster Ant1 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint4, false, null, true);
		Ant1.SetScale(.6f);
		Ant1.attackable.SetInvul();
		Ant1.attackable.SetMaxHpCinematic(65); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant1, Antpoint4, 1));
		Ant1.attackable.ClearInvul();		
		
		Monster Ant2 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint4, false, null, true);
		Ant2.SetScale(.7f);
		Ant2.attackable.SetInvul();
		Ant2.attackable.SetMaxHpCinematic(100); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant2, Antpoint4, 1));
		Ant2.attackable.ClearInvul();	
		
		Monster Ant3 = Spawn(MonsterKind.GiantAntSmall, Player.Computer, SpawnPoint4, false, null, true);
		Ant3.SetScale(.65f);
		Ant3.attackable.SetInvul();
		Ant3.attackable.SetMaxHpCinematic(85); 
		
		
		yield return StartCoroutine(WaitForUnitAppearsAt( Ant3, Antpoint4, 1));
		Ant3.attackable.ClearInvul();		
	}
}
