/*
 * Mirrors see-target, effect, walk type, casting and shooting calls to other peers: each override
 * runs the local base behaviour, then, only on the network owner, sends an RPC whose handler
 * repeats the same override on the receiving peers. Enums travel as ints and are cast back on
 * receipt.
 */
using UnityEngine;

public class MobAnimatorNetwork : MobAnimatorSimplePassthrow {
	public override bool SeeTarget
	{
		set {
			base.SeeTarget = value;
			
			// Receivers re-run this setter, which sends again only if that peer reports itself as
			// owner.
			if (attackable.IsNetworkOwner)
			{
				networkView.RPC("SetSeeTarget", RPCMode.Others, value);
			}
		}
	}

	public override void UnderEffect (SpellKind effect, bool isUnderEffect)
	{
		base.UnderEffect (effect, isUnderEffect);
		if (attackable.IsNetworkOwner)
		{
			networkView.RPC ("UnderEffectRPC", RPCMode.Others, (int)effect, isUnderEffect);
		}
	}

	[RPC]
	public void UnderEffectRPC (int spell, bool isUnderEffect)
	{
		UnderEffect((SpellKind) spell, isUnderEffect);
	}

	public override void WalkType (SpellKind spell)
	{
		base.WalkType (spell);
		if (attackable.IsNetworkOwner)
		{
			networkView.RPC("SetWalkType", RPCMode.Others, (int)spell);
		}
	}

	[RPC]
	public void SetWalkType (int spell)
	{
		WalkType((SpellKind) spell);
	}
	
	[RPC]
	public void SetSeeTarget(bool value)
	{
		SeeTarget = value;
	}


	public override void Casting (SpellKind spell, bool isShooting)
	{
		base.Casting (spell, isShooting);
		if (attackable.IsNetworkOwner)
		{
			networkView.RPC("CastingRPC", RPCMode.Others, (int) spell, isShooting);
		}
	}

	[RPC]
	void CastingRPC(int spellKind,bool isShooting)
	{
		Casting((SpellKind)spellKind, isShooting);
	}

	public override void Shooting (SpellKind spell, bool isShooting, Attackable target = null)
	{	
		base.Shooting(spell, isShooting, target);
		if (attackable.IsNetworkOwner)
		{
			// A missing target is sent as an unassigned view ID, so the receiver can pass null.
			var id = NetworkViewID.unassigned;
			if (target != null)
			{
				id = target.networkView.viewID;
			}
			networkView.RPC("ShootingRPC", RPCMode.Others, (int) spell, isShooting, id);
		}
	}

	[RPC]
	void ShootingRPC(int spellKind,bool isShooting, NetworkViewID id)
	{
		Attackable target = null;
		if (id != NetworkViewID.unassigned)
		{
			// The receiver resolves the view ID to its own Attackable.
			target = NetworkView.Find(id).GetComponent<Attackable>();
		}
		Shooting((SpellKind)spellKind, isShooting, target);
	}
}
