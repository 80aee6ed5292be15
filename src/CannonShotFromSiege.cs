/*
 * A copter rocket shot that can be cast only while its caster has the siege mode buff.
 */
using UnityEngine;

public class CannonShotFromSiege : CopterRocket
{
    public override bool CheckCaster() {
        return base.CheckCaster() && this.caster.buffs.HasBuff(BuffType.SiegeMode);
    }
}
