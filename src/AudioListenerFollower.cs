using UnityEngine;

/// <summary>
/// Keeps the audio listener on the local hero; it stays where it is while there is none.
/// </summary>
public class AudioListenerFollower : MonoBehaviour
{
    public GameObject TrackedObject;

    private void LateUpdate()
    {
        if (TrackedObject != null)
        {
            transform.position = TrackedObject.transform.position;
        }
    }
}
