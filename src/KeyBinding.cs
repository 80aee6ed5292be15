/*
 * Sends OnClick to this object when the named input button is pressed.
 */
using UnityEngine;

public class KeyBinding : MonoBehaviour
{
	public string keyName;

	private void Update()
	{
		if (Input.GetButtonDown(this.keyName))
		{
			base.SendMessage("OnClick");
		}
	}
}
