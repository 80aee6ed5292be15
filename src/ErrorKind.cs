/// <summary>
/// Message severities in order: Debug, Error, Warning, Fatal.
/// </summary>
public enum ErrorKind
{
	Debug,
	Error,
	Warning,
	Fatal
}
