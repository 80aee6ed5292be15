/// <summary>
/// Fieldless request for "wealth/info"; the encoder sends it to the payments server.
/// </summary>
public class GetWealthRequest: Request
{
    public GetWealthRequest()
    {
    }

    public override string url
    {
        get { return "wealth/info"; }
    }
}
