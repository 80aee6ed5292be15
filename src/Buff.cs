/*
 * Base component for timed effects attached to an Attackable. ManualStart stores the owner and the
 * opposing player, and a BuffContainer then calls ManualUpdate every frame and checks IsExpired,
 * firing the virtual hooks. FollowOwner parents the buff under its owner and makes the effect
 * transform track it. In network games NetworkStart sends an RPC so that other peers look up the
 * owner by view ID and attach the buff there too.
 */
using UnityEngine;

public abstract class Buff : MonoBehaviour
{
    protected Attackable owner;
    protected PlayerClass enemy;
    
    internal float expireTime;
    internal BuffType type;

    internal void ManualStart(Attackable anOwner, PlayerClass enemyPlayer)
    {
        owner = anOwner;
        enemy = enemyPlayer;
    }

    internal bool IsExpired()
    {
        // Strictly greater, so at exactly expireTime the buff still counts as active.
        return Time.time > expireTime;
    }

    internal virtual void ManualUpdate()
    {
    }

    internal virtual void OnExpired()
    { }

    internal virtual void OnOwnerDied()
    { }

    internal virtual void OnAttack()
    { }

    protected internal void FollowOwner(Transform buffEffect, Attackable owner)
    {
        var follower = buffEffect.GetComponent<FollowTarget>();
        if (follower == null)
        {
            follower = buffEffect.gameObject.AddComponent<FollowTarget>();
        }

        follower.target = owner.transform;
        // Parenting to the owner moves the buff with it, and Unity destroys children along with
        // their parent.
        transform.parent = owner.transform;
        owner.UpdateRenderers();
    }

    public virtual void DestroyBuff()
    {
        // The object lingers for two seconds before destruction; DamageOverTimeNonStack overrides
        // this to destroy it at once over the network.
        Destroy(this.gameObject, 2.0f);
    }

    protected internal virtual void NetworkStart(Attackable attackable, float duration)
    {
        if (NetworkLogic.IsNetworkGame())
        {
            networkView.RPC("NetworkStartRPC", RPCMode.Others, attackable.networkView.viewID, duration);
        }
    }

    [RPC]
    void NetworkStartRPC(NetworkViewID id, float duration)
    {
        var networkView = NetworkView.Find(id);
        // If this peer does not know the view ID, nothing is attached and owner stays unset.
        if(networkView != null)
        {
            var attackable = networkView.GetComponent<Attackable>();
            FollowOwner(transform, attackable);
            OnNetworkStart(attackable);
        }
    }

    protected virtual void OnNetworkStart(Attackable attackable)
    {
        owner = attackable;
    }

    /// <summary>
    /// Returning true makes BuffContainer.OnAttacked stop and use updatedDamage; the base never
    /// intercepts.
    /// </summary>
    public virtual bool OnAttacked(float damage, out float updatedDamage)
    {
        updatedDamage = 0;
        return false;
    }
}
