/*
 * A caster-only spell that refills the caster's energy to its maximum after a delay taken from the
 * owner's ReloadSpeed skill. It can be cast only when no reload is pending and the caster lacks
 * the energy for a SteamShot, and Cancel stops a pending refill.
 */
using System.Collections;
using UnityEngine;

class ReloadSpell : Spell
{
	/// <summary>
	/// Set while the delayed refill is pending; it makes CheckCaster fail, so a reload cannot be
	/// started again.
	/// </summary>
	private bool reloading = false;
	public override bool WantsTarget { get { return false; } }

	public override bool RequiresCaster { get { return true; } }

	public override bool CanBeTargeted(Attackable victim) {
		return true;
	}

    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
		reloading = true;
		// Started by name so that Cancel can stop it with StopCoroutine under the same name.
		StartCoroutine ("ReloadWithDelay");
	}

	private IEnumerator ReloadWithDelay() {
		var customReloadSpeed = caster.player.sessionPlayer.GetSkillValue(SkillKind.ReloadSpeed, 0);
		yield return new WaitForSeconds(customReloadSpeed);
		caster.SetEnergy(caster.config.MaxEnergy);
		reloading = false;
	}

	internal override bool IsBetterTarget(Attackable a, Attackable b) {
        return false;
    }

	public override void Cancel() {
		base.Cancel();
		StopCoroutine("ReloadWithDelay");
		reloading = false;
	}

	public override bool CheckCaster()
	{
		if(!reloading && base.CheckCaster())
		{
			var flameThrowerSpell = caster.monster.SpellContainer.Get(SpellKind.SteamShot);

			// The 0.0001 slack counts energy just below the cost as enough; a reload is allowed
			// only when energy is short.
			var hasEnergy = caster.Energy + 0.0001f >= flameThrowerSpell.CastCost[ResourceType.Energy];

			return !hasEnergy;
		}
		return false;
	}
}
