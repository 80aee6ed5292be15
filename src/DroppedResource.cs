/*
 * Resource pickup. Collect marks it collected once and passes it to gameLogic.CollectResource, and
 * CollectResource then shows a "+total" label and flies the item to the resource's GUI position
 * before handing the resources to the player. The three-argument ManualStart sets the resources
 * and type on top of the base setup.
 */
using UnityEngine;
using System.Collections;

public class DroppedResource : AbstractDroppedResource, IGraphObject {
    public GUIText floatingNumbers;
    internal GameResources resources;
    private ResourceType resourceType;
    private Vector3 labelPos;

    public void ManualStart(GameResources gameResources, GraphPosition graphPosition, ResourceType key) {
        base.ManualStart(graphPosition);
        resources = gameResources;
        resourceType = key;
        childAnimation.PlayQueued("ResourceIdleAnimation");
    }

    public ResourceType ResourceType {
        get { return resourceType; }
        set { resourceType = value; }
    }

    public override WalkResult Collect(PlayerClass walker) {
        if (!collected) {
            collected = true;
            The.gameLogic.CollectResource(walker, this, resources);
        }
        // Returns Destroyed even on repeat calls; collection itself happens once.
        return WalkResult.Destroyed;
    }

    public void CollectResource(PlayerClass player, GameResources resources) {
        ShowFloatingPopup(resources);
        StartCoroutine(CollectResourceCoroutine(player, resources));
    }

    private void ShowFloatingPopup(GameResources resources) {
        // The GUIText is positioned in viewport coordinates, not world ones.
        labelPos = Camera.main.WorldToViewportPoint(transform.position);
        GUIText trash;
        trash = Instantiate(floatingNumbers, labelPos, Quaternion.identity) as GUIText;
        trash.text = "+" + resources.GetTotalResources();
        Destroy(trash.gameObject, 2f);
    }

    IEnumerator CollectResourceCoroutine(PlayerClass player, GameResources resources) {
        var startPos = transform.position;
        var startCamera  = Camera.main.transform.position;
        var lastUpdate = Time.realtimeSinceStartup;
        var t = 0f;
        // Progress advances by real time times 3, so the flight lasts about a third of a second at
        // any time scale; the target is re-read each frame, and the start is shifted by camera
        // movement so the path follows the screen.
        while (t < 1f) {
            lastUpdate = Time.realtimeSinceStartup;
            var flyTo = Utils.ScreenToWorldAtCamera(The.gameLogic.gui.resourcePositions[ResourceType]);
		    transform.position = Vector3.Lerp(startPos + Camera.main.transform.position - startCamera , flyTo, t);
		    yield return null;
            t += (Time.realtimeSinceStartup - lastUpdate) * 3.0f;
	    }
        Destroy(gameObject, .1f);
        player.DropResourcesToPlayer(this, resources);
    }

}
