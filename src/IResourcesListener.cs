/*
 * A listener refreshed by UpdateResources that can register and unregister itself and exposes its
 * GameObject.
 */
using UnityEngine;

public interface IResourcesListener
{
    void UpdateResources();
    void AddResourceListener();
    void RemoveResourceListener();
    GameObject GetGameObject();
}
