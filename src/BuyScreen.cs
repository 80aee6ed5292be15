/// <summary>
/// The former shop; only a serialized prefab field still names it. BuyScreenNew is the shop.
/// </summary>
public class BuyScreen : IngamePopup
{
}
