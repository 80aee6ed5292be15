/*
 * Button that hides itself when at most one language is loaded. Otherwise its icon shows the
 * current language, and a click switches language, refreshes the icon and runs action.
 */
using System;
using UnityEngine;

public class CustomLanguageButton : Script
{
	public UISprite icon;

	public Action action;

	private void Start()
	{
		if (Localization.instance.languages != null && Localization.instance.languages.Length <= 1)
		{
			NGUITools.SetActive(base.gameObject, false);
		}
		else
		{
			this.icon.spriteName = Session.CurrentLanguage.ToString();
		}
	}

	private void OnClick()
	{
		Utils.ChangeLanguage(null);
		this.icon.spriteName = Session.CurrentLanguage.ToString();
		if (this.action != null)
		{
			this.action();
		}
	}
}
