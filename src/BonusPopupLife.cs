/// <summary>
/// Shows a life bonus.
/// </summary>
public class BonusPopupLife : EquipmentScreenPopup
{
	internal new void SetBonus(BonusResponse bonus)
	{
		base.SetBonus(bonus);
		RewardLabel.text = bonus.amount + " [life]";
	}
}
