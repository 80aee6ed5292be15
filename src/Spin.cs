using UnityEngine;

/// <summary>
/// This script spins the object around by adjusting its rotation every Update().
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin")]
public class Spin : MonoBehaviour
{
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	Rigidbody mRb;
	Transform mTrans;

	void Start()
	{
		mTrans = transform;
		mRb = rigidbody;
	}

	void Update()
	{
		// With a rigidbody, rotation moves to FixedUpdate through MoveRotation, so physics sees
		// it.
		if (mRb == null) ApplyDelta(Time.deltaTime);
	}

	void FixedUpdate()
	{
		if (mRb != null) ApplyDelta(Time.deltaTime);
	}

	public void ApplyDelta(float delta)
	{
		// Converts revolutions to degrees. For example, 0.1 rev/s over 0.02 s is 0.72°.
		delta *= 360f;
		Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);

		if (mRb == null)
		{
			mTrans.rotation = mTrans.rotation * rot;
		}
		else
		{
			mRb.MoveRotation(mRb.rotation * rot);
		}
	}
}
