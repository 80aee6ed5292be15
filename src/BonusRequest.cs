/// <summary>
/// Reports one bonus to bonus/report, identified by the id passed to the constructor.
/// </summary>
internal class BonusRequest : Request
{
	public string bonusId;

	public BonusRequest(string bonusId)
	{
		this.bonusId = bonusId;
	}

	public override string url => "bonus/report";
}
