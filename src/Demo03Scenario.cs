/*
 * Spawns the hero and starts the main, lose and win coroutines. MainScenario only starts Creep1,
 * which ends immediately, so the level is decided solely by the default win and lose conditions,
 * with a 2 s pause after PreWin before Win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class Demo03Scenario : NativeScenario 
{
	public Node HeroSpawn;
	
	public Node MeetingPoint;
	public Node MeetingPoint1;
	public Node MeetingPoint2;
	
	public Node MonsterSpawn;
	public Node MonsterSpawn1;
	public Node MonsterSpawn2;


	public AudioClip helloSound;
	
	Monster Mother;

	protected override void StartScenario() 
	{
		hero = SpawnHero(Player.Human, HeroSpawn);
		
				
		StartCoroutine(MainScenario());
		
		
		StartCoroutine(LoseCondition());
		StartCoroutine(WinCondition());
	}
	
	IEnumerator MainScenario()
	{
		StartCoroutine(Creep1());
		yield break;
	}
	
	IEnumerator LoseCondition()
	{
		yield return StartCoroutine(DefaultLoseCondition());
		
		Lose();
	}
	
	IEnumerator WinCondition()
	{
		yield return DefaultWinCondition();
		
        PreWin();
        yield return new WaitForSeconds(2.0f);
        
		Win();
	}

	IEnumerator Creep1()
	{
		yield break;
	}
}
