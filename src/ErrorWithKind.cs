/// <summary>
/// Pairs a message string with an ErrorKind value in two public fields.
/// </summary>
public class ErrorWithKind
{
    public string Message;
    public ErrorKind ErrorKind;
}
