/*
 * Sets this object's UITexture to a texture chosen by the current localization language, on Start
 * and on each enable, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextureByLanguage : MonoBehaviour
{
	public Texture2D RussianTexture;

	public Texture2D EnglishTexture;

	public Texture2D ChineseTexture;

	public Texture2D LatvianTexture;

	private UITexture logoObject;

	private void Start()
	{
		// Because OnEnable runs before Start, the first call there finds no texture component, and
		// the null check below skips it.
		this.logoObject = base.transform.GetComponent<UITexture>();
		this.UpdateLanguage();
	}

	private void OnEnable()
	{
		this.UpdateLanguage();
	}

	/// <summary>
	/// English, Chinese and Latvian each use their own texture when it is assigned. Any other
	/// language, or a missing texture, falls back to the Russian texture if it is assigned;
	/// otherwise the current texture stays.
	/// </summary>
	public void UpdateLanguage()
	{
		if (this.logoObject != null)
		{
			if (Localization.instance.currentLanguage == "English" && this.EnglishTexture != null)
			{
				this.logoObject.mainTexture = this.EnglishTexture;
				this.logoObject.MakePixelPerfect();
			}
			else if (Localization.instance.currentLanguage == "Chinese" && this.ChineseTexture != null)
			{
				this.logoObject.mainTexture = this.ChineseTexture;
				this.logoObject.MakePixelPerfect();
			}
			else if (Localization.instance.currentLanguage == "Latvian" && this.LatvianTexture != null)
			{
				this.logoObject.mainTexture = this.LatvianTexture;
				this.logoObject.MakePixelPerfect();
			}
			else if (this.RussianTexture != null)
			{
				this.logoObject.mainTexture = this.RussianTexture;
				this.logoObject.MakePixelPerfect();
			}
		}
	}
}
