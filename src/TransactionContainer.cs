/*
 * Queue of transactions, where every entry still in the queue counts as unreported.
 */
using System.Collections.Generic;

public class TransactionContainer
{
	public List<Transaction> transactionQueue = new List<Transaction>();

	public int GetUnreportedTransactionsCount()
	{
		return transactionQueue.Count;
	}
}
