using System.Collections;
using UnityEngine;

/// <summary>
/// Throws a grenade (an AbstractGrenadeScript prefab) on a ballistic arc to the aim point; the
/// grenade applies the effect when it lands.
/// </summary>
public class GrenadeSpell : AttackSpell
{
    public Transform GrenadePrefab;

    private Vector3? aimPoint;

    /// <summary>
    /// Horizontal launch speed; a short throw takes at least the free-fall time from the launch height.
    /// </summary>
    protected virtual float MaxPower { get { return 10; } }

    public override TouchInputKind RequiresTouchInput { get { return TouchInputKind.GraphPosition; } }

    public override bool WantsTarget { get { return false; } }

    public override bool RequiresCaster { get { return true; } }

    public override bool ProcessGraphTouchInput(GraphPosition position)
    {
        aimPoint = position.GetGraphPosition();
        return true;
    }

    public override void Cancel()
    {
        aimPoint = null;
        base.Cancel();
    }

    protected void AimAt(Attackable target)
    {
        if (target != null)
            aimPoint = target.Position;
    }

    protected override IEnumerator SpellAction(Attackable target)
    {
        return GrenadeSpellAction(target);
    }

    /// <summary>
    /// Aims at the touch point, else the target, else the best victim, else straight ahead, within
    /// AttackRange of the caster.
    /// </summary>
    protected IEnumerator GrenadeSpellAction(Attackable target)
    {
        if (spellState != SpellState.Casting && caster != null)
        {
            StopShooting();
            yield break;
        }
        if (aimPoint == null)
            AimAt(target != null ? target : GetBestVictim());
        Vector3 offset = (aimPoint ?? caster.Position + caster.transform.forward * config.AttackRange) - caster.Position;
        Vector3 aim = caster.Position + (offset.magnitude > config.AttackRange ? offset.normalized * config.AttackRange : offset);
        aimPoint = null;
        foreach (var victim in GetVictims(caster.Position, aim, null))
            PredictTarget(victim.Key);
        AnimateShooting(target);
        Vector3 delta = aim - caster.transform.position;
        float flightTime = Mathf.Max(new Vector2(delta.x, delta.z).magnitude / MaxPower, Utils.GetDropTime(-delta.y), 0.1f);
        LaunchGrenade(delta / flightTime - Physics.gravity * (flightTime / 2), flightTime);
        yield return StartCoroutine(DoCooldown());
    }

    protected virtual void LaunchGrenade(Vector3 velocity, float flightTime)
    {
        var grenade = NetworkLogic.NetworkInstantiate(GrenadePrefab, caster.transform.position, Quaternion.identity);
        grenade.GetComponent<AbstractGrenadeScript>().ManualStart(velocity, flightTime, config, player, this);
    }
}
