/*
 * Runs one unit that moves on a graph. It keeps the unit's state (walk, idle, casting, death)
 * matched to its graph traveler and animator, and it handles death, deletion, thrown and dropped
 * flights, and copying these actions to other peers. ConfigureComponents links the sibling
 * components and ends by calling ManualStart, and it must run before Update, which reads those
 * references. Each frame, Update corrects states that were left stale and calls Die once the
 * attackable is almost dead. Die records the loss, tells the killer and the owning player,
 * broadcasts the death and starts Delete. Flight coroutines hold death locks so that Delete waits
 * until they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Monster : Script
{
	/// <summary>
	/// Units per second that a dead body sinks in the 3D view, starting five seconds after death.
	/// </summary>
	private const float DrownSpeed = 0.2f;
	
	internal MonsterState state;
	internal MobAnimator animator;
	internal Animator realAnimator;
	internal GraphTraveler graphTraveler;
	internal MonsterLevelConfig config;
	internal UnitPrefabConfig InternalPrefabConfig;
	internal Attackable attackable;
	internal SpellContainer SpellContainer;
	internal SpellContainer DeathSpellContainer;
	internal AbstractAI ai;
	internal HealthBar healthBar;
	internal MonsterGroup Group;
	internal MonsterStack Stack;
	internal bool IsHero = false;
	internal int ammoCount = 0;
	internal Attackable lookTarget;
	internal Attackable currentTarget;
	
	/// <summary>
	/// Set by Die to five seconds after the moment of death.
	/// </summary>
	private float startDrownTime;
	private bool isActive = true;
	private bool seeTarget;
	/// <summary>
	/// Counts open LockDeath calls; Delete polls until it drops back to zero.
	/// </summary>
	private int locked;
	/// <summary>
	/// When set, ContinueToFollowTarget walks toward this traveler until it is within
	/// followDistance.
	/// </summary>
	internal GraphTraveler followTraveler;
	private float followDistance;
	internal int level;
	
	/// <summary>
	/// Remembered by SetTargetNode so MoveToDefaultTarget can resume the walk later.
	/// </summary>
	private Node defaultTarget;
	
	public Monster()
	{
	}
	
	public MonsterKind MonsterKind
	{
		get { return InternalPrefabConfig.MonsterKind; }
	}
	
	public Attackable CurrentTarget
	{
		get
		{
			return currentTarget;
		}
		set
		{
			this.currentTarget = value;
		}
	}
	
	/// <summary>
	/// Runs last in ConfigureComponents, after the traveler and prefab config are assigned; it
	/// refills ammo and builds the icon name from the lower-cased kind.
	/// </summary>
	internal void ManualStart()
	{
		graphTraveler.state = GraphTraveler.State.Idle;
		realAnimator = GetComponentInChildren<Animator>();
		graphTraveler.UpdatePosition();
		Reammo();
		graphTraveler.SetIcon(MonsterKind.ToString().ToLower() + "-monster-icon16");
	}
	
	void Update()
	{
		// The look target steers facing and aim only while the traveler is not moving on its own;
		// otherwise the traveler decides facing.
		if (IsAlive() && lookTarget != null && !graphTraveler.moveAutomatic) {
			StartLookAt(lookTarget.transform.position);
			AimAt(lookTarget.transform.position);
		}
		
		// A present but disabled AI leaves movement to the follow logic.
		if (ai != null && !ai.enabled) {
			ContinueToFollowTarget();
		}
		
		// Force some behaviors in a case of forgotten ones.
		if (graphTraveler.state == GraphTraveler.State.Walk) { // Always walking
			SetState(MonsterState.Walk);
		}

		switch (State) {
		case MonsterState.Walk: // Forgotten to set idle
			if (graphTraveler.state == GraphTraveler.State.Idle) {
				SetState(MonsterState.Idle);
			} else {
				StartLookAt(graphTraveler.lookTarget);
			}
			break;
		case MonsterState.Casting: // Forgotten to cancel cast
			if (!SpellContainer.IsCasting()) {
				StopCast();
			}
			break;
		// After startDrownTime the body sinks; the early return skips the almost-dead check so Die
		// is not entered again.
		case MonsterState.Death:
			if (Time.time > startDrownTime && The.ui.Is3D()) {
				transform.position += Vector3.down * Time.deltaTime * DrownSpeed;
			}
			// Dead monsters are not checked to die
			return;
		}
		
		// In a network game only the owner decides the death; other peers get it through DieRPC.
		if (attackable.IsAlmostDead() && State != MonsterState.Death) {
			if (!NetworkLogic.IsNetworkGame() || attackable.IsNetworkOwner) {
				Die(5f, true);
			}
		}
	}
	
	/// <summary>
	/// Units whose MaxAmmo is 0 never report a need, even with ammoCount at 0.
	/// </summary>
	internal bool NeedReammo()
	{
		return ammoCount == 0 && config.UnitLevelConfig.MaxAmmo > 0;
	}
	
	public void Reammo()
	{
		ammoCount = config.UnitLevelConfig.MaxAmmo;
	}
	
	public bool IsInReammoPlace()
	{
		return attackable.graphTraveler.graphPosition.IsAtNode(ReammoNode);
	}
	
	/// <summary>
	/// Ammo is refilled at the spawn node of the unit's own graph.
	/// </summary>
	public Node ReammoNode
	{
		get
		{
			return graphTraveler.graph.Spawn;
		}
	}
	
	internal bool SeeTarget
	{
		get
		{
			return seeTarget;
		}
		// The animator is optional, so the flag is copied only when one exists.
		set
		{
			seeTarget = value;
			if (animator != null)
			{
				animator.SeeTarget = value;
			}
		}
	}
	
	public MonsterState State
	{
		get
		{
			return state;
		}
		// Animator flags are pushed only on a real change; Casting and any other state clear all
		// three flags.
		private set
		{
			if (value != state)
			{
				state = value;
				// Remote objects have no animators
				if (animator != null)
				{
					animator.Walking = (state == MonsterState.Walk);
					animator.Idle = (state == MonsterState.Idle);
					animator.Death = (state == MonsterState.Death);
				}
			}
		}
	}
	
	/// <summary>
	/// Death is final: later calls return at once. Any state other than Walk or Casting stops
	/// movement, and Death also sets the traveler to Other so Update's walk check stops forcing
	/// Walk.
	/// </summary>
	public void SetState(MonsterState newState)
	{
		// Don't cancel dead
		if (State == MonsterState.Death) {
			return;
		}
		
		State = newState;
		
		// Cancel walking and casting
		if (State != MonsterState.Walk && State != MonsterState.Casting) {
			graphTraveler.StopMove();
		}
		
		switch (State) {
		case MonsterState.Death:
			graphTraveler.state = GraphTraveler.State.Other;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Remote death always grants experience and uses the sender's destroy delay.
	/// </summary>
	[RPC]
	public void DieRPC(float delayBeforeDestroy)
	{
		Die(delayBeforeDestroy, true);
	}
	
	/// <summary>
	/// The early return on Death keeps repeated calls and echoed RPCs from counting a death twice.
	/// Stats go to the local player's game info: a loss if the unit is local, a kill otherwise.
	/// </summary>
	public void Die(float delayBeforeDestroy=5f, bool giveExp=true)
	{
		if (State == MonsterState.Death) {
			return;
		}
		
		Unfollow();
		
		if (IsHero) {
			if (attackable.player == The.Players.Local) {
				The.Players.Local.gameInfo.HeroLost();
			} else {
				The.Players.Local.gameInfo.HeroKilled();
			}
		} else {
			if (attackable.player == The.Players.Local) {
				The.Players.Local.gameInfo.MonsterLost(MonsterKind);
			} else {
				The.Players.Local.gameInfo.MonsterKilled(MonsterKind);
			}
		}
								
		// Only the network owner broadcasts the death to the other peers.
		if (attackable.IsNetworkOwner) {
			networkView.RPC("DieRPC", RPCMode.Others, delayBeforeDestroy);
		}
		if (attackable.killer != null) {
			attackable.killer.OnKill(this, giveExp);
		}
		attackable.player.OnDie(config.BuyCost);
		if (SpellContainer != null) {
			SpellContainer.CancelSpellsForced();
			// Heroes also drop their spells and detach the caster, which Delete relies on when it
			// skips RemoveAll for heroes.
			if (IsHero) {
				SpellContainer.CancelSpellsOnRemove();
				SpellContainer.RemoveMonsterSpells();
                SpellContainer.SetCaster(null, null);
			}
		}
		SetState(MonsterState.Death);
		

        InternalPrefabConfig.dieSound.Play(transform.position);
		startDrownTime = Time.time + 5;
        // The body stays visible, replacing any near duplicate in DeadCells, when there is no
        // group, the group is active, or this is its kind's last member; otherwise it is hidden at
        // once and deleted with no delay.
        if (Group == null || Group.IsActive || Group[MonsterKind].Count == 1)
        {
            HideDeadDuplicate();
            The.DeadCells.Add(attackable);
        }
        else
        {
            attackable.HideForced();
            delayBeforeDestroy = 0f;
        }

        if (Group != null)
        {
            Group.Remove(this, true, true);
        }
		attackable.TryDropResources(config.BuyCost);
		
		// Artifacts drop only from computer-controlled units in campaign games with artifacts
		// enabled and a drop table entry for this kind.
		if (attackable.player.Control == PlayerControl.Computer && Session.GameType == GameType.Campaign && GlobalSetup.ArtifactsEnabled) {
			if (ArtifactsSetup.MonsterDrop.ContainsKey(MonsterKind)) {
				The.gameLogic.TryDropArtifacts(ArtifactsSetup.MonsterDrop[MonsterKind], graphTraveler.graphPosition, level:1);
			}
		}
		
		CastDeathSpell();
		
		StartCoroutine(Delete(delayBeforeDestroy));
	}	
	
	/// <summary>
	/// DeathSpellContainer is created in ConfigureComponents; each of its spells is cast with a
	/// null target.
	/// </summary>
	private void CastDeathSpell()
	{
		foreach (Spell dSpell in DeathSpellContainer.allSpells) {
			dSpell.Cast(null, true);
		}
	}
	
	/// <summary>
	/// Removes the unit without the death bookkeeping: no stats, killer reward, drops, death spells
	/// or RPC, and it is hidden and deleted with no delay.
	/// </summary>
	public void Destroy()
	{
		if (SpellContainer != null) {
			SpellContainer.CancelSpellsForced();
			if (IsHero) {
                SpellContainer.SetCaster(null, null);
			}
		}
		SetState(MonsterState.Death);
		attackable.HideForced();
        if (Group != null)
        {
            Group.Remove(this, true, false);
        }
		StartCoroutine(Delete(0f));
	}
	
	/// <summary>
	/// Example: a delay of 5 waits 4 s, calls HideForced(1f), then waits 1 s; a delay of 0.5 hides
	/// with 0.5 and waits 0.5 s. After that it polls every 0.25 s while death locks are held.
	/// Heroes keep their spell container contents.
	/// </summary>
	private IEnumerator Delete(float delayBeforeDestroy)
	{
		attackable.Die();
		graphTraveler.Die();
		if (ai != null) {
			ai.Disable();
		}
		
		if (delayBeforeDestroy > 1f) {
			yield return new WaitForSeconds(delayBeforeDestroy - 1f);
			attackable.HideForced(1f);
			yield return new WaitForSeconds(1f);
		} else {
			attackable.HideForced(delayBeforeDestroy);
			yield return new WaitForSeconds(delayBeforeDestroy);
		}
		
		while (locked > 0) {
			yield return new WaitForSeconds(0.25f);
		}
		
		if (SpellContainer != null && !IsHero) {
			SpellContainer.RemoveAll();
		}
		The.DeadCells.Remove(attackable);
		Destroy(gameObject);
	}
	
	internal bool IsAlive()
	{
		return State != MonsterState.Death;
	}
	
	/// <summary>
	/// Null-safe form for callers that may hold a destroyed or missing monster.
	/// </summary>
	internal static bool IsAlive(Monster monster)
	{
		return monster != null && monster.IsAlive();
	}

    /// <summary>
    /// CanMove and CanAttack both just mirror IsAlive.
    /// </summary>
    internal bool CanMove()
    {
        return IsAlive();
    }

    internal bool CanAttack()
    {
        return IsAlive();
    }
	
	/// <summary>
	/// Has no effect unless the unit is casting.
	/// </summary>
	internal void StopCast()
	{
		if (State == MonsterState.Casting) {
			SetState(MonsterState.Idle);
			graphTraveler.StopMove();
		}
	}
	
	/// <summary>
	/// CancelSpellsOnWalk decides whether walking may interrupt spells; if it may not, the unit
	/// only turns to the direction.
	/// </summary>
	internal void StartMove(GraphDirection direction)
	{
		if (SpellContainer.CancelSpellsOnWalk()) {
			StopLookAt();
			graphTraveler.StartMove(direction);
			TurnAutomatic();
		} else {
			graphTraveler.Turn(direction);
		}
	}
	
	/// <summary>
	/// A null node is ignored and keeps the previous default target.
	/// </summary>
	internal void SetTargetNode(Node target) 
	{
		if (target != null) {
			defaultTarget = target;
			StartMove(defaultTarget.GetAnyGraphPosition());
		}
	}
	
	internal void ClearTargetNode()
	{
		defaultTarget = null;
	}
	
	/// <summary>
	/// Returns true only when a move really starts. Returns false when the unit is already at the
	/// target, and also when spells block the move, in which case the move is scheduled on the
	/// traveler.
	/// </summary>
	internal bool StartMove(GraphPosition target)
	{
		if (!graphTraveler.graphPosition.IsEqual(target)) {
			if (SpellContainer.CancelSpellsOnWalk()) {
				StopLookAt();
				graphTraveler.StartMove(target);
				TurnAutomatic();
				return true;
			}
			else
			{
				graphTraveler.ScheduleMove(target);
			}
		}
		return false;
	}

    public void StopMove()
    {
        if (State == MonsterState.Walk)
        {
            SetState(MonsterState.Idle);
        }
        graphTraveler.StopMove();
    }

	internal bool IsEnemy(Attackable otherMob)
	{
		return attackable.player.IsEnemy(otherMob.player);
	}
	
	public bool IsFriend(Attackable otherMob)
	{
		return attackable.player.IsFriend(otherMob.player);
	}
	
	/// <summary>
	/// Faces a point one graph step along the current travel direction.
	/// </summary>
	public void TurnAutomatic()
	{		
		StartLookAt(transform.position + graphTraveler.graphPosition.GetRealDirection());
	}

	/// <summary>
	/// With detachGroup the unit leaves its group and is put into a new group of the same player.
	/// </summary>
	public void Deactivate(bool detachGroup)
	{
		if (SpellContainer != null) {
			SpellContainer.CancelSpellsForced();
		}
		SetActive(false);
		if (detachGroup && Group != null) {
			Group.Remove(this, true, false);
			attackable.player.AddToNewGroup(attackable);
		}
	}
	
	/// <summary>
	/// The traveler is reattached to the graph before it is enabled again.
	/// </summary>
	public void Activate()
	{
		if (gameObject == null) {
			// There were some stray errors so I added such logic.
			return;
		}
		graphTraveler.AttachToGraph();
		SetActive(true);
	}
	
	/// <summary>
	/// The AI is switched only on the owning side; the traveler component is switched on every
	/// peer.
	/// </summary>
	private void SetActive(bool bActive)
	{
		if (attackable.IsOwner) {
			if (bActive) {
				ai.Enable();
			} else {
				ai.Disable();
			}
		}
		isActive = bActive;
		graphTraveler.enabled = bActive;
	}
	
	public bool IsActive()
	{
		return isActive;
	}
	
	/// <summary>
	/// Builds the unit on receiving peers from the sender's data: a campaign hero takes that
	/// player's raw hero config, and any other unit takes the table config for kind and level. The
	/// given offset keeps placement the same on each peer.
	/// </summary>
	[RPC]
	private void ConfigureMonsterRPC(NetworkPlayer sender, int monsterKind, int level, string remoteName, Vector3 offset, bool hero)
	{
		PlayerClass player = The.Players.GetPlayer(sender);
		MonsterLevelConfig config;
		if (hero && player.UseCampaignProgress) {
			// Recruited hero in campaign
			config = player.GetHeroConfigRaw();
		} else {
			config = MonstersSetup.GetMonsterLevelConfig((MonsterKind)monsterKind, level);
		}
		ConfigureComponents(player, (MonsterKind)monsterKind, config, remoteName, level, hero, offset: offset);		
	}
		
	/// <summary>
	/// Throws if HalfWidth is below 0.0001. The order matters: components are fetched first,
	/// attackable and traveler are set up before their ManualStart calls, and components are
	/// enabled last.
	/// </summary>
	public void ConfigureComponents(PlayerClass player, MonsterKind monsterKind, MonsterLevelConfig monsterConfig, string remoteName, int level, bool hero, Node spawn=null, bool idle=false, Vector3? offset=null)
	{
		UnitPrefabConfig prefabConfig = PrefabLibrary.GetMonsterPrefabConfig(monsterKind);
		
		if (monsterConfig.UnitLevelConfig.HalfWidth < 0.0001f) {
			throw new System.Exception(string.Format("Monster {0} has no HalfWidth", monsterKind));
		}
		
		name = remoteName;
		config = monsterConfig;
		InternalPrefabConfig = prefabConfig;
		IsHero = hero;
		this.level = level;
		
		attackable = gameObject.GetComponent<Attackable>();
		graphTraveler = gameObject.GetComponent<GraphTraveler>();
		healthBar = gameObject.GetComponent<HealthBar>();
		animator = GetComponent<MobAnimator>();
		State = MonsterState.Idle;
		
		animator.ManualStart(this, attackable, null);
		// Set explicitly because the State setter pushes flags only on a change, and the state may
		// already have been Idle.
		animator.Idle = true;
		
		attackable.player = player;
		attackable.config = monsterConfig.UnitLevelConfig;
		attackable.MaxHP = monsterConfig.UnitLevelConfig.MaxHP;
		attackable.HP = attackable.MaxHP;
		attackable.graphTraveler = graphTraveler;
		attackable.ClearVisibility();
		
		// True only for the local player's own units in a network game.
		bool networkGame = attackable.player == The.Players.Local && NetworkLogic.IsNetworkGame();
		
		graphTraveler.config = monsterConfig.UnitLevelConfig;
		graphTraveler.player = player;
		graphTraveler.AllowRotation = true;
		
		// The default offset is the config offset pulled back in z by the player's best offset
		// within MinZ..MaxZ; remote setup passes an explicit offset instead.
		float zOffset = player.GetBestOffset(monsterConfig.UnitLevelConfig.MinZ, monsterConfig.UnitLevelConfig.MaxZ);
		if (offset == null) {
			offset = monsterConfig.UnitLevelConfig.PositionOffset + new Vector3(0, 0, -zOffset);
		}
		graphTraveler.ManualStart(hero ? player.HeroGraph : player.MobGraph, spawn, offset.Value, prefabConfig.VolumeKind);
		attackable.ManualStart(networkGame);
		healthBar.ManualStart();
		
		DeathSpellContainer = new SpellContainer(attackable, animator, player);

		ManualStart();
		
		graphTraveler.enabled = true;
		healthBar.enabled = true;
		attackable.enabled = true;
		attackable.AutoHealEnabled = true;
		enabled = true;
	}
	
	public void StartLookAt(Vector3 position)
	{
		graphTraveler.LookAt(position);
	}
	
	/// <summary>
	/// Update then turns and aims at this target each frame until StopLookAt; ClearCurrentTarget
	/// leaves the look target set.
	/// </summary>
	public void StartLookAtTarget(Attackable target)
	{
		this.lookTarget = target;
		this.currentTarget = target;
	}
	
	public void ClearCurrentTarget()
	{
		this.currentTarget = null;
	}
	
	public void AimAt(Vector3? position)
	{
		animator.AimAt(position);
	}
	
	public void StopLookAt()
	{
		lookTarget = null;
		graphTraveler.StopLookAt();
		AimAt(null);
	}	

	public void Punch(Quaternion casterRotation, Vector3 effectPosition, SpellLevelConfig spellLevelConfig, float power)
	{
		Vector3 velocity = GetPunchVelocity(casterRotation, effectPosition, spellLevelConfig, power);
		Punch(velocity, true);
	}
		
	/// <summary>
	/// Pushes away from the effect point, moved by the rotated PunchOffset, in the x/y plane. Its
	/// speed is PunchSpeed*power*100/Mass minus PunchResistance. Example: speed 2, power 1, mass
	/// 100 gives 2, and resistance 0.5 leaves 1.5. A result of zero or less gives no push. The
	/// velocity is then projected onto the graph direction and the vertical.
	/// </summary>
	public Vector3 GetPunchVelocity(Quaternion casterRotation, Vector3 effectPosition, SpellLevelConfig spellLevelConfig, float power) {
		var velocity = (transform.position - (effectPosition + casterRotation*spellLevelConfig.PunchOffset)).normalized;
		velocity.z = 0;
		velocity = velocity.normalized;
		velocity *= spellLevelConfig.PunchSpeed * power * 100f / config.UnitLevelConfig.Mass;

		var norm = velocity.magnitude - config.UnitLevelConfig.PunchResistance;
		if (norm <= float.Epsilon) {
			return Vector3.zero;
		}
		
		velocity = velocity.normalized * norm;
		var realDirection = graphTraveler.graphPosition.GetRealDirection();
		var xPart = Vector3.Dot(velocity, realDirection) * realDirection;
		var yPart = Vector3.Dot(velocity, Vector3.up) * Vector3.up;
		
		return xPart + yPart;
	}

	/// <summary>
	/// Very small pushes (squared length below 0.0001) are ignored; otherwise other peers get the
	/// push by RPC and it also runs locally.
	/// </summary>
	public void Punch(Vector3 velocity, bool detachGroup)
	{
		if (velocity.sqrMagnitude < 0.0001f) {
			return;
		}
		if (NetworkLogic.IsNetworkGame()) {
			networkView.RPC("PunchRPC", RPCMode.Others, velocity, detachGroup);
		}
		PunchRPC(velocity, detachGroup);
	}
	
	[RPC]
	public void PunchRPC(Vector3 velocity, bool detachGroup)
	{
		StartCoroutine(PunchCoroutine(velocity, detachGroup));
	}

	/// <summary>
	/// The flight lasts 2*vy/g, the time a thrown body takes to fall back to its start height;
	/// vy=4.9 with g=-9.81 gives about 1 s. The unit is deactivated and holds a death lock for the
	/// whole flight.
	/// </summary>
	IEnumerator PunchCoroutine(Vector3 velocity, bool detachGroup)
	{
		Timer t = new Timer(-velocity.y / Physics.gravity.y * 2);
		Deactivate(detachGroup);
		LockDeath();
		while (!t.IsEnded()) {
			transform.position += velocity * Time.deltaTime;
			velocity += Physics.gravity * Time.deltaTime;
			yield return null;
		}
		Activate();
		UnlockDeath();
	}
	
	/// <summary>
	/// An underflow is only logged; the counter is not clamped.
	/// </summary>
	public void UnlockDeath()
	{
		--locked;
		if (locked < 0) {
			Debug.LogError("Locked < 0");
		}
	}
	
	public void LockDeath()
	{
		++locked;
	}
	
	public void SetGroup(MonsterGroup group, MonsterStack stack)
	{
		Group = group;
		Stack = stack;
	}
	
	/// <summary>
	/// The flying-to-ground category change waits until the drop has landed.
	/// </summary>
	protected IEnumerator DropAndChangeCategoryCoroutine(Vector3 whereToDrop, float damage)
	{
		yield return StartCoroutine(DropCoroutine(whereToDrop, damage));
		attackable.ChangeUnitCategory(UnitCategory.Flying, UnitCategory.Ground);
	}
	
	/// <summary>
	/// Other peers receive a damage of 0, so only this peer applies the damage.
	/// </summary>
	public void Drop(Vector3 whereToDrop, float damage, bool forcedNetwork=false)
	{
		StartCoroutine(DropCoroutine(whereToDrop, damage));
		// Clients may give this directive, too
		if ((forcedNetwork && NetworkLogic.IsNetworkGame()) || attackable.IsNetworkOwner) {
			networkView.RPC("DropRPC", RPCMode.Others, whereToDrop, 0f);
		}
	}
	
	[RPC]
	public void DropRPC(Vector3 whereToDrop, float damage)
	{
		StartCoroutine(DropCoroutine(whereToDrop, damage));
	}
	
	public void FlyTo(Vector3 whereToDrop, Vector3 initialVelocity, float normSpeed, bool forcedNetwork=false)
	{
		StartCoroutine(FlyToCoroutine(whereToDrop, initialVelocity, normSpeed));
		if ((forcedNetwork && NetworkLogic.IsNetworkGame()) || attackable.IsNetworkOwner) {
			networkView.RPC("FlyToRPC", RPCMode.Others, whereToDrop, initialVelocity, normSpeed);
		}
	}
	
	[RPC]
	public void FlyToRPC(Vector3 whereToDrop, Vector3 initialVelocity, float normSpeed)
	{
		StartCoroutine(FlyToCoroutine(whereToDrop, initialVelocity, normSpeed));		
	}
	
	/// <summary>
	/// Horizontal speed is fixed so the unit lands on whereToDrop in the drop time; vertical speed
	/// starts at zero and gains gravity. If that time is at most 0.0001, the unit lands at once,
	/// takes the damage and is reactivated.
	/// </summary>
	protected internal IEnumerator DropCoroutine(Vector3 whereToDrop, float damage) {
		
		LockDeath();
		
		float time = Utils.GetDropTime(transform.position.y - whereToDrop.y);
		if (time > 0.0001f) {
			var velocity = (whereToDrop - transform.position) / time;
			velocity.y = 0;
			Timer t = new Timer(time);
			while (!t.IsEnded()) {
				if (gameObject == null) { // Silent break if monster is dead while he flies
					yield break;
				}
				transform.position += velocity * Time.deltaTime;
				velocity += Physics.gravity * Time.deltaTime;
				yield return null;
			}
		}
		
		
		attackable.Hit(damage, DamageEffect.Any);
		Activate();
		UnlockDeath();
	}
	
	/// <summary>
	/// Over the first second the velocity blends from initialVelocity to a direct path at
	/// normSpeed; the flight ends within 0.1 units of the target or after 2 s.
	/// </summary>
	protected IEnumerator FlyToCoroutine(Vector3 whereToDrop, Vector3 initialVelocity, float normSpeed) {

		LockDeath();
		
		Vector3 velocity = initialVelocity;
        float startTime = Time.time;
		Timer t = new Timer(2);
		float path;
		do {
			if (gameObject == null) { // Silent break if monster is dead while he flies
				yield break;
			}
			transform.position += velocity * Time.deltaTime;
			path = Vector3.Distance(transform.position, whereToDrop);
            velocity = Vector3.Lerp(initialVelocity, (whereToDrop - transform.position).normalized * normSpeed, Mathf.Clamp01(Time.time - startTime));
			yield return null;
		} while (path > 0.1f && !t.IsEnded());

		Activate();
		UnlockDeath();
	}
	
	/// <summary>
	/// True when the graph direction toward the target matches the player's default direction.
	/// </summary>
	public bool IsTargetInFront(Attackable target)
	{
		var direction = GetDirectionToTarget(target);
		return direction == attackable.player.DefaultDirection;
	}

	private GraphDirection GetDirectionToTarget(Attackable target)
	{
		return Graph.GetDirection(attackable.Position, target.Position);
	}
	
	/// <summary>
	/// Same-kind bodies within 1 unit are collected first and then removed from DeadCells and
	/// hidden, so the newest body is the only one that remains.
	/// </summary>
	public void HideDeadDuplicate()
	{
		var closeDead = new List<Attackable>();
		foreach (var c in The.DeadCells.GetEnemiesInRange(attackable, 1f)) {
			if (c != attackable && c.monster.MonsterKind == MonsterKind && Vector3.Distance(transform.position, c.transform.position) < 1f) {
				closeDead.Add(c);
			}
		}
		foreach (var dead in closeDead) {
			The.DeadCells.Remove(dead);
			dead.HideForced();
		}
	}
	
	public bool IsLookingToDefaultTarget()
	{
		return attackable.player.DefaultDirection == graphTraveler.graphPosition.GetDirection();
	}
	
	public void Turn(GraphDirection direction)
	{
		graphTraveler.Turn(direction);
	}
	
	/// <summary>
	/// Swaps in a SimpleMobAI that copies the old AI's monster, attackable and spell container, and
	/// points attackable.ai at it. It needs an existing AI.
	/// </summary>
	public void SetSimpleAi()
	{
		var oldAi = ai;
		ai = gameObject.AddComponent<SimpleMobAI>();
        ai.monster = oldAi.monster;
        ai.attackable = oldAi.attackable;
        ai.attackable.ai = ai;
		ai.SpellContainer = oldAi.SpellContainer;
		Destroy(oldAi);
	}
	
	public void SetPlayer(PlayerClass player)
	{
		attackable.SetPlayer(player);
	}

	public void DropAndChangeCategory(Vector3 whereToDrop, float damage)
	{
		StartCoroutine(DropAndChangeCategoryCoroutine(whereToDrop, damage));
	}
	
	/// <summary>
	/// Returns true whenever a follow target is set. Example: distance 3 with followDistance 2
	/// starts a move, and distance 1.5 stops.
	/// </summary>
	public bool ContinueToFollowTarget()
	{
		if (followTraveler != null) {
			if (Vector3.Distance(followTraveler.GetGraphPosition(), graphTraveler.GetGraphPosition()) > followDistance) {
				StartMove(followTraveler.graphPosition);
			}
			else {
				StopMove();
			}
			return true;
		}
		return false;
	}
	
	public void Follow(GraphTraveler target, float _followDistance)
	{
		followTraveler = target;
		this.followDistance = _followDistance;
	}
	
	public void Unfollow()
	{
		followTraveler = null;
	}
	
	public void SetScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, scale);
	}
	
	public void SetConfig(MonsterLevelConfig newConfig)
	{
		config = newConfig;
		attackable.SetConfig(newConfig.UnitLevelConfig);
		graphTraveler.SetConfig(newConfig.UnitLevelConfig);
	}
	
	/// <summary>
	/// The victims map exists only on the caster's side; peers get the caster by view ID and run
	/// without it.
	/// </summary>
	public void RotateStack(Attackable caster, Dictionary<MonsterStack, Vector3> victims)
	{
		StartCoroutine(RotateStackCoroutine(caster, victims));
		if (caster.isNetworkOwner) {
			networkView.RPC("RotateStackRPC", RPCMode.Others, caster.networkView.viewID);
		}
	}
	
	[RPC]
	public void RotateStackRPC(NetworkViewID caster)
	{
		var realCaster = NetworkView.Find(caster).GetComponent<Attackable>();
		StartCoroutine(RotateStackCoroutine(realCaster, null));
	}
	
	/// <summary>
	/// Spins every stack member around the caster until the caster dies. Vector3.Lerp clamps its
	/// factor, so the stack reaches its orbit after one second while rising by up to height units.
	/// The angular speed is Random(1,1.5)*2π*100/Mass rad/s, so mass 100 gives 1 to 1.5 turns per
	/// second, and the orbit is stretched threefold in z.
	/// </summary>
	private IEnumerator RotateStackCoroutine(Attackable caster, Dictionary<MonsterStack, Vector3> victims)
	{
		Stack.Deactivate();
		foreach (var m in Stack) {
			m.LockDeath();
		}
		float started = Time.time;
		MonsterLevelConfig victimConfig = Stack.Visible.config;
		float rotationPeriod = Random.Range(1f, 1.5f) * 2 * Mathf.PI * 100f / victimConfig.UnitLevelConfig.Mass;
		float height = Random.Range(1f, 3f);
		float radius = Random.Range(1f, 1.5f);
		
		var initialPos = Stack.First().transform.position;
		
		var monsters = Stack.ToList();
		
		while (caster.IsAlive()) {
			float t = Time.time - started;
			
			var rot = new Vector3((float)System.Math.Cos(t * rotationPeriod) * radius, System.Math.Min(t, height), (float)System.Math.Sin(t * rotationPeriod) * radius);
			rot.z *= 3;
			var newPos = caster.Position + rot;

			var lastPos = transform.position;
			var newRealPos = Vector3.Lerp(initialPos, newPos, Mathf.Min(height, t));
			var newRealRot = Quaternion.Euler(0f, - t * rotationPeriod * 180 / Mathf.PI, 0f);
			foreach (var m in monsters) {
				if (m != null) {
					m.transform.position = newRealPos;
				}
			}
			foreach (var m in monsters) {
				if (m != null) {
					m.transform.rotation = newRealRot;
				}
			}
			if (victims != null) {
				// Records the stack's velocity over this frame for the caster.
				victims[Stack] = (newRealPos - lastPos) / Time.deltaTime;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// The flag travels as an int over RPC.
	/// </summary>
	public void ActivateStackAndRPC(bool attachToGraph)
	{
		Stack.ActivateStackAndUnlockDeath(attachToGraph);
		if (NetworkLogic.IsNetworkGame()) {
			networkView.RPC("ActivateStackRPC", RPCMode.Others, attachToGraph ? 1 : 0);
		}
	}

	[RPC]
	private void ActivateStackRPC(int attachToGraph)
	{
		Stack.ActivateStackAndUnlockDeath(attachToGraph != 0);
	}

	/// <summary>
	/// Both the monster and its attackable point at the new AI before ManualStart runs.
	/// </summary>
	public void AddAI<T>() where T : AbstractAI {
        attackable.ai = ai = gameObject.AddComponent<T>();
		ai.monster = this;
		ai.attackable = attackable;
		ai.enabled = true;
		ai.SpellContainer = SpellContainer;
		ai.ManualStart(false);
	}
	
	public bool IsInitialWalking()
	{
		return graphTraveler.IsOnSpawnEdge();
	}

	public void RemoveMonsterIn(float effectDuration) {
		StartCoroutine(RemoveMonster(effectDuration));
	}

	/// <summary>
	/// After the effect ends the unit dies with no destroy delay.
	/// </summary>
	private IEnumerator RemoveMonster(float effectDuration) {
		yield return new WaitForSeconds(effectDuration);
		Die(0f, true);
	}
	
	public void MoveToDefaultTarget()
	{
		if (defaultTarget != null) {
			StartMove(defaultTarget.GetAnyGraphPosition());
		} else {
			graphTraveler.CancelMoveToPosition();
		}
	}
	
	public bool ShowBullets()
	{
		return config.ShowBullets;
	}
}
