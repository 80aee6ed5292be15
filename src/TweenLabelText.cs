/*
 * Counts a label's number from one integer to another with NGUI's tweener, optionally through a
 * format string. Begin reads the starting value from the label's current text.
 */
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Tween the text on the label.
/// </summary>

public class TweenLabelText : UITweener
{
	public int from;
	public int to;

	UILabel mTrans;

	public UILabel cachedTransform {
		get {
			if (mTrans == null) mTrans = transform.GetComponent<UILabel>();
			return mTrans;
		}
	}

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public string text { get { return cachedTransform.text; } set { if (format != null) cachedTransform.text = string.Format(format, value); else cachedTransform.text = value; } }

	public string format;

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished)
	{
		// Blends linearly and truncates to int: from 100 to 200 at factor 0.25 shows 125.
		if (format != null)
			cachedTransform.text = string.Format (format, (int)(from * (1f - factor) + to * factor));
		else
			cachedTransform.text = ((int)(from * (1f - factor) + to * factor)).ToString ();
	}

	void Awake ()
  {
  }

  /// <summary>
  /// Starts the tweening operation.
  /// </summary>

  static public TweenLabelText Begin (GameObject go, float duration, int finalValue)
  {
	  TweenLabelText comp = UITweener.Begin<TweenLabelText> (go, duration);
	  string currentText = comp.text;

	  // Colour tags in square brackets are stripped before parsing. Text that is still not an
	  // integer makes the count start at 0.
	  currentText = Regex.Replace (currentText, @"\[(.|\n)*?\]", string.Empty).Trim ();

	  int result;
	  int.TryParse (currentText, out result);
	  comp.from = result;
	  comp.to = finalValue;
	  comp.method = UITweener.Method.EaseOut;

	  // A zero or negative duration jumps straight to the final value.
	  if (duration <= 0f)
	  {
          comp.Sample(1f, true);
          comp.enabled = false;
	  }
	  return comp;
  }
}
