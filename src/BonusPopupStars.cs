/// <summary>
/// Shows a star bonus; IntegrationService applies it.
/// </summary>
public class BonusPopupStars : EquipmentScreenPopup
{
	internal new void SetBonus(BonusResponse bonus)
	{
		base.SetBonus(bonus);
		RewardLabel.text = bonus.amount + " [star]";
	}
}
