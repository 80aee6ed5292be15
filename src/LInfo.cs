/*
 * Holds the list s of HostInfo entries, each a url with an integer w.
 */
using System.Collections.Generic;

public class LInfo
{
	public List<HostInfo> s;
}
