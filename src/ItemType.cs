/// <summary>
/// Store products; OdnoklassnikiRu puts these names into price keys and into payment script calls.
/// </summary>
public enum ItemType
{
    premium_account, purchase_rubies,
    purchase_30_rubies, purchase_55_rubies, purchase_100_rubies, purchase_120_rubies, purchase_250_rubies,
    purchase_260_rubies, purchase_700_rubies, purchase_750_rubies, purchase_1500_rubies, purchase_2000_rubies
}
