// Stand-ins for NGUI's interaction controls (button colour, button message, checkbox, slider, popup list, input, text list, keys, tooltip, cursor, typewriter): they hold their state and notify by message as NGUI does, written from src/'s calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;
	protected Color mColor;
	protected bool mStarted;
	protected bool mHighlighted;

	public Color defaultColor
	{
		get { if (!mStarted) { mStarted = true; Init(); } return mColor; }
		set { mColor = value; }
	}

	protected void Start() { if (!mStarted) { mStarted = true; Init(); } }

	protected void Init()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
		// Only a UIWidget's colour is read, else white; NGUI also reads a renderer's material
		// colour or a light's colour.
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mColor = w != null ? w.color : Color.white;
	}

	protected virtual void OnEnable() { }

	protected void OnDisable()
	{
		TweenColor tc = mStarted && tweenTarget != null ? tweenTarget.GetComponent<TweenColor>() : null;
		if (tc != null) { tc.color = mColor; tc.enabled = false; }
	}

	public virtual void OnHover(bool isOver)
	{
		if (!enabled) return;
		TweenColor.Begin(tweenTarget, duration, isOver ? hover : defaultColor);
		mHighlighted = isOver;
	}

	public virtual void OnPress(bool isPressed)
	{
		if (enabled) TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : mHighlighted ? hover : defaultColor);
	}
}

/// <summary>
/// Empty: NGUI's tweens its target's scale on hover and press.
/// </summary>
public class UIButtonScale : MonoBehaviour { }

public class UIImageButton : MonoBehaviour { }

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>
	/// Three triggers only; NGUI's also has mouse over, mouse out and double click.
	/// </summary>
	public enum Trigger { OnClick, OnPress, OnRelease }
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed) { if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }
	void Send() { if (!string.IsNullOrEmpty(functionName)) (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); }
}

public class UIButtonKeys : MonoBehaviour
{
	public bool startsSelected;
	public UIButtonKeys selectOnUp, selectOnDown, selectOnLeft, selectOnRight;

	/// <summary>
	/// Only the starting selection is applied; NGUI's also moves the selection by arrow keys
	/// through the selectOn fields.
	/// </summary>
	void OnEnable()
	{
		if (startsSelected && !NGUITools.GetActive(UICamera.selectedObject)) UICamera.selectedObject = gameObject;
	}
}

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool mChecked = true;
	bool mStarted;

	public bool isChecked { get { return mChecked; } set { Set(value); } }

	void Start()
	{
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (!mStarted) { mChecked = startsChecked = state; return; }
		if (mChecked == state) return;
		mChecked = state;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : MonoBehaviour
{
	public static UISlider current;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps;
	public float rawValue = 1f;

	public float sliderValue
	{
		get { return numberOfSteps > 1 ? (float)Math.Round(rawValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : rawValue; }
		set
		{
			float before = sliderValue;
			rawValue = Math.Clamp(value, 0f, 1f);
			if (before == sliderValue || eventReceiver == null || string.IsNullOrEmpty(functionName)) return;
			current = this;
			eventReceiver.SendMessage(functionName, sliderValue, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	public UISprite background;
	public float scrollValue;
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	string mSelection;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mSelection, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mText = "";

	public virtual string text
	{
		get { return mText; }
		set { mText = value ?? ""; if (label != null) label.text = mText; }
	}

	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	/// <summary>Return in the selected input: NGUI sends OnSubmit to the input's object.</summary>
	public void Submit() { if (selected) SendMessage("OnSubmit", mText, SendMessageOptions.DontRequireReceiver); }
}

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	/// <summary>
	/// maxWidth and maxHeight go unused; NGUI wraps and limits the shown lines by them.
	/// </summary>
	public float maxWidth;
	public float maxHeight;
	public int maxEntries = 50;
	readonly List<string> mLines = new List<string>();

	public void Add(string text)
	{
		mLines.Add(text);
		if (mLines.Count > maxEntries) mLines.RemoveAt(0);
		if (textLabel != null) textLabel.text = string.Join("\n", mLines);
	}
}

public class UIDraggablePanel : MonoBehaviour { }

public class UIDragPanelContents : MonoBehaviour { }

public class DragDropItem : MonoBehaviour
{
	public GameObject prefab;
}

public class UITooltip : MonoBehaviour
{
	public static string shownText { get; private set; }

	/// <summary>
	/// Only stores the text; NGUI's shows it in a tooltip by the cursor.
	/// </summary>
	public static void ShowText(string tooltipText) { shownText = tooltipText; }
}

public class UICursor : MonoBehaviour
{
	public static string spriteName { get; private set; }

	/// <summary>
	/// Only the name is kept; NGUI's Set also takes an atlas and draws the sprite at the cursor.
	/// </summary>
	public static void Set(string sprite) { spriteName = sprite; }

	public static void Clear() { spriteName = null; }
}

/// <summary>
/// Reveals its label's text a few characters per second, then shows it whole and removes itself.
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 40;
	public string mText;
	UILabel mLabel;
	float mShown;

	void Update()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			mText = mLabel.text;
		}
		mShown += Time.deltaTime * charsPerSecond;
		int n = Math.Min((int)mShown, mText.Length);
		mLabel.text = mText.Substring(0, n);
		if (n == mText.Length) Destroy(this);
	}
}
