/*
 * A burst attack: casting fires up to ShotAmount shots DelayBetweenShots apart, searching for a
 * target again before each one, then stops the shooting animation and runs cooldown.
 */
using System.Collections;
using UnityEngine;

class UltimateShot : NormalAttack {
    public int ShotAmount = 6;
    public float DelayBetweenShots = 1f; 

    protected override System.Collections.IEnumerator SpellAction(Attackable target) {
        if (spellState != SpellState.Casting && caster != null) {
            StopShooting();
            yield break;
        }
        animator.Shooting(animatorSpellKind, true);
        animator.Casting(animatorSpellKind, false);
        // If the caster died during a delay, the iteration aborts through Cancel before shooting.
        for (int i = 0; i < ShotAmount; i++) {
            if (!caster.IsAlive()) { //for the case when casting was iterrupted by death
                Cancel();
                yield break;
            }
            animator.Shooting(animatorSpellKind, true);
            target = caster.ai.SearchTarget(this, true);
            // A shot fires only at a target from the first search; otherwise the hero just turns
            // toward the fallback target and that shot deals nothing.
            if (target != null) {
                monster.StartLookAt(target.transform.position);
                Effect(caster.transform.position, target.transform.position, target);
            } else {
                target = caster.ai.SearchTarget(this, false);
                if (target != null) {
                    monster.StartLookAt(target.transform.position);
                }
            }
            // There is no wait after the last shot, so cooldown starts right away.
            if(i < ShotAmount-1) yield return new WaitForSeconds(DelayBetweenShots);
        }
        animator.Shooting(animatorSpellKind, false);
        yield return StartCoroutine(DoCooldown());
    }

    public override bool WantsTarget { get { return false; } }
}
