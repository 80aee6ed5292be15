/*
 * Runs the earthquake. It makes config.MaxFireAngle shakes spread evenly over config.Duration.
 * Each shake plays the sound, shakes the camera and hits every fitting unit. At the end the object
 * destroys itself over the network.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EarthquakeScript : MonoBehaviour
{
	public SoundPool AttackSound;

	public void ManualStart(PlayerClass player, SpellLevelConfig config)
	{
					StartCoroutine(Action(player, config));
	}

	IEnumerator Action(PlayerClass player, SpellLevelConfig config)
	{
					// Example: Duration 6 and MaxFireAngle 3 give 2 seconds between shakes.
					float delayBetweenShots = config.Duration / config.MaxFireAngle;

					for (int i = 0; i < config.MaxFireAngle; i++)
					{
									AttackSound.PlayGLobal();
									if (NetworkLogic.IsNetworkGame())
										networkView.RPC("ShakeSoundRPC", RPCMode.Others);
									The.gameLogic.cameraScroller.Shake(delayBetweenShots, 0.25f);

									foreach (Attackable victim in The.Cells.GetAllUnits())
									{
													if (!config.FitCategory(player, victim))
														continue;

													victim.Hit(config.GetDamage(victim), config.DamageEffects, null, player);
									}

									yield return new WaitForSeconds(delayBetweenShots);
					}
					NetworkLogic.NetworkDestroy(gameObject);
	}

	[RPC]
	private	void	ShakeSoundRPC()
	{
					AttackSound.PlayGLobal();
	}
}
