/*
 * Movement and targeting for a support unit. Instead of walking to the default target, it trails
 * behind the friendly unit nearest to that target. It picks victims using its default spell's own
 * filter and ranking.
 */
using UnityEngine;

public class DruidAI : MobAI {

    // Druid follows the friendly unit closest to the player's default target,
    // keeping attack range behind it.
    GraphPosition GetDefaultTargetPositionForDruid() {
        // During the initial walk it uses the ordinary default destination.
        if (monster.IsInitialWalking()) {
            return GetDefaultTargetPosition();
        } else {
            float minDistance = float.PositiveInfinity;
            Attackable target = null;
            foreach (Attackable theTarget in The.Cells.GetAllUnitsForPlayer(attackable.player)) {
                // Skips non-monsters, heroes, units of its own kind and units its default spell
                // cannot affect.
                if (theTarget.monster == null || theTarget.monster.IsHero
                    || theTarget.monster.MonsterKind == monster.MonsterKind
                    || !defaultSpell.FitCategory(theTarget)) {
                    continue;
                }
                // Distance is measured to the player's default target, not to the druid.
                float distance = Vector3.Distance(theTarget.Position, attackable.player.DefaultTarget.position);
                if (distance < minDistance) {
                    minDistance = distance;
                    target = theTarget;
                }
            }
            if (target != null) {
                PlayerGraph pGraph = attackable.graphTraveler.graph;
                // Shifting against the player's default direction by AttackRange puts the druid
                // that far behind the chosen unit.
                GraphDirection defaultDirection = Graph.GetInversed(attackable.player.DefaultDirection);
                GraphPosition target1 = pGraph.GetShiftedPosition(target.graphTraveler.graphPosition, defaultDirection,
                    defaultSpell.config.AttackRange);
                return target1;
            } else {
                // With no eligible unit, it heads back to a position at the player's spawn.
                return attackable.player.DefaultSpawn.GetAnyGraphPosition();
            }
        }
    }

    public override bool MoveToDefaultPosition() {
        monster.StartMove(GetDefaultTargetPositionForDruid());
        // Always reports that movement started.
        return true;
    }

    /// <summary>
    /// Replaces the base search. Among attackables within default spell range, it keeps those the
    /// spell can target and see, choosing the best by the spell's IsBetterTarget.
    /// </summary>
    protected override void SearchVictim() {
        target = null;
        foreach (Attackable mob in The.Cells.GetAttackablesInRange(attackable.player.player, attackable.Position, monster.SpellContainer.DefaultSpell.config.AttackRange)) {
            if (mob.CanBeTargeted() && monster.SpellContainer.DefaultSpell.CanBeTargeted(mob) && monster.SpellContainer.DefaultSpell.IsInRangeAndVision(mob)) {
                if (target == null || monster.SpellContainer.DefaultSpell.IsBetterTarget(mob, target)) {
                    target = mob;
                }
            }
        }
    }

}
