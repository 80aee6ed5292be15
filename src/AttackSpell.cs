/*
 * Base for spells that hit one primary target and may also splash enemies around the target point.
 * GetVictims only estimates who would be hit and for how much, without applying anything. Effect
 * applies the hit to the primary target and then hands splash to the static EffectSplash, which
 * takes its config, caster and targeting predicate as arguments. When prediction is on,
 * PredictTarget records expected damage on a target in predictedTargets, and Effect or
 * UnpredictAllTargets later takes back exactly that recorded amount. CalculateWalkDistanceVictims
 * estimates the victims of another monster kind's spell along its walk path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class AttackSpell : Spell  {
    /// <summary>
    /// Predicted damage added up per target, so repeated predictions on one target accumulate
    /// instead of overwriting; this sum is what UnpredictHit must take back.
    /// </summary>
    private readonly Dictionary<Attackable, float> predictedTargets = new Dictionary<Attackable, float>();

	public override bool WantsTarget { get { return true; } }

    /// <summary>
    /// Returns target/damage pairs without dealing damage: the primary target if its damage exceeds
    /// 0.0001, then splash victims. Splash power falls linearly with centre distance: with radius
    /// 4, a unit 1 away gets power 0.75, and one at 4 or beyond gets 0 and is skipped. Nothing
    /// excludes the primary target from the splash list, so it can appear twice.
    /// </summary>
    public virtual List<KeyValuePair<Attackable, float>> GetVictims(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
		var result = new List<KeyValuePair<Attackable, float>>();
		if (theTarget != null) {
			var damage = GetDamage(theTarget);
			if (damage > 0.0001f) {
				result.Add(new KeyValuePair<Attackable, float>(theTarget, damage));
			}
		}

		// With a cap, candidates are sorted nearest first so that the cap keeps the closest ones;
		// in this branch splash is computed only when SplashAttackDamage is positive.
		if (config.SplashMaxMonsterCount != null)
		{
			var splashVictimsCount = 0;

			if (config.SplashAttackDamage > 0)
			{
				foreach (var a in (from x in The.Cells.GetAttackablesInRange(player.Enemies, targetPosition, config.SplashAttackRadius) orderby (targetPosition - x.Position).sqrMagnitude select x))
				{
					if (CanBeTargeted(a))
					{
						var attackPower = 1 - ((targetPosition - a.Position).magnitude/config.SplashAttackRadius);
						if (attackPower > 0)
						{
							result.Add(new KeyValuePair<Attackable, float>(a, config.GetSplashDamage(a, attackPower)));

							// Only units that actually got splash count toward the cap, so
							// out-of-range or untargetable units do not use it up.
							if (++splashVictimsCount >= config.SplashMaxMonsterCount) break;
						}
					}
				}
			}
		}
		else
		{
			// Without a cap, every enemy in range that passes FitCategory is listed in cell order;
			// this branch checks neither liveness nor SplashAttackDamage.
			foreach (var a in The.Cells.GetAttackablesInRange(player.Enemies, targetPosition, config.SplashAttackRadius))
			{
				if (FitCategory(a))
				{
				
					var attackPower = 1 - ((targetPosition - a.Position).magnitude/config.SplashAttackRadius);
					if (attackPower > 0)
					{
						result.Add(new KeyValuePair<Attackable, float>(a, config.GetSplashDamage(a, attackPower)));
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// This spell's prediction on the target is cleared first, so the real hit is not counted on
	/// top of the predicted one. The primary target is hit and punched only when its damage exceeds
	/// 0.0001, and only then is it passed to splash as exclude.
	/// </summary>
	protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
		UnpredictTarget(theTarget);
		
		Attackable damageTarget = null;
		// With no caster the punch direction falls back to the identity rotation.
		Quaternion casterRotation = caster == null ? Quaternion.identity : caster.transform.rotation;
		if (theTarget != null) {
			float damage = GetDamage(theTarget);
			if (damage > 0.0001f) {
				theTarget.Hit(damage, config.DamageEffects, caster, caster != null ? caster.player : null);
				damageTarget = theTarget;

				if (config.PunchSpeed > 0 && theTarget.monster != null && theTarget.monster.IsActive())
				{
				    theTarget.monster.Punch(casterRotation, targetPosition, config, 1f);
				}
			}
		}
		if(config.SplashAttackDamage > 0.0001f){
			EffectSplash(targetPosition, casterRotation, damageTarget, config, caster, player, CanBeTargeted);
		}
	}

	/// <summary>
	/// Splash power comes from GetSplashAttackPower, which allows for unit widths, and any unit
	/// whose power is 0.0001 or less is skipped.
	/// </summary>
	public static void EffectSplash(Vector3 targetPosition, Quaternion casterRotation, Attackable exclude, SpellLevelConfig config, Attackable caster, PlayerClass casterPlayer, Func<Attackable, bool> canBeTargeted){
		if (config.SplashMaxMonsterCount != null)
		{
			var splashVictimsCount = 0;
			// Nearest first, so the cap keeps the closest units; exclude only suppresses the punch
			// here, and the excluded unit is still damaged.
			foreach (var a in (from x in The.Cells.GetAttackablesInRange(casterPlayer.Enemies, targetPosition, config.SplashAttackRadius) orderby (targetPosition - x.Position).sqrMagnitude select x))
			{
				if (canBeTargeted(a))
				{
					var attackPower = GetSplashAttackPower(targetPosition, config, caster, a);
					if (attackPower > 0.0001f)
					{
						var splashDamage = config.GetSplashDamage(a, attackPower);

						a.Hit(splashDamage, config.DamageEffects, caster, casterPlayer);
						if (config.PunchSpeed > 0 && a != exclude && a.monster != null && a.monster.IsAlive())
						{
							a.monster.Punch(casterRotation, targetPosition, config, attackPower);
						}

						// The cap counts hits made, not units examined.
						if (++splashVictimsCount >= config.SplashMaxMonsterCount) break;
					}
				}
			}
		}
		else
		{
			foreach (Attackable a in The.Cells.GetAttackablesInRange(casterPlayer.Enemies, targetPosition, config.SplashAttackRadius))
			{
				if (canBeTargeted(a))
				{
					var attackPower = GetSplashAttackPower(targetPosition, config, caster, a);
					if (attackPower > 0.0001f)
					{
						var splashDamage = config.GetSplashDamage(a, attackPower);

						// In the uncapped branch, grouped monsters are punched through their
						// group's PunchStack rather than one by one; the group is looked up before
						// the hit, and the stack is punched only if the monster is still active
						// after it.
						if (config.PunchSpeed > 0 && a.monster != null && a.monster.Group != null) {
							var group = a.monster.Group[a.monster.MonsterKind];
							a.Hit(splashDamage, config.DamageEffects, caster, casterPlayer);
							if(a.monster.IsActive()){
								group.PunchStack(casterRotation, targetPosition, config, attackPower);
							}
						}
						else {
							a.Hit(splashDamage, config.DamageEffects, caster, casterPlayer);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Measures distance edge to edge by subtracting the victim's half width and the caster's, then
	/// maps it to 0..1. Example: radius 5, centre distance 4 and half widths 0.5 and 0.5 give dist
	/// 3 and power 0.4; a negative dist clamps to power 1.
	/// </summary>
	private static float GetSplashAttackPower(Vector3 targetPosition, SpellLevelConfig config, Attackable caster, Attackable a)
	{
		var dist = Vector3.Distance(targetPosition, a.Position);
		dist -= a.config.HalfWidth + (caster != null ? caster.config.HalfWidth : 0);

		var attackPower = Mathf.Clamp01(1 - (dist / config.SplashAttackRadius));
		return attackPower;
	}

	/// <summary>
	/// True only when damage strictly exceeds current HP; damage equal to HP does not count as a
	/// kill.
	/// </summary>
	public bool CanKill(Attackable someTarget) {
		return GetDamage(someTarget) > someTarget.HP;
	}

	internal override bool IsBetterTarget(Attackable a, Attackable b) {
		return DefaultIsBetterTarget(a, b);
	}

	/// <summary>
	/// With prediction on, a unit already expected to die from pending hits is rejected, not just a
	/// dead one.
	/// </summary>
	public override bool CanBeTargeted(Attackable victim) {
		return player.IsEnemy(victim.player) && FitCategory(victim) && (UsePrediction ? victim.IsPredictedAlive() : victim.IsAlive());
	}

    /// <summary>
    /// Prefers the unit this spell can kill; if both can be killed and their HP differs by more
    /// than 0.0001, it prefers the higher HP. Returns null when neither can be killed or both can
    /// with equal HP, leaving the choice to the caller.
    /// </summary>
    protected Attackable GetCanKill(Attackable a, Attackable b) {
		bool aCan = CanKill(a);
        bool bCan = CanKill(b);
        if (aCan && !bCan) {
            return a;
        } else if (!aCan && bCan) {
            return b;
        } else if (aCan && bCan && Math.Abs(a.HP - b.HP) > 0.0001f) {
            return a.HP > b.HP ? a : b;
        } return null;
    }
	
    protected override void PredictTarget(Attackable someTarget) {
        AttackSpellPredictTarget(someTarget);
    }
	
    /// <summary>
    /// Predicted damage is the direct damage plus a splash term at power 0.8.
    /// </summary>
    protected void AttackSpellPredictTarget(Attackable someTarget) {
		if (UsePrediction && someTarget != null) {
            float damage = GetPredictedDamage(someTarget);
			someTarget.PredictHit(damage, caster);
            if (!predictedTargets.ContainsKey(someTarget)) {
                predictedTargets.Add(someTarget, 0f);
            }
            predictedTargets[someTarget] += damage;
		}
	}

    private float GetPredictedDamage(Attackable someTarget) {
        return GetDamage(someTarget) + config.GetSplashDamage(someTarget, 0.8f);
    }

    /// <summary>
    /// Takes back exactly the accumulated amount and then forgets the target, so a second call does
    /// nothing.
    /// </summary>
    protected override void UnpredictTarget(Attackable someTarget) {
		if (UsePrediction && someTarget != null && predictedTargets.ContainsKey(someTarget)) {
            someTarget.UnpredictHit(predictedTargets[someTarget], caster);
            predictedTargets.Remove(someTarget);
		}
	}

    /// <summary>
    /// Undoes every recorded prediction and then empties the record.
    /// </summary>
    public override void UnpredictAllTargets() {
        foreach (var t in predictedTargets) {
			t.Key.UnpredictHit(t.Value, caster);
        }
		predictedTargets.Clear();
    }

    /// <summary>
    /// Estimates victims of monsterKind's spellKind over EffectDuration. The x bounds run from
    /// range behind to the distance that monster walks in that time, mirrored by the player's
    /// default direction; for example, duration 3, speed 2 and range 1 facing right give -1 to 6.
    /// Every accepted victim gets the same flat damage.
    /// </summary>
    protected List<KeyValuePair<Attackable, float>> CalculateWalkDistanceVictims(Vector3 targetPosition, MonsterKind monsterKind, SpellKind spellKind, float damageScale, bool limitByDistance) {
        //get by monster kind
        var victimMonsterConfig = MonstersSetup.GetMonsterLevelConfig(monsterKind, config.Level);
        var targetWalkDistance = config.EffectDuration * victimMonsterConfig.UnitLevelConfig.Speed;
        var spellProtoConfig = MonstersSetup.GetMonsterConfig(monsterKind).SpellConfig.First(x => x.SpellKind == spellKind);
        var damageInterval = spellProtoConfig.CooldownDelay.GetValue(config.Level);
        var damage = spellProtoConfig.AttackDamage.GetValue(config.Level) * damageScale;
        var range = spellProtoConfig.AttackRange.GetValue(config.Level);
        var result = new List<KeyValuePair<Attackable, float>>();
        var firstVictimPos = -damageInterval;
        float xFrom;
        float xTo;
        if (player.DefaultDirection == GraphDirection.Right) {
            xFrom = -range;
            xTo = targetWalkDistance;
        } else {
            xFrom = targetWalkDistance;
            xTo = -range;
        }
        foreach (var victim in The.Cells.GetAttackablesInRange(caster.player.Enemy.player, caster.Position, xFrom, xTo)) {
            if (CanBeTargeted(victim)) {
                var victimDistance = Vector3.Distance(targetPosition, victim.Position);
                // With limitByDistance, a victim is kept only if its distance from the target
                // point differs from the last kept victim's by more than damageInterval.
                // firstVictimPos starts at -damageInterval, so any first victim at a nonzero
                // distance passes.
                if (!limitByDistance || victimDistance > firstVictimPos + damageInterval || victimDistance < firstVictimPos - damageInterval) {
                    result.Add(new KeyValuePair<Attackable, float>(victim, damage));
                    firstVictimPos = victimDistance;
                }
            }
        }
        return result;
    }

	/// <summary>
	/// Splash stats are listed only when splash damage is positive, and direct damage only when it
	/// is positive; the base entries are appended after them.
	/// </summary>
	public override List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind) {
		var result = new List<KeyValuePair<string, string>>();
		if (currentConfig.SplashAttackDamage > Single.Epsilon)
		{
			toList("SplashAttackDamage", currentConfig.SplashAttackDamage, result);
			toList("SplashAttackRadius", currentConfig.SplashAttackRadius, result);
		}
		if(currentConfig.AttackDamage > Single.Epsilon) {
			toList("AttackDamage", currentConfig.AttackDamage, result);
		}
		result.AddRange(base.ToPopup(currentConfig, kind));
		return result;
	}
}
