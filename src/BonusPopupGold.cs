/// <summary>
/// Shows a gold bonus; IntegrationService applies it.
/// </summary>
public class BonusPopupGold : EquipmentScreenPopup
{
}
