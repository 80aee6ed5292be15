/*
 * Turns its object into an oversized backdrop behind a window and, when closeOnClick is set,
 * destroys the parent window on click.
 */
using UnityEngine;

internal class WindowBackgroundCloser : MonoBehaviour
{
	public bool closeOnClick;

	private void Start()
	{
		this.SetSize();
		BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
		boxCollider.size = Vector3.one;
		boxCollider.center = Vector3.zero;
		if (this.closeOnClick)
		{
			UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.Close);
		}
	}

	private void OnEnable()
	{
		this.SetSize();
	}

	private void SetSize()
	{
		// Three screen sizes divided by the GUI scale factor, so the backdrop overshoots every
		// edge. z grows by one on every call, including each re-enable.
		base.transform.localScale = new Vector2((float)Screen.width * 3f / GuiBase.resizeKoef, (float)Screen.height * 3f / GuiBase.resizeKoef);
		base.transform.localPosition = new Vector3(0f, 0f, base.transform.localPosition.z + 1f);
	}

	private void Close(GameObject go)
	{
		this.Close();
	}

	public void Close()
	{
		NGUITools.DestroyImmediate(base.transform.parent.gameObject);
	}
}
