/// <summary>
/// Shows a ruby bonus; the server has already credited it.
/// </summary>
public class BonusPopupRuby : EquipmentScreenPopup
{
}
