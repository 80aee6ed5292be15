/*
 * Labels and wires one pack per table key. A successful conversion refreshes the gold and ruby
 * display before onConvert runs, and a failure opens the payment window instead.
 */
using System;
using UnityEngine;

/// <summary>
/// Star packs for rubies, one button per RubySetup.starsExchangeRates entry in table order.
/// </summary>
public class BuyStarsScreenPopup : IngamePopup
{
	public UIButton[] PackButtons;
	public UILabel[] PackLabels;

	internal Action onConvert;

	protected override void ManualStart()
	{
		int i = 0;
		foreach (int starKey in RubySetup.starsExchangeRates.Keys)
		{
			// Each click handler keeps its own copy of the star amount.
			int key = starKey;
			PackLabels[i].text = "[star] " + key + " = [ruby] " + RubySetup.starsExchangeRates[key];
			UIEventListener.Get(PackButtons[i++].gameObject).onClick = delegate(GameObject go)
			{
				if (!Session.IntegrationService.ConvertRubiestoStarsWithBonus(key))
				{
					GuiBase.OpenPaymentWindow(transform, null);
					return;
				}
				Session.sessionPlayer.NotifyGoldAndRubies();
				if (onConvert != null)
				{
					onConvert();
				}
			};
		}
	}
}
