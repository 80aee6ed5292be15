using System;
using UnityEngine;

/// <summary>
///     Texture based UI element that loads its textures from raw image assets.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/CustomTexture")]
public class CustomUITexture : UIWidget
{
    [SerializeField] public Shader mShader;

    public int Width;
    public int Height;
    public TextAsset NativeTexture;
    public TextAsset AlphaTexture;
    [SerializeField] private Rect mRect = new Rect(0f, 0f, 1f, 1f);
    private bool mCreatingMat;
    private Material mDynamicMat;
    private int mPMA = -1;
    private Texture2D mMainTex;
    private TextAsset mMainTexSource;

    /// <summary>
    ///     Drawing rectangle for the texture
    /// </summary>
    public Rect uvRect
    {
        get { return mRect; }
        set
        {
            if (mRect != value)
            {
                mRect = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    ///     Shader used by the atlas.
    /// </summary>
    public Shader shader
    {
        get
        {
            if (mShader == null)
            {
                Material mat = material;
                if (mat != null) mShader = mat.shader;
                if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored");
            }
            return mShader;
        }

        set
        {
            if (mShader != value)
            {
                mShader = value;
                Material mat = material;
                if (mat != null) mat.shader = value;
                // Resetting to -1 makes premultipliedAlpha re-read the shader name on its next
                // call.
                mPMA = -1;
            }
        }
    }

    /// <summary>
    ///     Whether the material instance is dynamic (and will be destroyed when no longer used).
    /// </summary>
    public bool hasDynamicMaterial
    {
        get { return mDynamicMat != null; }
    }

    /// <summary>
    ///     Material used by the widget.
    /// </summary>
    public override Material material
    {
        get
        {
            // Once a material exists it is returned as is, so later changes to NativeTexture or
            // AlphaTexture are not picked up until it is cleaned up.
            if (mDynamicMat != null)
                return mDynamicMat;
            if (!mCreatingMat && mDynamicMat == null)
            {
                // The flag guards against re-entry: mainTexture and alphaTexture are read while
                // the material is being built, and anything reaching back into this getter gets
                // the current null instead of building a second material.
                mCreatingMat = true;
                if (mShader == null)
                    mShader = Shader.Find("Unlit/Texture");
                // Destroys any previous dynamic material before the new one replaces it, so only
                // one instance is owned at a time.
                Cleanup();
                mDynamicMat = new Material(mShader);
                mDynamicMat.hideFlags = HideFlags.DontSave;
                mDynamicMat.mainTexture = mainTexture;
                mDynamicMat.SetTexture("_AlphaTex", alphaTexture);

                // Set to 0 rather than inspected, so premultipliedAlpha reports false for a
                // material built here whatever the shader name.
                mPMA = 0;
                mCreatingMat = false;
            }
            return mDynamicMat;
        }
        // Assignments are ignored; the material is always the one built from mShader and the two
        // image assets.
        set { }
    }

    /// <summary>
    ///     Whether the texture's alpha channel contains Premultiplied Alpha
    ///     information. Information comes from the assigned material's shader,
    ///     and will be true if it includes the word "Premultiplied",
    ///     e.g. "Unlit - Premultiplied Colored"
    /// </summary>
    public bool premultipliedAlpha
    {
        get
        {
            if (mPMA == -1)
            {
                Material mat = material;
                mPMA = (mat != null && mat.shader != null && mat.shader.name.Contains("Premultiplied")) ? 1 : 0;
            }
            return mPMA == 1;
        }
    }

    /// <summary>
    ///     Main texture used to draw the widget.
    /// </summary>
    public override Texture mainTexture
    {
        get
        {
            if (NativeTexture != null)
            {
                if (mMainTex != null && mMainTexSource == NativeTexture)
                    return mMainTex;
                if (mMainTex != null && (mDynamicMat == null || mDynamicMat.mainTexture != mMainTex))
                    NGUITools.Destroy(mMainTex);
                // The Texture2D is built from the raw bytes once per NativeTexture asset and reused;
                // LoadImage takes its size and format from the image data, not from Width and Height.
                var tex = new Texture2D(Width, Height, TextureFormat.DXT1, false);
                tex.LoadImage(NativeTexture.bytes);
                // Clamp keeps edge pixels from wrapping around when uvRect reaches 0 or 1.
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.Apply();
                mMainTex = tex;
                mMainTexSource = NativeTexture;
                return tex;
            }
            return null;
        }
        set { }
    }

    /// <summary>
    ///     Alpha texture passed to the material.
    /// </summary>
    public Texture alphaTexture
    {
        get
        {
            if (AlphaTexture != null)
            {
                var tex = new Texture2D(Width, Height, TextureFormat.DXT1, false);
                tex.LoadImage(AlphaTexture.bytes);
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.Apply();
                return tex;
            }
            return null;
        }
        set { }
    }

    /// <summary>
    ///     Automatically destroy the material on destroy if it's a dynamic material (or script-based)
    /// </summary>
    private void OnDestroy()
    {
        Cleanup();
        if (mMainTex != null)
        {
            NGUITools.Destroy(mMainTex);
            mMainTex = null;
        }
    }

    /// <summary>
    ///     Destroy the dynamically created material.
    /// </summary>
    private void Cleanup()
    {
        if (mDynamicMat != null)
        {
            NGUITools.Destroy(mDynamicMat);
            mDynamicMat = null;
        }
    }

    /// <summary>
    ///     Make the widget pixel-perfect. Not to be called every LateUpdate, so it's best to call it manually when necessary.
    /// </summary>
    public override void MakePixelPerfect()
    {
        // Reads the decoded texture only for its size; for a 256x128 image with uvRect width 0.5
        // the scale becomes 128x128.
        Texture tex = mainTexture;

        if (tex != null)
        {
            Vector3 scale = cachedTransform.localScale;

            {
                scale.x = tex.width*uvRect.width;
                scale.y = tex.height*uvRect.height;
            }

            scale.z = 1f;
            cachedTransform.localScale = scale;
        }

        base.MakePixelPerfect();
    }

    /// <summary>
    ///     Actual drawing occurs here.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Color colorWithOpacity = color;
        // Folds the panel's alpha into the vertex colour so panel fades apply to this widget.
        colorWithOpacity.a *= mPanel.alpha;
        Color32 c = premultipliedAlpha ? NGUITools.ApplyPMA(colorWithOpacity) : colorWithOpacity;

        // A unit quad from (0,0) to (1,-1), listed clockwise from the top right; the widget's
        // transform scale gives it its pixel size.
        verts.Add(new Vector3(1f, 0f, 0f));
        verts.Add(new Vector3(1f, -1f, 0f));
        verts.Add(new Vector3(0f, -1f, 0f));
        verts.Add(new Vector3(0f, 0f, 0f));

        {
            // UVs follow the same corner order as the vertices, so uvRect picks the sub-region
            // shown.
            uvs.Add(new Vector2(mRect.xMax, mRect.yMax));
            uvs.Add(new Vector2(mRect.xMax, mRect.yMin));
            uvs.Add(new Vector2(mRect.xMin, mRect.yMin));
            uvs.Add(new Vector2(mRect.xMin, mRect.yMax));
        }

        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
    }
}
