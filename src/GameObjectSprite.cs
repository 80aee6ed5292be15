using UnityEngine;

public class GameObjectSprite : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Turns to face the main camera every frame; needs Camera.main.
		transform.LookAt(Camera.main.transform);
	}
}
