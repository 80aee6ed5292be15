/*
 * Posts a string item id to wealth/addItem, the same endpoint AddInventoryItem uses with an int
 * id.
 */
using System;

internal class InventoryGiveRequest : Request
{
	public string itemId;

	public InventoryGiveRequest(string itemId, DateTime? expireDate)
	{
		this.itemId = itemId;
	}

	public override string url => "wealth/addItem";
}
