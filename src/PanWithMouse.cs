/*
 * Tilts the object from its starting rotation toward the mouse, easing the turn by the delta from
 * UpdateRealTimeDelta.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Pan With Mouse")]
public class PanWithMouse : IgnoreTimeScale
{
	public Vector2 degrees = new Vector2(5f, 3f);
	public float range = 1f;

	Transform mTrans;
	Quaternion mStart;
	Vector2 mRot = Vector2.zero;
	
	void Start()
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}

	void Update()
	{
		float delta = UpdateRealTimeDelta();

		Vector3 pos = Input.mousePosition;

		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;
		// The floor keeps the divisions below bounded.
		if (range < 0.1f) range = 0.1f;

		// Maps the mouse offset from center to -1..1. A smaller range saturates sooner; for
		// example, 0.5 reaches 1 halfway to the edge.
		float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth / range, -1f, 1f);
		float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight / range, -1f, 1f);

		mRot = Vector2.Lerp(mRot, new Vector2(x, y), delta * 5f);

		// Mouse up gives negative pitch and mouse right gives positive yaw, scaled by degrees.
		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * degrees.y, mRot.x * degrees.x, 0f);
	}
}
