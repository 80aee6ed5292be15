/*
 * Posts a batch of transactions to the wealth endpoint; the request keeps a reference to the
 * caller's list rather than a copy.
 */
using System.Collections.Generic;

internal class ReportTransactionsRequest : Request
{
	public List<Transaction> transactions;

	public ReportTransactionsRequest(List<Transaction> transactions)
	{
		this.transactions = transactions;
	}
	public override string url => "wealth";
}
