/*
 * Turns on a flamethrower mode on the caster's SteamShot spell for config.Duration and charges
 * shotCost per shot. The first Effect call, or any call after the timer has ended, starts the
 * timer and hands control to SteamShot.ActivateFlamethrower. Calls made while the timer runs go to
 * the base Effect. Fire scans enemies in range and angle and tries to set them burning, and it
 * calls Effect only for targets that actually got the burn. Update ends the shooting animation
 * once the timer runs out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActivateFlamethrower : AttackSpell
{
	public DamageOverTimeNonStack		effectPrefab;
	public ResourceConfig	shotCost;

	private Timer	duration;
	private	List<UnitCategory> IncludeCategory;

	public override void ManualStart(SpellContainer spellContainer, PlayerClass player, Attackable caster, MobAnimator animator)
	{
					base.ManualStart(spellContainer, player, caster, animator);
					// The category list is copied, so SetIncludeCategory or later changes here
					// never change the config's own list.
					IncludeCategory = new List<UnitCategory>(config.IncludeCategory);
	}

	public override bool WantsTarget
	{
					get
					{
									return false;
					}
	}

	public override bool RequiresCaster
	{
					get
					{
									return true;
					}
	}

	protected override	void StartSpellAnimation()
	{
					if (animator != null)
						animator.Casting(animatorSpellKind, true);
	}

	public override SpellKind animatorSpellKind
	{
					get
					{
									return SpellKind.ActivateFlamethrower;
					}
	}

	void Update()
	{
					if (duration != null && duration.IsEnded() && animator != null)
					{
									// Cleared after the first check so the shooting animation is
									// stopped only once per activation.
									duration = null;
									animator.Shooting(animatorSpellKind, false, null);
					}
	}

	protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
	{
					// If the caster has no SteamShot, nothing happens and no timer starts.
					SteamShot steamShot = (SteamShot)caster.monster.SpellContainer.Get(SpellKind.SteamShot);
		
					if (steamShot != null)
					{
									if (duration == null || duration.IsEnded())
									{
													duration = new Timer(config.Duration);

													Debug.Log("ACTIVATE FOR " + config.Duration);

													steamShot.ActivateFlamethrower(config.Duration, shotCost.Resources, this);
								}
									else
									{
													base.Effect(casterPosition, targetPosition, theTarget);
									}
					}
	}

	internal	void	Fire()
	{
					foreach (Attackable otherMob in The.Cells.GetEnemiesInRange(caster, config.AttackRange))
					{
									Debug.Log("Target mob:" + otherMob.name + " CanBeTargeted(otherMob) =  " + CanBeTargeted(otherMob) + " IsInRange(otherMob) = " + IsInRange(otherMob, 0f) + " IsInAngle(otherMob.transform) = " + IsInAngle(otherMob.transform));
					
									if (CanBeTargeted(otherMob) && IsInRange(otherMob, 0f) && IsInAngle(otherMob.transform))
									{
													// Burn total is EffectPower scaled by the target
													// category's bonus. For example, EffectPower 10 with
													// a bonus of 1.5 gives 15 HP.
													float totalDamagedHP = config.EffectPower * config.DamageKoef.GetBonus(otherMob.Category, 1);

													// Effect runs only when TryAdd reports the burn was
													// applied, so a target that is already burning is
													// not hit again.
													if (DamageOverTimeNonStack.TryAdd(effectPrefab, totalDamagedHP, 0f, config.EffectDuration, otherMob, BuffType.Burning, caster.player))
														Effect(caster.Position, otherMob.Position, otherMob);
									}
					}
	}

	internal	override	bool	IsBetterTarget(Attackable a, Attackable b)
	{
					return DefaultIsBetterTarget(a, b);
	}

	public	void	SetIncludeCategory(List<UnitCategory> newIncludeCategory)
	{
					IncludeCategory = newIncludeCategory;
	}

	public override bool FitCategory(Attackable otherMob)
	{
					// A mob without a config is treated as a setup error, not as a non-match.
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
									// Exclusion is checked before inclusion, so a mob in both
									// lists is rejected.
									foreach (UnitCategory excludeCategory in config.ExcludeCategory)
									{
													if (otherMob.HasCategory(excludeCategory))
																	return false;
									}
					}

					// If the include list is empty, no mob fits.
					foreach (UnitCategory includeCategory in IncludeCategory)
					{
									if (otherMob.HasCategory(includeCategory))
										return true;
					}
	
					return false;
	}

	public override List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind)
	{
					List<KeyValuePair<string, string>> lst = new List<KeyValuePair<string, string>>();

					toList("Duration", currentConfig.Duration, lst);
					toList("DPS", currentConfig.EffectPower, lst);
					toList("AttackDamage", currentConfig.AttackDamage, lst);

					toList("BurningTime", currentConfig.EffectDuration, lst);

					return lst;
	}

}
