/*
 * For config.Duration, checks every 0.1 s for the player's own non-hero monsters within the front
 * and back ranges that are alive and visible. It makes them follow the caster's graph traveler,
 * sets them running and gives each a Haste buff. Followers are released when the time ends, when
 * the caster check fails, or on Cancel. The cooldown starts right away, not after the effect ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FollowSpell : Spell 
{
	public	HasteBuf HasteBufPrefab;

	/// <summary>
	/// Tracks recruited monsters so each one is buffed only once per cast and can be released
	/// later.
	/// </summary>
	private	List<Monster> followers = new List<Monster>();

	public	override bool WantsTarget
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

	public override bool CanBeTargeted(Attackable victim)
	{
					return Attackable.IsAlive(victim) &&
									victim.player == player &&
									FitCategory(victim) &&
									victim.monster != null &&
									!victim.monster.IsHero;
	}

	protected internal override	void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
	{
	}

	internal	override	bool	IsBetterTarget(Attackable a, Attackable b)
	{
					return true;
	}

	protected	override	IEnumerator	SpellAction(Attackable target)
	{
					StartCoroutine(DoCooldown());
					Timer t = new Timer(config.Duration);

					while (!t.IsEnded())
					{
									if (!CheckCaster())
									{
													// Followers are released before leaving so none stay
													// attached to a missing caster.
													Unfollow();
													yield break;
									}

									foreach (Attackable victim in The.Cells.GetAttackablesInRangeFrontBack(player.player, caster, config.AttackRange, config.AttackRange2))
									{
													Monster m = victim.monster;
													if (m != null && victim.CanBeTargeted() && CanBeTargeted(victim) && IsInRangeAndVision(victim) && !followers.Contains(m))
													{
																	followers.Add(m);

																	// Special1 is passed through to Follow unchanged.
																	m.Follow(caster.graphTraveler, config.Special1);
																	if (m.animator != null)
																	{
																					m.animator.Running = true;
																	}

																	Transform buffTransform = Instantiate(HasteBufPrefab.transform) as Transform;
																	HasteBuf buff = buffTransform.GetComponent<HasteBuf>();
																	buff.ManualStart(config.EffectPower, config.Duration, victim, BuffType.Haste, caster.player);
																	victim.AddBuff(buff);
													}
									}

									yield return new WaitForSeconds(0.1f);
					}

					Unfollow();
	}

	public	override void Cancel()
	{
					Unfollow();
					base.Cancel();

	}

	private void Unfollow()
	{
					// Monsters destroyed in the meantime are null here and are skipped.
					foreach (Monster m in followers)
					{
									if (m != null)
									{
													if (m.animator != null)
														m.animator.Running = false;

													m.Unfollow();
									}
					}
					followers.Clear();
	}

	public override List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind)
	{
					List<KeyValuePair<string, string>> lst = new List<KeyValuePair<string, string>>();

					toList("Duration", currentConfig.Duration, lst);

					toList("AccelerationPower", currentConfig.EffectPower, lst);

					return lst;
	}
}
