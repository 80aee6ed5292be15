/// <summary>
/// Server reply to a uid change; success tells the caller whether the change went through.
/// </summary>
public class ChangeUidResponse
	{
		public bool success;
	}
