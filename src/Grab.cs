/*
 * Runs as one coroutine in three phases. The caster flies to the victim off the graph, carries it
 * EffectDuration times speed along the default direction, then drops it with damage. Finally the
 * caster reattaches at its nearest graph point. The static activeVictims map reserves each victim
 * for one caster, so every exit path after AddVictim calls RemoveVictim.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Flies to an enemy unit, picks it up, carries it along the player's default direction
/// and drops it back on the graph. Each victim can be held by one caster at a time.
/// </summary>
public class Grab : Spell {

    /// <summary>
    /// Maps each victim to the caster holding it. It is static, so reservations are shared by all
    /// Grab instances.
    /// </summary>
    static Dictionary<Attackable, Attackable> activeVictims = new Dictionary<Attackable, Attackable>();
    public override bool WantsTarget { get { return true; } }
    public override bool RequiresCaster { get { return true; } }

    public override bool CanBeTargeted(Attackable victim) {
        // A reserved victim stays targetable only by the caster that reserved it.
        return player.IsEnemy(victim.player) 
            && FitCategory(victim) 
            && victim.monster != null
            && victim.IsAlive() 
            && victim.monster.IsActive()
            && (!activeVictims.ContainsKey(victim) || OwnVictim(victim));
    }

    protected override IEnumerator SpellAction(Attackable target) {
        // Any existing reservation, even this caster's own, cancels the cast. This keeps the
        // Dictionary.Add in AddVictim from throwing on a duplicate key.
        if (activeVictims.ContainsKey(target)) {
            Cancel();
            yield break;
        }
        AddVictim(target);
        // The reservation is held during the cast time, so other grabbers skip this victim
        // meanwhile.
        yield return new WaitForSeconds(config.CastTime);
        // Release and stop if casting was interrupted while the caster exists, or if the victim no
        // longer fits the category.
        if (spellState != SpellState.Casting && caster != null || !FitCategory(target)) {
            RemoveVictim(target);
            StopShooting();
            yield break;
        }
        animator.Shooting(animatorSpellKind, true);
        animator.Casting(animatorSpellKind, false);
        // Flight speed is the graph walking speed times EffectPower, e.g. 4 and 2.5 give 10 units
        // per second.
        float speed = monster.graphTraveler.GetSpeed() * config.EffectPower;
        // Detached so the transform can be moved freely; reattached at the end.
        caster.graphTraveler.Detach();
        // Closes in until within SplashAttackRadius, and gives up if the victim stops being
        // targetable or visible.
        while (Vector3.Distance(target.transform.position, caster.transform.position) > config.SplashAttackRadius && caster.IsAlive()) {
            if (!CanBeTargeted(target) || !IsInRangeAndVision(target)) {
                break;
            }
            caster.transform.position = Vector3.MoveTowards(caster.transform.position, target.transform.position, speed * Time.deltaTime);
            caster.transform.LookAt(target.transform);
            yield return null;
        }
        // The checks repeat because the approach loop may have ended for any of its reasons.
        if (CanBeTargeted(target) && IsInRangeAndVision(target) && caster.IsAlive()) {
            // While carried, the victim is recategorised from Ground to Flying and parented to the
            // caster, so it moves with it.
            target.ChangeUnitCategory(UnitCategory.Ground, UnitCategory.Flying);
            target.graphTraveler.Detach();
            target.transform.parent = caster.transform;
            target.monster.Deactivate(true);
            target.monster.LockDeath();
            // Carry distance is EffectDuration times speed, e.g. 2 and 10 give a point 20 units
            // along the default direction.
            GraphPosition grabToPositionOnGraph = caster.graphTraveler.GetShiftedPosition(config.EffectDuration * speed, player.DefaultDirection);
            Vector3 grabToPosition = caster.graphTraveler.GetRealPosition(grabToPositionOnGraph);
            while (Vector3.Distance(caster.transform.position, grabToPosition) > 0.1f && caster.IsAlive()) {
                caster.transform.position = Vector3.MoveTowards(caster.transform.position, grabToPosition, speed*Time.deltaTime);
                yield return null;
            }
            // Guards against the victim having become null during the carry.
            if (target != null) {
                target.transform.parent = null;
                GraphPosition nearestPosition = target.graphTraveler.graph.GetNearestPosition(target.transform.position,
                    target.player.DefaultDirection);
                // The victim drops at the graph point nearest where it hangs and takes GetDamage.
                Vector3 whereToDrop = nearestPosition.GetGraphPosition();
                target.monster.DropAndChangeCategory(whereToDrop, GetDamage(target));
            }
            RemoveVictim(target);
        } else {
            // On a failed grab, the reservation is released at once and the caster flies to the
            // graph point nearest the victim.
            RemoveVictim(target);
            GraphPosition grabToPositionOnGraph = caster.graphTraveler.graph.GetNearestPosition(target.transform.position, target.player.DefaultDirection);
            Vector3 grabToPosition = caster.graphTraveler.GetRealPosition(grabToPositionOnGraph);
            while (Vector3.Distance(caster.transform.position, grabToPosition) > 0.1f && caster.IsAlive()) {
                caster.transform.position = Vector3.MoveTowards(caster.transform.position, grabToPosition, speed * Time.deltaTime);
                yield return null;
            }
        }
        // Both paths end here, snapping to the nearest graph point and reattaching before the
        // cooldown.
        GraphPosition ngt = caster.graphTraveler.graph.GetNearestPosition(caster.transform.position, caster.player.DefaultDirection);
        caster.graphTraveler.SetGraphPosition(ngt);
        caster.graphTraveler.Attach();
        yield return StartCoroutine(DoCooldown());
    }

    void AddVictim(Attackable victim) {
        activeVictims.Add(victim, caster);
    }

    /// <summary>
    /// Releases only this caster's own reservation, never another grabber's.
    /// </summary>
    void RemoveVictim(Attackable victim) {
        if (OwnVictim(victim)) {
            activeVictims.Remove(victim);
        }
    }

    bool OwnVictim(Attackable victim) {
        return activeVictims.ContainsKey(victim) && activeVictims[victim] == caster;
    }

    /// <summary>
    /// Does nothing; all of the spell's work happens in SpellAction.
    /// </summary>
    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
    }

    internal override bool IsBetterTarget(Attackable a, Attackable b) {
        return DefaultIsBetterTarget(a, b);
    }

    public override void Cancel() {
        base.Cancel();
    }
}
