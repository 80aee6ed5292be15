/*
 * Spins its object about local Z at 100 degrees per second.
 */
using UnityEngine;

public class ParticleRotate : MonoBehaviour {
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, 100) * Time.deltaTime);
    }
}
