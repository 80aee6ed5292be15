/// <summary>
/// Request to "payment" holding the source, the language captured at construction, and a type the
/// caller fills in.
/// </summary>
public class InitPayment : Request
{
    public string type;
    public string source;
    public string lang;

    public InitPayment(string source)
    {
        this.source = source;
        lang = Localization.instance.currentLanguage;
    }

    public override string url
    {
        get { return "payment"; }
    }
}
