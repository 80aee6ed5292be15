/*
 * Starts an earthquake by spawning a networked EarthquakeScript, which does the shaking and
 * damage, and then begins the cooldown without waiting for it. Cancel is ignored, so a started
 * quake always runs its course. Every unit that fits the categories counts as a victim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Earthquake : AttackSpell
{
	public Transform		EarthquakeScript;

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
									return false;
					}
	}
	
	public override void Cancel()
	{
					//ignore cancel
	}

	protected override IEnumerator SpellAction(Attackable target)
	{
					// If a caster exists but the spell is no longer casting, shooting stops and
					// nothing spawns.
					if (spellState != SpellState.Casting && caster != null)
					{
						StopShooting();
						yield break;
					}

					Transform script = NetworkLogic.NetworkInstantiate(EarthquakeScript);
					script.GetComponent<EarthquakeScript>().ManualStart(player, config);

					StartCoroutine(DoCooldown());
	}

	public override List<KeyValuePair<Attackable, float>> GetVictims(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
	{
					List<KeyValuePair<Attackable, float>> list = new List<KeyValuePair<Attackable, float>>();

					foreach (Attackable target in The.Cells.GetAllUnits())
					{
									if (CanBeTargeted(target))
										list.Add(new KeyValuePair<Attackable, float>(target, GetDamage(target)*config.MaxFireAngle));
					}

					return list;
	}

	internal	override	bool	IsBetterTarget(Attackable a, Attackable b)
	{
					return false;
	}

	public	override	bool	CanBeTargeted(Attackable victim)
	{
					return FitCategory(victim);
	}

}
