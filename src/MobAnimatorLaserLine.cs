/*
 * Draws a two-point line from this object 100 units along its forward direction on Play, and
 * clears it half a second after Stop.
 */
using UnityEngine;

class MobAnimatorLaserLine : MobAnimatorAbstractEffect
{
	LineRenderer lineRenderer;
	
	void Start()
	{
		lineRenderer = GetComponent<LineRenderer>();
		
	}

	public override void Play(MobAnimator parent, Attackable target)
	{
		lineRenderer.SetVertexCount(2);

		lineRenderer.SetPosition(0, transform.position);

		// Rotating Vector3.forward by the transform's rotation gives the forward direction in
		// world space, e.g. (0, 0, 100) for an unrotated object at the origin.
		Vector3 dir = transform.position + (transform.rotation * Vector3.forward).normalized * 100;

		lineRenderer.SetPosition(1,dir);
	}

	public override void Stop (MobAnimator parent, Attackable target)
	{
		StartCoroutine(StopRenderer());
	}
	
	System.Collections.IEnumerator StopRenderer()
	{
		yield return new WaitForSeconds(0.5f);
		lineRenderer.SetVertexCount(0);
	}
}
