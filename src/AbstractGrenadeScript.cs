/*
 * Flies a grenade along a gravity arc for a set time, then applies the subclass's Effect, spawns
 * an Explosion and destroys the grenade over the network. ManualStart runs only on the casting
 * side. In network games it sends the Fly RPC so other peers move their copy along the same arc,
 * while only the caster's GrenadeProcess applies the effect.
 */
using UnityEngine;
using System.Collections;

public	abstract	class	AbstractGrenadeScript : MonoBehaviour
{
		public Transform Explosion;

		protected		abstract	void	Effect(SpellLevelConfig config, PlayerClass casterPlayer);

		public void ManualStart(Vector3 velocity, float duration, SpellLevelConfig config, PlayerClass caster, Spell spell)
		{
						if (NetworkLogic.IsNetworkGame())
							networkView.RPC("Fly", RPCMode.Others, velocity, duration);
						StartCoroutine(GrenadeProcess(velocity, duration, config, caster, spell));
		}

		[RPC]
		IEnumerator Fly(Vector3 velocity, float duration)
		{
						Timer t = new Timer(duration);
						while (!t.IsEnded())
						{
										// Velocity is updated before position each frame, so the
										// arc depends on frame timing and peers may differ
										// slightly.
										velocity += Physics.gravity*Time.deltaTime;
										transform.position += velocity*Time.deltaTime;
										yield return null;
						}
		}

		IEnumerator GrenadeProcess(Vector3 velocity, float duration, SpellLevelConfig config, PlayerClass caster, Spell spell)
		{
						yield return StartCoroutine(Fly(velocity, duration));
		
						// CallTheBombScript passes null here, so this step is skipped for dropped
						// bombs.
						if (spell != null)
										spell.UnpredictAllTargets();

						Effect(config, caster);

						NetworkLogic.NetworkInstantiate(Explosion, transform.position, Quaternion.identity);
						NetworkLogic.NetworkDestroy(gameObject);
		}

}
