/*
 * An attack that, on biological targets only, tries to add an acid damage over time through
 * DamageOverTimeNonStack.TryAdd using EffectPower, MinHpLeft and EffectDuration, then applies the
 * normal hit.
 */
using UnityEngine;

public class Poison : AttackSpell {
    public DamageOverTimeNonStack effectPrefab;
    public float MinHpLeft = 1f;
	
	public override bool RequiresCaster { get { return false; } }

	protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable target) {
		if (target.HasCategory(UnitCategory.Biological))
		{
			DamageOverTimeNonStack.TryAdd(effectPrefab, config.EffectPower, MinHpLeft, config.EffectDuration, target, BuffType.Acid, caster.player);
		}
		base.Effect(casterPosition, targetPosition, target);
	}

	internal override bool IsBetterTarget(Attackable a, Attackable b) {
		// The acid preference applies only when the two candidates are within 1 unit of each
		// other: the one without acid wins, and otherwise the base rule decides.
		float dist1 = Vector3.Distance(a.Position, b.Position);
		if (dist1 < 1f) { //for better working with acids - now select targets without buff
			bool buffExist1 = a.buffs.HasBuff(BuffType.Acid);
			bool buffExist2 = b.buffs.HasBuff(BuffType.Acid);
			if (buffExist1 && !buffExist2) return false;
			if (!buffExist1 && buffExist2) return true;
		}
		return base.IsBetterTarget(a, b);
	}
}
