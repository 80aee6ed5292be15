/*
 * A flamethrower spell that works in two phases, timed by expireTimer. When the timer has ended, a
 * cast opens a new window of config.Duration. It schedules the cooldown for the end of that
 * window, stops shooting and returns to Idle without burning anything. Casts made while the window
 * is open set enemies in range and angle on fire. CastCost charges the base cost to open a window
 * and shotCost for each shot inside it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

class FlameThrower : AttackSpell
{
    public DamageOverTimeNonStack effectPrefab;
	public	ResourceConfig	shotCost;

	private GameResources	shotCostResources;

	private List<UnitCategory> IncludeCategory;
    /// <summary>
    /// Starts as a default Timer. Whether it counts as ended at first decides whether the first
    /// cast opens a window.
    /// </summary>
    private Timer expireTimer = new Timer();

	public  override void ManualStart(SpellContainer spellContainer, PlayerClass player, Attackable caster, MobAnimator animator)
	{
					base.ManualStart(spellContainer, player, caster, animator);
					IncludeCategory = new List<UnitCategory>(config.IncludeCategory);
					shotCostResources = shotCost.Resources;
	}

	public override TouchInputKind RequiresTouchInput
	{
					get
					{
									return TouchInputKind.None;
					}
	}

    public override bool RequiresCaster
    {
		get
		{
			return true;
		}
    }

	public override bool WantsTarget
    {
        get
        {
            return false;
        }
    }

	protected	override	IEnumerator	SpellAction(Attackable target)
	{
					if (expireTimer.IsEnded())
					{
									// Stage 0 marks the window-opening cast and stage 1 marks a
									// firing shot for the listener.
									if (listener != null)
													listener.SetSpellStage(0);

									animator.Shooting(animatorSpellKind, false);
									expireTimer = new Timer(config.Duration);
									// The cooldown is delayed until the window closes, not started
									// when it opens.
									Invoke("FlameThrowerCooldown", config.Duration);
		
									yield return StartCoroutine(StopShootingRoutine(false));
									spellState = SpellState.Idle;
									yield break;
					}

					if (listener != null)
									listener.SetSpellStage(1);

					animator.Shooting(animatorSpellKind, true);
		
					foreach (Attackable otherMob in The.Cells.GetEnemiesInRange(caster, config.AttackRange))
					{
									if (CanBeTargeted(otherMob) && IsInRange(otherMob, 0f) && IsInAngle(otherMob.transform))
									{
													float totalDamagedHP = config.EffectPower * config.DamageKoef.GetBonus(otherMob.Category, 1);

													// Effect runs only for targets whose burn was
													// actually applied.
													if (DamageOverTimeNonStack.TryAdd(effectPrefab, totalDamagedHP, 0f, config.EffectDuration, otherMob, BuffType.Burning, caster.player))
														Effect(caster.Position, otherMob.Position, otherMob);
									}
					}

					animator.Shooting(animatorSpellKind, false);
					yield return StartCoroutine(StopShootingRoutine(false));
					spellState = SpellState.Idle;
	}

    private void FlameThrowerCooldown()
    {
					StartCoroutine(DoCooldown());
    }

	public	override	List<KeyValuePair<Attackable, float>> GetVictims(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
	{
					List<KeyValuePair<Attackable, float>> list = new List<KeyValuePair<Attackable, float>>();

					foreach (Attackable target in The.Cells.GetEnemiesInRange(caster, config.AttackRange))
					{
									if (CanBeTargeted(target) && IsInRange(target, 0f) && IsInAngle(target.transform))
									{
													float totalDamagedHP = config.EffectPower * config.DamageKoef.GetBonus(target.Category, 1);
													// Targets that are already burning are left out,
													// because a non-stacking burn would add nothing.
													if (!target.buffs.HasBuff(BuffType.Burning))
													{
																	list.Add(new KeyValuePair<Attackable, float>(target, totalDamagedHP));
													}
									}
					}

					return list;
	}

	public	void	SetIncludeCategory(List<UnitCategory> newIncludeCategory)
	{
					IncludeCategory = newIncludeCategory;
	}

	public override bool FitCategory(Attackable otherMob)
	{
					if (otherMob.config == null)
									throw new System.Exception("U moba " + otherMob.name + " netu configa!");

					if (config.Kind == SpellTarget.Enemy)
					{
									// skip other friendly units
									if (!config.FriendlyFire && player.IsFriend(otherMob.player))
													return false;
					}

					//exclude categories
					if (config.ExcludeCategory != null)
					{
									foreach (UnitCategory excludeCategory in config.ExcludeCategory)
									{
													if (otherMob.HasCategory(excludeCategory))
																	return false;
									}
					}

					// Exclusion is checked first, and an empty include list means no mob fits.
					foreach (UnitCategory includeCategory in IncludeCategory)
					{
									if (otherMob.HasCategory(includeCategory))
										return true;
					}
	
					return false;
	}

	public override GameResources CastCost
	{
					get
					{
									if (expireTimer.IsEnded())
													return base.CastCost;
									return shotCostResources;
					}
	}

	public override List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind)
	{
					List<KeyValuePair<string, string>> lst = new List<KeyValuePair<string, string>>();

					toList("Duration", currentConfig.Duration, lst);

					return lst;
	}

}
