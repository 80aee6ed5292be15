/*
 * A list of same-kind monsters inside a group. One member, Visible, stands for the stack, and the
 * others are hidden through HideForGroup. Removing a member shows it again, and removing Visible
 * promotes another member when cleanup is on. The stack can also be deactivated, which may split
 * it into its own inactive group, punched as a unit, or hit with its damage summed into one
 * accumulating number. MonsterKind, Order, Deactivate, PunchStack and the damage text all read
 * Visible, so they need a non-empty stack.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonsterStack : List<Monster>
{
    public Monster Visible { get; private set; }
    private AccumulatedNumber spawnDamageText;

    List<Monster> toRemove = new List<Monster>();

    public float xMin { get { return Count == 0 ? float.PositiveInfinity : this.Min(a => a.transform.position.x); } }
    public float yMin { get { return Count == 0 ? float.PositiveInfinity : this.Min(a => a.transform.position.y); } }
    public float zMin { get { return Count == 0 ? float.PositiveInfinity : this.Min(a => a.transform.position.z); } }
    public float xMax { get { return Count == 0 ? float.NegativeInfinity : this.Max(a => a.transform.position.x);} }
    public float yMax { get { return Count == 0 ? float.NegativeInfinity : this.Max(a => a.transform.position.y);} }
    public float zMax { get { return Count == 0 ? float.NegativeInfinity : this.Max(a => a.transform.position.z);} }

    public void AddMonster(Monster monster, MonsterGroup group)
    {
        // Only the first monster added to an empty stack stays visible; later members are hidden
        // behind it.
        if (Count != 0)
        {
            monster.attackable.HideForGroup();
        }
        else
        {
            Visible = monster;
        }

        monster.SetGroup(group, this);
        this.Add(monster);
    }

    public void RemoveMonster(Monster monster, bool autoClean = true, bool immediate = false)
    {
        monster.Group = null;
        if (monster == Visible)
        {
            if (autoClean)
            {
                // The first other member is promoted and shown. With autoClean false, Visible is
                // left pointing at the leaving monster and nothing is shown.
                Visible = this.FirstOrDefault(x => x != Visible);
                
                if (Visible != null)
                {
                    Visible.attackable.ShowForGroup(immediate);
                }
            }
        }
        else
        {
            // A hidden member leaving the stack becomes visible on its own again.
            monster.attackable.ShowForGroup(immediate);
        }

        if (monster.IsAlive() && monster.healthBar != null)
        {
            monster.healthBar.ClearOffset();
        }
        if (autoClean)
        {
            Remove(monster);
        }
    }

    public bool Update(Monster any)
    {
        // Removals are collected first because RemoveMonster deletes from this list. A true result
        // tells the group to run ReOrder.
        toRemove.Clear();
        foreach (var g in this)
        {
            if (!g.IsAlive() || !MonsterGroup.CanAttach(g, any))
            {
                toRemove.Add(g);
            }
            
        }
        foreach (var monster in toRemove)
        {
            RemoveMonster(monster);
        }
        return toRemove.Count > 0;
    }
    
    public bool IsEmpty()
    {
        return Count == 0;
    }

    public float Order(float offset, int total)
    {
        foreach (Monster monster in this)
        {
            // Every health bar is placed relative to Visible's transform, continuing from the
            // offset the previous monster returned.
            offset = monster.healthBar.SetOffset(Visible.transform, offset, total);
        }
        return offset;
    }

    public void Deactivate()
    {
        MonsterGroup groupFrom = Visible.Group;

        //если лоеров больше 1го - отсоединить лоеров от юнита и сделать им отдельные группы
        if (groupFrom.Count > 1)
        {
            Visible.Group.Remove(MonsterKind);
            MonsterGroup groupTo = new MonsterGroup();
            groupTo.Add(MonsterKind, this);
            Visible.attackable.player.Groups.Add(groupTo);
            foreach (Monster monster in this)
            {
                monster.Group = groupTo;
            }
        }

        //деактивируём группу, чтобы она больше не мержилась
        Visible.Group.IsActive = false;

        foreach (Monster monster in this)
        {
            monster.Deactivate(false);
        }
    }


    public void ActivateStackAndUnlockDeath(bool attachToGraph)
    {
        // Reactivating the group lets it merge again. attachToGraph decides whether the monsters
        // are also reactivated.
        Visible.Group.IsActive = true;
        foreach (Monster monster in this)
        {
            monster.UnlockDeath();
            if (attachToGraph)
            {
                monster.Activate();
            }
        }
    }

    public MonsterKind MonsterKind
    {
        get { return Visible.MonsterKind; }
    }

    internal void PunchStack(Quaternion casterRotation, Vector3 effectPosition, SpellLevelConfig spellLevelConfig, float power)
    {
        Vector3 punchForce = Visible.GetPunchVelocity(casterRotation, effectPosition, spellLevelConfig, power);
        // A force under magnitude 0.01 returns before Deactivate, so a negligible punch leaves the
        // stack grouped and active.
        if (punchForce.sqrMagnitude < 0.0001f)
        {
            return;
        }
        Deactivate();
        foreach (Monster monster in this)
        {
            // The force is computed once from Visible and applied unchanged to every member.
            monster.Punch(punchForce, false);
        }
    }

    public void ApplyHit()
    {
        float totalDamage = 0;
        foreach (Monster monster in this)
        {
            totalDamage += monster.attackable.ApplyHit();
        }
        // Damage is summed across the stack, and text appears only above 0.5. For example, three
        // hits of 0.2 give 0.6 and show one number.
        if (totalDamage > 0.5f)
        {
            SpawnDamageText(totalDamage);
        }
    }

    private void SpawnDamageText(float totalDamage)
    {
        // A new number is spawned when none exists or the old one has expired. Otherwise the
        // damage is added to the live number, which is moved to follow Visible.
        if (spawnDamageText == null || spawnDamageText.IsExpired())
        {
            GUIText text = The.ui.SpawnDamageText(totalDamage, Visible.transform.position + Visible.config.UnitLevelConfig.HealthBarOffset);
            if (text != null)
            {
                spawnDamageText = text.GetComponent<AccumulatedNumber>();
                spawnDamageText.Add(totalDamage);
            }
        }
        else
        {
            spawnDamageText.Add(totalDamage);
            spawnDamageText.UpdatePosition(Visible.transform.position + Visible.config.UnitLevelConfig.HealthBarOffset);
        }
    }
}
