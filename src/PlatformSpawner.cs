/*
 * On Awake, clones the assigned Object under this transform at its local origin; nothing happens
 * when Object is unset.
 */
using UnityEngine;

public class PlatformSpawner : MonoBehaviour {
    public Transform Object;

    private void Awake() {
        if (Object != null) {
            var clone = Instantiate(Object) as Transform;
            clone.parent = transform;
            clone.localPosition = Vector3.zero;
        }
    }
}
