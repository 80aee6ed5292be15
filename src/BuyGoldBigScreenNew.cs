/*
 * Labels and wires one pack per exchange table key. A failed conversion opens the payment window,
 * and a successful one calls onConvert.
 */
using System;
using UnityEngine;

/// <summary>
/// Gold packs for rubies, one button per RubySetup.goldExchangeRates entry in table order.
/// </summary>
public class BuyGoldBigScreenNew : IngamePopup
{
	public UIButton[] PackButtons;
	public UILabel[] PackLabels;

	internal Action onConvert;

	protected override void ManualStart()
	{
		int i = 0;
		foreach (int goldKey in RubySetup.goldExchangeRates.Keys)
		{
			// Each click handler keeps its own copy of the gold amount; the table must not
			// outnumber the buttons or labels.
			int key = goldKey;
			PackLabels[i].text = "[gold] " + key + " = [ruby] " + RubySetup.goldExchangeRates[key];
			UIEventListener.Get(PackButtons[i++].gameObject).onClick = delegate(GameObject go)
			{
				if (!Session.IntegrationService.ConvertRubiesToGold(key))
				{
					GuiBase.OpenPaymentWindow(transform, null);
				}
				else if (onConvert != null)
				{
					onConvert();
				}
			};
		}
	}
}
