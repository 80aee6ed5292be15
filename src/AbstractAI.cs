/*
 * Base for monster behaviour scripts. Subclasses supply RunAI and StopAI, and the shared helpers
 * pick a target and try to cast from the monster's SpellContainer. TryCastSpells runs each spell
 * through TryCastSpell and reports why nothing was cast. SearchTarget passes each candidate
 * through CheckVictimForSpell. Enable and Disable switch the component and start or stop the AI.
 */
using System.Linq;
using UnityEngine;

public abstract class AbstractAI : Script
{
    internal Monster monster;
    internal Attackable attackable;

    internal SpellContainer SpellContainer;

    internal bool AllowMove = true;

    public abstract void RunAI();

    public abstract void StopAI();

    public virtual void ManualStart(bool isIdle)
    {

    }

    /// <summary>
    /// Result of TryCastSpells. NotInRange and NotInAngle reflect only spells marked as the default
    /// attack.
    /// </summary>
    protected enum CastResult
    {
        None, NotInRange, NotInAngle, Casting
    }

    /// <summary>
    /// castingSpell falls back to the default spell whenever nothing new starts. For a dead target,
    /// ongoing casts are cancelled: the result is None if cancelling succeeds and Casting if it
    /// fails.
    /// </summary>
    protected CastResult TryCastSpells(Attackable target, out Spell castingSpell)
    {
        castingSpell = SpellContainer.DefaultSpell;
        if (!target.IsAlive())
        {
            if (SpellContainer.TryCancelSpells())
                return CastResult.None;
            else
                return CastResult.Casting;
        }

        if (SpellContainer.IsCasting())
        {
            return CastResult.Casting;
        }

        // Both flags start true. They are overwritten only by default-attack spells that can
        // target this target, so without such a spell the result falls through to None. Range is
        // checked before angle, so a default attack that is both out of range and out of angle
        // yields NotInRange.
        bool inAgnleOK = true;
        bool inRangeOK = true;
        // The first spell in allSpells order that casts wins, and later spells are not tried.
        foreach (var spell in SpellContainer.allSpells)
        {
            if (TryCastSpell(target, spell, ref inAgnleOK, ref inRangeOK))
            {
                castingSpell = spell;
                return CastResult.Casting;
            }
        }
        if (!inRangeOK)
            return CastResult.NotInRange;
        if (!inAgnleOK)
            return CastResult.NotInAngle;
        return CastResult.None;
    }

    /// <summary>
    /// Casts only when the spell can target the target, has it in range and vision, has it in
    /// angle, and CanCast agrees. A Cast that returns false is logged as an error and counts as not
    /// cast.
    /// </summary>
    protected bool TryCastSpell(Attackable target, Spell spell, ref bool inAngleAuto, ref bool inRangeAuto)
    {
        bool result = false;

        if (spell.CanBeTargeted(target))
        {
            // Set acceptable angles and ranges
            bool inRange = spell.IsInRangeAndVision(target);
            bool inAngle = spell.IsInAngle(target.transform);

            if (inRange && inAngle && spell.CanCast())
            {
                var dealt = spell.Cast(target, true);
                if (!dealt)
                {
                    Debug.LogError(monster.name + " CANNOT CAST " + spell.name);
                }
                else
                    result = true;
            }

            // The default attack's range and angle checks go back to the caller even when it did
            // not cast.
            if (spell.config.DefaultAttack)
            {
                inRangeAuto = inRange;
                inAngleAuto = inAngle;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the best candidate by spell.IsBetterTarget, or null when none passes. With
    /// FriendlyFire, every player's attackables within AttackRange are candidates; otherwise only
    /// enemies of this attackable are.
    /// </summary>
    public Attackable SearchTarget(Spell spell, bool assureAngle)
    {
        Attackable target = null;
        if (spell.config.FriendlyFire)
        {
            var allTargets = The.Cells.GetAttackablesInRangeAllPlayers(
                attackable.Position, spell.config.AttackRange, spell.config.AttackRange);
            foreach (var otherMob in allTargets)
            {
                target = CheckVictimForSpell(spell, assureAngle, target, otherMob);
            }
        }
        else
        {
            var enemies = The.Cells.GetEnemiesInRange(attackable, spell.config.AttackRange);
            foreach (var otherMob in enemies)
            {
                target = CheckVictimForSpell(spell, assureAngle, target, otherMob);
            }
        }
        return target;
    }

    /// <summary>
    /// Returns otherMob when it passes every check and beats the current best; otherwise the
    /// current best comes back unchanged. The angle is checked only when assureAngle is set.
    /// </summary>
    private static Attackable CheckVictimForSpell(Spell spell, bool assureAngle, Attackable target, Attackable otherMob)
    {
        if (otherMob.CanBeTargeted())
        {
            if (spell.CanBeTargeted(otherMob))
            {
                if (spell.IsInRangeAndVision(otherMob))
                {
                    if (!assureAngle || spell.IsInAngle(otherMob.transform))
                    {
                        if (target == null || spell.IsBetterTarget(otherMob, target))
                        {
                            target = otherMob;
                        }
                    }
                }
            }
        }
        return target;
    }

    internal bool IsAlive()
    {
        return attackable.IsAlive();
    }

    public virtual bool IsIdle()
    {
        return false;
    }

    public virtual void OnHit(float damage)
    {

    }

    /// <summary>
    /// Turns the component off and halts movement and look-at, then lets the subclass stop its AI.
    /// </summary>
    public void Disable()
    {
        enabled = false;
        monster.StopMove();
        monster.StopLookAt();
        StopAI();
    }

    /// <summary>
    /// A dead monster stays disabled. RunAI runs only after enabled is set.
    /// </summary>
    public void Enable()
    {
        if (attackable.IsAlive())
        {
            enabled = true;
            RunAI();
        }
    }

    private void Update()
    {
    }
}
