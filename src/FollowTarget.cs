/*
 * Each frame places this object at the target's position plus a fixed world-space offset, and does
 * nothing while no target is set.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    private void Update()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
