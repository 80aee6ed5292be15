using UnityEngine;

/// <summary>
/// The ruby shop: one button per pack with the platform's price. The platform credits the rubies
/// later (store event or server balance), never this screen.
/// </summary>
public class BuyScreenNew : IngamePopup
{
	private static readonly ItemType[] Packs =
	{
		ItemType.purchase_30_rubies, ItemType.purchase_55_rubies, ItemType.purchase_120_rubies,
		ItemType.purchase_260_rubies, ItemType.purchase_700_rubies, ItemType.purchase_1500_rubies
	};

	public UIButton[] PackButtons;
	public UILabel[] PriceLabels;

	protected override void ManualStart()
	{
		for (int i = 0; i < PackButtons.Length; i++)
		{
			ItemType type = Packs[i];
			PriceLabels[i].text = Session.IntegrationService.GetItemPrice(type);
			UIEventListener.Get(PackButtons[i].gameObject).onClick = delegate(GameObject go)
			{
				Session.IntegrationService.PaymentService.Purchase(type);
				Close();
			};
		}
	}
}
