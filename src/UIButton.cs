/*
 * Button that stays inert while its collider is off or missing. Hover and press reach the base
 * class only when enabled. Changing the enabled state tweens the tween target between the default
 * and disabled colours.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor {

	public Color disabledColor = Color.grey;

    protected override void OnEnable() {
        // A disabled button snaps to the disabled colour on enable, without tweening.
        if (isEnabled) {
            base.OnEnable();
        }
        else UpdateColor(false, true);
    }

    public override void OnHover (bool isOver) { if (isEnabled) base.OnHover(isOver); }
	public override void OnPress (bool isPressed) { if (isEnabled) base.OnPress(isPressed); }

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			// No collider counts as disabled.
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			// Without a collider the setter does nothing.
			if (!col) return;

			// The colour updates only on an actual change.
			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if ( tweenTarget )
		{
			if (!mStarted) { mStarted = true; Init(); }
			Color c = shouldBeEnabled ? defaultColor : disabledColor;
            TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			// Immediate mode sets the final colour and stops the 0.15-second tween.
			if (immediate) { tc.color = c; tc.enabled = false; }
		}
	}
}
