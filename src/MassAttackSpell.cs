/*
 * A targetless area spell. Either the player's graph touch or Activated picks a position, and
 * AimAt stores it and shows an aim marker, but only for the local player. When cast, SpellAction
 * uses the stored position, or the target's position if none is stored, removes the marker, spawns
 * the networked effect there, hands it config and player, and starts cooldown. The spawned effect
 * deals the damage; GetVictims only estimates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MassAttackSpell : AttackSpell {
	public Transform AimPointPrefab;
	public MassAttackScript MassAttackEffect;

	public override bool WantsTarget { get { return false; } }

	public override TouchInputKind RequiresTouchInput { get {return TouchInputKind.GraphPosition;} }

	public override bool RequiresCaster { get { return false; } }

	/// <summary>
	/// Unlike the base check, this ignores liveness and prediction.
	/// </summary>
	public override bool CanBeTargeted(Attackable victim) {
		return player.IsEnemy(victim.player) && FitCategory(victim);
	}

	private Transform aimPoint;

	public override void Cancel() {
		if (aimPoint != null) {
			Destroy(aimPoint.gameObject);
			aimPoint = null;
		}
		base.Cancel();
	}

	private Vector3 targetPoint;
	/// <summary>
	/// Null means no aim has been chosen; it is cleared once used, so the next cast needs a fresh
	/// aim or falls back to the target.
	/// </summary>
	private Vector3? aimPosition;
	
	protected override System.Collections.IEnumerator SpellAction(Attackable target) {
		if (aimPoint != null) {
			Destroy(aimPoint.gameObject);
			aimPoint = null;
		}
		// A stored aim takes priority over the target; when there is none, target must be non-null
		// here.
		if (aimPosition != null) {
			targetPoint = aimPosition.Value;
			aimPosition = null;
		} else targetPoint = target.transform.position;

		if (spellState != SpellState.Casting && caster != null) {
			StopShooting();
			yield break;
		}
		if (animator != null) {
			animator.Shooting(animatorSpellKind, true);
			animator.Casting(animatorSpellKind, false);
		}
		var effect = NetworkLogic.NetworkInstantiate(MassAttackEffect.transform, targetPoint, Quaternion.identity);
		effect.GetComponent<MassAttackScript>().ManualStart(config, player);
		StartCoroutine(DoCooldown());
		yield break;
	}

	/// <summary>
	/// The point 5 units above the impact point.
	/// </summary>
	protected Vector3 LaunchPoint {
		get {
			return targetPoint + Vector3.up * 5;
		}
	}

	/// <summary>
	/// Estimate: every targetable enemy within AttackRange2 gets per-shot damage times the effect's
	/// ShotAmount, with no falloff; 10 damage and 10 shots give 100.
	/// </summary>
	public override List<KeyValuePair<Attackable, float>> GetVictims(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
		var result = new List<KeyValuePair<Attackable, float>>();
		foreach (var a in The.Cells.GetAttackablesInRange(player.Enemies, targetPosition, config.AttackRange2)) {
			if (CanBeTargeted(a)) {
				result.Add(new KeyValuePair<Attackable, float>(a, GetDamage(a) * MassAttackEffect.ShotAmount));
			}
		}
		return result;
	}

	internal override bool IsBetterTarget(Attackable a, Attackable b) {
		return CompareByDistanceAndHp(caster, player, a, b);
	}

    /// <summary>
    /// Auto-aims at the best victim's graph position; with no victim, nothing is aimed.
    /// </summary>
    public override void Activated() {
        var target = GetBestVictim();
        if (target != null) {
            AimAt(target.graphTraveler.graphPosition);
        }
    }
    
	public override bool ProcessGraphTouchInput(GraphPosition position) {
		AimAt(position);
		return true;
	}

    /// <summary>
    /// aimPosition is stored for every player, but the marker is created once and then moved, and
    /// only for the local player.
    /// </summary>
    private void AimAt(GraphPosition position) {
		aimPosition = position.GetGraphPosition();
		if (player == The.Players.Local) {
			if (aimPoint == null) {
				aimPoint = (Transform)Instantiate(AimPointPrefab, aimPosition.Value, Quaternion.identity);
			} else {
				aimPoint.transform.position = aimPosition.Value;
			}
		}
    }

	public override List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind) {
		var result = new List<KeyValuePair<string, string>>();
		toList("AreaOfEffect", currentConfig.AttackRange2, result);
		toList("EffectDuration", currentConfig.EffectDuration, result);
		result.AddRange(base.ToPopup(currentConfig, kind));
		return result;
	}
}
