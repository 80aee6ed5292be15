/*
 * Drives a mob's behaviour as Unity coroutines. ManualStart reads the default spell and the aggro
 * flag, then RunAI starts either the Idle loop, which polls for victims every 0.25 s, or the AI
 * loop, which reacts every 1/15 s. Idle hands off to AI once a target appears, the unit is hit, or
 * it gains a followTraveler. Each AI pass refreshes the target through SearchVictim, runs
 * CastSpells until casting stops, then chases the target, holds position, or walks to the default
 * position. SetTarget keeps the target's PredictTarget and UnpredictTarget calls paired, and
 * OnDestroy releases the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class MobAI : AbstractAI
{
    /// <summary>
    /// Min and max are equal, so Random.Range always returns the same delay: idle polling is a
    /// fixed 0.25 s and combat reaction a fixed 1/15 s, about 66.7 ms.
    /// </summary>
    private const float ReactionTimeIdleMin = 0.25f;
    private const float ReactionTimeIdleMax = 0.25f;
    private const float ReactionTimeMin = 1f / 15f;
    private const float ReactionTimeMax = 1f / 15f;
    /// <summary>
    /// Change this only through SetTarget, so PredictTarget and UnpredictTarget calls on targets
    /// stay balanced.
    /// </summary>
    protected Attackable target;
    /// <summary>
    /// Set by CheckAggro or by aggro memory. When true, the AI loop chases the target with
    /// GoToTarget instead of holding position. SearchVictim clears it before every search.
    /// </summary>
    private bool goToTarget;
    protected Spell defaultSpell;
    internal bool isIdle;
    /// <summary>
    /// Deadline until which a lost chased target is still pursued; null means no memory window is
    /// running.
    /// </summary>
    private float? nextMemoryTime;
    internal bool allowAggro;
    /// <summary>
    /// Time after which the AI loop searches again even while it has a target. It starts at
    /// negative infinity so the first pass always searches.
    /// </summary>
    private float nextTargetTime = float.NegativeInfinity;
    /// <summary>
    /// Per-spell fallback targets for spells that cannot hit the main target. SearchVictim rebuilds
    /// it on every search, and CastSpells uses it when the main cast does not start; a value may be
    /// null.
    /// </summary>
    private Dictionary<Spell, Attackable> specialTarget = new Dictionary<Spell, Attackable>();

    public override void ManualStart(bool isIdle)
    {
        base.ManualStart(isIdle);

        defaultSpell = SpellContainer.DefaultSpell;
        this.isIdle = isIdle;
        allowAggro = The.gameLogic.AllowAggro;

        RunAI();
    }

    public override void RunAI()
    {
        if (isIdle)
        {
            // Coroutines are started by name, so StopAI must stop them by exactly the same names.
            StartCoroutine("Idle");
        }
        else
        {
            StartCoroutine("AI");
        }
    }

    public override void StopAI()
    {
        StopCoroutine("Idle");
        StopCoroutine("AI");
    }

    private YieldInstruction Delay()
    {
        return new WaitForSeconds(Random.Range(ReactionTimeMin, ReactionTimeMax));
    }

    private YieldInstruction DelayIdle()
    {
        return new WaitForSeconds(Random.Range(ReactionTimeIdleMin, ReactionTimeIdleMax));
    }

    public override bool IsIdle()
    {
        return isIdle;
    }

    #region damage

    /// <summary>
    /// Damage wakes an idle mob. Idle is stopped before AI starts, so Idle cannot also start a
    /// second AI loop. The damage amount is not used.
    /// </summary>
    public override void OnHit(float damage)
    {
        if (isIdle)
        {
            isIdle = false;
            StopCoroutine("Idle");
            StartCoroutine("AI");
        }
    }

    #endregion

    private IEnumerator Idle()
    {
        // The loop ends when a target is found, the mob dies or is disabled, isIdle is cleared
        // elsewhere, or the mob gains a followTraveler; in each case control passes to AI.
        while (isIdle && IsAlive() && enabled && monster.followTraveler == null)
        {
            SearchVictim();
            // A fallback target for any spell also counts as a reason to leave idle.
            if (target != null || specialTarget.Any(x => x.Value != null))
            {
                isIdle = false;
                break;
            }
            yield return DelayIdle();
        }
        isIdle = false;
        StartCoroutine("AI");
    }

    /// <summary>
    /// Only spells that can cast right now are searched. The first monster found ends the search.
    /// Otherwise the first spell that yields a building keeps it, so the building choice favours
    /// spells that come earlier in allSpells.
    /// </summary>
    private void SearchTargetForAllSpells(ref Attackable resultMonster, ref Attackable resultBuilding)
    {
        //Search for spells first that are already ready to cast. They get priority.
        foreach (Spell spell in SpellContainer.allSpells)
        {
            if (!spell.CanCast())
                continue;
            // Buildings go through a temporary so that a later spell cannot replace a building
            // already chosen.
            var tmpBuilding = (Attackable)null;
            SearchTargetForSpell(spell, ref resultMonster, ref tmpBuilding);
            if (resultMonster != null)
            {//We don't want to search for other spells, when we just found a target that is going to die soon for sure.
                return;
            }
            else if (resultBuilding == null)
            {
                resultBuilding = tmpBuilding;
            }
        }
    }

    /// <summary>
    /// Keeps the best monster and the best building separately among enemies within the spell's
    /// AttackRange that pass all three targeting checks, using IsBetterTarget to compare
    /// candidates. Values already in the refs stay unless beaten, so callers pass nulls to start
    /// fresh.
    /// </summary>
    private void SearchTargetForSpell(Spell spell, ref Attackable resultMonster, ref Attackable resultBuilding)
    {
        float range = spell.config.AttackRange;
        foreach (Attackable enemy in The.Cells.GetEnemiesInRange(attackable, range))
        {
            if (enemy.CanBeTargeted() && spell.CanBeTargeted(enemy) && spell.IsInRangeAndVision(enemy))
            {
                if (enemy.monster != null)
                {
                    if (resultMonster == null || spell.IsBetterTarget(enemy, resultMonster))
                    {
                        resultMonster = enemy;
                    }
                }
                else
                {
                    if (resultBuilding == null || spell.IsBetterTarget(enemy, resultBuilding))
                    {
                        resultBuilding = enemy;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Melee mobs first require the victim to be on an edge their own graph owns, or already in
    /// melee reach. Then every mob requires the distance to be within the front or back aggro
    /// radius, chosen by whether the victim is in front.
    /// </summary>
    private bool IsInAggroRange(Attackable victim)
    {
        if (defaultSpell.config.SpellRange == SpellRange.Melee)
        {
            if (!attackable.graphTraveler.graph.Own(victim.graphTraveler.graphPosition.Edge))
            {
                if (!defaultSpell.IsInRange(victim, 0))
                {
                    return false;
                }
            }
        }
        float radius = monster.IsTargetInFront(victim) ? monster.config.UnitLevelConfig.AggroRangeFront : monster.config.UnitLevelConfig.AggroRangeBack;
        return (Vector3.Distance(attackable.Position, victim.Position) <= radius);
    }

    /// <summary>
    /// Repeats while a cast is in progress or is only blocked by facing. Any other result gives
    /// each fallback target one attempt, then exits after one Delay.
    /// </summary>
    private IEnumerator CastSpells()
    {
        while (true)
        {
            Spell currentSpell;

            CastResult castResult = TryCastSpells(target, out currentSpell);
            if (castResult == CastResult.Casting || castResult == CastResult.NotInAngle)
            {
                // Because && binds tighter than ||, the stop on a non-hero target already in range
                // applies to both Casting and NotInAngle results, not only to spells that cannot
                // walk and cast.
                if ((castResult == CastResult.Casting && !currentSpell.config.CanWalkAndCast) ||
                    (target.monster == null || !target.monster.IsHero) && currentSpell.IsInRange(target, 0))
                {
                    monster.StopMove();
                }
                monster.StartLookAtTarget(target);
            }
            else
            {
                // The main cast did not start, so each spell with a fallback target gets one
                // attempt; its angle and range outputs are discarded.
                foreach (var pair in specialTarget)
                {
                    if (pair.Value != null)
                    {
                        bool isInAngle = true;
                        bool isInRange = true;
                        TryCastSpell(pair.Value, pair.Key, ref isInAngle, ref isInRange);
                    }
                }
            }
            // While casting, poll again next frame; otherwise wait the reaction delay.
            if (castResult != CastResult.Casting)
            {
                yield return Delay();
            }
            else yield return null;
            if (enabled && IsAlive() && target != null && target.IsAlive() && (castResult == CastResult.Casting || castResult == CastResult.NotInAngle))
            {
                continue;
            }
            break;
        }
    }

    /// <summary>
    /// Priority order: a monster for a ready spell, then a monster for the default spell while it
    /// is not ready, then the best visible monster within aggro range among all enemy players, and
    /// last the building found by the spell searches, which may be null.
    /// </summary>
    private void SearchTarget()
    {
        var bestMonster = (Attackable)null;
        var bestBuilding = (Attackable)null;

        SearchTargetForAllSpells(ref bestMonster, ref bestBuilding);
        if (bestMonster != null)
        {
            SetTarget(bestMonster);
            CheckAggro(bestMonster);
            return;
        }
        else if (defaultSpell != null && !defaultSpell.CanCast())
        {
            SearchTargetForSpell(defaultSpell, ref bestMonster, ref bestBuilding);
            if (bestMonster != null)
            {
                SetTarget(bestMonster);
                CheckAggro(bestMonster);
                return;
            }
        }

        //If no quickly killable building/monster or no spell is ready to cast, let's search for a victim with the default spell

        if (defaultSpell != null)
        {
            foreach (PlayerClass otherPlayer in attackable.player.Enemies)
            {
                foreach (Attackable victim in The.Cells.GetAttackablesInRangeFrontBack(otherPlayer.player, attackable, monster.config.UnitLevelConfig.AggroRangeFront, monster.config.UnitLevelConfig.AggroRangeBack))
                {
                    // In case we don't have vision we can't attack him
                    if (IsInAggroRange(victim) &&
                        victim.CanBeTargeted() && SpellContainer.CanBeAggroed(victim) &&
                        The.gameLogic.IsVisible(attackable.player, victim, attackable) && victim.monster != null)
                    {
                        // CompareByDistanceAndHp decides whether this victim should replace the
                        // current best.
                        if (bestMonster == null || Spell.CompareByDistanceAndHp(attackable, attackable.player, victim, bestMonster))
                        {
                            bestMonster = victim;
                        }
                    }
                }
            }

            if (bestMonster != null)
            {
                SetTarget(bestMonster);
                CheckAggro(bestMonster);
                return;
            }
        }

        SetTarget(bestBuilding);
    }

    /// <summary>
    /// Chasing is turned on only when aggro is allowed, the target can be aggroed and is within
    /// aggro range. The next forced search is scheduled AggroTime seconds later either way.
    /// </summary>
    private void CheckAggro(Attackable bestMonster)
    {
        if (allowAggro && SpellContainer.CanBeAggroed(target) && IsInAggroRange(bestMonster))
        {
            goToTarget = true;
        }
        nextTargetTime = Time.time + monster.config.UnitLevelConfig.AggroTime;
    }

    /// <summary>
    /// When the target is not in front, the default spell's CastTime is passed as the extra
    /// distance to IsInRange. In range, the mob stops and turns to the target; otherwise it walks
    /// to the target's graph position.
    /// </summary>
    private void GoToTarget()
    {
        bool inAngle = monster.IsTargetInFront(target);

        float safetyDistance = 0;
        if (!inAngle && defaultSpell != null)
        {
            safetyDistance = defaultSpell.config.CastTime;
        }

        if (defaultSpell != null && defaultSpell.IsInRange(target, safetyDistance))
        {
            monster.StopMove();
            monster.StartLookAtTarget(target);
        }
        else
        {
            monster.StartMove(target.graphTraveler.graphPosition);
        }
    }

    protected virtual void SearchVictim()
    {
        // The old target is remembered only if it was being chased, so aggro memory applies only
        // to chased targets.
        var lastTarget = goToTarget ? target : null;
        goToTarget = false;
        SearchTarget();

        specialTarget.Clear();
        if (target != null)
        {
            // Each spell that cannot target the main target gets its own best target, a monster
            // before a building; null is stored when nothing is found.
            foreach (Spell spell in SpellContainer.allSpells)
            {
                if (!spell.CanBeTargeted(target))
                {
                    var monster = (Attackable)null;
                    var building = (Attackable)null;
                    SearchTargetForSpell(spell, ref monster, ref building);
                    specialTarget[spell] = monster ?? building;
                }
            }
        }

        // Example with AggroMemory 3 and the target lost at time 10: the deadline becomes 13.
        // Searches before 13 restore the old target and keep chasing; the first search at or after
        // 13 clears the deadline and lets the target go.
        if (target == null && lastTarget != null)
        {
            if (nextMemoryTime == null)
            {
                nextMemoryTime = Time.time + monster.config.UnitLevelConfig.AggroMemory;
            }
            if (nextMemoryTime != null && Time.time < nextMemoryTime.Value)
            {
                SetTarget(lastTarget);
                goToTarget = true;
            }
            else
            {
                nextMemoryTime = null;
            }
        }
        // Losing or changing the target resets the memory window, so it survives only while the
        // remembered target is kept.
        if (target == null || target != lastTarget)
        {
            nextMemoryTime = null;
        }
    }

    //If no target is found while idle this function search for a position to move to
    public virtual bool MoveToDefaultPosition()
    {
        if (monster.ContinueToFollowTarget())
        {
            return true;
        }
        monster.MoveToDefaultTarget();
        return true;
    }

    protected GraphPosition GetDefaultTargetPosition()
    {
        return monster.attackable.graphTraveler.graph.Target.GetAnyGraphPosition();
    }

    private IEnumerator AI()
    {
        // Waits one frame before the first pass. Searches are skipped while the mob is still in
        // its initial walk.
        yield return null;
        while (IsAlive() && enabled)
        {
            if (!monster.IsInitialWalking())
            {
                if (target == null || nextTargetTime < Time.time)
                {
                    SearchVictim();
                }
            }
            if (target == null)
            {
                MoveToDefaultPosition();
                monster.SeeTarget = false;
                yield return DelayIdle();
            }
            else
            {
                yield return StartCoroutine(CastSpells());
                if (!IsAlive())
                {
                    yield break;
                }
                if (target == null || !target.IsAlive())
                {
                    monster.StopLookAt();
                    SetTarget(null);
                }
                else if (goToTarget)
                {
                    GoToTarget();
                    monster.SeeTarget = true;
                    yield return Delay();
                }
                else if (defaultSpell != null && defaultSpell.IsInRange(target, 0) && defaultSpell.CanBeTargeted(target))
                {
                    monster.StopMove();
                    monster.StartLookAtTarget(target);
                    monster.SeeTarget = true;
                    // Waits until the later of the next forced search and the next attack becoming
                    // ready. For example, with a search due at now+0.5 and an attack ready at
                    // now+1.2, it waits 1.2 s.
                    var time = Mathf.Max(nextTargetTime - Time.time, SpellContainer.GetDelayTillNextAttack() - Time.time);
                    yield return new WaitForSeconds(time);
                }
                else
                {
                    // A true result drops the target. Otherwise the default spell's best monster,
                    // or failing that its best building, becomes the target.
                    var moveToDefaultTargetInsteadOfAttack = MoveToDefaultPosition();
                    if (moveToDefaultTargetInsteadOfAttack)
                    {
                        SetTarget(null);
                    }
                    else
                    {
                        var bestMonster = (Attackable)null;
                        var bestBuilding = (Attackable)null;
                        SearchTargetForSpell(defaultSpell, ref bestMonster, ref bestBuilding);
                        SetTarget(bestMonster ?? bestBuilding);
                    }
                    yield return Delay();
                }
            }
        }
    }

    /// <summary>
    /// Setting the same target does nothing. Otherwise the old target is unregistered before the
    /// new one is registered, keeping the calls paired.
    /// </summary>
    private void SetTarget(Attackable newTarget)
    {
        if (target == newTarget)
        {
            return;
        }
        if (target != null)
        {
            target.UnpredictTarget(attackable);
        }
        target = newTarget;
        if (target != null)
        {
            target.PredictTarget(attackable);
        }
    }

    /// <summary>
    /// Releases the registration on the last target when the component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (target != null)
        {
            target.UnpredictTarget(attackable);
        }
    }
}
