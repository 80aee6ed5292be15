/*
 * Starts a scene that only turns off the local player's fog.
 */
using UnityEngine;

public class EmptyScenario : NativeScenario
{
	protected override void StartScenario()
	{
		The.Players.Local.Vision.DisableFog();
	}
}
