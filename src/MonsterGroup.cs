/*
 * Groups same-player monsters that move together, with one stack per monster kind. Monsters join
 * one at a time through Add or in bulk through Merge. Every membership change calls ReOrder, which
 * lays out health-bar offsets across all stacks in dictionary order. Update uses one reference
 * monster to drop members that died or drifted away, then deletes emptied stacks. AttachNearest
 * pulls nearby loose monsters in, or merges this group into a neighbouring group of at least the
 * same size. The bounds properties give the group's extent for the merge test.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MonsterGroup : Map<MonsterKind, MonsterStack>
{
    /// <summary>
    /// X bounds the graph search and the merge test; IsGroupDistance uses the same value 0.5
    /// written as a literal.
    /// </summary>
    public const float MaxGroupRadiusX = 0.5f;
    public const float MaxGroupRadiusY = 0.1f;
    public const float MaxGroupRadiusZ = 3f;

	public bool IsActive = true; 
    /// <summary>
    /// This buffer is reused so stacks can be removed after enumeration, because changing the
    /// dictionary during a foreach would throw.
    /// </summary>
    List<MonsterKind> toDelete = new List<MonsterKind>();

    /// <summary>
    /// On an empty group the bounds return +inf/-inf instead of calling Min/Max on an empty
    /// sequence, which would throw.
    /// </summary>
    protected float xMin { get { return Count == 0 ? float.PositiveInfinity : this.Min(x => x.Value.xMin); } }
    protected float yMin { get { return Count == 0 ? float.PositiveInfinity : this.Min(x => x.Value.yMin); } }
    protected float zMin { get { return Count == 0 ? float.PositiveInfinity : this.Min(x => x.Value.zMin); } }
    protected float xMax { get { return Count == 0 ? float.NegativeInfinity : this.Max(x => x.Value.xMax); } }
    protected float yMax { get { return Count == 0 ? float.NegativeInfinity : this.Max(x => x.Value.yMax); } }
    protected float zMax { get { return Count == 0 ? float.NegativeInfinity : this.Max(x => x.Value.zMax); } }

    public MonsterGroup()
    {
    }

    public void Add(Monster monster)
    {
        if (!ContainsKey(monster.MonsterKind))
        {
            this.Add(monster.MonsterKind, new MonsterStack());
        }
        this[monster.MonsterKind].AddMonster(monster, this);
        ReOrder();
    }

    private void ReOrder()
    {
        int total = GetMonsterCount();
        float offset = 0;
        foreach (MonsterStack stack in this.Values)
        {
            // Offsets chain through the stacks: each stack starts where the previous one ended,
            // and all of them get the group-wide total.
            offset = stack.Order(offset, total);
        }
    }

    private int GetMonsterCount()
    {
        int total = 0;
        foreach (MonsterStack stack in this.Values)
        {
            total += stack.Count;
        }
        return total;
    }
    
    public void Remove(Monster monster, bool autoClean = true, bool immediate = false)
    {
        // With autoClean false, the monster stays in its stack and the stack stays in the group.
        // Merge relies on this so it can keep enumerating the stack.
        this[monster.MonsterKind].RemoveMonster(monster, autoClean: autoClean, immediate: immediate);
        if (autoClean)
        {
            if (this[monster.MonsterKind].IsEmpty())
            {
                Remove(monster.MonsterKind);
            }
            ReOrder();
        }
    }

    public void Update()
    {
        if (Count == 0 || !IsActive)
        {
            return;
        }

        // Every stack checks its members against this single reference monster, the visible member
        // of the first non-empty stack.
        var any = GetAnyMonster();
        if (any == null)
        {
            Debug.LogError("any is null!");
        }

        bool reorder = false;
        foreach (var pair in this)
        {
            // reorder is placed on the right of || so every stack's Update still runs after one
            // stack has already reported a removal.
            reorder = pair.Value.Update(any) || reorder;
            if (pair.Value.IsEmpty())
            {
                toDelete.Add(pair.Key);
            }
        }

        foreach (MonsterKind kind in toDelete)
        {
            this.Remove(kind);
        }
        toDelete.Clear();

        if (reorder)
        {
            ReOrder();
        }
    }

    public bool IsEmpty()
    {
        return Count == 0;
    }

    public Vector3 GetGraphPosition()
    {
        return GetAnyMonster().graphTraveler.GetGraphPosition();
    }

    public Transform GetPosition()
    {
        return GetAnyMonster().transform;
    }
    
    static bool IsGroupDistance(Transform a, Transform b)
    {
        return Mathf.Abs(a.position.x - b.position.x) < 0.5f && Mathf.Abs(a.position.y - b.position.y) < MonsterGroup.MaxGroupRadiusY && Mathf.Abs(a.position.z - b.position.z) < MonsterGroup.MaxGroupRadiusZ;
    }

    public void AttachNearest(PlayerClass player)
    {
        if (!IsActive)
        {
            return;
        }

        var any = GetAnyMonster();
        if (any == null)
        {
            return;
        }

        foreach (var monster in player.GetMonstersOnGraphWithin(any.graphTraveler.graphPosition, MaxGroupRadiusX, player))
        {
			bool canAttach = CanAttach(any, monster);;
            if (!canAttach || !monster.IsActive())
            {
                continue;
            }
			// A loose monster is added directly. A monster in another group causes this whole
			// group to merge into that group when CanMerge allows.
			if (monster.Group == null)
            {
                if (CanAttach(any, monster))
                {
                    this.Add(monster);
                }
            }
            else if (monster.Group != this)
            {
                if (CanMerge(this, monster.Group))
                {
                    Merge(this, monster.Group);
                }
            }
        }
    }

    private bool CanMerge(MonsterGroup a, MonsterGroup b)
    {
        if (a.IsEmpty() || b.IsEmpty())
        {
            return false;
        }

        // Merge moves a into b, so a group only merges into a group of at least its own size.
        // Counts 3 into 5 pass, 5 into 3 fail, and equal counts can merge either way.
        if (a.GetMonsterCount() > b.GetMonsterCount())
        {
            return false;
        }

        // Every extreme of b's bounds on each axis must lie within the radius of this group's
        // reference position.
        Vector3 any = GetAnyMonster().transform.position;
        return (Mathf.Abs(any.x - b.xMin) < MaxGroupRadiusX &&
                Mathf.Abs(any.x - b.xMax) < MaxGroupRadiusX &&
                Mathf.Abs(any.y - b.yMin) < MonsterGroup.MaxGroupRadiusY &&
                Mathf.Abs(any.y - b.yMax) < MonsterGroup.MaxGroupRadiusY &&
                Mathf.Abs(any.z - b.zMin) < MonsterGroup.MaxGroupRadiusZ &&
                Mathf.Abs(any.z - b.zMax) < MonsterGroup.MaxGroupRadiusZ);
    }

    public Monster GetAnyMonster()
    {
        // Returns the visible member of the first non-empty stack, or null when every stack is
        // empty.
        var item = this.Values.FirstOrDefault(x => !x.IsEmpty());
        if (item != null)
        {
            return item.Visible;
        }
        return null;
    }

    void Merge(MonsterGroup a, MonsterGroup b)
    {
        foreach (var kvPair in a)
        {
            // For a kind b already has, each monster is detached without cleanup and re-added to b
            // one by one. Otherwise the whole stack object moves to b and only the monsters' Group
            // references are repointed.
            if (b.ContainsKey(kvPair.Key))
            {
                foreach (var value in kvPair.Value)
                {
                    a[kvPair.Key].RemoveMonster(value, autoClean: false);
                    b.Add(value);
                }
            }
            else
            {
                b.Add(kvPair.Key, a[kvPair.Key]);
                foreach (var monster in a[kvPair.Key])
                {
                    monster.Group = b;
                }
            }
        }
        // a is cleared only after the loop, because removing keys while enumerating would throw.
        a.Clear();
        b.ReOrder();
    }

    /// <summary>
    /// Lazily yields every monster, stack by stack, in dictionary order.
    /// </summary>
    public IEnumerator<Monster> GetMonsters()
    {
        foreach (var stack in Values)
        {
            foreach (var m in stack)
            {
                yield return m;
            }
        }
    }

    public static bool CanAttach(Monster a, Monster b)
    {
        // MaxGroupRadiusY also serves as the velocity threshold: the two velocities must differ by
        // less than 0.1.
        return a.attackable.player == b.attackable.player
            && Vector3.Distance(a.graphTraveler.GetVelocity(), b.graphTraveler.GetVelocity()) < MonsterGroup.MaxGroupRadiusY
            && IsGroupDistance(a.transform, b.transform)
            && a.IsAlive() && b.IsAlive();
    }

    public int GetCount()
    {
        int c = 0;
        foreach (var monsterStack in this.Values)
        {
            c += monsterStack.Count;
        }
        return c;
    }
}
