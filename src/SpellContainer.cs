/*
 * Owns the list of spells attached to one caster and coordinates their casting, cancelling,
 * queuing and cooldowns. Spells enter through AddSpellByKind, AddSpells or AddSpell, which build a
 * level config and instantiate the prefab; AddSpellRaw then registers each spell, starts it and
 * reports it to the listener. A per-spell queue counter lets a spell be enqueued and later picked
 * up by Dequeue or TryCastQueuedSpell, and a dictionary keyed by cooldown group holds delay values
 * that spells read and write. SetCaster and SetPlayer rebind existing spells when ownership
 * changes, and RemoveAll or RemoveMonsterSpells take spells away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpellContainer
{
    Attackable caster;
    public MobAnimator animator;
    internal PlayerClass Player;
    internal ISpellContainerListener listener;
    /// <summary>
    /// Shared by all containers, so every instantiated spell gets a distinct numeric suffix in its
    /// name.
    /// </summary>
    private static int spellIndex;
    public bool AllowNextSpell = true;

    /// <summary>
    /// Keyed by cooldown group; the Global group is seeded in the constructor, and each added
    /// spell's group is seeded with negative infinity.
    /// </summary>
    private readonly Dictionary<SpellCooldownGroup, float> DelayTillNextAttack = new Dictionary<SpellCooldownGroup, float>();
    public Spell DefaultSpell;
    /// <summary>
    /// Per-spell counter read by Dequeue; Enqueue sets it to 1 and Dequeue lowers it, so it works
    /// as a pending flag rather than a count.
    /// </summary>
    private Dictionary<Spell, int> spellQueue = new Dictionary<Spell, int>();
    internal Dictionary<MonsterKind, UnitBuildSpell> UnitBuildSpells = new Dictionary<MonsterKind, UnitBuildSpell>();
    /// <summary>
    /// Kinds added with monsterSpell set, so that RemoveMonsterSpells can strip only those later.
    /// </summary>
    List<SpellKind> monsterSpells = new List<SpellKind>();

    internal SpellContainer(Attackable caster, MobAnimator animator, PlayerClass player)
    {
        this.Player = player;
        this.caster = caster;
        this.animator = animator;
        allSpells = new List<Spell>();
        DelayTillNextAttack[SpellCooldownGroup.Global] = float.NegativeInfinity;
    }

    public List<Spell> allSpells { get; private set; }

    public Spell AddSpellByKind(SpellKind spell, int level, MonsterKind monsterKind, int? monsterLevel)
    {
        SpellPrefabConfig SpellPrefabConfig = PrefabLibrary.GetSpellPrefabConfig(spell);
        SpellLevelConfig spellLevelConfig = SpellsSetup.GetSpellLevelConfig(SpellPrefabConfig.SpellKind, monsterKind, level, monsterLevel);
        return AddSpell(spellLevelConfig, SpellPrefabConfig);
    }

    public void AddSpells(IEnumerable<SpellConfig> spellsWithConfig, MonsterKind monsterKind, int level, bool monsterSpell, int? monsterLevel)
    {
        if (spellsWithConfig != null)
            foreach (var sc in spellsWithConfig)
            {
                SpellPrefabConfig SpellPrefabConfig = PrefabLibrary.GetSpellPrefabConfig(sc.SpellKind);
                SpellLevelConfig spellLevelConfig = SpellsSetup.GetSpellLevelConfig(sc.SpellKind, monsterKind, sc, level, monsterLevel);
                AddSpell(spellLevelConfig, SpellPrefabConfig);
                if (monsterSpell)
                    monsterSpells.Add(sc.SpellKind);
            }
    }

    public Spell AddSpell(SpellLevelConfig spellLevelConfig, SpellPrefabConfig s)
    {
        var go = UnityEngine.Object.Instantiate(s.transform) as Transform;
        var spell = go.GetComponent<Spell>();
        if (spell == null)
            throw new Exception("No spell script on " + s.name);
        // Example: a caster named Orc, an instance named Fireball(Clone) and a counter of 7 give
        // the name "Orc Fireball7".
        spell.name = (caster != null ? caster.name : "Spell") + " " + spell.name.Replace("(Clone)", String.Empty) + spellIndex++;
        spell.prefabConfig = s;
        spell.config = spellLevelConfig;
        AddSpellRaw(spell);
        // A later default-attack spell replaces the earlier one as DefaultSpell.
        if (spell.config.DefaultAttack)
            DefaultSpell = spell;
        return spell;
    }

    public void AddSpellRaw(Spell spell)
    {
        // A second spell of the same kind is refused unless the spell allows duplicates; adding
        // the same instance twice would also throw at spellQueue.Add.
        if (!spell.AllowDuplication && allSpells.Any(x => x.spellKind == spell.spellKind))
            throw new Exception("Duplicated spell " + spell.spellKind);
        allSpells.Add(spell);
        // Hero casters do not parent their spells to their own transform; other casters do.
        if (caster != null)
            if (caster.monster == null || !caster.monster.IsHero)
                spell.transform.parent = caster.transform;
        spell.ManualStart(this, Player, caster, animator);
        // Seeding the group lets GetDelayTillNextAttack(group) find it instead of throwing.
        if (!DelayTillNextAttack.ContainsKey(spell.config.ColldownGroup))
            DelayTillNextAttack.Add(spell.config.ColldownGroup, float.NegativeInfinity);
        if (listener != null)
            listener.SpellAdded(spell);
        spellQueue.Add(spell, 0);
        var unitBuildSpell = spell as UnitBuildSpell;
        // A second UnitBuildSpell for the same monster kind makes Dictionary.Add throw.
        if (unitBuildSpell != null)
            UnitBuildSpells.Add(unitBuildSpell.monsterKind, unitBuildSpell);
    }

    public void SetListener(ISpellContainerListener newListener)
    {
        listener = newListener;
    }

    public bool CancelSpellsOnWalk()
    {
        // Two passes make walking all-or-nothing. The first pass refuses the walk if any casting
        // spell can neither be cancelled nor cast while walking, before anything is cancelled. The
        // second pass cancels every casting spell that cannot keep casting while walking.
        foreach (var spell in allSpells)
            if (spell.IsCasting())
                if (!spell.config.CanCancelCast && !spell.config.CanWalkAndCast)
                    return false;
        foreach (var spell in allSpells)
            if (spell.IsCasting())
                if (!spell.config.CanWalkAndCast)
                    spell.Cancel();

        return true;
    }

    public void CancelSpellsForced()
    {
        foreach (var spell in allSpells)
            spell.Cancel();
    }

    public void CancelSpellsOnRemove()
    {
        foreach (var spell in allSpells)
        {
            spell.Cancel();
            spell.CancelRemove();
        }
    }

    public bool IsCasting()
    {
        return allSpells.Any(x => x.IsCasting());
    }

    public bool CanCast()
    {
        return AllowNextSpell;
    }
		
    public float GetDelayTillNextAttack()
    {
        // When a new spell is allowed the delay is 0; otherwise the smallest stored group value is
        // returned.
        if (CanCast())
            return 0;
        return DelayTillNextAttack.Values.Min();
    }

    public float GetDelayTillNextAttack(SpellCooldownGroup colldownGroup)
    {
        if (!DelayTillNextAttack.ContainsKey(colldownGroup))
            throw new Exception("Key not found: " + colldownGroup);
        return DelayTillNextAttack[colldownGroup];
    }

    public void SetDelayTillNextAttack(SpellCooldownGroup colldownGroup, float value)
    {
        DelayTillNextAttack[colldownGroup] = value;
    }

    public bool Enqueue(Spell spell)
    {
        // The spell decides from its current counter whether it accepts the enqueue; accepting
        // sets the counter to 1 rather than incrementing it.
        if (spell.OnEnqueue(spellQueue[spell]))
        {
            spellQueue[spell] = 1;
            return true;
        }
        return false;
    }

    public Spell Dequeue()
    {
        foreach (var spellLeft in spellQueue)
        {
            // Skips spells with nothing pending or that cannot cast now; the first eligible one is
            // consumed and returned, and null comes back if none qualifies.
            if (spellLeft.Value <= 0 || !spellLeft.Key.CanCast())
                continue;
            spellQueue[spellLeft.Key]--;
            spellLeft.Key.OnAutoDequeue();
            return spellLeft.Key;
        }
        return null;
    }

    public void Cancel(Spell spell)
    {
        spellQueue[spell] = 0;
    }

    public bool TryCastQueuedSpell()
    {
        var spell = Dequeue();
        if (spell != null)
        {
            spell.Cast(null, true);
            return true;
        }
        return false;
    }

    public int GetQueueSize(Spell spell)
    {
        return spellQueue.ContainsKey(spell) ? spellQueue[spell] : 0;
    }

    public bool UseAmmo()
    {
        return allSpells.Any(x => x.UseAmmo());
    }

    public bool TryCancelSpells()
    {
        // Only the first casting spell found decides: it is cancelled if allowed, otherwise the
        // call reports false. With nothing casting, it reports true.
        foreach (var spell in allSpells)
        {
            if (spell.IsCasting())
            {
                if (spell.config.CanCancelCast)
                {
                    spell.Cancel();
                    return true;
                }
                return false;
            }
        }
        return true;
    }

    public void RemoveAll()
    {
        var monster = caster.monster;
        if (monster != null && monster.IsHero)
        {
            Debug.LogWarning("!!!!!!!!!!!!!!!!!!!!!!!!!!!!! RemoveAll");
        }
        // Spells are cancelled before their game objects are destroyed and the lists cleared.
        CancelSpellsOnRemove();
        foreach (var spell in allSpells)
            UnityEngine.Object.Destroy(spell.gameObject);
        allSpells.Clear();
        spellQueue.Clear();
    }

    public Spell Get(SpellKind spellKind)
    {
        return allSpells.FirstOrDefault(x => x.spellKind == spellKind);
    }

    public Spell GetUnitBuidSpell(MonsterKind monsterKind)
    {
        UnitBuildSpell result;
        if (UnitBuildSpells.TryGetValue(monsterKind, out result))
            return result;
        return null;
    }

    public bool CanBeAggroed(Attackable victim)
    {
        return allSpells.Any(x => x.CanBeTargeted(victim) && !x.config.DisableAggro);
    }

    public void SetCaster(Attackable caster1, MobAnimator animator1)
    {
        AllowNextSpell = true;

        caster = caster1;
        animator = animator1;
        foreach (var spell in allSpells)
        {
            // With a caster, each spell restarts against it; without one, the spell's caster and
            // monster are cleared and only the animator is set.
            if (caster != null)
            {
                spell.ManualStart(this, Player, caster, animator);
            } else
            {
                spell.caster = null;
                spell.animator = animator;
                spell.monster = caster != null ? caster.monster : null;
            }
        }
    }

    public void RemoveMonsterSpells()
    {
        foreach (SpellKind spell in monsterSpells)
        {
            // First throws if the recorded kind is no longer in allSpells.
            Spell spellComponent = allSpells.First(x => x.spellKind == spell);
            spellComponent.CancelRemove();
            allSpells.Remove(spellComponent);
            spellQueue.Remove(spellComponent);
            UnityEngine.Object.Destroy(spellComponent);
        }
        monsterSpells.Clear();
    }

    public void SetPlayer(PlayerClass player)
    {
        foreach (var spell in allSpells)
            spell.player = player;
    }
}
