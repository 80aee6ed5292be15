/*
 * Emits one burst per cast, on the frame a float parameter of the parent animator rises past a
 * threshold.
 */
using UnityEngine;

class MobAnimatorEmitOnCurve : MobAnimatorEmpty
{
	public float limit;
	public int countOfEmits=1;
	public string eventName = string.Empty;
	
	/// <summary>
	/// Reset at every cast start; while false, Update emits once the parent's value passes limit,
	/// e.g. limit 0.5 fires on the frame it goes from 0.4 to 0.6.
	/// </summary>
	bool emitted = false;
	void Start()
	{
		if (eventName == string.Empty)
		{
			Debug.LogError("EventName is not set at " + name);
		}
	}
	
	override public void Casting(SpellKind spell, bool isShooting)
	{
		base.Casting(spell, isShooting);
		if (isShooting)
		{
			emitted = false;
		}
	}
	
	void Update()
	{
		if (!emitted)
		{
			var f = parent.GetFloat(eventName);
			if (f > limit)
			{
				particleSystem.Emit(countOfEmits);
				emitted = true;
			}
		}
	}
}
