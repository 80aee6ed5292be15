/*
 * Sends a gift of one type to several users through integration/gift; the gift type is sent as the
 * name of its enum value.
 */
using System.Collections.Generic;

internal class GiftRequest : Request
{
	public List<string> uids;
	public string source;
	public string giftType;

	public GiftRequest(List<string> uids, string source, GiftType giftType)
	{
		this.uids = uids;
		this.source = source;
		this.giftType = giftType.ToString();
	}
	public override string url => "integration/gift";
}
