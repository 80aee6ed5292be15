/*
 * Holds lists of gifts and bonuses plus an integer sl.
 */
using System.Collections.Generic;

public class P
{
	public List<GiftResponse> gifts;
	public int sl;
	public List<BonusResponse> bonuses;
}
