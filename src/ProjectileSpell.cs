using System.Collections;
using UnityEngine;

/// <summary>
/// An attack whose damage comes when the missile lands: the caster's MobAnimatorLaunchProjectile
/// launches a Projectile on the shot, and the projectile calls Effect.
/// </summary>
public class ProjectileSpell : AttackSpell
{
    public override bool RequiresCaster { get { return true; } }

    public override void ManualStart(SpellContainer spellContainer, PlayerClass player, Attackable caster, MobAnimator animator)
    {
        base.ManualStart(spellContainer, player, caster, animator);
        if (caster != null)
            foreach (var launcher in caster.GetComponentsInChildren<MobAnimatorLaunchProjectile>())
                launcher.spell = this;
    }

    public virtual void RocketLaunched(GameObject projectile)
    {
    }

    protected override IEnumerator SpellAction(Attackable target)
    {
        if (spellState != SpellState.Casting && caster != null)
        {
            StopShooting();
            yield break;
        }
        if (!Attackable.IsAlive(target))
        {
            UnpredictTarget(target);
            Cancel();
            yield break;
        }
        AnimateShooting(target);
        yield return StartCoroutine(DoCooldown());
    }
}
