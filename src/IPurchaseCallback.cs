/// <summary>
/// Told of a purchase the store confirmed: balance is the new total, amountAdded the amount credited.
/// </summary>
public interface IPurchaseCallback
{
	void PurchaseMade(ItemType type, int balance, int amountAdded);
}
