/*
 * Each frame, replays the legacy animation while the parent's HitEvent float exceeds 0.01, using
 * animationName when one is set.
 */
using UnityEngine;

class MobAnimatorCurveShotEvent : MobAnimatorEmpty
{
	public string animationName;

	void Update ()
	{
		float value = parent.GetFloat ("HitEvent");
		if (value > 0.01)
		{
			if (animationName != string.Empty)
			{
				animation.Play(animationName);
			}
			else
			{
				animation.Play();
			}
		}
	}
}
