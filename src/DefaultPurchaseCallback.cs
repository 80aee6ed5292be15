/// <summary>
/// Applies a completed purchase to the player's wealth. A premium account grants the premium
/// enchant, any of the listed ruby packs adds rubies, and any other item type changes nothing.
/// </summary>
public class DefaultPurchaseCallback : IPurchaseCallback
    {
        public void PurchaseMade(ItemType type, int balance, int amountAdded)
        {
            switch (type)
            {
                case ItemType.premium_account:
                    {
                        Session.IntegrationService.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
                        break;
                    }
                case ItemType.purchase_250_rubies:
                case ItemType.purchase_100_rubies:
                case ItemType.purchase_rubies:
                case ItemType.purchase_750_rubies:
                case ItemType.purchase_2000_rubies:
                case ItemType.purchase_30_rubies:
                case ItemType.purchase_55_rubies:
                case ItemType.purchase_120_rubies:
                case ItemType.purchase_260_rubies:
                case ItemType.purchase_700_rubies:
                case ItemType.purchase_1500_rubies:
                    {
                        // The ruby count comes from amountAdded, not from the number in the item
                        // name, so purchase_250_rubies adds whatever amount the caller reports.
                        Session.IntegrationService.Add(WealthType.RUBIES, amountAdded, TransactionType.PurchaseRubies);
                        break;
                    }
            }
        }

    }
