/*
 * Copies one of the player's own non-hero monsters. It adds a new monster of the same kind for the
 * caster's player and places it at the target's graph position. The better target is the one that
 * costs more to buy, with crystals weighted three times as much as gold.
 */
using UnityEngine;
using System.Collections.Generic;

public class Duplicate : Spell {

	public override bool WantsTarget
	{
					get
					{
									return true;
					}
	}

	public	override	TouchInputKind	RequiresTouchInput
	{
					get
					{
									return TouchInputKind.Attackable;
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
					return victim.player == player &&
							FitCategory(victim) &&
									victim.monster != null &&
									!victim.monster.IsHero;
	}

	protected internal override	void Effect(UnityEngine.Vector3 casterPosition, UnityEngine.Vector3 targetPosition, Attackable theTarget)
	{
					Monster m = The.gameLogic.AddMonster(caster.player, theTarget.monster.MonsterKind);
					m.graphTraveler.SetGraphPosition(theTarget.graphTraveler.graphPosition);
	}

	internal	override	bool	IsBetterTarget(Attackable a, Attackable b)
	{
					float costA = GetCostForDuplicate(a);
					float costB = GetCostForDuplicate(b);

					return costA > costB;
	}

	private	static	float	GetCostForDuplicate(Attackable a)
	{
					float cost = 0f;
					// Example: 100 gold and 20 crystals score 100 + 3×20 = 160. Other resource
					// types add nothing.
					foreach (KeyValuePair<ResourceType, int> kv in a.monster.config.BuyCost)
					{
									if (kv.Key == ResourceType.Crystal)
										cost += 3 * kv.Value;
									else if (kv.Key == ResourceType.Gold)
										cost += kv.Value;
					}
					return cost;
	}
}
