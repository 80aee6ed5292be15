/*
 * Base for pickups placed on the graph. ManualStart registers the child TriggerProxyObjects at the
 * given GraphPosition, schedules blinking, a one-off proximity check and destruction, and both
 * triggers and CheckCollected lead into OnWalked. OnWalked admits only the local player's
 * non-flying hero before deferring to the subclass's Collect, and OnDestroy unregisters the
 * proxies from their edges.
 */
using UnityEngine;
using System.Collections;

public abstract class  AbstractDroppedResource : Script, IGraphObject {
    /// <summary>
    /// Subclasses set this in Collect; once it is true, OnWalked refuses further pickups.
    /// </summary>
    protected bool collected = false;
    TriggerProxyObject[] objects;
    protected Animation childAnimation;

    public abstract WalkResult Collect(PlayerClass walker);

    public float lifeTime = 10;
    public float Radius = 1;


	public GraphPosition GraphPosition { get; set; }


    public virtual void ManualStart(GraphPosition graphPosition) {
        objects = GetComponentsInChildren<TriggerProxyObject>();
        foreach (var proxy in objects) {
            proxy.ManualStart(graphPosition, this);
        }
        childAnimation = GetComponentInChildren<Animation>();
        GraphPosition = graphPosition;

        // With the default lifeTime of 10, blinking starts at 7 s and destruction comes at 10 s,
        // so the item flashes for its last three seconds.
        Invoke("Blink", lifeTime - 3f);
        Invoke("CheckCollected", 0.5f);
        Destroy(gameObject, lifeTime);
    }

    public void CheckCollected() {
        // Covers units already within Radius of the drop, not only those crossing a proxy trigger;
        // the x test keeps only units whose horizontal distance is under Radius.
        foreach (var value in The.Cells.GetAttackablesInRange(The.Players.Local.player, transform.position, Radius, Radius)) {
            if (Mathf.Abs(value.Position.x - transform.position.x) < Radius) {
                OnWalked(value.graphTraveler);
            }
        }
    }

    void OnDestroy() {
        foreach (var triggerProxyObject in objects) {
            if (triggerProxyObject != null) {
                triggerProxyObject.GraphPosition.Edge.RemoveObject(triggerProxyObject);
            }
        }
    }

    void Blink() {
        StartCoroutine(BlinkingCoroutine());
    }

    IEnumerator BlinkingCoroutine() {
        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
        // Flips every child renderer every 0.2 s until the object is destroyed.
        while (true) {
            foreach (Renderer render in renderers) {
                render.enabled = false;
            }
            yield return new WaitForSeconds(.2f);
            foreach (Renderer render in renderers) {
                render.enabled = true;
            }
            yield return new WaitForSeconds(.2f);
        }
    }

    public WalkResult OnWalked(GraphTraveler walker) {
        if (FitGraphTraveler(walker) && !collected) {
			return Collect(walker.player);
        }
        return WalkResult.None;
    }

    static bool FitGraphTraveler(GraphTraveler walker) {
        return walker.monster != null && walker.monster.IsHero && walker.player == The.Players.Local && walker.attackable != null && !walker.attackable.HasCategory(UnitCategory.Flying);
    }
}
