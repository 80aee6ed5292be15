/*
 * Localization singleton that keeps only the language assets GlobalSetup allows. It picks the
 * starting language from a command-line argument, PlayerPrefs or the first allowed asset. Setting
 * currentLanguage loads a matching asset, from the list or else Resources. Load parses the asset,
 * saves the choice, broadcasts OnLocalize and updates Session.CurrentLanguage.
 */
using System.Linq;
using UnityEngine;

public class CustomLocalization : Localization
{
	public ProjectConfig ProjectConfig;

	private void Awake()
	{
		GlobalSetup.SetProjectConfig(this.ProjectConfig);
		if (Localization.mInstance == null)
		{
			Localization.mInstance = this;
			Object.DontDestroyOnLoad(this.gameObject);
			System.Collections.Generic.List<TextAsset> allowedLanguages = new System.Collections.Generic.List<TextAsset>();
			foreach (TextAsset asset in this.languages.ToList())
			{
				// Each asset name must be a Language member, or Enum.Parse throws.
				Language language = (Language)System.Enum.Parse(typeof(Language), asset.name);
				if (GlobalSetup.IsLanguageAllowed(language))
				{
					allowedLanguages.Add(asset);
				}
			}
			string argument = Utils.GetArgument("language");
			if (argument != null)
			{
				// languages still holds the unfiltered list here, so the setter can load any
				// listed asset.
				this.currentLanguage = (this.startingLanguage = argument);
				Debug.Log("Starting language from arguments = " + this.startingLanguage);
			}
			this.languages = allowedLanguages.ToArray();
			// A starting language that is not allowed falls back to the first allowed asset.
			// Example: allowed English and German with starting French gives English.
			if (this.languages.Length > 0 && (from x in this.languages
			where x.name == this.startingLanguage
			select x).FirstOrDefault<TextAsset>() == null)
			{
				this.currentLanguage = (this.startingLanguage = this.languages.First<TextAsset>().name);
				Debug.Log("No allowed language. Setting to default = " + this.startingLanguage);
			}
			// A saved choice wins only if it names an allowed asset; otherwise the starting
			// language is used.
			string savedLanguage = PlayerPrefs.GetString("Language", this.startingLanguage);
			if (this.languages.Length > 0 && !this.languages.Any((TextAsset x) => x.name == savedLanguage))
			{
				savedLanguage = this.startingLanguage;
			}
			this.currentLanguage = savedLanguage;
			// An empty mLanguage means nothing loaded, so the first asset is tried.
			if (string.IsNullOrEmpty(this.mLanguage) && this.languages != null && this.languages.Length > 0)
			{
				this.currentLanguage = this.languages[0].name;
				Debug.Log("Empty mLanguage = " + this.currentLanguage);
			}
		}
		else if (Localization.mInstance != this)
		{
			// A second instance removes itself, keeping the first one as the singleton.
			Object.Destroy(base.gameObject);
		}
	}

	protected override void Load(TextAsset asset)
	{
		this.mLanguage = asset.name;
		PlayerPrefs.SetString("Language", this.mLanguage);
		ByteReader byteReader = new ByteReader(asset);
		this.mDictionary = byteReader.ReadDictionary();
		UIRoot.Broadcast("OnLocalize", this);
		try
		{
			// A name that is not a Language member is only logged; the dictionary stays loaded.
			Language language = (Language)System.Enum.Parse(typeof(Language), this.mLanguage);
			Session.CurrentLanguage = language;
		}
		catch (System.Exception ex)
		{
			Session.LogError(ex.ToString());
		}
	}

	public override string currentLanguage
	{
		get
		{
			return this.mLanguage;
		}
		set
		{
			// Setting the same value does nothing. If no asset matches, or the value is empty, the
			// dictionary is cleared and the saved preference deleted, while mLanguage keeps its
			// old value.
			if (this.mLanguage != value)
			{
				this.startingLanguage = value;
				if (!string.IsNullOrEmpty(value))
				{
					if (this.languages != null)
					{
						int i = 0;
						int languageCount = this.languages.Length;
						while (i < languageCount)
						{
							TextAsset textAsset = this.languages[i];
							if (textAsset != null && textAsset.name == value)
							{
								this.Load(textAsset);
								return;
							}
							i++;
						}
					}
					if (Utils.AllowResourceLoad())
					{
						TextAsset loadedAsset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
						if (loadedAsset != null)
						{
							this.Load(loadedAsset);
							return;
						}
					}
				}
				this.mDictionary.Clear();
				PlayerPrefs.DeleteKey("Language");
			}
		}
	}
}
