/*
 * Clicking this object's collider starts loading the game level through Session.
 */
using UnityEngine;

public class PlayGameButton : MonoBehaviour
{
	private void OnMouseDown()
	{
		Session.LoadGameLevel();
	}
}
