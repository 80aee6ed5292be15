/*
 * Effect heals the chosen target first, then others around the target position. A cap limits how
 * many units can carry this spell's heal-over-time at once. The victims set holds the units it has
 * buffed; Heal fills it, and it is pruned at the start of each Effect.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// DruidHeal.
/// 
/// Heals a wounded friendly unit and applies a heal over time.
/// When he heals someone, he will heal others around him too.
/// </summary>
class DruidHeal : Spell {

    public HealOverTime buffPrefab;
    /// <summary>
    /// The count is only accurate right after pruning in Effect.
    /// </summary>
    public HashSet<Attackable> victims = new HashSet<Attackable>();
    public override bool WantsTarget {
        get {
            return true;
        }
    }
    public override bool RequiresCaster {
        get {
            return true;
        }
    }

    /// <summary>
    /// Rejects the caster, full-HP units and anyone already under a Healing buff, so heals never
    /// overlap.
    /// </summary>
    public override bool CanBeTargeted(Attackable victim) {
        bool canBeTargeted = caster.player.IsFriend(victim.player) 
            && caster != victim 
            && victim.HP < victim.MaxHP 
            && FitCategory(victim)
            && !victim.buffs.HasBuff(BuffType.Healing);
        return canBeTargeted;
    }

    internal override bool IsBetterTarget(Attackable a, Attackable b) {
        return CompareByDistanceAndHp(caster, player, a, b);
    }

    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
        // Dead or missing units and units no longer healing drop out first, so finished heals free
        // slots under the cap.
        victims.RemoveWhere(x => x == null || !x.IsAlive() || !x.buffs.HasBuff(BuffType.Healing));
        if (config.SplashMaxMonsterCount.HasValue) {
            // At or above the cap nothing happens, not even the direct heal. E.g. a cap of 3 with
            // 3 units still healing skips the whole effect.
            if (victims.Count >= config.SplashMaxMonsterCount.Value) {
                return;
            }
        }
        animator.CurrentSpell(prefabConfig.SpellKind);
        // The chosen target is healed first, so it claims a slot before the splash.
        if (CanBeTargeted(theTarget)) {
            Heal(theTarget);
            if (!CanHeal()) {
                return;
            }
        }
        // The splash is centred on targetPosition with AttackRange as its radius. Units healed a
        // moment ago now fail CanBeTargeted because they carry the Healing buff.
        foreach (Attackable victim in The.Cells.GetAttackablesInRange(player.player, targetPosition, config.AttackRange)) {
            if(CanBeTargeted(victim)) {
                Heal(victim);
                if (!CanHeal()) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// With no cap configured, healing never stops early.
    /// </summary>
    bool CanHeal() {
        return !config.SplashMaxMonsterCount.HasValue || (victims.Count < config.SplashMaxMonsterCount.Value);
    }

    private void Heal(Attackable aTarget) {
        // The instant AttackDamage heal is applied on every call; the buff only when none is
        // present.
        aTarget.AddHP(config.AttackDamage);
        if (!aTarget.buffs.HasBuff(BuffType.Healing)) {
            HealOverTime healBuff = (Instantiate(buffPrefab) as HealOverTime);
            // A buff that fails to start is destroyed and does not count toward the cap.
            if (healBuff.ManualStart(config.EffectPower, config.EffectDuration, aTarget, BuffType.Healing)) {
                aTarget.AddBuff(healBuff);
                victims.Add(aTarget);
            } else {
                Destroy(healBuff.gameObject);
            }
        }
    }

    public override List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind) {
        var list = new List<KeyValuePair<string, string>>();
        float value = 0;
        // The heal amount shown sums the positive over-time and instant values, e.g. EffectPower
        // 20 and AttackDamage 15 show 35.
        if (currentConfig.EffectPower > float.Epsilon) {
            value += currentConfig.EffectPower;
        }
        if (currentConfig.AttackDamage > float.Epsilon) {
            value += currentConfig.AttackDamage;
        }
        toList("HealAmount", value, list);
        // Each included category is wrapped in brackets and the results are concatenated.
        if (currentConfig.IncludeCategory.Count > 0) {
            string includeString = string.Empty;
            foreach (var category in currentConfig.IncludeCategory) {
                includeString += "[" + category + "]";
            }
            toList("IncludeCategory", includeString, list);
        }
        return list;
    }
}
