/*
 * Drives a Mecanim Animator from the mob's state: each overridden setter or event first calls the
 * networked base, which also forwards to child animators, then writes the matching Animator
 * parameter. RandomParam supplies randomized float parameters for death, idle and cast variants;
 * Init must run before GetValue so the weighted ranges exist, and Update rerolls each enabled
 * parameter whenever its timer ends. Awake caches the Animator, which Start, ManualStart, the
 * setters and the queries all use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One weighted option: weight sets its share of the draw, and value or stringValue is what is
/// returned when it is picked.
/// </summary>
[Serializable]
public class RandomWeight
{
	public int weight;
	public float value;
	public string stringValue;
}

[Serializable]
public class RandomParam
{
	public RandomType type;
	public string paramName;
	public float from;
	public float to;
	public int fromInt;
	public int toInt;
	public List<RandomWeight> chances;
	int sum;
	/// <summary>
	/// Each option paired with its half-open range [start, end) on the cumulative weight scale,
	/// built by Init.
	/// </summary>
	List<KeyValuePair<RandomWeight, KeyValuePair<int,int>>> weightPairs=new List<KeyValuePair<RandomWeight, KeyValuePair<int, int>>>();
	public float interval = 10;
	internal Timer updateTimer = new Timer();
	
	public void Init()
	{
		updateTimer = new Timer(interval);
		sum = 0;
		
		switch (type)
		{
		case RandomType.Weight:
			weightPairs = new List<KeyValuePair<RandomWeight, KeyValuePair<int, int>>>();
			// Weights 3 and 1 give ranges [0, 3) and [3, 4) with sum 4; other types leave the list
			// untouched.
			foreach (var chance in chances)
			{
				var prc = sum + chance.weight;
				var range = new KeyValuePair<int, int>(sum, prc);
				weightPairs.Add(new KeyValuePair<RandomWeight, KeyValuePair<int, int>>(chance, range));
				sum = prc;
			}
			break;
		}
	}
	
	public float GetValue()
	{
		switch (type)
		{
		case RandomType.Float:
			return UnityEngine.Random.Range(from, to);
		case RandomType.Integer:
			// The int overload excludes its upper bound, so adding 1 makes toInt reachable: 1 to 3
			// yields 1, 2 or 3.
			return UnityEngine.Random.Range(fromInt, toInt+1);
		case RandomType.Weight:
			var rnd = RandomWeight();
			return rnd.value;
		default:
			// Disabled and any other type yield 0.
			return 0;
		}
	}

	public string GetStringValue()
	{
		switch (type)
		{
		case RandomType.Weight:
			var rnd = RandomWeight();
			return rnd.stringValue;
		default:
			return string.Empty;
		}
	}

	RandomWeight RandomWeight()
	{
		var rnd = new RandomWeight();
		// Draws from 0 to sum - 1; if sum is 0 the draw is 0, no zero-width range matches, and a
		// new empty RandomWeight is returned with value 0 and a null stringValue.
		int e = UnityEngine.Random.Range(0, sum);
		foreach (var pair in weightPairs)
		{
			var p = pair.Value;
			if (e >= p.Key && e < p.Value)
			{
				rnd = pair.Key;
			}
		}
		return rnd;
	}

	public override string ToString()
	{
		return string.Format("Type: {0}, Interval: {1}",type, interval);
	}
}

public class MobAnimatorMecanim : MobAnimatorNetwork {
	
	/// <summary>
	/// Full-path hashes that can be compared with CurrentState, which reports the nameHash of layer
	/// 0.
	/// </summary>
	public static int idleState = Animator.StringToHash("Base Layer.Idle");
	public static int walkState = Animator.StringToHash("Base Layer.Walk");
	public static int shootState = Animator.StringToHash("Base Layer.Shoot");
	public static int castingState = Animator.StringToHash("Base Layer.Casting");
	public static int aimState = Animator.StringToHash("Base Layer.Aim");
	public static int deathState = Animator.StringToHash("Base Layer.Death");
	public static int grenadeState = Animator.StringToHash("Base Layer.Grenade");
	public static int rapidShotState = Animator.StringToHash("Base Layer.RapidShot");
	
	public static int HitEvent = Animator.StringToHash("HitEvent");
	public RandomParam randomDeath;
	public RandomParam randomIdle;
	public RandomParam randomCast;

	Animator anim;
	Vector3? aimLocation;
	float aimPercent;
	float aimSpeed;
	
	void Start()
	{
		anim.SetBool("Idle",true);

		randomDeath.Init();
		randomIdle.Init();
		randomCast.Init();
	}

	public override void ManualStart(Monster monster, Attackable attackable1, MobAnimator parent)
	{
		base.ManualStart (monster, attackable1, parent);
		// When the controller has more than one layer, the second one is set to full weight.
		if (anim.layerCount > 1)
		{
			anim.SetLayerWeight(1,1);
		}
	}

	public override int CurrentState
	{
		get {
			var x = anim.GetCurrentAnimatorStateInfo(0);
			return x.nameHash;
		}
	}

	public override void WalkType (SpellKind spell)
	{
		base.WalkType (spell);
		anim.SetInteger("WalkType", (int) spell);
	}

	public override bool SeeTarget
	{
		set {
			base.SeeTarget = value;
			anim.SetBool("See enemy",value);
		}
	}
	
	public override bool Walking
	{
		set {
			base.Walking = value;
			anim.SetBool("Walking",value);
		}
	}
	
	public override bool Running
	{
		set {
			base.Running = value;
			anim.SetBool("Running",value);
		}
	}

	public override bool Idle
	{
		set {
			base.Idle = value;
			anim.SetBool("Idle",value);
		}
	}

	public override bool Death
	{
		set {
			base.Death = value;
			// The death variant is rolled only when dying, and is written before the Death bool.
			if (randomDeath != null && randomDeath.type!= RandomType.Disabled && value)
			{
				var r = randomDeath.GetValue();
				anim.SetFloat(randomDeath.paramName, r);
			}
			anim.SetBool("Death",value);
		}
	}

	public override void UnderEffect (SpellKind effect, bool isUnderEffect)
	{
		base.UnderEffect (effect, isUnderEffect);
		anim.SetBool("UnderEffect", isUnderEffect);
		anim.SetInteger("EffectType", (int) effect);
	}

	public override void Casting (SpellKind spell, bool isShooting)
	{
		base.Casting (spell, isShooting);
		// A cast variant is rolled only when a cast starts.
		if (randomCast != null && randomCast.type != RandomType.Disabled && isShooting)
		{
			var a = randomCast.GetValue();
			anim.SetFloat(randomCast.paramName, a);
		}

		anim.SetBool("Casting",isShooting);
		// ShootingType changes only when starting, so ending a cast keeps the last spell value.
		if (isShooting)
		{
			anim.SetInteger("ShootingType", (int) spell);
		}
	}
	
	public override void Shooting (SpellKind spell, bool isShooting, Attackable target)
	{
		base.Shooting (spell, isShooting, target);
		
		anim.SetBool("Shooting",isShooting);
		if (isShooting)
		{
			anim.SetInteger("ShootingType", (int) spell);
		}
	}

	public override void CurrentSpell (SpellKind spell)
	{
		base.CurrentSpell (spell);
		anim.SetInteger("ShootingType", (int) spell);
	}
	
	public override bool IsFading()
	{
		return anim.IsInTransition(0);
	}
	
	/// <summary>
	/// Runs before Start, so anim is ready for the SetBool call and the Init calls there.
	/// </summary>
	void Awake()
	{
		anim = GetComponent<Animator>();
	}
	
	public override void AimAt (Vector3? target)
	{
		aimLocation = target;
		if (aimLocation != null)
		{
			// Starts the aim ramp; a null target leaves aimSpeed as it was.
			aimSpeed = 0.2f;
		}
		base.AimAt(target);
	}
	
	void Update()
	{
		if (aimSpeed > 0.01f)
		{
			// At 0.2 per second, aimPercent climbs from 0 to its clamp of 1 in 5 seconds.
			aimPercent += Time.deltaTime * aimSpeed;
			if (aimPercent > 1)
			{
				aimPercent = 1;
			}
		}

		// Each enabled parameter is rerolled when its timer ends, and a new timer of interval
		// length is started.
		if (randomIdle != null && randomIdle.type != RandomType.Disabled && randomIdle.updateTimer.IsEnded())
		{
			var r = randomIdle.GetValue();
			anim.SetFloat(randomIdle.paramName, r);
			randomIdle.updateTimer = new Timer(randomIdle.interval);
		}

		if (randomCast != null && randomCast.type != RandomType.Disabled && randomCast.updateTimer.IsEnded())
		{
			var r = randomCast.GetValue();
			anim.SetFloat(randomCast.paramName, r);
			randomCast.updateTimer = new Timer(randomCast.interval);
		}

		if (randomDeath != null && randomDeath.type != RandomType.Disabled && randomDeath.updateTimer.IsEnded())
		{
			var r = randomDeath.GetValue();
			anim.SetFloat(randomDeath.paramName, r);
			randomDeath.updateTimer = new Timer(randomDeath.interval);
		}
	}
	
	public override float GetFloat(int hash)
	{
		return anim.GetFloat(hash);
	}
	
	public override float GetFloat (string s)
	{
		if (s == string.Empty)
		{
			// An empty name throws with this object's name instead of reaching the Animator.
			throw new Exception("param is empty at "+name);
		}
		return anim.GetFloat(s);
	}

	public override bool FitsFloat(string paramName, float value)
	{
		// True once the parameter has reached value, e.g. 0.5 against 0.5 counts.
		return (GetFloat(paramName) >= value);
	}
}
