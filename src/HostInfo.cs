/// <summary>
/// A host entry with a url and an integer w, listed inside LInfo.
/// </summary>
public class HostInfo
{
	public string url;
	public int w;
}
