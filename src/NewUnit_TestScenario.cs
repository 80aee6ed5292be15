/*
 * Spawns the human hero and a single computer Hammer.
 */
using UnityEngine;

class NewUnit_TestScenario : NativeScenario
{
	protected override void StartScenario()
	{
		SpawnHero(Player.Human);
		Spawn(MonsterKind.Hammer, Player.Computer, null, false, null, true);
	}
}
