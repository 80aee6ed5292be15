using UnityEngine;

public class ReverseTeleportation : Spell
{
	public override bool WantsTarget { get { return false; } }

	public override bool RequiresCaster { get { return false; } }

	public override bool CanBeTargeted(Attackable victim) {
		return false;
	}

	protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
	{
		// Without a main unit there is nowhere to send units back to.
		if (player.Main == null) return;
	
		foreach (var a in The.Cells.GetAttackablesInRange(player.player, casterPosition, config.AttackRange))
		{
			// Only units of this player inside the range are moved to the main unit's position; its
			// buildings stay.
			if (a.player == player && a.monster != null)
			{
				a.graphTraveler.SetGraphPosition(player.Main.graphTraveler.graphPosition);
			}
		}
	}

	internal override bool IsBetterTarget(Attackable a, Attackable b) {
		return false;
	}
}
