/*
 * Refills the monster's ammo as soon as the action runs, then waits out the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CopterReloadSpell : SimpleSpell {
    protected override IEnumerator SpellAction(Attackable target) {
        monster.Reammo();
        yield return StartCoroutine(DoCooldown());
    }
}
