/*
 * Shows a networked signal effect at the target for config.EffectDuration seconds, then stops its
 * particles. Next it drops a grenade from DropHeight above the target, starting at zero velocity,
 * with a flight time from Utils.GetDropTime. The signal is removed once that time has passed, when
 * the grenade lands.
 */
using UnityEngine;
using System.Collections;

class CallTheBombScript : MonoBehaviour
{
	private const float DropHeight = 15f;
	private const float InitialVelocity = 0f;

	public Transform    SignalEffectPrefab;
	public Transform    grenadePrefab;

	public void ManualStart(Vector3 target, SpellLevelConfig config, PlayerClass caster)
	{
					StartCoroutine(Action(target, config, caster));
	}

	IEnumerator Action(Vector3 target, SpellLevelConfig config, PlayerClass caster)
	{
					Transform signal = NetworkLogic.NetworkInstantiate(SignalEffectPrefab, target, Quaternion.identity);
					yield return new WaitForSeconds(config.EffectDuration);
		
					foreach (ParticleSystem ps in signal.GetComponentsInChildren<ParticleSystem>())
						ps.Stop();

					Transform grenade = NetworkLogic.NetworkInstantiate(grenadePrefab, target + Vector3.up*DropHeight, Quaternion.identity);
					float dropTime = Utils.GetDropTime(DropHeight);
					// A null spell makes the grenade skip releasing any predicted targets.
					grenade.GetComponent<AbstractGrenadeScript>().ManualStart(Vector3.down * InitialVelocity, dropTime, config, caster, null);
					yield return new WaitForSeconds(dropTime);
		
					NetworkLogic.NetworkDestroy(signal.gameObject);
	}
}
