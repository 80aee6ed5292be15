 /// <summary>
 /// AI for a monster with limited ammo. When out of ammo, it walks to its reammo node; once there,
 /// it casts a private CopterReload spell each time it can instead of moving. With ammo, it follows
 /// the default target. ManualStart must run before MoveToDefaultPosition, since it builds the
 /// reload container.
 /// </summary>
 public class CopterAI : MobAI {

    /// <summary>
    /// Seconds used as the reload spell's cast time.
    /// </summary>
    public float ReloadTime = 1.5f;

    SpellContainer reloadSpellContainer;
    
    public override void ManualStart(bool isIdle) {
        base.ManualStart(isIdle);

        // A separate container keeps the reload spell out of the monster's normal spell list.
        reloadSpellContainer = new SpellContainer(attackable, monster.animator, attackable.player);
        reloadSpellContainer.AddSpell(SpellsSetup.GetSpellLevelConfig(SpellKind.CopterReload, monster.MonsterKind,
            new SpellConfig() {
                SpellKind = SpellKind.CopterReload,
                CastTime = ReloadTime,
            }, monster.level), PrefabLibrary.GetSpellPrefabConfig(SpellKind.CopterReload)
        );
    }


    public override bool MoveToDefaultPosition() {
        if (monster.NeedReammo()) {
            if (monster.IsInReammoPlace()) {
                foreach (var reload in reloadSpellContainer.allSpells) {
                    if (reload.CanCast()) {
                        reload.Cast();
                    }
                }
                // Returns false while reloading in place, so no movement is reported.
                return false;
            } else {
                var start = monster.StartMove(monster.ReammoNode.GetAnyGraphPosition());
                return start;
            }
        }
        else {
            monster.MoveToDefaultTarget();
            return true;
        }
    }
}
