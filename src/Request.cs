using System.Collections.Generic;

/// <summary>
/// Base of the JSON payloads sent to the game server: the public fields are the body, url is the
/// endpoint path under the server address, and the headers go with the HTTP request.
/// </summary>
public abstract class Request
{
	internal List<KeyValuePair<string, string>> additionalHeaders = new List<KeyValuePair<string, string>>();

	public abstract string url { get; }

	public void AddHeader(string name, string value)
	{
		additionalHeaders.Add(new KeyValuePair<string, string>(name, value));
	}
}
