/*
 * Runs an unattended match between human and nature races: both players get everything unlocked,
 * their default attack researched and skirmish AI at tier 4.5. Fog is off, the human side is
 * computer-controlled, heroes respawn, and the camera follows the local hero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class BotWars2Scenario : NativeScenario
{
	public override InitialProgress HumanPlayer
    {
        get { return DevSetup.HumanRace; }
    }
	public override InitialProgress ComputerPlayer
    {
		get { return DevSetup.NatureRace; }
	}

	protected override void StartScenario()
	{
		The.Players.Human.UnlockAll();
		The.Players.Computer.UnlockAll();
		The.Players.Human.ResearchDefaultAttack(DevSetup.InitialSpells[The.Players.Human.Race]);
		The.Players.Computer.ResearchDefaultAttack(DevSetup.InitialSpells[The.Players.Computer.Race]);
		The.Players.Local.Vision.DisableFog();
		The.gameLogic.AddSkirmishAI(The.Players.Human, new SkirmishConfig() {InitialTier = 4.5f});
		The.gameLogic.AddSkirmishAI(The.Players.Computer, new SkirmishConfig() {InitialTier = 4.5f});
		The.Players.Human.Control = PlayerControl.Computer;
		StartCoroutine(RespawnHero(The.Players.Human));
		StartCoroutine(RespawnHero(The.Players.Computer));
		The.gameLogic.cameraScroller.FollowHero(The.Players.Local.Hero);
	}

	IEnumerator Test()
	{
		int x = 0;
		while (true)
		{
			for (int i = 0; i < 10; ++i)
				x++;
			yield return null;
		}
	}
}
