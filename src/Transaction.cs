/// <summary>
/// One wealth change reported to the server; delta is signed (spending is negative) and balance
/// is the total after it.
/// </summary>
public class Transaction
{
	public WealthType type;
	public int delta;
	public int balance;
	public TransactionType txType;

	public Transaction()
	{
	}

	public Transaction(WealthType type, int delta, int balance, TransactionType txType)
	{
		this.type = type;
		this.delta = delta;
		this.balance = balance;
		this.txType = txType;
	}
}
