/*
 * Sets up a level with two Dragon guards owned by Player.AgainstAll, each on simple AI with
 * movement off. After a dragon's 0.99 health wait ends, it may move. A range coroutine then waits
 * for it at a meeting point, turns its AI off, starts it moving right and waits for it at its
 * spawn node. There the dragon is pinned again, and after 3 seconds its health watch restarts.
 * StartScenario runs the guard setup with the win and lose coroutines.
 */
using System.Collections;
using UnityEngine;

class Nature22Scenario : NativeScenario
{
    public Node HeroSpawn;

    public Node SpawnPoint;

    public Node SpawnPoint1;

    public Node SpawnPoint2;

    public Node MeetingPoint;

    public Node MeetingPoint1;

    public Node MeetingPoint2;

    public AudioClip helloSound;
	private Monster Dragon1;
	private Monster Dragon2;

    protected override void StartScenario() {
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());

		StartCoroutine(Guard());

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

    IEnumerator WinCondition() {
        yield return DefaultWinCondition();
        The.ui.SetCinematicMode(true);
        GameLogic.CollectAllResources();
        The.ui.SetGoal("Good game!");
        MoveAllMonstersToRight();
        Win();
    }

		IEnumerator Guard () {
			Dragon1 = Spawn(MonsterKind.Dragon, Player.AgainstAll, SpawnPoint);
			Dragon1.SetSimpleAi();
			// The AI is enabled, but with AllowMove false the dragon stays at its spawn node until
			// Dragon1HP lifts that.
			Dragon1.ai.AllowMove = false;
			Dragon1.ai.Enable();
			Dragon2 = Spawn(MonsterKind.Dragon, Player.AgainstAll, SpawnPoint1);
			Dragon2.SetSimpleAi();
			Dragon2.ai.AllowMove = false;
			Dragon2.ai.Enable();
			StartCoroutine(Dragon1HP());
			StartCoroutine(Dragon2HP());
			yield break;
		}
		
		/// <summary>
		/// Forms a loop with Dragon1Range: health wait, allow movement, run the range check. Range
		/// restarts this after 3 seconds while the dragon lives.
		/// </summary>
		IEnumerator Dragon1HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(Dragon1.attackable, 0.99f));
			Dragon1.ai.AllowMove = true;
			StartCoroutine(Dragon1Range());
		}
		
		IEnumerator Dragon2HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(Dragon2.attackable, 0.99f));
			Dragon2.ai.AllowMove = true;
			StartCoroutine(Dragon2Range());
		}

		/// <summary>
		/// IsAlive is rechecked after every wait because the dragon can die while waiting. The
		/// meeting-point wait uses argument 12 and the spawn-node wait uses 2. If the dragon is
		/// already dead, only the 3-second wait runs and the loop ends.
		/// </summary>
		IEnumerator Dragon1Range () {
			if (Dragon1.IsAlive()) {
				yield return StartCoroutine(WaitForUnitAppearsAt(Dragon1, MeetingPoint, 12));
				if (Dragon1.IsAlive()) {
					Dragon1.ai.Disable();
					Dragon1.StartMove(GraphDirection.Right);
				}
				
			}
			if (Dragon1.IsAlive()) {					
				yield return StartCoroutine(WaitForUnitAppearsAt(Dragon1, SpawnPoint, 2));
				if (Dragon1.IsAlive()) {
					Dragon1.ai.AllowMove = false;
					Dragon1.ai.Enable();
				}				
			}
			yield return new WaitForSeconds(3);
			if (Dragon1.IsAlive())
			{StartCoroutine(Dragon1HP());}
		}
		
		/// <summary>
		/// Same cycle as Dragon1Range, for Dragon2, using MeetingPoint1 with argument 11 and
		/// SpawnPoint1.
		/// </summary>
		IEnumerator Dragon2Range () {
			if (Dragon2.IsAlive()) {
				yield return StartCoroutine(WaitForUnitAppearsAt(Dragon2, MeetingPoint1, 11));
				if (Dragon2.IsAlive()) {
					Dragon2.ai.Disable();
					Dragon2.StartMove(GraphDirection.Right);					
				}
			}
			if (Dragon2.IsAlive()) {
				yield return StartCoroutine(WaitForUnitAppearsAt(Dragon2, SpawnPoint1, 2));
				if (Dragon2.IsAlive()) {
					Dragon2.ai.AllowMove = false;
					Dragon2.ai.Enable();	
				}										
			}	
			yield return new WaitForSeconds(3);
			if (Dragon2.IsAlive())
			{StartCoroutine(Dragon2HP());}
		}
}
