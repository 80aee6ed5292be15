using UnityEngine;

public class Shadow : MonoBehaviour {

    GraphTraveler traveler;

	// Use this for initialization
	internal void ManualStart (GraphTraveler traveler) {
        this.traveler = traveler;
	}
	
	// Update is called once per frame
	void Update () {
        // Keeps x and z and pins y to the graph height, so the shadow stays on the ground while
        // its owner flies or falls.
        if (traveler != null) {
            transform.position = new Vector3(transform.position.x, traveler.GetGraphPosition().y, transform.position.z);
        }
	}
}
