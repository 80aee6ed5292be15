/*
 * Runs one coroutine, started by name so StopAI can stop it by the same string, that wakes every
 * ReactionTime while the hero lives. A pass does nothing while a spell is casting. Otherwise it
 * seeks a target for the default spell, then stops and casts at it, turning toward it when out of
 * angle. Without a target it walks in its side's default direction, if moving is allowed and it is
 * not already walking.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Drives a computer hero: fights whatever its spells reach, otherwise walks in its side's attack
/// direction.
/// </summary>
public class SkirmishHeroAI : AbstractAI
{
    private const float ReactionTime = 0.2f;

    public override void ManualStart(bool isIdle)
    {
        RunAI();
    }

    public override void RunAI()
    {
        StartCoroutine("AI");
    }

    public override void StopAI()
    {
        StopCoroutine("AI");
    }

    private IEnumerator AI()
    {
        while (IsAlive())
        {
            yield return new WaitForSeconds(ReactionTime);
            if (SpellContainer.IsCasting())
            {
                continue;
            }
            Spell spell = SpellContainer.DefaultSpell;
            Attackable target = spell != null ? SearchTarget(spell, false) : null;
            // SeeTarget and CurrentTarget are reset to false and null whenever no target is found.
            monster.SeeTarget = target != null;
            monster.CurrentTarget = target;
            if (target != null)
            {
                monster.StopMove();
                Spell castingSpell;
                if (TryCastSpells(target, out castingSpell) == CastResult.NotInAngle)
                {
                    monster.StartLookAtTarget(target);
                }
            }
            else if (AllowMove && monster.State != MonsterState.Walk)
            {
                monster.StartMove(attackable.player.DefaultDirection);
            }
        }
    }
}
