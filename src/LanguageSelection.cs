/*
 * Fills a UIPopupList at Start with the names of Localization's language text assets. It writes
 * the chosen entry back to Localization.currentLanguage. The list calls OnLanguageSelection on
 * this GameObject by name, so that method must match functionName.
 */
using UnityEngine;

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
/// <summary>
/// Language selection screen sample.
/// </summary>

public class LanguageSelection : MonoBehaviour
{
    protected UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();
        UpdateList();
		mList.eventReceiver = gameObject;
		mList.functionName = "OnLanguageSelection";
	}	

    protected void UpdateList()
    {
        // The items are rebuilt only when languages exist; otherwise the list keeps its existing
        // items.
        if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
        {
            mList.items.Clear();
            for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
            {
                TextAsset ta = Localization.instance.languages[i];
                // Null assets are skipped, so list positions may not line up with the languages
                // array.
                if (ta != null) mList.items.Add(ta.name);
            }

            // Preselects the language currently active.
            mList.selection = Localization.instance.currentLanguage;
            Debug.Log(mList);
            Debug.Log(mList.name);
            foreach (string item in mList.items)
            {
                Debug.Log(item);
            }
        }
    }

    void OnLanguageSelection (string language)
	{
        // Without a Localization instance the selection is ignored.
        if (Localization.instance != null)
        {
            Localization.instance.currentLanguage = language;
        }
	}
}
