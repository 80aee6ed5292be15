/*
 * Keeps active buffs in a list plus a per-type index, and the two are changed only together
 * through Add and RemoveBuff. A type key exists only while at least one buff of that type remains,
 * so HasBuff is a plain key check. The owner calls Update each frame to tick buffs and drop
 * expired ones, and it forwards death, attack and incoming-damage events to every buff.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuffContainer
{
    internal List<Buff> buffs = new List<Buff>();
    internal Dictionary<BuffType, List<Buff>> buffIndex = new Dictionary<BuffType, List<Buff>>();

    public void Add(Buff value)
    {
        buffs.Add(value);
        List<Buff> indexList;
        if (!buffIndex.ContainsKey(value.type))
        {
            indexList = new List<Buff>();
            buffIndex[value.type] = indexList;
        }
        else
        {
            indexList = buffIndex[value.type];
        }
        indexList.Add(value);
    }

    public bool HasBuff(BuffType type)
    {
        return buffIndex.ContainsKey(type);
    }

    public Buff GetFirstBuff(BuffType type)
    {
        // Returns the earliest added buff of the type, or null when none is present.
        return HasBuff(type) ? buffIndex[type][0] : null;
    }

    internal void Update()
    {
        // Expired buffs are collected and removed after the loop, because removing from buffs
        // inside the foreach would invalidate its enumerator.
        List<Buff> toDestroy = null;
        foreach (var buff in buffs)
        {
            buff.ManualUpdate();
            if (buff.IsExpired())
            {
                if (toDestroy == null) toDestroy = new List<Buff>();
                buff.OnExpired();
                toDestroy.Add(buff);
            }
        }
        if (toDestroy != null)
        {
            foreach (var buff in toDestroy)
            {
                RemoveBuff(buff);
            }
        }
    }

    public void Died()
    {
        // Iterates a copy because OnOwnerDied may remove the buff from buffs, as
        // DamageOverTimeNonStack does.
        var buffsCopy = new List<Buff>(buffs);
        foreach (var buff in buffsCopy)
        {
            buff.OnOwnerDied();
        }
    }

    public void RemoveBuff(BuffType buffType)
    {
        // Matches are gathered first, then removed one by one through RemoveBuff(Buff), which also
        // destroys each of them.
        List<Buff> toRemove = null;
        foreach (var buff in buffs)
        {
            if (buff.type == buffType)
            {
                if (toRemove == null) toRemove = new List<Buff>();
                toRemove.Add(buff);
            }
        }
        if (toRemove != null)
        {
            foreach (var buff in toRemove)
            {
                RemoveBuff(buff);
            }
        }
    }

    public void RemoveBuff(Buff buff)
    {
        buffs.Remove(buff);
        // The buff must have been added before; an unknown type throws KeyNotFoundException here.
        var typeIndex = buffIndex[buff.type];
        typeIndex.Remove(buff);
        // Removing an emptied type key keeps HasBuff accurate.
        if (!typeIndex.Any())
        {
            buffIndex.Remove(buff.type);
        }
        buff.DestroyBuff();
    }

    public void OnAttack()
    {
        foreach (var buff in buffs)
        {
            buff.OnAttack();
        }
    }

    /// <summary>
    /// The first buff returning true decides the result and later buffs are skipped; with no
    /// interceptor the damage passes through unchanged, so 30 stays 30.
    /// </summary>
    public float OnAttacked(float damage)
    {
        float updatedDamage;
        foreach (var buff in buffs)
        {
            if (buff.OnAttacked(damage, out updatedDamage))
            {
                return updatedDamage;
            }
        }
        return damage;
    }
}
