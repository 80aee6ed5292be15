using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spell component on a spell prefab. A cast pays its cost, waits for the aim (touch spells) and
/// the cast time, sets the cooldown group's delay, runs SpellAction and usually ends in the spell's
/// own cooldown. States used here: Idle (castable), Casting, Cooldown.
/// </summary>
public abstract class Spell : Script
{
    /// <summary>
    /// Farthest a unit may be from the touch ray to be picked by GetBestAttackableNearRay.
    /// </summary>
    private const float MaxRayDistance = 2f;
    /// <summary>
    /// Units nearer to each other than this are compared by HP instead of distance.
    /// </summary>
    private const float DistanceTolerance = 0.5f;

    internal SpellLevelConfig config;
    internal SpellContainer spellContainer;
    internal PlayerClass player;
    internal Attackable caster;
    internal MobAnimator animator;
    internal Monster monster;
    internal ISpellListener listener;
    internal bool AllowWithoutCaster;
    /// <summary>
    /// Time.time at which this spell's own cooldown ends; VisualCooldownSize is its length.
    /// </summary>
    internal float DelayTillNextAttack;
    internal float VisualCooldownSize;
    internal int CastCount;
    internal bool ActionIsAllowed;

    private SpellPrefabConfig ownPrefabConfig;
    private SpellState state;
    private Attackable target;
    private Vector3? touchPoint;
    /// <summary>
    /// Raised by every cast, so a routine of an earlier, cancelled cast stops.
    /// </summary>
    private int castId;

    /// <summary>
    /// Falls back to the component beside this one, so it answers on a prefab that was never
    /// instantiated.
    /// </summary>
    internal SpellPrefabConfig prefabConfig
    {
        get { return ownPrefabConfig != null ? ownPrefabConfig : GetComponent<SpellPrefabConfig>(); }
        set { ownPrefabConfig = value; }
    }

    public SpellState spellState
    {
        get { return state; }
        set
        {
            var oldState = state;
            state = value;
            if (oldState != value && listener != null)
                listener.SpellStateChanged(oldState, value);
        }
    }

    public SpellKind spellKind { get { return prefabConfig.SpellKind; } }

    public bool IsInQueue { get { return spellContainer.GetQueueSize(this) > 0; } }

    public abstract bool WantsTarget { get; }

    public abstract bool RequiresCaster { get; }

    public abstract bool CanBeTargeted(Attackable victim);

    /// <summary>
    /// True when a beats b.
    /// </summary>
    internal abstract bool IsBetterTarget(Attackable a, Attackable b);

    protected internal abstract void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget);

    /// <summary>
    /// Called again when the container is re-bound (hero respawn, new owner); a running cooldown
    /// goes on.
    /// </summary>
    public virtual void ManualStart(SpellContainer spellContainer, PlayerClass player, Attackable caster, MobAnimator animator)
    {
        this.spellContainer = spellContainer;
        this.player = player;
        this.caster = caster;
        this.animator = animator;
        monster = caster != null ? caster.monster : null;
    }

    public virtual TouchInputKind RequiresTouchInput { get { return TouchInputKind.None; } }

    public virtual bool AllowDuplication { get { return false; } }

    public virtual GameResources CastCost { get { return config.CastCost; } }

    public virtual SpellKind animatorSpellKind { get { return spellKind; } }

    protected virtual bool UsePrediction { get { return config.UsePrediction && !config.DisablePrediction; } }

    public virtual bool FitCategory(Attackable victim)
    {
        return config.FitCategory(player, victim);
    }

    public virtual bool CheckCaster()
    {
        return !RequiresCaster || AllowWithoutCaster || Attackable.IsAlive(caster) && (monster == null || monster.IsAlive());
    }

    /// <summary>
    /// Only a casting spell is stopped: its action does not start; a cooldown runs on.
    /// </summary>
    public virtual void Cancel()
    {
        if (!IsCasting())
            return;
        castId++;
        StopShooting();
        UnpredictAllTargets();
        ActionIsAllowed = false;
        spellState = SpellState.Idle;
    }

    public virtual void Activated()
    {
    }

    /// <summary>
    /// The base only remembers the point as the effect centre of a cast without caster.
    /// </summary>
    public virtual bool ProcessGraphTouchInput(GraphPosition position)
    {
        touchPoint = position.GetGraphPosition();
        return false;
    }

    public virtual void ProcessScreenTouchInput(Vector2 position)
    {
    }

    public virtual bool OnEnqueue(int queueSize)
    {
        return true;
    }

    public virtual bool OnManualDequeue()
    {
        return true;
    }

    public virtual void OnAutoDequeue()
    {
    }

    public virtual void UnpredictAllTargets()
    {
    }

    protected virtual void PredictTarget(Attackable someTarget)
    {
    }

    protected virtual void UnpredictTarget(Attackable someTarget)
    {
    }

    protected virtual float GetBaseAttackDamage()
    {
        return config.AttackDamage;
    }

    protected virtual void StartSpellAnimation()
    {
        if (animator != null)
            animator.Casting(animatorSpellKind, true);
    }

    /// <summary>
    /// Default action: hit the target (a dead or missing wanted target cancels), then cool down.
    /// </summary>
    protected virtual IEnumerator SpellAction(Attackable target)
    {
        if (spellState != SpellState.Casting && caster != null)
        {
            StopShooting();
            yield break;
        }
        if (WantsTarget && !Attackable.IsAlive(target))
        {
            UnpredictTarget(target);
            Cancel();
            yield break;
        }
        AnimateShooting(target);
        Vector3 from = caster != null ? caster.Position : touchPoint ?? (target != null ? target.Position : Vector3.zero);
        Effect(from, target != null ? target.Position : from, target);
        yield return StartCoroutine(DoCooldown());
    }

    public virtual List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind)
    {
        var result = new List<KeyValuePair<string, string>>();
        toList("CooldownDelay", string.Format("{0:0.###}", currentConfig.CooldownDelay), result);
        return result;
    }

    /// <summary>
    /// Without controlCooldown (waves, scripts) cooldowns and cost are skipped, but a casting spell
    /// or a missing caster still refuses.
    /// </summary>
    public bool Cast(Attackable target = null, bool controlCooldown = true)
    {
        if (controlCooldown ? !CanCast() : IsCasting() || !CheckCaster())
            return false;
        if (controlCooldown)
        {
            var cost = CastCost;
            player.Consume(cost);
            if (cost[ResourceType.Energy] > 0 && caster != null)
                caster.ConsumeEnergy(cost[ResourceType.Energy]);
        }
        CastCount++;
        StatisticCollector.SpellCast(spellKind, this);
        spellState = SpellState.Casting;
        if (monster != null)
            monster.SetState(MonsterState.Casting);
        this.target = target;
        ActionIsAllowed = RequiresTouchInput == TouchInputKind.None || target != null;
        StartSpellAnimation();
        if (target != null)
            PredictTarget(target);
        StartCoroutine(CastRoutine(++castId));
        return true;
    }

    private IEnumerator CastRoutine(int id)
    {
        do
            yield return null;
        while (!ActionIsAllowed && IsCurrentCast(id));
        if (config.CastTime > 0)
            yield return new WaitForSeconds(config.CastTime);
        if (!IsCurrentCast(id))
            yield break;
        spellContainer.SetDelayTillNextAttack(config.ColldownGroup, Time.time + config.GlobalCooldown);
        yield return StartCoroutine(SpellAction(target));
        // A prediction the action did not spend (it hit another target, or none) ends with the cast.
        UnpredictAllTargets();
        // An action that ends without its own cooldown leaves the spell castable at once.
        if (IsCurrentCast(id))
            StopShooting();
    }

    private bool IsCurrentCast(int id)
    {
        return id == castId && IsCasting();
    }

    public bool CanCastIgnoringMoneyCheck()
    {
        return spellState == SpellState.Idle
            && spellContainer.CanCast()
            && Time.time >= spellContainer.GetDelayTillNextAttack(config.ColldownGroup)
            && CheckCaster()
            && (monster == null || monster.ammoCount >= config.AmmoCount);
    }

    public bool CanCast()
    {
        return CanCastIgnoringMoneyCheck() && player.Fits(CastCost, caster);
    }

    public bool IsCasting()
    {
        return spellState == SpellState.Casting;
    }

    /// <summary>
    /// Releases a cast that waits for its aim; a given target replaces the remembered one.
    /// </summary>
    public void AllowAction(Attackable target = null)
    {
        if (!IsCasting() || ActionIsAllowed)
            return;
        ActionIsAllowed = true;
        if (target != null)
        {
            this.target = target;
            PredictTarget(target);
        }
    }

    /// <summary>
    /// Pressing a casting spell again fires it with the current aim; held fire is not cancelled.
    /// </summary>
    public void ToggleCast()
    {
        AllowAction();
    }

    public void CancelRemove()
    {
        UnpredictAllTargets();
    }

    /// <summary>
    /// Research is shown as a cooldown and counts as a cast.
    /// </summary>
    public void StartResearch(float time)
    {
        CastCount++;
        spellState = SpellState.Cooldown;
        DelayTillNextAttack = Time.time + time;
        VisualCooldownSize = time;
        StartCoroutine(WaitCooldown());
    }

    /// <summary>
    /// Enters Cooldown at once, before the returned routine is started.
    /// </summary>
    protected IEnumerator DoCooldown()
    {
        spellState = SpellState.Cooldown;
        DelayTillNextAttack = Time.time + config.CooldownDelay;
        VisualCooldownSize = config.CooldownDelay;
        return WaitCooldown();
    }

    /// <summary>
    /// DelayTillNextAttack is read every frame, so it can be shortened from outside.
    /// </summary>
    private IEnumerator WaitCooldown()
    {
        while (Time.time < DelayTillNextAttack)
            yield return null;
        if (spellState == SpellState.Cooldown)
            spellState = SpellState.Idle;
    }

    /// <summary>
    /// Falls from 1 at the start of the cooldown to 0 at its end.
    /// </summary>
    public float GetCooldownPercent()
    {
        return VisualCooldownSize > 0 ? Mathf.Clamp01((DelayTillNextAttack - Time.time) / VisualCooldownSize) : 0f;
    }

    public int GetCooldownSeconds()
    {
        return Mathf.Max(0, Mathf.CeilToInt(DelayTillNextAttack - Time.time));
    }

    public bool UseAmmo()
    {
        return config.AmmoCount > 0;
    }

    /// <summary>
    /// Measured on the graph, edge to edge (both half widths off) unless RangeKind is Center.
    /// </summary>
    public bool IsInRange(Attackable victim, float extraRange = 0f)
    {
        if (caster == null)
            return true;
        float distance = Vector3.Distance(caster.Position, victim.Position);
        if (config.RangeKind != RangeKind.Center)
            distance -= caster.config.HalfWidth + victim.config.HalfWidth;
        return distance <= config.AttackRange + extraRange && distance >= config.MinAttackRange;
    }

    public bool IsInRangeAndVision(Attackable victim)
    {
        return IsInRange(victim) && The.gameLogic.IsVisible(player, victim, caster);
    }

    /// <summary>
    /// MaxFireAngle is the whole horizontal cone in front of the caster: 360 is any direction.
    /// </summary>
    public bool IsInAngle(Transform target)
    {
        if (caster == null)
            return true;
        Vector3 direction = target.position - caster.transform.position;
        Vector3 forward = caster.transform.forward;
        direction.y = 0;
        forward.y = 0;
        return direction.sqrMagnitude < 0.0001f || Vector3.Dot(forward.normalized, direction.normalized) >= System.Math.Cos(config.MaxFireAngle * System.Math.PI / 360) - 0.0001;
    }

    public Attackable GetBestAttackableNearRay(Ray ray)
    {
        Attackable best = null;
        float bestDistance = MaxRayDistance;
        foreach (var a in The.Cells.GetAllUnits())
        {
            if (!a.CanBeTargeted() || !CanBeTargeted(a) || !IsInRangeAndVision(a))
                continue;
            float distance = Utils.DistanceToLine(ray, a.transform.position);
            if (distance < bestDistance)
            {
                best = a;
                bestDistance = distance;
            }
        }
        return best;
    }

    /// <summary>
    /// The best targetable unit in range and vision of the caster, or among all units without one.
    /// </summary>
    protected Attackable GetBestVictim()
    {
        IEnumerable<Attackable> candidates = caster == null ? The.Cells.GetAllUnits()
            : config.FriendlyFire ? The.Cells.GetAttackablesInRangeAllPlayers(caster.Position, config.AttackRange, config.AttackRange)
            : The.Cells.GetEnemiesInRange(caster, config.AttackRange);
        Attackable best = null;
        foreach (var a in candidates)
        {
            if (a.CanBeTargeted() && CanBeTargeted(a) && IsInRangeAndVision(a) && (best == null || IsBetterTarget(a, best)))
                best = a;
        }
        return best;
    }

    public float GetDamage(Attackable target)
    {
        return Mathf.Max(config.MinDamage, GetBaseAttackDamage() * config.DamageKoef.GetBonus(target.Category, 1) + config.DamageBonus.GetBonus(target.Category, 0) - target.GetArmor());
    }

    /// <summary>
    /// A unit of the prioritized category wins; otherwise the nearer or weaker one.
    /// </summary>
    protected bool DefaultIsBetterTarget(Attackable a, Attackable b)
    {
        bool aPrioritized = a.HasCategory(config.PrioritizedCategory);
        if (aPrioritized != b.HasCategory(config.PrioritizedCategory))
            return aPrioritized;
        return CompareByDistanceAndHp(caster, player, a, b);
    }

    /// <summary>
    /// True when a is clearly nearer to the caster, or about as near and has less predicted HP; a
    /// tie is false, so the target already held stays. Without a caster only HP counts.
    /// </summary>
    public static bool CompareByDistanceAndHp(Attackable caster, PlayerClass player, Attackable a, Attackable b)
    {
        if (caster != null)
        {
            float distanceA = Vector3.Distance(caster.Position, a.Position);
            float distanceB = Vector3.Distance(caster.Position, b.Position);
            if (Mathf.Abs(distanceA - distanceB) > DistanceTolerance)
                return distanceA < distanceB;
        }
        return a.GetPredictedHP() < b.GetPredictedHP();
    }

    protected void AnimateShooting(Attackable victim)
    {
        if (animator == null)
            return;
        animator.Casting(animatorSpellKind, false);
        animator.Shooting(animatorSpellKind, true, victim);
    }

    /// <summary>
    /// Both animations off; a spell still casting becomes Idle.
    /// </summary>
    protected void StopShooting()
    {
        if (animator != null)
        {
            animator.Casting(animatorSpellKind, false);
            animator.Shooting(animatorSpellKind, false);
        }
        if (IsCasting())
            spellState = SpellState.Idle;
    }

    /// <summary>
    /// Ends the shooting phase after GlobalCooldown, then cools down when asked; the state is left
    /// to the caller otherwise.
    /// </summary>
    protected IEnumerator StopShootingRoutine(bool cooldown)
    {
        yield return new WaitForSeconds(config.GlobalCooldown);
        if (animator != null)
            animator.Shooting(animatorSpellKind, false);
        if (cooldown)
            yield return StartCoroutine(DoCooldown());
    }

    public KeyValuePair<string, string> GetPopupParam(SpellParamKind param, float value)
    {
        return new KeyValuePair<string, string>(Localization.Localize(param.ToString()), value.ToString("0.###"));
    }

    /// <summary>
    /// The localized key is a format string with {0} for the value.
    /// </summary>
    protected static void toList(string key, float value, List<KeyValuePair<string, string>> list)
    {
        toList(key, value.ToString("0.###"), list);
    }

    protected static void toList(string key, string value, List<KeyValuePair<string, string>> list)
    {
        list.Add(new KeyValuePair<string, string>(Localization.Localize(key), value));
    }
}
