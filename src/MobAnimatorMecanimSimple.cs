/*
 * Copies the parent's float named paramName into this object's Animator every frame, doing nothing
 * until a parent is assigned.
 */
using UnityEngine;

class MobAnimatorMecanimSimple : MobAnimatorEmpty
{
	Animator animator;
	public string paramName = string.Empty;

	void Start()
	{
		animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (parent == null)
		{
			return;
		}
		var t = parent.GetFloat(paramName);
		animator.SetFloat(paramName, t);
	}
}
