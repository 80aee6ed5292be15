/*
 * Each LateUpdate, eases the rotation toward facing the target, and does nothing without one.
 */
using UnityEngine;

/// <summary>
/// Makes the object smoothly turn to face the specified target.
/// </summary>

[AddComponentMenu("NGUI/Examples/Look At Target")]
public class LookAtTarget : MonoBehaviour
{
	public int level = 0;
	public Transform target;
	public float speed = 8f;

	Transform mTrans;

	void Start()
	{
		mTrans = transform;
	}

	void LateUpdate()
	{
		if (target != null)
		{
			Vector3 lookPos = target.position - mTrans.position;
			float mag = lookPos.magnitude;

			// Near-zero offsets are skipped because there is no usable look direction.
			if (mag > 0.001f)
			{
				Quaternion targetRot = Quaternion.LookRotation(lookPos);
				// Fraction turned per frame, capped at 1; for example 8 at 60 fps gives about
				// 0.13.
				mTrans.rotation = Quaternion.Slerp(mTrans.rotation, targetRot, Mathf.Clamp01(speed * Time.deltaTime));
			}
		}
	}
}
