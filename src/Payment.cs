/// <summary>
/// Plain payment record whose ToString lists all six fields: link, status, type, source, time and
/// id.
/// </summary>
public class Payment
{	
	public string externalLink;
	public string status;
	public string type;
	public string source;
	public long time;
	public long id;
	
		
	public Payment ()
		{
		}

		public override string ToString() {
			return string.Format("ExternalLink: {0}, Status: {1}, Type: {2}, Source: {3}, Time: {4}, ID: {5}", 
			                     externalLink, status, type, source, time, id);
		}
	
}
