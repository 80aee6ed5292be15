/*
 * Moves the main camera along the x axis of a camera path graph. Its inputs are a one-finger or
 * right-mouse drag, a two-finger drag, a minimap tap, or following a Monster or Transform.
 * ManualUpdate is the per-frame entry: it reads the touches, advances a logical 2D position
 * `current` using `target` and `velocity`, and SetCameraPosition maps current.x onto the graph to
 * get the camera position, size and angle. A drag stores its origins when it begins and turns
 * later screen offsets into world x through a measured scale. When the drag is released, the
 * remaining velocity coasts and friction decays it. Following flies current toward a wanted point
 * with a power-law speed until it crosses or comes near that point. Start must run before
 * ManualUpdate because it creates the graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraScroller : MonoBehaviour
{
    /// <summary>
    /// Above this |velocity.x| the coasting camera uses the small friction, so fast flicks glide
    /// longer; at or below it the big friction stops it quickly.
    /// </summary>
    private const float CameraFrictionLimit = 15.0f;
    private const float CameraFrictionSmall = 0.1f;
    private const float CameraFrictionBig = 1.5f;

    /// <summary>
    /// Seconds that IsLookingToDefaultTarget must stay false after a direction change before the
    /// camera switches to BackOffset.
    /// </summary>
    private const float BackOffsetTime = 0.75f;
    /// <summary>
    /// Offsets are fractions of the view half-width (orthographicSize * aspect), signed by the
    /// monster's direction; e.g. 0.5 with size 5 and aspect 1.6 puts the target 4 units to one
    /// side.
    /// </summary>
    private const float BackOffset = 0.2f;
    private const float BackOffsetVelocity = 0.05f;
    private const float BackOffsetVelocityPower = 2f;
    private const float ForwardOffset = 0.5f;
    private const float ForwardOffsetVelocity = 0.1f;
    private const float ForwardOffsetVelocityPower = 2f;
    private const float DetachedVelocity = 0.05f;
    private const float DetachedVelocityPower = 2f;
    /// <summary>
    /// Default approach multiplier and exponent, used by FollowHero and whenever following starts
    /// from Free.
    /// </summary>
    private const float FlyVelocityAttachTo = 1f ;

    private const float FlyVelocityPower = 2f;
    /// <summary>
    /// Live approach multiplier and exponent, read by UpdateTargetedCamera and reassigned by each
    /// follow mode (attach, forward, back, detached).
    /// </summary>
    private float FlyVelocity = CameraScroller.FlyVelocityAttachTo;
    private float VelocityPower = CameraScroller.FlyVelocityPower;

    /// <summary>
    /// Drag state captured in BeginScroll: the camera world position and touch screen position at
    /// the start, then the world units per pixel.
    /// </summary>
    private Vector3 cameraOrigin;
    private Vector3 screenOrigin;
    private float scale;
    /// <summary>
    /// Finger that owns a one-finger scroll; null when no finger owns it.
    /// </summary>
    private int? usedFingerId;

    private float friction;


    internal Monster FollowMonster;
    internal Transform FollowTransform;

    /// <summary>
    /// Last seen graph direction of the followed monster, compared each frame to detect turns.
    /// </summary>
    private GraphDirection MonsterDirection;
    /// <summary>
    /// Time.time of the last turn made while not looking at the default target; it delays the back
    /// offset.
    /// </summary>
    private float startGoBack;

    private PlayerGraph graph;
    /// <summary>
    /// Logical camera position: x is the position along the graph, and y is blended into the camera
    /// height by CameraFollowK.
    /// </summary>
    private Vector2 current;
    private Vector2 target;
    /// <summary>
    /// Frame step computed in ManualUpdate and shared by all motion code.
    /// </summary>
    private float deltaTime;
    private float lastTime;

    /// <summary>
    /// Free lets input or inertia drive the camera, MoveToTarget flies toward the follow point, and
    /// OnTarget pins the camera to it every frame.
    /// </summary>
    internal enum CameraKind
    {
        Free,
        MoveToTarget,
        OnTarget
    }

    internal CameraKind cameraKind;

    private Vector2 velocity;
    private Vector3 monsterOffset;
    /// <summary>
    /// -1 when the monster direction is Left, otherwise 1; it keeps its last value between updates.
    /// </summary>
    private int MonsterDirectionFloat;
    private float MonsterSpeed;

    /// <summary>
    /// Extra offset added in SetCameraPosition; ShakeCoroutine moves it and sets it back to zero
    /// when the shake ends.
    /// </summary>
    public Vector2 cameraOffset = new Vector2();

    /// <summary>
    /// MinimapInput is true only in a frame where a minimap touch was handled.
    /// </summary>
    private bool MinimapInput;
    /// <summary>
    /// MinimapScroll stays true after a minimap jump until a drag begins or moves; while it is set
    /// and no minimap input arrives, velocity is zeroed so the jump does not coast.
    /// </summary>
    private bool MinimapScroll;

    /// <summary>
    /// Starts in Free mode at the graph's left-end x, with y 0 and no motion.
    /// </summary>
    private void Start()
    {
        graph = new PlayerGraph(NodeKind.Camera);
        RebuildGraph();

        this.current = new Vector2(graph.Left.position.x, 0);
        this.target = current;
        this.velocity = Vector2.zero;

        this.cameraKind = CameraKind.Free;
    }

    public void RebuildGraph()
    {
        graph.BuildAllGraph(The.Graph);
    }

    /// <summary>
    /// Returns the world point under a screen position: the first physics hit, or else where the
    /// ray meets the plane through the origin with the given normal. If the ray is parallel to that
    /// plane, Plane.Raycast gives distance 0 and the ray's origin is returned.
    /// </summary>
    private Vector3 GetRaycastHit(Vector2 screenPosition, Camera cam, Vector3 planeNormal)
    {
        Ray ray = cam.ScreenPointToRay(screenPosition);

        float distance;
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
            distance = hit.distance;
        else
        {
            Plane plane = new Plane(planeNormal, 0);
            plane.Raycast(ray, out distance);
        }

        return ray.GetPoint(distance);
    }

    /// <summary>
    /// World x change for one pixel to the right; e.g. hit points at x 10.00 and 10.02 give 0.02
    /// world units per pixel.
    /// </summary>
    private float GetScreenWorldScale(Vector2 screenPosition, Camera cam, Vector3 planeNormal)
    {
        float c1 = GetRaycastHit(screenPosition, cam, planeNormal).x;
        float c2 = GetRaycastHit(screenPosition + Vector2.right, cam, planeNormal).x;

        return (c2 - c1);
    }

    /// <summary>
    /// Claims the touch for scrolling when it is a free right-mouse press inside the hero-move area
    /// or is already a scroll touch. Only the owning finger drives the camera and returns true.
    /// Moved or Stationary sets wasInputEvent, which cancels following, and Ended or Canceled
    /// releases ownership.
    /// </summary>
    private bool UpdateScroll(InputManager.Touch touch, ref bool wasInputEvent)
    {
        if ((touch.type == TouchType.MouseRight && touch.usage == TouchUsage.Free && UI.IsHeroMoveArea(touch.position))
            || (touch.usage == TouchUsage.Scroll))
        {
            InputManager.SetTouchUsage(touch, TouchUsage.Scroll);

            if (usedFingerId == null) usedFingerId = touch.fingerId;

            if (usedFingerId.Value == touch.fingerId)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        BeginScroll(touch.position);
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        UpdateScroll(touch.position);

                        wasInputEvent = true;
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        usedFingerId = null;
                        break;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Records the drag origins and the per-pixel scale divided by The.ui.CameraScale, stops
    /// inertia and returns to Free. Because the new origins are used, target.x starts equal to
    /// cameraOrigin.x.
    /// </summary>
    private void BeginScroll(Vector3 touchPosition)
    {
        screenOrigin = touchPosition;
        cameraOrigin = Camera.main.transform.position;
        scale = GetScreenWorldScale(screenOrigin, Camera.main, Vector3.up) / The.ui.CameraScale;

        friction = CameraFrictionBig;

        cameraKind = CameraKind.Free;
        velocity = Vector3.zero;

        target = GetTargetFromTouch(touchPosition);
        MinimapScroll = false;
    }

    private void UpdateScroll(Vector3 touchPosition)
    {
        SetTarget(GetTargetFromTouch(touchPosition));
        MinimapScroll = false;
    }

    /// <summary>
    /// The camera moves opposite to the finger. With origin x 10, scale 0.02 and the touch 100
    /// pixels right of its start, target.x = 10 - 100 * 0.02 = 8. y is kept.
    /// </summary>
    private Vector2 GetTargetFromTouch(Vector3 touchPosition)
    {
        return new Vector2(cameraOrigin.x - (touchPosition.x - screenOrigin.x) * scale, target.y);
    }

    /// <summary>
    /// Velocity eases toward the implied speed (pos - target) / deltaTime by a factor of deltaTime
    /// * 10, about 1/6 per frame at 60 fps. current eases toward the new target by the same factor,
    /// which smooths drags. The velocity left when input stops becomes inertia. A deltaTime near
    /// zero zeroes velocity instead of dividing by it.
    /// </summary>
    private void SetTarget(Vector2 pos)
    {
        float timeFriction = deltaTime * 10f;
        if (deltaTime > 0.0001f)
            velocity = Vector2.Lerp(velocity, (pos - target) / deltaTime, timeFriction);
        else
            velocity = Vector2.zero;

        target = pos;
        current = Vector2.Lerp(current, target, timeFriction);
    }

    /// <summary>
    /// Claims a free touch over the minimap that is not on a GUI element, or a touch already
    /// minimap-scrolling. On its first frame, a physics hit along the minimap ray receives
    /// OnMouseDownManual and the touch becomes SignSwitch instead of scrolling. Otherwise the
    /// camera jumps to where the ray meets the y = 0 plane, motion stops, following is cancelled
    /// and both minimap flags are set.
    /// </summary>
    private bool UpdateMinimap(InputManager.Touch touch)
    {
        if ((UI.IsMinimapArea(touch.position) && touch.usage == TouchUsage.Free && !The.ui.IsOnGuiElement(touch.position))
            || (touch.usage == TouchUsage.MinimapScroll))
        {
            InputManager.SetTouchUsage(touch, TouchUsage.MinimapScroll);

            Vector3 up = Vector3.up;
            Ray ray = The.ui.MinimapPointToRay(touch.position);

            if (touch.phase == TouchPhase.Began)
            {
                RaycastHit hit;
                bool res = Physics.Raycast(ray, out hit);

                if (res)
                {
                    hit.transform.gameObject.SendMessage("OnMouseDownManual");
                    InputManager.SetTouchUsage(touch, TouchUsage.SignSwitch);

                    return true;
                }
            }

            Plane plane = new Plane(up, 0);
            float distance;
            plane.Raycast(ray, out distance);

            Vector3 point = ray.GetPoint(distance);
            SetTarget(new Vector2(point.x, 0));
            velocity = Vector3.zero;
            cameraKind = CameraKind.Free;

            CancelFollowTarget();

            MinimapInput = true;
            MinimapScroll = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Per-frame step. deltaTime is the larger of scaled frame time and real time since the last
    /// call, so the camera still moves when Time.deltaTime is 0.
    /// </summary>
    public void ManualUpdate()
    {
        deltaTime = Mathf.Max(Time.deltaTime, Time.realtimeSinceStartup - lastTime);
        lastTime = Time.realtimeSinceStartup;

        bool wasInputEvent = false;
        MinimapInput = false;

        if (!The.ui.IsCameraLocked)
        {
            UpdateTwoFingersScroll(ref wasInputEvent);

            foreach (InputManager.Touch touch in The.gameLogic.inputManager.Touches)
            {
                // The loop stops at the first touch claimed by scrolling, or at the first touch
                // that is neither a scroll nor a minimap touch. Only consecutive minimap touches
                // keep it going.
                if (UpdateScroll(touch, ref wasInputEvent) || !UpdateMinimap(touch)) break;
            }

            if (wasInputEvent) CancelFollowTarget();
        }

        if (!MinimapInput && MinimapScroll)
            velocity = Vector3.zero;

        // Following comes first. Otherwise inertia runs only in frames without drag input, and a
        // dragging frame clears the selected building.
        if (HasFollowTarget())
        {
            UpdateTargetedCamera();
        }
        else if (!wasInputEvent)
        {
            UpdateInertialCamera();
        }
        else
        {
            The.ui.CurrentSelectedBuilding = null;
        }

        // current is written to the real camera every frame, even while the camera is locked.
        SetCameraPosition(current);
    }

    /// <summary>
    /// GetWantTarget may switch modes before this runs. Entering from Free resets to the default
    /// approach. In MoveToTarget the x speed is sign * max(0.1, (distance + 2)^power) * FlyVelocity
    /// plus the monster's speed; e.g. distance 3, power 2 and multiplier 1 give 25 units/s. y
    /// closes deltaTime of its gap each frame. A step that carries current.x past target.x flips
    /// the sign test and snaps to the target, as does being within 0.03 units. OnTarget then pins
    /// current to target.
    /// </summary>
    private void UpdateTargetedCamera()
    {
        target = GetWantTarget();

        if (cameraKind == CameraKind.Free)
        {
            velocity = Vector2.zero;
            cameraKind = CameraKind.MoveToTarget;

            FlyVelocity = CameraScroller.FlyVelocityAttachTo;
            VelocityPower = CameraScroller.FlyVelocityPower;
        }

        if (cameraKind == CameraKind.MoveToTarget)
        {
            float distance = Mathf.Abs(target.x - current.x);

            velocity.x = Mathf.Sign(target.x - current.x) *
                         Mathf.Max(.1f, Mathf.Pow(distance + 2, VelocityPower)) * FlyVelocity;
            velocity.x += MonsterSpeed;

            velocity.y = target.y - current.y;

            float lastCameraX = current.x;

            current = current + velocity * deltaTime;

            if (Mathf.Sign(lastCameraX - target.x) != Mathf.Sign(current.x - target.x))
            {
                cameraKind = CameraKind.OnTarget;
                velocity = Vector2.zero;
                current = target;
            }
        }

        if (Mathf.Abs(current.x - target.x) < .03f)
            cameraKind = CameraKind.OnTarget;
        if (cameraKind == CameraKind.OnTarget)
            current = target;
    }

    /// <summary>
    /// Coasts by velocity, then removes velocity * friction * deltaTime. At 60 fps, a speed above
    /// 15 (friction 0.1) loses about 0.17% per frame, and a slower one (friction 1.5) loses 2.5%.
    /// </summary>
    private void UpdateInertialCamera()
    {
        current = current + velocity * deltaTime;

        if (Math.Abs(velocity.x) > CameraFrictionLimit)
            friction = CameraFrictionSmall;
        else
            friction = CameraFrictionBig;

        velocity = velocity - velocity * friction * deltaTime;
    }

    /// <summary>
    /// Returns where the camera should aim and may change cameraKind and the approach parameters as
    /// a side effect. A turn while the monster looks at its default target re-aims forward at once.
    /// A turn while it doesn't only records the time; after BackOffsetTime the smaller BackOffset
    /// fraction is used, and until then the forward offset keeps its old sign.
    /// </summary>
    private Vector2 GetWantTarget()
    {
        if (FollowMonster != null)
        {
            GraphDirection direction = FollowMonster.graphTraveler.graphPosition.GetDirection();

            if (direction != MonsterDirection)
            {
                MonsterDirection = direction;

                if (!FollowMonster.IsLookingToDefaultTarget())
                    startGoBack = Time.time;
                else
                {
                    MonsterDirectionFloat = MonsterDirection == GraphDirection.Left ? -1 : 1;

                    cameraKind = CameraKind.MoveToTarget;
                    FlyVelocity = CameraScroller.ForwardOffsetVelocity;
                    VelocityPower = CameraScroller.ForwardOffsetVelocityPower;
                }
            }

            if (!FollowMonster.IsLookingToDefaultTarget() && Time.time - startGoBack > CameraScroller.BackOffsetTime)
            {
                MonsterDirectionFloat = MonsterDirection == GraphDirection.Left ? -1 : 1;
                monsterOffset = new Vector3(CameraScroller.BackOffset * Camera.main.orthographicSize * Camera.main.aspect * MonsterDirectionFloat, 0, 0);

                cameraKind = CameraKind.MoveToTarget;
                FlyVelocity = CameraScroller.BackOffsetVelocity;
                VelocityPower = CameraScroller.BackOffsetVelocityPower;
            }
            else
                monsterOffset = new Vector3(CameraScroller.ForwardOffset * Camera.main.orthographicSize * Camera.main.aspect * MonsterDirectionFloat, 0, 0);

            Vector3 monsterPosition;

            // When the traveler is disabled, the transform position is used with zero speed, and
            // the slow detached approach is forced every frame.
            if (FollowMonster.graphTraveler.enabled)
            {
                monsterPosition = FollowMonster.graphTraveler.GetGraphPosition();
                MonsterSpeed = FollowMonster.graphTraveler.GetVelocityX();
            }
            else
            {
                MonsterSpeed = 0;
                cameraKind = CameraKind.MoveToTarget;
                monsterPosition = FollowMonster.transform.position;
                FlyVelocity = CameraScroller.DetachedVelocity;
                VelocityPower = CameraScroller.DetachedVelocityPower;
            }

            // The Vector3 is converted to the Vector2 return type, so z is dropped.
            return monsterPosition + monsterOffset;
        }
        else
        {
            MonsterSpeed = 0;
            // Reached only when FollowTransform is set, because callers check HasFollowTarget
            // first.
            return FollowTransform.transform.position;
        }
    }

    private bool HasFollowTarget()
    {
        return FollowMonster != null || FollowTransform != null;
    }

    private void CancelFollowTarget()
    {
        FollowMonster = null;
        FollowTransform = null;
    }

    /// <summary>
    /// Maps x to the nearest graph point and blends the settings of that segment's end nodes by
    /// travel; e.g. travel 0.25 gives 75% of a's camera size and 25% of b's. y goes from graph
    /// height toward current.y by CameraFollowK. x is clamped so half the view width stays inside
    /// the graph ends. current itself is never clamped.
    /// </summary>
    private void SetCameraPosition(Vector2 newPosition)
    {
        var pos = graph.GetNearestPositionByX(newPosition.x);

        float followK = Mathf.Lerp(pos.a.CameraFollowK, pos.b.CameraFollowK, pos.travel);
        Vector3 followOffset = Vector3.Lerp(pos.a.CameraFollowBias, pos.b.CameraFollowBias, pos.travel);
        float orthographicSize = Mathf.Lerp(pos.a.CameraSize, pos.b.CameraSize, pos.travel);
        Vector3 cameraAngle = Vector3.Lerp(pos.a.CameraAngle, pos.b.CameraAngle, pos.travel);

        Vector3 graphPosition = pos.GetGraphPosition();
        Vector3 cameraPosition = graphPosition;

        cameraPosition.y = Mathf.Lerp(graphPosition.y, newPosition.y, followK);
        cameraPosition.x = Mathf.Clamp(cameraPosition.x, GetLeftLimit(orthographicSize), GetRightLinit(orthographicSize));

        Camera.main.transform.position = cameraPosition + new Vector3(cameraOffset.x, cameraOffset.y) + followOffset;
        Camera.main.orthographicSize = orthographicSize;
        Camera.main.transform.rotation = Quaternion.Euler(cameraAngle);
    }

    /// <summary>
    /// Half the view width is orthographicSize * aspect, so this keeps the right view edge at the
    /// graph's right end.
    /// </summary>
    private float GetRightLinit(float cameraSize)
    {
        return graph.Right.position.x - cameraSize * Camera.main.aspect;
    }


    private float GetLeftLimit(float cameraSize)
    {
        return graph.Left.position.x + cameraSize * Camera.main.aspect;
    }

    /// <summary>
    /// Restarts the approach with the given speed and power unless the camera is already OnTarget
    /// on this monster, so a repeat call leaves a settled camera alone. It clears the transform
    /// target.
    /// </summary>
    internal void FollowHero(Monster newTarget, float FlySpeed = FlyVelocityAttachTo, float velocityPower = FlyVelocityPower)
    {
        The.ui.CurrentSelectedBuilding = null;

        if (FollowMonster != newTarget || cameraKind != CameraKind.OnTarget)
        {
            cameraKind = CameraKind.MoveToTarget;
            this.FlyVelocity = FlySpeed;
            this.VelocityPower = velocityPower;
        }

        FollowMonster = newTarget;
        FollowTransform = null;
    }

    /// <summary>
    /// Same as FollowHero, but for a Transform; it clears the monster target.
    /// </summary>
    internal void Follow(Transform newTarget, float scrollSpeed, float power)
    {
        The.ui.CurrentSelectedBuilding = null;

        if (FollowTransform != newTarget || cameraKind != CameraKind.OnTarget)
        {
            cameraKind = CameraKind.MoveToTarget;
            FlyVelocity = scrollSpeed;
            VelocityPower = power;
        }

        FollowTransform = newTarget;
        FollowMonster = null;
    }

    /// <summary>
    /// A scroll begins on the frame the second touch is Began and the first is Began, Moved or
    /// Stationary.
    /// </summary>
    private static bool IsTwoFingerScrollBegun(InputManager.Touch touch1, InputManager.Touch touch2)
    {
        return (touch1.phase == TouchPhase.Began && touch2.phase == TouchPhase.Began) 
            || (touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Began) 
            || (touch1.phase == TouchPhase.Stationary && touch2.phase == TouchPhase.Began);
    }

    private Vector2 GetTwoFingerScrollMidpoint(InputManager.Touch touch1, InputManager.Touch touch2)
    {
        return Vector2.Lerp(touch1.position, touch2.position, 0.5f);
    }

    /// <summary>
    /// Runs only with exactly two touches, each Free, TwoFingerScroll or HeroMove. It marks input,
    /// which cancels following and skips inertia, before checking that both fingers started within
    /// 0.05 s of each other. The midpoint then drives the same scroll code as a one-finger drag.
    /// </summary>
    private void UpdateTwoFingersScroll(ref bool wasInputEvent)
    {
        List<InputManager.Touch> touches = The.gameLogic.inputManager.Touches;

        if (touches.Count != 2)
            return;

        if (!touches.All(x => x.usage == TouchUsage.Free || x.usage == TouchUsage.TwoFingerScroll || x.usage == TouchUsage.HeroMove))
            return;

        wasInputEvent = true;

        InputManager.Touch touch1 = touches[0];
        InputManager.Touch touch2 = touches[1];

        bool nearTouch = Mathf.Abs(touch1.started - touch2.started) < 0.05f;
        if (!nearTouch)
            return;

        InputManager.SetTouchUsage(touch1, TouchUsage.TwoFingerScroll);
        InputManager.SetTouchUsage(touch2, TouchUsage.TwoFingerScroll);

        Vector2 scrollPoint = GetTwoFingerScrollMidpoint(touch1, touch2);

        if (IsTwoFingerScrollBegun(touch1, touch2))
            BeginScroll(scrollPoint);
        else
            UpdateScroll(scrollPoint);          
    }

    /// <summary>
    /// Shakes locally and, in network games, asks the other peers to run ShakeRPC, which does not
    /// re-broadcast.
    /// </summary>
    public void Shake(float duration, float power)
    {
        StartCoroutine(ShakeCoroutine(duration, power));

        if (NetworkLogic.IsNetworkGame())
        {
            networkView.RPC("ShakeRPC", RPCMode.Others, duration, power);
        }
    }

    [RPC]
    public void ShakeRPC(float duration, float power)
    {
        StartCoroutine(ShakeCoroutine(duration, power));
    }

    /// <summary>
    /// Moves cameraOffset at a random constant speed of up to 10 * power units/s. When its length
    /// passes 0.4 * power, the direction reverses and the step is undone, so it bounces back and
    /// forth along one line. Concurrent shakes share cameraOffset, and each one zeroes it when it
    /// ends.
    /// </summary>
    IEnumerator ShakeCoroutine(float duration, float power)
    {
        Timer t = new Timer(duration);
        Vector2 shakeVelocity = UnityEngine.Random.insideUnitCircle * 10 * power;

        while (!t.IsEnded())
        {
            cameraOffset += shakeVelocity * Time.deltaTime;

            if (cameraOffset.magnitude > 0.4f * power)
            {
                shakeVelocity = -shakeVelocity;
                cameraOffset += shakeVelocity * Time.deltaTime;
            }

            yield return null;
        }

        cameraOffset = Vector2.zero;
    }
}
