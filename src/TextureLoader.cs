/*
 * On Awake, fills an empty UITexture from embedded image bytes, and fills the material's _AlphaTex
 * slot from a second asset; each slot is filled only if it is empty and its asset is set.
 */
using UnityEngine;

public class TextureLoader : MonoBehaviour {
	public int Width;

	public int Height;

	public TextAsset NativeTexture;

	public TextAsset AlphaTexture;

	private void Awake() {
		UITexture texture = GetComponent<UITexture>();

		// Width and Height only size the new texture; LoadImage then resizes it to the image's own
		// dimensions.
		if (texture.mainTexture == null && NativeTexture != null) {
			Texture2D nativeTexture = new Texture2D(Width, Height);
			nativeTexture.LoadImage(NativeTexture.bytes);
			texture.mainTexture = nativeTexture;
		}

		if (texture.material.GetTexture("_AlphaTex") == null && AlphaTexture != null) {
			var alphaTexture = new Texture2D(Width, Height);
			alphaTexture.LoadImage(AlphaTexture.bytes);
			texture.material.SetTexture("_AlphaTex", alphaTexture);
		}
	}
}
