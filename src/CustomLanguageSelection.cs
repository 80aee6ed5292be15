/*
 * Language popup that hides itself when at most one language is loaded, otherwise binds its
 * UIPopupList and fills it through the base UpdateList.
 */
using UnityEngine;

public class CustomLanguageSelection : LanguageSelection
{
	private void Start()
	{
		if (Localization.instance.languages != null && Localization.instance.languages.Length <= 1)
		{
			NGUITools.SetActive(base.gameObject, false);
		}
		else
		{
			this.mList = base.GetComponent<UIPopupList>();
			this.UpdateList();
		}
	}

	public void UpdateList()
	{
		base.UpdateList();
	}
}
