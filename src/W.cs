/// <summary>
/// Holds a type string, an integer balance and a long secondsTillNext.
/// </summary>
public class W
{

    public string type;
    public int balance;
    public long secondsTillNext;

}
