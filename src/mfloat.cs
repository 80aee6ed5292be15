/*
 * Holds a base float plus timed modifiers, and combines the base with the unexpired modifiers by
 * the rule the MMode selects. GetValue returns a cached result and recomputes it only after the
 * earliest modifier end time has passed. AddModifier forces that recomputation by setting
 * nearestTime to negative infinity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public struct mfloat
{
	public mfloat(mfloat m)
	{
		value = m.value;
		mode = m.mode;
		// A new list is made so that the copy's modifiers are independent, whereas plain struct
		// assignment would share one list between copies.
		modifiers = new List<Modifier>(m.modifiers);
		nearestTime = m.nearestTime;
		cachedResult = m.cachedResult;
	}
	public mfloat(float value, MMode mode = MMode.MultiplyAll)
	{
		this.value = value;
		this.mode = mode;
		modifiers = new List<Modifier>();
		nearestTime = float.PositiveInfinity;
		cachedResult = value;
	}

	internal Modifier AddModifier(float k, float duration)
	{
		// Any Time.time exceeds negative infinity, so the next GetValue call rebuilds the cache
		// with the new modifier.
		nearestTime = float.NegativeInfinity;
		Modifier item = new Modifier
		{
			k = k,
			endTime = Time.time + duration,
		};
		modifiers.Add(item);
		return item;
	}
	internal void RemoveModifier(Modifier m)
	{
		modifiers.Remove(m);
		UpdateCache();
	}

	private void Purge()
	{
		// A modifier is removed only when its endTime is strictly before the current time, so one
		// that ends exactly now is kept.
		modifiers.RemoveAll(x => x.endTime < Time.time);
	}

	private void RecalculateNearestTime()
	{
		nearestTime = modifiers.Count > 0
			? modifiers.Min(x => x.endTime)
			: float.PositiveInfinity;
	}
	private void UpdateCache()
	{
		Purge();
		RecalculateNearestTime();
		cachedResult = CalculateValue();
	}
	public float GetValue()
	{
		// For example, modifiers ending at 5 and 8 give nearestTime 5, and at time 6 the cache is
		// rebuilt, the first modifier is purged and nearestTime becomes 8.
		if (nearestTime < Time.time)
		{
			UpdateCache();
		}
		return cachedResult;
	}

	private float CalculateValue()
	{
		if (modifiers.Count == 0)
		{
			return value;
		}
		switch (mode)
		{
			case MMode.AddAll:      return value + modifiers.Sum(x => x.k);
			case MMode.AddMax:      return value + modifiers.Max(x => x.k);
			case MMode.AddMin:      return value + modifiers.Min(x => x.k);
			case MMode.SelectMax:    return Mathf.Max(value, modifiers.Max(x => x.k));
			case MMode.SelectMin:    return Mathf.Min(value, modifiers.Min(x => x.k));
			// Aggregate without a seed needs a non-empty list, which the count check above
			// ensures, so a base of 10 with k values 2 and 0.5 gives 10.
			case MMode.MultiplyAll: return value * modifiers.Select(x => x.k).Aggregate((x, y) => x * y);
			case MMode.MultiplyMax: return value * modifiers.Select(x => x.k).Max();
			case MMode.MultiplyMin: return value * modifiers.Select(x => x.k).Min();
		}
		throw new Exception("Unknown MMode enum value " + mode);
	}

	public void SetBaseValue(float newValue)
	{
		value = newValue;
		// Expired modifiers are not purged here, so they count until GetValue next rebuilds the
		// cache.
		cachedResult = CalculateValue();
	}

	private float value;
	private List<Modifier> modifiers;
	private MMode mode;
	private float nearestTime;
	private float cachedResult;
	public class Modifier
	{
        internal float k;
        internal float endTime;
	}
}
