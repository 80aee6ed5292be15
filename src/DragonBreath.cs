using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Channelled breath with no target. For config.Duration it keeps the shooting animation on and,
/// every 0.3 seconds, tries to set burning on each enemy in range and angle. Effect runs only for
/// the enemies that DamageOverTimeNonStack.TryAdd accepts. GetVictims applies the same filter as a
/// preview.
/// </summary>
class DragonBreath : AttackSpell {

    public DamageOverTimeNonStack effectPrefab;

    public override TouchInputKind RequiresTouchInput {
        get {
            return TouchInputKind.None;
        }
    }
    public override bool RequiresCaster {
        get {
            return true;
        }
    }
    public override bool WantsTarget {
        get {
            return false;
        }
    }

    protected override IEnumerator SpellAction(Attackable target) {
        var time = new Timer(config.Duration);

        while (!time.IsEnded()) {
            // A dead caster cancels the channel at once, with no cooldown.
            if (!caster.IsAlive()) {
                Cancel();
                yield break;
            }
            animator.Shooting(animatorSpellKind, true);
            // The wait comes before each sweep, so the first burn lands 0.3 seconds in. One more
            // sweep can run after the timer ends during a wait.
            yield return new WaitForSeconds(0.3f);
            foreach (Attackable otherMob in The.Cells.GetEnemiesInRange(caster, config.AttackRange)) {
                if (CanBeTargeted(otherMob) && IsInRange(otherMob) && IsInAngle(otherMob.transform)) {
                    // EffectPower times the category bonus, e.g. power 10 with a bonus of 1.5
                    // gives 15.
                    var totalDamagedHP = config.EffectPower * config.DamageKoef.GetBonus(otherMob.Category, 1);
                    if (DamageOverTimeNonStack.TryAdd(effectPrefab, totalDamagedHP, 0, config.EffectDuration, otherMob, BuffType.Burning, caster.player)) {
                        target = otherMob;
                        Effect(caster.Position, target.Position, otherMob);
                    }
                }
            }
        }
        animator.Shooting(animatorSpellKind, false);
        yield return StartCoroutine(DoCooldown());
    }
    /// <summary>
    /// Lists who a channel would hit, with the damage each would take. Enemies already burning are
    /// left out.
    /// </summary>
    public override List<KeyValuePair<Attackable, float>> GetVictims(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
        var rtn = new List<KeyValuePair<Attackable, float>>();
        foreach (Attackable otherMob in The.Cells.GetEnemiesInRange(caster, config.AttackRange)) {
            if (CanBeTargeted(otherMob) && IsInRange(otherMob) && IsInAngle(otherMob.transform)) {
                var totalDamagedHP = config.EffectPower * config.DamageKoef.GetBonus(otherMob.Category, 1);
                if (!otherMob.buffs.HasBuff(BuffType.Burning)) {
                    rtn.Add(new KeyValuePair<Attackable, float>(otherMob, totalDamagedHP));

                }
            }
        }
        return rtn;
    }
}
