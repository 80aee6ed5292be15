/*
 * Component holding a single shiverCoef setting, default value 1.
 */
using UnityEngine;

public class LightShiver : MonoBehaviour {

    public float shiverCoef = 1;

	void Update ()
	{
    }
}
