// Stand-ins for NGUI's IgnoreTimeScale, UITweener and the tweens src/ uses: each advances per frame, reaches its end value and calls onFinished, written from src/'s calls.
using System;
using UnityEngine;
using UnityEngine.Hosting;

public class IgnoreTimeScale : MonoBehaviour
{
	/// <summary>
	/// This frame's time without timeScale: the engine's frame step, which goes on while the game is paused.
	/// </summary>
	protected float UpdateRealTimeDelta() { return Engine.FrameDeltaTime; }
}

public abstract class UITweener : IgnoreTimeScale
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Method method;
	public Style style;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public OnFinished onFinished;
	bool mStarted;
	float mWait;
	float mFactor;
	float mDirection = 1f;

	protected void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= delta; return; }
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		if (style == Style.Loop && mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		if (style != Style.Once || mFactor < 1f)
		{
			Sample(mFactor, false);
			return;
		}
		mFactor = 1f;
		Sample(1f, true);
		if (onFinished != null) onFinished(this);
		// onFinished may have restarted this tween through Begin.
		if (mFactor == 1f) enabled = false;
	}

	public void Sample(float factor, bool isFinished)
	{
		float v = Math.Clamp(factor, 0f, 1f);
		if (method == Method.EaseIn) v = 1f - MathF.Sin(0.5f * MathF.PI * (1f - v));
		else if (method == Method.EaseOut) v = MathF.Sin(0.5f * MathF.PI * v);
		else if (method == Method.EaseInOut) v = v - MathF.Sin(2f * MathF.PI * v) / (2f * MathF.PI);
		else if (method == Method.BounceIn) v = MathF.Abs(MathF.Cos((1f - v) * MathF.PI * 2.5f)) * v;
		else if (method == Method.BounceOut) v = 1f - MathF.Abs(MathF.Cos(v * MathF.PI * 2.5f)) * (1f - v);
		OnUpdate(v, isFinished);
	}

	public void Reset()
	{
		mStarted = false;
		mFactor = 0f;
		mDirection = 1f;
		Sample(0f, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Adds the tween to the object, or restarts the one it has, from the start with the given duration.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}

	protected static T Finish<T>(T comp) where T : UITweener
	{
		if (comp.duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return Finish(comp);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return Finish(comp);
	}
}

public class TweenRotation : UITweener
{
	public Quaternion from = Quaternion.identity, to = Quaternion.identity;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localRotation = Quaternion.Slerp(from, to, factor); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation;
		comp.to = rot;
		return Finish(comp);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	/// <summary>
	/// The alpha of the object's panel, else of its widget.
	/// </summary>
	public float alpha
	{
		get
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null) return panel.alpha;
			UIWidget widget = GetComponent<UIWidget>();
			return widget != null ? widget.alpha : 1f;
		}
		set
		{
			UIPanel panel = GetComponent<UIPanel>();
			UIWidget widget = GetComponent<UIWidget>();
			if (panel != null) panel.alpha = value;
			else if (widget != null) widget.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = from + (to - from) * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return Finish(comp);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	/// <summary>
	/// Only a UIWidget on this object is tinted here. NGUI's TweenColor also tints a Light or the
	/// renderer's material when the object has one.
	/// </summary>
	public Color color
	{
		get { UIWidget widget = GetComponent<UIWidget>(); return widget != null ? widget.color : Color.white; }
		set { UIWidget widget = GetComponent<UIWidget>(); if (widget != null) widget.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		return Finish(comp);
	}
}
