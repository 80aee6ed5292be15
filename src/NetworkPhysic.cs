/*
 * Sets the local rigidbody velocity and, in a network game, sends it by RPC to every other peer,
 * which applies it without sending it on.
 */
using UnityEngine;

class NetworkPhysic : Script
{
	public void SetVelocity(Vector3 velocity)
	{
		rigidbody.velocity = velocity;
		if(NetworkLogic.IsNetworkGame())
		{
			networkView.RPC("ReceiveVelocityRPC", RPCMode.Others, new object[]
			{
				velocity
			});
		}
	}

	[RPC]
	private void ReceiveVelocityRPC(Vector3 velocity)
	{
		rigidbody.velocity = velocity;
	}
}
