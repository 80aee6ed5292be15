/*
 * An attack spell that, on each Effect, emits one particle from each shot particle system in its
 * list before applying the base hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class NormalAttack : AttackSpell {
	public string particleEffectTag;

	protected List<ParticleSystem> particleSystemsShot; 

	public override bool WantsTarget { get { return true; } }

	public override bool RequiresCaster { get { return true; } }

	protected internal override void Effect(Vector3 effectPosition, Vector3 victimPosition, Attackable theTarget) {
		if (particleSystemsShot != null) {
			foreach(var ps in particleSystemsShot) {
				ps.Emit(1);
			}
		}
		base.Effect(effectPosition, victimPosition, theTarget);
	}

	/// <summary>
	/// The list is created only when a tag is set, and it starts empty; Effect's null check covers
	/// the untagged case.
	/// </summary>
	public override void ManualStart(SpellContainer spellContainer, PlayerClass player, Attackable caster, MobAnimator animator) {
		base.ManualStart(spellContainer, player, caster, animator);
		if (particleEffectTag != string.Empty) {
			particleSystemsShot = new List<ParticleSystem>();
		}
	}
}
