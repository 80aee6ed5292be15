/// <summary>
/// Called with a request that finished without a transport error.
/// </summary>
public delegate void ResponseCallback(WWWRequest response);
