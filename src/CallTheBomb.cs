/*
 * Calls in a bomb at a chosen point on the graph. The aim comes from touch input or, through
 * Activated, from the best victim's graph position. AimAt stores it and shows an aim marker only
 * to the local player. SpellAction spawns a networked CallTheBombScript at the aim, or at the
 * target when no aim is stored. It then clears the marker and the stored aim and runs the
 * cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class CallTheBomb : AttackSpell
{
	public Transform AimPointPrefab;

	public CallTheBombScript CallTheBombScript;

	private Transform   aimPoint;
	private Vector3            targetPoint;
	private	Vector3?	aimPosition;

	public  override	bool	CanBeTargeted(Attackable victim)
	{
					// Victims that are monsters must be active. Non-monster attackables pass on
					// the base check alone.
					return base.CanBeTargeted(victim) && (victim.monster == null || victim.monster.IsActive());
	}

	public override bool RequiresCaster
	{
					get
					{
									return false;
					}
	}

	public override bool WantsTarget
	{
					get
					{
									return false;
					}
	}

	public	override	TouchInputKind	RequiresTouchInput
	{
		get
		{
						return TouchInputKind.GraphPosition;
		}
	}

	protected override IEnumerator SpellAction(Attackable target)
	{
					// With neither a stored aim position nor a target there is no point to drop on,
					// so the cast ends without cooldown.
					if (aimPosition == null && target == null)
					{
						Debug.LogError("Aimpoint is null when calling callTheBomb. Are you X-root?");
						yield break;
					}

					// A stored aim position takes priority over the passed target.
					targetPoint = aimPosition != null ? aimPosition.Value : target.Position;

					Transform script = NetworkLogic.NetworkInstantiate(CallTheBombScript.transform, targetPoint, Quaternion.identity);
					script.GetComponent<CallTheBombScript>().ManualStart(targetPoint, config, player);

					if (aimPoint != null)
					{
						Destroy(aimPoint.gameObject);
						aimPoint = null;
					}
					// Cleared so the next cast needs a fresh aim.
					aimPosition = null;
				
					yield return StartCoroutine(DoCooldown());
	}

	public	override	void	Activated()
	{
					Attackable target = GetBestVictim();
					if (target != null)
					{
						AimAt(target.graphTraveler.graphPosition);
					}
	}

	public override bool ProcessGraphTouchInput(GraphPosition position)
	{
					AimAt(position);
					return true;
	}

	private void AimAt(GraphPosition position)
	{
					aimPosition = position.GetGraphPosition();
		
					if (player == The.Players.Local)
					{
						if (aimPoint == null)
						{
										aimPoint = Instantiate(AimPointPrefab, aimPosition.Value, Quaternion.identity) as Transform;
						}
						else
						{
										aimPoint.transform.position = aimPosition.Value;
						}
					}
	}
}
