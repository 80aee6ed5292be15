/*
 * Base for hero basic attacks: a coroutine that fires one shot, preferring the first search result
 * and otherwise turning toward a fallback target before firing.
 */
using System.Collections;
using UnityEngine;

public abstract class HeroDefaultSpell : AttackSpell {

    protected System.Collections.IEnumerator HeroDefaultSpellAction() {
        if (spellState != SpellState.Casting && caster != null) {
            StopShooting();
            yield break;
        }
        animator.Shooting(animatorSpellKind, true);
        animator.Casting(animatorSpellKind, false);
        if (!caster.IsAlive()) { //for the case when casting was iterrupted by death
            Cancel();
            yield break;
        }
		animator.Shooting(animatorSpellKind, true);
        // The first search result is fired at immediately; only when it is null does the second
        // search supply a target for the hero to turn toward.
        Attackable target = caster.ai.SearchTarget(this, true);
        if (target != null) {
            Effect(caster.transform.position, target.transform.position, target);
        } else {
            //stop and shoot
            target = caster.ai.SearchTarget(this, false);
            // Turns one frame at a time until the target is within the angle. The loop also ends
            // if the target dies or the monster starts walking, and the shot then fires only if
            // the target is alive and within the angle.
            while (Attackable.IsAlive(target) && !IsInAngle(target.transform) && monster.state != MonsterState.Walk) {
                monster.StartLookAt(target.transform.position);
                // wait until target is in our angle
                yield return null;
            }
            if (Attackable.IsAlive(target) && IsInAngle(target.transform)) {
                if (Attackable.IsAlive(target)) {
                    Effect(caster.transform.position, target.transform.position, target);
                } else {
                    monster.StopLookAt();
                    Effect(caster.transform.position, caster.transform.position, target);
                }
            }
        }
    }

    /// <summary>
    /// Subclasses report how many successive hits would kill the victim.
    /// </summary>
    public abstract int GetNeededShotCountToKill(Attackable victim);
}
