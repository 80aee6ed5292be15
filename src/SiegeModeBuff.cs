/*
 * Siege mode buff. TryAdd either refreshes an existing buff's expiry and its speed modifier's end
 * time, or creates a new buff that adds a speed modifier of 0 and switches the walk type to siege.
 * On expiry the modifier is removed, a new one with the same k is added and the walk type is
 * reset.
 */
using UnityEngine;

public class SiegeModeBuff : Buff {

    private mfloat.Modifier modifier;

    public SoundPool onSiege;
    public SoundPool onSiegeOff;

    public static bool TryAdd(SiegeModeBuff prefab, float duration, Attackable owner, BuffType type) {
        // Returns false on a refresh as well as on failure; true only when a new buff is attached.
        if(owner.buffs.HasBuff(type)) {
            SiegeModeBuff b = (SiegeModeBuff)owner.buffs.GetFirstBuff(type);
            b.expireTime = Time.time + duration;
            // The modifier's end time moves with the buff, so both run out together.
            b.modifier.endTime = b.expireTime;
            return false;

        } else {
            var instance = Instantiate(prefab) as SiegeModeBuff;
            if(instance.ManualStart(duration, owner, type)) {
                owner.monster.animator.WalkType(SpellKind.CannonSiege);
                instance.FollowOwner(instance.transform, owner);
                instance.owner = owner;
                instance.expireTime = Time.time + duration;
                owner.AddBuff(instance);
                return true;
            } else {
                Destroy(instance.gameObject);
                return false;
            }
        }
    }

    private bool ManualStart(float duration, Attackable owner, BuffType buffType) {
        type = buffType;
        // Kept so that refreshes and OnExpired can reach the modifier.
        modifier = owner.monster.graphTraveler.AddSpeedModifier(0, duration);
        
        onSiege.Play(owner.transform.position);
        onSiegeOff.Play(owner.transform.position);

        // Always succeeds, so the destroy branch in TryAdd is not reached from here.
        return true;
    }

    internal override void OnExpired()
    {
        onSiegeOff.Play(owner.monster.transform.position);
        onSiege.Play(owner.monster.transform.position);

        // The timed modifier is removed before its replacement is added.
        owner.graphTraveler.Speed.RemoveModifier(modifier);

        owner.graphTraveler.Speed.AddModifier(modifier.k, 1);
        owner.monster.animator.WalkType(SpellKind.None);
        base.OnExpired();
    }
}
