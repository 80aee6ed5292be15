/// <summary>
/// Tells game/lvlDone that a level of a campaign was finished, with win marking whether it was won.
/// </summary>
public class LevelDoneRequest : Request
{
	public int level;
	public Campaign campaign;
	public bool win;

	public LevelDoneRequest(int level, Campaign campaign, bool win)
	{
		this.level = level;
		this.campaign = campaign;
		this.win = win;
	}
	public override string url => "game/lvlDone";
}
