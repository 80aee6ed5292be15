/// <summary>
/// Kinds of player wealth; the names are the server's.
/// </summary>
public enum WealthType
{
	RUBIES,
	LIVES,
	PREMIUM_ACCOUNT
}
