/*
 * Speed buff on a monster. Starting it adds a timed speed modifier, turns on the running animation
 * and parents the buff to the monster. Expiry turns running off; an attack also ends it and
 * removes the modifier.
 */
using UnityEngine;

public class ChargeBuff : Buff {

    private Monster monster;
    private mfloat.Modifier modifier;

    public bool ManualStart(float effectPower, float duration, Monster affected, PlayerClass caster) {
        ManualStart(affected.attackable, caster);
        // Expiry is measured from now, e.g. a duration of 3 at time 10 expires at 13.
        expireTime = Time.time + duration;
        modifier = affected.graphTraveler.AddSpeedModifier(effectPower, duration);
        monster = affected;
        monster.animator.Running = true;
        this.transform.parent = affected.transform;

        return true;
    }

    internal override void OnExpired() {
        base.OnExpired();
        monster.animator.Running = false;
    }

    /// <summary>
    /// OnExpired itself does not remove the speed modifier; only this attack path removes it.
    /// </summary>
    internal override void OnAttack() {
        OnExpired();
        monster.graphTraveler.Speed.RemoveModifier(modifier);
        base.OnAttack();
    }
}
