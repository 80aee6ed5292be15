// Stand-ins for NGUI's UICamera and UIEventListener: events reach objects as messages by name, and the host clicks an object through UICamera.Click, written from src/'s calls.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static RaycastHit lastHit;
	public static MouseOrTouch currentTouch;
	static GameObject mSel;
	static GameObject mHover;

	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			if (mSel != null) Notify(mSel, "OnSelect", false);
			mSel = value;
			if (mSel != null) Notify(mSel, "OnSelect", true);
		}
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// What a mouse click on the object does: hover, press, select, release, click. An inactive object, or one whose
	/// collider is disabled, cannot be hit and gets nothing.
	/// </summary>
	public static void Click(GameObject go)
	{
		if (!NGUITools.GetActive(go) || (go.collider != null && !go.collider.enabled)) return;
		if (mHover != go)
		{
			if (mHover != null) Notify(mHover, "OnHover", false);
			mHover = go;
			Notify(go, "OnHover", true);
		}
		currentTouch = new MouseOrTouch();
		Notify(go, "OnPress", true);
		selectedObject = go;
		Notify(go, "OnPress", false);
		if (currentTouch.clickNotification != ClickNotification.None) Notify(go, "OnClick", null);
		currentTouch = null;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onHover;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
