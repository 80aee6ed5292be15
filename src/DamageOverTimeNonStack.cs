/*
 * Damage-over-time buff that does not stack. TryAdd refreshes an existing buff of the same type,
 * pushing its expiry forward and raising its rate if the new rate is higher, and only otherwise
 * network-instantiates a new one. Each frame the buff hits the owner for rate times deltaTime,
 * trimmed so HP with accumulator never falls below minHpLeft.
 */
using UnityEngine;

public class DamageOverTimeNonStack : Buff
{
    private float damageOverTimePerSecond;
    private float minHpLeft;

    public static bool TryAdd(DamageOverTimeNonStack prefab, float damagePerSecond, float minHpLeft, float duration, Attackable owner, BuffType type, PlayerClass attacker)
    {
        if (owner.buffs.HasBuff(type))
        {
            var existingBuff = owner.buffs.GetFirstBuff(type);
            existingBuff.expireTime = Time.time + duration;
            DamageOverTimeNonStack concreteBuff = (DamageOverTimeNonStack)existingBuff;
            
            if (concreteBuff != null && concreteBuff.damageOverTimePerSecond < damagePerSecond)
            {
                concreteBuff.damageOverTimePerSecond = damagePerSecond;
            }
            // False means an existing buff was refreshed rather than a new one added.
            return false;
        }

        var buffTransform = NetworkLogic.NetworkInstantiate(prefab.transform);
        var buff = buffTransform.GetComponent<DamageOverTimeNonStack>();
        if (buff.ManualStart(damagePerSecond, minHpLeft, duration, owner, type, attacker))
        {
            buff.NetworkStart(owner, duration);
            buff.FollowOwner(buff.transform, owner);
            owner.AddBuff(buff);
            return true;
        }
        else
        {
            NetworkLogic.NetworkDestroy(buff.gameObject);
            return false;
        }
    }

    public override void DestroyBuff()
    {
        // Destroyed at once over the network, without the base two-second delay.
        NetworkLogic.NetworkDestroy(gameObject);
    }

    public bool ManualStart(float damagePerSecond, float minHpLeft, float duration, Attackable owner, BuffType type, PlayerClass anEnemy)
    {
        ManualStart(owner, anEnemy);
        this.type = type;
        // Expires duration seconds from now.
        this.expireTime = duration + Time.time;
        this.damageOverTimePerSecond = damagePerSecond;

        this.owner = owner;
        this.minHpLeft = minHpLeft;

        return true;
    }

    internal override void ManualUpdate()
    {
        if (owner.IsAlive())
        {
            var dmg = damageOverTimePerSecond * Time.deltaTime;
            // At rate 10 and 0.1 s the hit is 1; with 5.5 HP and a minimum of 5 it is trimmed to
            // 0.5.
            if (owner.HpWithAccumulator - dmg < minHpLeft)
            {
                dmg = owner.HpWithAccumulator - minHpLeft;
            }
            // No hit once HP is at or below the minimum.
            if (dmg > 0)
            {
                owner.Hit(dmg, DamageEffect.None, null, enemy);
            }
        }
    }

    internal override void OnOwnerDied()
    {
        // Removal also calls DestroyBuff, which destroys the buff over the network.
        owner.buffs.RemoveBuff(this);
    }

}
