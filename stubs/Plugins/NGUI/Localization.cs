// Stand-ins for NGUI's Localization and UILocalize: a key/value dictionary loaded from the chosen language's TextAsset, written from src/'s calls.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	protected static Localization mInstance;
	public string startingLanguage = "English";
	public TextAsset[] languages;
	protected string mLanguage;
	protected Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (mInstance == null) mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
			return mInstance;
		}
	}

	/// <summary>
	/// Setting it loads the language's TextAsset from languages, else from Resources; an unknown name clears the
	/// dictionary and forgets the saved choice.
	/// </summary>
	public virtual string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			startingLanguage = value;
			if (!string.IsNullOrEmpty(value))
			{
				if (languages != null)
					foreach (TextAsset asset in languages)
						if (asset != null && asset.name == value) { Load(asset); return; }
				TextAsset res = Resources.Load(value, typeof(TextAsset)) as TextAsset;
				if (res != null) { Load(res); return; }
			}
			mDictionary.Clear();
			PlayerPrefs.DeleteKey("Language");
		}
	}

	protected virtual void Load(TextAsset asset)
	{
		mLanguage = asset.name;
		PlayerPrefs.SetString("Language", mLanguage);
		mDictionary = new ByteReader(asset).ReadDictionary();
		UIRoot.Broadcast("OnLocalize", this);
	}

	public string Get(string key)
	{
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static string Localize(string key) { return instance != null ? instance.Get(key) : key; }
}

public class UILocalize : MonoBehaviour
{
	public string key;
	string mLanguage;

	void Start() { if (Localization.instance != null) Localize(); }

	void OnLocalize(Localization loc) { if (mLanguage != loc.currentLanguage) Localize(); }

	/// <summary>
	/// Puts the text for key on the object's label, or the sprite name on its sprite; an empty key is taken from the label.
	/// </summary>
	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		UISprite sprite = GetComponent<UISprite>();
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && label != null) key = label.text;
		string val = string.IsNullOrEmpty(key) ? "" : Localization.Localize(key);
		if (label != null) label.text = val;
		else if (sprite != null) sprite.spriteName = val;
		if (Localization.instance != null) mLanguage = Localization.instance.currentLanguage;
	}
}
