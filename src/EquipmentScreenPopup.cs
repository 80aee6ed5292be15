/*
 * Shows a bonus reward. Rubies and gold appear as the amount plus an inline icon tag, and items by
 * their localized name. Other reward types leave the label unchanged.
 */
using UnityEngine;

public class EquipmentScreenPopup : IngamePopup
{
    public UILabel RewardLabel;

    private BonusResponse bonus;

    internal void SetBonus(BonusResponse bonus)
    {
        this.bonus = bonus;
        switch (this.bonus.rewardType)
        {
            case RewardType.RUBIES:
                RewardLabel.text = this.bonus.amount + " [ruby]";
                break;
            case RewardType.GOLD:
                RewardLabel.text = this.bonus.amount + " [gold]";
                break;
            case RewardType.ITEM:
                RewardLabel.text = Localization.Localize(this.bonus.name);
                break;
        }
        // The day is reduced modulo 5, so day 7 becomes 2.
        this.bonus.day = this.bonus.day % 5;
    }
}
