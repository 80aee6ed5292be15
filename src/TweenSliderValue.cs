using UnityEngine;

/// <summary>
/// Tween the value of the slider.
/// </summary>

public class TweenSliderValue : UITweener
{
	public float from;
	public float to;

	UISlider mSlider;

	public UISlider cachedSlider {
		get {
			if (mSlider == null) mSlider = GetComponent<UISlider>();
			return mSlider;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		cachedSlider.sliderValue = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Starts the tweening operation from the slider's current value.
	/// </summary>

	static public TweenSliderValue Begin (GameObject go, float duration, float value)
	{
		TweenSliderValue comp = UITweener.Begin<TweenSliderValue> (go, duration);
		comp.from = comp.cachedSlider.sliderValue;
		comp.to = value;

		// A zero or negative duration jumps straight to the final value and stops the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
