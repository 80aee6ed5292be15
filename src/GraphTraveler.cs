/*
 * Moves a unit along its player's graph and mirrors that motion to network peers. While walking,
 * each Update advances the graph position by speed times frame time through the graph's shift
 * routine, optionally steering toward a target position. It then handles teleport edges, facing,
 * the transform, vision and the minimap icon. The network owner broadcasts state changes by RPC,
 * and each receiving RPC calls the same public method, which rebroadcasts only when that side is
 * the owner. player and config must be assigned before ManualStart, which sets graph, offset and
 * the starting position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Send a Monster to an Other node */

public class GraphTraveler : Script {

  /// <summary>
  /// Walk advances every Update, Other skips teleport and look-at handling, and Idle neither walks
  /// nor skips them.
  /// </summary>
  public enum State {
    Walk,
    Idle,
    Other,
  }

	const float SpawnEdgeMaxLength = 2.5f;

	internal UnitLevelConfig config;
  internal LivingCreature attackable;
  internal PlayerClass player;
  internal PlayerGraph graph;

  public State state;

  GraphPosition _graphPosition;
	
	// Gets or sets the graph position.
	internal GraphPosition graphPosition {
		get {
			return _graphPosition;
		}
		// Keeps edge membership in step: when the new value lies on a different edge, the traveler
		// is removed from the old edge and added to the new one. Staying on the same edge only
		// replaces the struct.
		private set {
			if (_graphPosition.Edge != value.Edge) {
				if (_graphPosition.Edge != null) {
					_graphPosition.Edge.Remove(this);
				}
				value.Edge.Add(this);
			}
			_graphPosition = value;
		}
	}

  /// <summary>
  /// When set, each walk step re-chooses orientation toward it and passes it to the graph shift.
  /// </summary>
  GraphPosition? TargetPosition = null;
  public GraphDirection WantDirection { get; private set; }
  internal Vector3 lookTarget;

  // OFFSET
  internal Vector3 offset = new Vector3(0, 0f, 0);
  internal bool AllowRotation = false;
  internal Monster monster;

  internal mfloat Speed;

  internal Transform icon;

  /// <summary>
  /// Set by MoveForward and cleared every walking Update. Unless MoveForward is called again in
  /// between, the following walking Update stops a non-automatic move.
  /// </summary>
  bool walkedLastFrame = false;
  internal bool moveAutomatic = false;
  Vector3? LookToDirectionAutomatic = null;
  internal VolumeKind volumeKind;
  internal bool Is2D;
  /// <summary>
  /// Called when a walk step reports finish. Returning false keeps the traveler walking, while null
  /// or true stops it.
  /// </summary>
  internal Func<GraphTraveler,bool> OnStop;

  /// <summary>
  /// Order matters: offset is set before ResetPosition because UpdatePosition adds it, and the
  /// position must exist before SynchronizePosition sends its node ids.
  /// </summary>
  internal void ManualStart(PlayerGraph pgraph, Node spawn, Vector3 vectorOffset, VolumeKind _volumeKind) {
    volumeKind = _volumeKind;
    Is2D = (volumeKind != VolumeKind._3D);
    attackable = this.GetComponent<LivingCreature>();
		monster = this.GetComponent<Monster>();
    this.graph = pgraph;
    this.offset = vectorOffset;
    ResetPosition(spawn);
    SynchronizePosition();

		// SHADOW
		Shadow shadow = this.GetComponentInChildren<Shadow>();
		if (shadow != null) {
			shadow.ManualStart(this);
		}

    Speed = new mfloat(config.Speed, MMode.MultiplyAll);
  }

  public void SetIcon(string iconName) {
    // Any failure while creating or placing the icon is logged rather than thrown.
    try {
      icon = The.ui.minimap.minimapPanel.AddIcon(iconName);
      UpdateIconPosition();
      UpdateIconVisibility();
    }
    catch(Exception e) {
      Debug.LogError(this + e.ToString());
    }
  }

  /// <summary>
  /// The start direction returned by the graph is discarded. Facing comes from the player's
  /// DefaultDirection, and the initial rotation uses only the horizontal part of the edge
  /// direction.
  /// </summary>
  public void ResetPosition(Node spawn = null) {
    GraphDirection direction;
    this.graphPosition = this.graph.GetStartPosition(out direction, spawn ?? this.graph.Spawn);
    this.WantDirection = this.player.DefaultDirection;
    var temp = this.graphPosition.GetRealDirection();
    temp.y = 0f;
    if (AllowRotation) {
      this.transform.LookAt(this.transform.position + temp);
    }
    UpdatePosition();
  }

  void Update() {
    if (state == State.Walk) {
      WalkToNextNode();
      // Manual walking needs a fresh MoveForward each frame, while automatic movement continues
      // until it is stopped explicitly or by finish.
      if (!walkedLastFrame && !moveAutomatic) {
        StopMove();
      }
      walkedLastFrame = false;
    }

    if (state != State.Other) {
      // IN TELEPORT
      if (graph.IsTeleport(graphPosition.a)) {
        if (graph.IsTeleport(graphPosition.b)) {
          SetGraphPosition(graph.DoTeleport(graphPosition.a));
        }
      }

      // LOOK AT
      if (LookToDirectionAutomatic != null && attackable.IsAlive()) {
        LookToDirectionRaw(LookToDirectionAutomatic);
      }
    }

    // Runs in every state, so offset changes such as flying move the transform even while idle.
    UpdatePosition();

    if (state == GraphTraveler.State.Walk) {
      UpdateIconPosition();
    }
    UpdateVision();
    UpdateIconVisibility();
  }

  private void UpdateIconPosition() {
    The.ui.minimap.minimapPanel.UpdateIconPosition(icon, this.transform);
  }

  private void UpdateIconVisibility() {
    The.ui.minimap.minimapPanel.UpdateIconVisibility(icon, attackable);
  }

  /// <summary>
  /// A negative distance shifts against shiftDirection, and the position is first oriented to face
  /// the chosen direction. When the graph shift reports finish, the result is instead extrapolated
  /// in a straight line from the current point along that edge, so the returned point need not lie
  /// on the graph.
  /// </summary>
  public Vector3 GetFakeShiftedPosition(float distance, GraphDirection shiftDirection) {
    bool finish;
    GraphDirection direction = distance > 0 ? shiftDirection : Graph.GetInversed(shiftDirection);
    GraphPosition currentPosition = direction == this.graphPosition.GetDirection() ? this.graphPosition : this.graphPosition.GetInversed();
    GraphPosition result = graph.GetShiftedPosition(currentPosition, direction, Mathf.Abs(distance), null, true, null, out finish);

    if (finish) {
      return this.graphPosition.GetGraphPosition() + currentPosition.GetRealDirection()*distance;
    }
    else {
      return result.GetGraphPosition();
    }
  }

  public GraphPosition GetShiftedPosition(float distance, GraphDirection shiftDirection) {
    bool finish;
    GraphDirection direction = distance > 0 ? shiftDirection : Graph.GetInversed(shiftDirection);
    GraphPosition currentPosition = direction == this.graphPosition.GetDirection() ? this.graphPosition : this.graphPosition.GetInversed();
    // Same shift as GetFakeShiftedPosition, but returns the graph result as is and ignores finish.
    GraphPosition result = graph.GetShiftedPosition(currentPosition, direction, Mathf.Abs(distance), null, true, null, out finish);
    return result;
  }

  void WalkToNextNode() {
    // Distance per step, e.g. speed 3 and a 0.02 s frame give 0.06 units.
    float distance = Time.deltaTime * GetSpeed();
    bool finish;
    Node nodeBeforeShift = graphPosition.a;

    if (TargetPosition != null) {
      CalculateDirectionToTarget();
    }

    this.graphPosition = graph.GetShiftedPosition(graphPosition, WantDirection, distance, TargetPosition, !config.IgnoreTeleports, this, out finish);

    if (finish) {
      bool result = true;
      if (OnStop != null) {
        result = OnStop(this);
      }
      if (result) {
        this.StopMove();
      }
    }
    // Syncs only when the start node changes, i.e. on entering another edge or flipping
    // orientation, so RPCs are sent at edge transitions rather than every frame.
    if (nodeBeforeShift != graphPosition.a) {
      SynchronizePosition();
    }
  }

  internal void UpdatePosition() {
    this.lookTarget = this.graphPosition.b.position + offset;
    this.transform.position = GetRealPosition(graphPosition);
  }

  internal Vector3 GetRealPosition(GraphPosition graphPosition1) {
    return this.offset + graphPosition1.GetGraphPosition();
  }

  void UpdateVision() {
    // Throws every frame while the player or its vision is missing, naming the unit.
    if (player == null) {
      throw new Exception("Player is null!!! Unit: " + this.name);
    }
    if (player.Vision == null) {
      throw new Exception("Player Vision is null!!! Unit: " + this.name);
    }
    player.Vision.UpdateVision(this.transform, config.VisionRange);
  }

  void MoveForward() {
    state = GraphTraveler.State.Walk;
    this.walkedLastFrame = true;
  }

  void StartMove() {
    MoveForward();
    SynchronizePosition();
  }

  /// <summary>
  /// On the target's edge it just faces the target point; otherwise it compares the graph's path
  /// lengths for both orientations.
  /// </summary>
  void CalculateDirectionToTarget() {
    float back, forward;
    /* If on one edge */
    if (TargetPosition.Value.IsSameEdge(graphPosition)) {
      var direction = Graph.GetDirection(graphPosition.GetGraphPosition(), TargetPosition.Value.GetGraphPosition());
      graphPosition = graphPosition.LookTo(direction);
    }
    else {
      /* Calculate distance */
      forward = graph.GetDistanceToTargetGoindForward(graphPosition, TargetPosition.Value);
      back = graph.GetDistanceToTargetGoingBack(graphPosition, TargetPosition.Value);
      ChooseForwardOrBack(back, forward);
    }
  }

  private void ChooseForwardOrBack(float back, float forward) {
    // NaN marks a way with no distance. The position is inverted in three cases: both ways tie
    // within epsilon while standing at b, only going back has a distance, or back is shorter by
    // more than 0.01. Example: back 3 and forward 5 invert, while back 4.0 and forward 4.005 do
    // not.
    if (!float.IsNaN(back) && !float.IsNaN(forward) && Mathf.Abs(back - forward) < GraphPosition.float_epsilon && Mathf.Abs(graphPosition.travel - 1f) < GraphPosition.float_epsilon) {
      // forward = back
      graphPosition = graphPosition.GetInversed();
    } else if (!float.IsNaN(back) && float.IsNaN(forward) || !float.IsNaN(back) && !float.IsNaN(forward) && back+0.01f < forward) {
      // back < forward
      graphPosition = graphPosition.GetInversed();
    }
  }

  internal void StartMove(GraphDirection newDirection) {
    // Skips the restart, and its RPC, when already moving automatically the same way without a
    // target.
    if (this.WantDirection == newDirection && moveAutomatic && TargetPosition == null) {
      return;
    }

    this.moveAutomatic = true;
    this.TargetPosition = null;
    Turn(newDirection);
    StartMove();
  }

  /// <summary>
  /// Reuses the current direction, so StartMove clears any target and keeps moving, or starts
  /// moving if stopped.
  /// </summary>
  public void CancelMoveToPosition() {
    this.StartMove(this.WantDirection);
  }

  internal void StartMove(GraphPosition targetPosition) {
    // Orientation toward the target is chosen on the next walk step, not here.
    this.moveAutomatic = true;
    this.TargetPosition = targetPosition;
    StartMove();
  }

  internal void ScheduleMove(GraphPosition targetPosition) {
    // Only stores the target. It takes effect while walking and is not sent to peers until the
    // next sync.
    this.TargetPosition = targetPosition;
  }

  /// <summary>
  /// Syncs only on an actual change; TurnRaw alone flips orientation without syncing.
  /// </summary>
  internal void Turn(GraphDirection newDirection) {    
    if (this.WantDirection != newDirection) {
      TurnRaw(newDirection);
      SynchronizePosition();
    }
  }

  internal void TurnRaw(GraphDirection newDirection) {    
    this.WantDirection = newDirection;
    if (graphPosition.GetDirection() != WantDirection) {
      graphPosition = graphPosition.GetInversed();
    }
  }

  internal void StopMove() {
    // Acts only when walking or moving automatically, so a repeated call sends no extra sync.
    if (state == State.Walk || moveAutomatic) {
      state = GraphTraveler.State.Idle;

      this.moveAutomatic = false;
      SynchronizePosition();
    }
  }

  
  public Vector3 GetGraphPosition() {
    return this.graphPosition.GetGraphPosition();
  }

  public void AttachToGraph() {
    // Removes offset first because the transform includes it, then snaps to the nearest graph
    // point.
    this.graphPosition = graph.GetNearestPosition(this.transform.position - offset, WantDirection);
  }

  #region RPC
  void SynchronizePosition() {
    if (this.attackable != null && attackable.IsNetworkOwner) {
      // Only the owner sends. A target is encoded as node ids and travel, with -1 ids and 0 travel
      // meaning none.
      this.networkView.RPC("ReceivePositionRPC",
                           RPCMode.Others,
                           graphPosition.a.Id, // 0
                           graphPosition.b.Id, // 1
                           graphPosition.travel, // 2
                           (int)WantDirection, // 3
                           moveAutomatic, // 4
                           TargetPosition != null? TargetPosition.Value.a.Id : -1, // 5
                           TargetPosition != null? TargetPosition.Value.b.Id : -1, // 6
                           TargetPosition != null? TargetPosition.Value.travel : 0f //7
                           );
    }
  }

  [RPC]
  void ReceivePositionRPC(int a, int b, float travel, int fdirection, bool fmoveAutomatic, int targeta, int targetb, float targettravel) {
    // Resolves nodes through The.Graph's index. A target is honored only while moving
    // automatically, and StartMove or StopMove then rebuilds local state.
    this.graphPosition = The.Graph.GetPosition(a, b, travel);
    if (targeta >= 0 && fmoveAutomatic) {
      GraphPosition targetPosition = The.Graph.GetPosition(targeta, targetb, targettravel);
      StartMove(targetPosition);
    }
    else if (fmoveAutomatic) {
      StartMove((GraphDirection)fdirection);
    }
    else {
      StopMove();
    }
  }
  #endregion

  void LookToDirectionRaw(Vector3? directionVector) {
    // A null or zero vector resets the rotation according to volumeKind and returns.
    if (directionVector == null || directionVector.Value == Vector3.zero) {
      if (volumeKind != VolumeKind._2DTwoSided) {
        transform.rotation = Quaternion.Euler(0, 90, 0);
      } else if (volumeKind != VolumeKind._2DOneSided) {
        transform.rotation = Quaternion.Euler(0, 90, 0);
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, Mathf.Abs(transform.localScale.z));
      } else {
        transform.rotation = Quaternion.identity; 
      }
      return;
    }

    // Two-sided sprites turn to 90 or 270 degrees by the sign of x. One-sided ones keep 90 degrees
    // and mirror by flipping the sign of scale z instead.
    if (volumeKind == VolumeKind._2DTwoSided) {
      transform.rotation = (directionVector.Value.x > 0)? Quaternion.Euler(0, 90, 0) : Quaternion.Euler(0, 270, 0); 
    }
    else if (volumeKind == VolumeKind._2DOneSided) {
      transform.rotation = Quaternion.Euler(0, 90, 0); 
      var minusOrPlus = Mathf.Abs(transform.localScale.z);
      transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, (directionVector.Value.x < 0)? -minusOrPlus: minusOrPlus);
    }

    if (config.AlignHorizontally) {
      // ALIGN HORIZONTALLY
      Vector3 targetUp = Vector3.Cross((graphPosition.b.position - graphPosition.a.position).normalized, Vector3.forward);
      if (targetUp.y < 0) targetUp = -targetUp;

      Vector3 forward = directionVector.Value;
      Quaternion rotation = transform.rotation;
      rotation.SetLookRotation(forward);
      Quaternion rotation1 = Quaternion.FromToRotation(rotation * Vector3.up, targetUp);
      rotation = rotation1 * rotation;

      transform.rotation = Quaternion.Slerp(transform.rotation, rotation, config.RotationSpeed * Time.deltaTime);
    } else if (!Is2D) { // ROTATE TO TARGET
      Vector3 forward = directionVector.Value;

      // 3D units turn only around the vertical axis, and a purely vertical vector leaves rotation
      // unchanged.
      forward.y = 0;
      if (forward != Vector3.zero) {
        var temp = this.transform.rotation;
        temp.SetLookRotation(forward);
        transform.rotation = Quaternion.Slerp(this.transform.rotation, temp, config.RotationSpeed*Time.deltaTime);
      }
    }
  }

  internal void LookAt(Vector3 position) {
    // Ignored unless AllowRotation. The vector is stored so Update keeps turning toward it while
    // alive, and the RPC is sent only when the vector changes.
    if (!AllowRotation) {
      return;
    }
    var vector = position - transform.position;
    if (this.LookToDirectionAutomatic == null || this.LookToDirectionAutomatic.Value != vector) {
      if (attackable.IsNetworkOwner) {
        this.networkView.RPC("ReceiveLookAtRPC",
                             RPCMode.Others,
                             position);
      }
      this.LookToDirectionAutomatic = vector;
      LookToDirectionRaw(LookToDirectionAutomatic);
    }
  }

  [RPC]
  void ReceiveLookAtRPC(Vector3 direction) {
    LookAt(direction);
  }

  internal void StopLookAt() {
    this.LookToDirectionAutomatic = null;
  }

  public float GetVelocityX() {
    // Zero unless moving automatically, so walking driven by MoveForward alone reports no
    // velocity.
    if (moveAutomatic) {
      return GetSpeed() * graphPosition.GetRealDirection().x;
    }
    else {
      return 0;
    }
  }

  public Vector3 GetVelocity() {
    if (moveAutomatic) {
      return GetSpeed() * graphPosition.GetRealDirection();
    }
    else {
      return Vector3.zero;
    }
  }

  internal float GetSpeed() {
    // E.g. Speed 2 with node factors 1 and 0.5 at travel 0.5 gives 2 * 0.75 = 1.5.
    return Speed.GetValue()*graphPosition.GetSpeedK();
  }

  public bool IsWithinOnOneEdge(GraphPosition position, float distance) {
    return Vector3.Distance(graphPosition.GetGraphPosition(), position.GetGraphPosition()) <= distance;
  }

  /// <summary>
  /// Broadcasts first, then raises offset.y by liftSpeed per second for timeToFly seconds, e.g. 2 s
  /// at 1 lifts about 2 units. Update's UpdatePosition applies the change.
  /// </summary>
  public void Fly(float timeToFly = 2, float liftSpeed = 1) {
    if (this.attackable != null && attackable.IsNetworkOwner) {
      this.networkView.RPC("FlyRPC",
                           RPCMode.Others,
                           timeToFly,
                           liftSpeed);
    }

    StartCoroutine(StartFlyRoutine(timeToFly, liftSpeed));
  }

  IEnumerator StartFlyRoutine(float timeToFly, float liftSpeed) {
    float landTime = Time.time + timeToFly;
    while (landTime >= Time.time) {
      yield return null;
      offset.y += Time.deltaTime*liftSpeed;
    }
  }

  [RPC]
  public void FlyRPC(float timeToFly, float liftSpeed) {
    Fly(timeToFly, liftSpeed);
  }

  public void Land(float duration, float liftSpeed = 1) {
    if (this.attackable != null && attackable.IsNetworkOwner) {
      this.networkView.RPC("LandRPC",
                           RPCMode.Others,
                           duration,
                           liftSpeed);
    }
    StartCoroutine(StopFlyRoutine(duration, liftSpeed));
  }

  IEnumerator StopFlyRoutine(float duration, float liftSpeed) {
    // Lowers at liftSpeed per second and updates the transform itself, then snaps offset.y to 0
    // whatever height was left.
    float landTime = Time.time + duration;
    while (landTime >= Time.time) {
      yield return null;
      offset.y -= Time.deltaTime*liftSpeed;
      UpdatePosition();
    }
    offset.y = 0;
  }

  [RPC]
  public void LandRPC(float duration, float liftSpeed) {
    Land(duration, liftSpeed);
  }

  public void Detach() {
    // Disabling stops Update, so no walking, teleports or syncing happen. Attach does not restore
    // the previous state.
    this.enabled = false;
    this.state = State.Idle;
  }

  public void Attach() {
    this.enabled = true;
  }

  public Node GetNearestPath(Node targetNode) {
    return graph.GetNearestPath(this.graphPosition.a, targetNode);
  }  

  /// <summary>
  /// Null when the graph finds no next node toward the target.
  /// </summary>
  public GraphDirection? GetNearestDirection(Node targetNode) {
    Node node = GetNearestPath(targetNode);
    if (node != null) {
      return Graph.GetDirection(graphPosition.a, node);
    }
    return null;
  }

  public void SetGraphPosition(GraphPosition graphPosition1) {
    // Restarts automatic movement so the new position is sent to peers.
    this.graphPosition = graphPosition1;
    UpdatePosition();
    if (moveAutomatic) {
      StartMove();
    }
  }

  public void SetSpeed(float newSpeed) {
    // Replaces Speed with a new instance, whereas SetConfig only changes the base of the existing
    // one.
    Speed = new mfloat(newSpeed, MMode.MultiplyAll);
    if (attackable != null && attackable.IsNetworkOwner) {
      this.networkView.RPC("SetSpeedRPC", RPCMode.Others, newSpeed);
    }
  }

  [RPC]
  void SetSpeedRPC(float newSpeed) {
    SetSpeed(newSpeed);
  }


  public void Die() {
    // Stops automatic movement without a sync and destroys the minimap icon once.
    this.moveAutomatic = false;
    if (icon != null) {
      NGUITools.DestroyImmediate(icon.gameObject);
      icon = null;
    }
  }

  public mfloat.Modifier AddSpeedModifier(float effectPower, float duration) {
    if (attackable != null && attackable.IsNetworkOwner) {
      this.networkView.RPC("AddSpeedModifierRPC", RPCMode.Others, effectPower, duration);
    }

    return Speed.AddModifier(effectPower, duration);
  }

  [RPC]
  public void AddSpeedModifierRPC(float effectPower, float duration) {
    AddSpeedModifier(effectPower, duration);
  }

  public void SetConfig(UnitLevelConfig unitConfig) {
    this.config = unitConfig;
    Speed.SetBaseValue(config.Speed);
  }

  public bool IsOnSpawnEdge() {
    // True on an edge that touches the spawn node and is shorter than 2.5 units.
    return (this.graphPosition.a == graph.Spawn || this.graphPosition.b == graph.Spawn) && graphPosition.Edge.Length < SpawnEdgeMaxLength;
  }

  public void FlyAndDelegate(int flyTime, int liftSpeed, Action action) {
    // Peers receive a plain FlyRPC, so the action runs only on this side, after the flight ends.
    if (attackable != null && attackable.IsNetworkOwner) {
      this.networkView.RPC("FlyRPC",
                           RPCMode.Others,
                           (float)flyTime,
                           (float)liftSpeed);
    }

    StartCoroutine(StartFlyAndDelegateCoroutine(flyTime, liftSpeed, action));
  }

  IEnumerator StartFlyAndDelegateCoroutine(int flyTime, int liftSpeed, Action action) {
    yield return StartCoroutine(StartFlyRoutine (flyTime, liftSpeed));
    action();
  }

  public void ResetOffset() {
    offset.y = 0;

    if (attackable != null && attackable.IsNetworkOwner) {
      this.networkView.RPC("ResetOffsetRPC", RPCMode.Others);
    }
  }

  [RPC]
  public void ResetOffsetRPC() {
    this.ResetOffset();
  }

  public bool IsMoving() {
    // Treats a speed of 0.0001 or less, e.g. after a slowing modifier, as not moving.
    return (moveAutomatic && GetSpeed() > 0.0001f);
  }
}
