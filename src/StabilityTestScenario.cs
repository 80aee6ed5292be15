/*
 * Stress-tests unit spawning. It first turns off fog, then tests five chosen kinds, then every
 * MonsterKind except Zero, so those five are tested twice. For each kind it clears all monsters,
 * spawns 30 computer units one per frame in a line along the left-to-right edge, and shows the
 * unit count. It then waits for a key press or a finished touch before going on. At the end it
 * spawns a hero that shows a pass dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StabilityTestScenario : NativeScenario
{

	public Texture2D PlayIccon;

	float lastPos;

	protected	override	void	StartScenario()
	{
					The.Players.Local.Vision.DisableFog();
					StartCoroutine(AddUnits());
	}

	IEnumerator AddUnits()
	{
					yield return StartCoroutine(TestUnit(MonsterKind.SteamHero));
					yield return StartCoroutine(TestUnit(MonsterKind.RevoGirl));
					yield return StartCoroutine(TestUnit(MonsterKind.Hammer));
					yield return StartCoroutine(TestUnit(MonsterKind.Scorpion));
					yield return StartCoroutine(TestUnit(MonsterKind.ElfArcher));

					foreach (MonsterKind unit in System.Enum.GetValues(typeof(MonsterKind)))
						if (unit != MonsterKind.Zero)
							yield return StartCoroutine(TestUnit(unit));

					Monster hero = SpawnHero(Player.Human, null);
					ShowDialog(new DialogConfig(hero, "Test passed", 10, null));
	}

	IEnumerator TestUnit(MonsterKind unit)
	{
				RemoveMobs();
					Debug.Log(unit);
					for (int i = 0; i < 30; i++)
					{
						Add(unit);

						DisplyaUnitCount(unit.ToString());

						yield return null;
					}
					// Waits until any key is held or any touch reaches the Ended phase.
					while (!Input.anyKey && The.gameLogic.inputManager.Touches.All(x => x.phase != TouchPhase.Ended))
						yield return null;
	}

	private void RemoveMobs()
	{
					// A copy is iterated because destroying monsters may change the cell lists
					// while the loop runs.
					foreach (Attackable a in new List<Attackable>(The.Cells.GetAllUnits()))
					{
									if (a.monster != null)
										a.monster.Destroy();
					}
					// Resets the spawn line to the left end for the next kind.
					lastPos = 0;
	}

	void	Add(MonsterKind monsterKind)
	{
					Monster monster = Spawn(monsterKind, Player.Computer, The.AllGraph.Left, true, 1, true);

					Edge edge = The.AllGraph.Left.GetEdge(The.AllGraph.Right);
					monster.graphTraveler.SetGraphPosition(new GraphPosition(edge, The.AllGraph.Left, lastPos));
					// Positions are fractions of the edge, so units are 0.6 world units apart. On
					// an edge 12 long, each step is 0.05.
					lastPos += 0.6f / edge.Length;
		
	}

	static void	DisplyaUnitCount(string s)
	{
					HashSet<MonsterKind>  unitKinds = new HashSet<MonsterKind>();
					int count = 0;
					foreach (Monster unit in GameObject.FindObjectsOfType(typeof(Monster)))
					{
									++count;
									unitKinds.Add(unit.MonsterKind);
					}
					// Shows "total/distinct kinds name", counting every Monster in the scene,
					// including the hero.
					The.ui.messages.Add(string.Format("{0}/{1} {2}", count, unitKinds.Count, s), MessageKind.SubCentred, "unitCount", 1f, null);
	}
}
