/*
 * SetGold stores the target gold and prices the shortfall. The convert button spends those rubies,
 * runs onConvert and closes, or opens the payment window if the conversion fails.
 */
using System;
using UnityEngine;

/// <summary>
/// Buys the gold still missing for a purchase with rubies, then retries it through onConvert.
/// </summary>
public class BuyGoldScreenNew : IngamePopup
{
	public UILabel DescrLabel;
	public UILabel PriceLabel;
	public UIButton ConvertButton;

	internal Action onConvert;

	private int gold = 1;

	internal void SetGold(int gold)
	{
		this.gold = gold;
		PriceLabel.text = GetRubies() + " [ruby]";
	}

	/// <summary>
	/// Call this after SetGold, because the text formats the stored gold.
	/// </summary>
	internal void SetDescrKey(string key)
	{
		if (key != null)
		{
			DescrLabel.text = string.Format(Localization.Localize(key), gold);
		}
	}

	private int GetRubies()
	{
		// Only the missing gold is priced: a target of 500 with 300 on hand prices 200.
		return IntegrationService.GetGoldCostInRubies(gold - Session.sessionPlayer.CurrentGold);
	}

	protected override void ManualStart()
	{
		UIEventListener.Get(ConvertButton.gameObject).onClick = delegate(GameObject go)
		{
			if (Session.IntegrationService.ConvertRubies(GetRubies()))
			{
				if (onConvert != null)
				{
					onConvert();
				}
				Close();
			}
			else
			{
				GuiBase.OpenPaymentWindow(transform, null);
			}
		};
	}
}
