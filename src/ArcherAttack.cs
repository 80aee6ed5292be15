/*
 * Ranged attack that plays a load sound and checks that casting is still under way. It then starts
 * the shooting animation, plays the attack sound and runs the cooldown. ManualStart must run
 * first: it finds the child tagged launchPoint and registers this spell with each
 * MobAnimatorLaunchProjectile under the caster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcherAttack : ProjectileSpell {
    public SoundPool loadSound;
    public SoundPool hitSound;
    public int speed = 40;
    private Transform launchPoint;

    public override void ManualStart(SpellContainer spellContainer, PlayerClass player, Attackable caster, MobAnimator animator) {
        base.ManualStart(spellContainer, player, caster, animator);
        // If several children carry the tag, the last one found is kept.
        foreach (var transform in caster.GetComponentsInChildren<Transform>()) {
            if (transform.tag == "launchPoint") {
                launchPoint = transform;
            }
        }
        // Falls back to the caster's own transform when no tagged child exists.
        if (launchPoint == null) {
            Debug.LogError("Failed to find launchPoint!!! Expect NPE at ArcherAttack");
            launchPoint = caster.transform;
        }
        foreach (MobAnimatorLaunchProjectile projectile in caster.GetComponentsInChildren<MobAnimatorLaunchProjectile>()) {
            projectile.spell = this;
        }
    }

    protected override IEnumerator SpellAction(Attackable target) {
        loadSound.Play(caster.transform.position);
        // A missing target cancels the cast after the load sound has already played.
        if (target == null) {
            Cancel();
            yield break;
        }
        var victim = target as Attackable;
        // If casting was interrupted while the caster still exists, no shot is fired and the
        // target prediction is undone instead.
        if (spellState != SpellState.Casting && caster != null) {
            StopShooting();
            Debug.LogWarning(name + " StopShooting() " + victim);
            UnpredictTarget(victim);
            yield break;
        }
        FireProjectile(victim);
        prefabConfig.attackSound.Play(caster.transform.position);
        yield return StartCoroutine(DoCooldown());
    }

    /// <summary>
    /// Virtual hook whose base version only starts the shooting animation.
    /// </summary>
    protected virtual void FireProjectile(Attackable victim) {
        AnimateShooting(victim);
    }

    public override bool WantsTarget { get { return true; } }
    public override bool RequiresCaster { get { return true; } }
}
