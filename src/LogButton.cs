/*
 * Shows debug log text in a panel that a click toggles between two layouts. The expanded layout
 * uses top-right pivots and unlimited lines. The collapsed layout uses top-left pivots, ten lines,
 * and is shifted left. SetLogText resizes the background and the parent's box collider to the
 * text, placing the collider according to the current layout. The object is active only when
 * GameLogic.NeedConsole is set.
 */
using UnityEngine;

public class LogButton : MonoBehaviour
{
	private const int LabelPadding = 10;

	private const int ShowLabelWidth = 90;

	private UILabel logLabel;

	private Transform logLabelBackground;

	/// <summary>
	/// Starts true, but Start toggles it once, so the panel opens collapsed.
	/// </summary>
	private bool showing = true;

	private void ToggleLogVisibility(GameObject go)
	{
		if (!this.showing)
		{
			this.logLabel.pivot = UIWidget.Pivot.TopRight;
			this.logLabelBackground.GetComponent<UISlicedSprite>().pivot = UIWidget.Pivot.TopRight;
			this.logLabel.transform.localPosition = new Vector3(-10f, -10f, 0f);
			this.logLabelBackground.transform.localPosition = new Vector3(0f, 0f, 0f);
			// A maxLineCount of 0 lets the label grow without a line limit, while the collapsed
			// layout below caps it at 10.
			this.logLabel.maxLineCount = 0;
			this.showing = true;
		}
		else
		{
			this.logLabel.pivot = UIWidget.Pivot.TopLeft;
			this.logLabelBackground.GetComponent<UISlicedSprite>().pivot = UIWidget.Pivot.TopLeft;
			// The offsets 80 and 90 equal ShowLabelWidth minus LabelPadding and ShowLabelWidth.
			// The 20 added below is twice LabelPadding.
			this.logLabel.transform.localPosition = new Vector3(-80f, -10f, 0f);
			this.logLabelBackground.transform.localPosition = new Vector3(-90f, 0f, 0f);
			this.logLabel.maxLineCount = 10;
			this.showing = false;
		}
	}

	public void SetLogText(string message)
	{
		// Text sent before Start has found the label is dropped.
		if (this.logLabel != null)
		{
			this.logLabel.text = message;
			float backgroundWidth = this.logLabel.relativeSize.x * this.logLabel.transform.localScale.x + 20f;
			float backgroundHeight = this.logLabel.relativeSize.y * this.logLabel.transform.localScale.y + 20f;
			if (this.logLabelBackground != null)
			{
				this.logLabelBackground.localScale = new Vector3(backgroundWidth, backgroundHeight, 1f);
			}
			if (!this.showing)
			{
				// In the collapsed layout the box extends right from minus 90. For example, a
				// width of 200 puts the collider centre at x = 10.
				this.logLabel.transform.parent.transform.GetComponent<BoxCollider>().center = new Vector2(backgroundWidth / 2f - 90f, -backgroundHeight / 2f);
			}
			else
			{
				// With a top-right pivot the box extends left and down from the origin, so its
				// centre is at minus half the size on both axes.
				this.logLabel.transform.parent.transform.GetComponent<BoxCollider>().center = new Vector2(-backgroundWidth / 2f, -backgroundHeight / 2f);
			}
			this.logLabel.transform.parent.transform.GetComponent<BoxCollider>().size = new Vector2(backgroundWidth, backgroundHeight);
		}
	}

	private void Start()
	{
		this.UpdateVisibility();
		this.logLabel = base.transform.FindChild("Label").GetComponent<UILabel>();
		this.logLabelBackground = base.transform.FindChild("Background");
		UIEventListener.Get(base.transform.gameObject).onClick = new UIEventListener.VoidDelegate(this.ToggleLogVisibility);
		// Registers itself with the GUI so other code can send it log text.
		The.gameLogic.gui.logButton = this;
		this.ToggleLogVisibility(base.gameObject);
	}

	public void UpdateVisibility()
	{
		NGUITools.SetActive(base.gameObject, GameLogic.NeedConsole);
	}
}
