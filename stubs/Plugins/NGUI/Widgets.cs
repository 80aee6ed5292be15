// Stand-ins for NGUI's widgets, panel, root, anchor, font and atlas: they hold text, sprite name, colour, alpha and sizes and draw nothing, written from src/'s calls.
using System;
using UnityEngine;

/// <summary>
/// Does nothing here; NGUI's MarkAsChanged flags the widget so that its panel rebuilds the
/// geometry.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	protected UIPanel mPanel;
	protected Material mMat;
	protected Texture mTex;

	public float alpha { get { return color.a; } set { color.a = value; } }
	public Transform cachedTransform { get { return transform; } }
	public virtual Material material { get { return mMat; } set { mMat = value; } }
	public virtual Texture mainTexture { get { return mTex; } set { mTex = value; } }

	public void MarkAsChanged() { }
	public virtual void MakePixelPerfect() { }
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}

public class UILabel : UIWidget
{
	string mText = "";
	public int lineWidth;
	public int maxLineCount;
	public Color effectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	/// <summary>
	/// Size in font units: the widest line at half a unit per character, one unit per line.
	/// </summary>
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = NGUITools.StripSymbols(mText).Split('\n');
			int widest = 0;
			foreach (string line in lines) widest = Math.Max(widest, line.Length);
			return new Vector2(widest * 0.5f, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	public string spriteName;
	public float fillAmount = 1f;
	public Type type;
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite { }

public class UITexture : UIWidget
{
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;
}

public class UIRoot : MonoBehaviour
{
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public static void Broadcast(string funcName, object param)
	{
		foreach (UIRoot root in UnityEngine.Object.FindObjectsOfType(typeof(UIRoot)))
			root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// Empty here, whereas NGUI's UIAnchor places its object against the screen or a widget.
	/// </summary>
	public void Start() { }
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

public class UIAtlas : MonoBehaviour { }
