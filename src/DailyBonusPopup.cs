/*
 * Shows the daily bonus reward and highlights the current day in a five-day strip. SetBonus writes
 * the reward text, folds the day into the range the five Day transforms cover, and then restyles
 * those transforms through SetActiveDay and SetInactiveDay.
 */
using UnityEngine;

public class DailyBonusPopup : IngamePopup
{
    public Transform Day1;
    public Transform Day2;
    public Transform Day3;
    public Transform Day4;
    public Transform Day5;
    public UILabel RewardLabel;

    private BonusResponse bonus;

    internal void SetBonus(BonusResponse newbonus)
    {
        bonus = newbonus;
        // A reward type other than these three leaves RewardLabel with its previous text.
        switch (bonus.rewardType)
        {
            case RewardType.RUBIES:
                RewardLabel.text = bonus.amount + " [ruby]";
                break;
            case RewardType.GOLD:
                RewardLabel.text = bonus.amount + " [gold]";
                break;
            case RewardType.ITEM:
                RewardLabel.text = Localization.Localize(bonus.name);
                break;
        }
        // Wraps the day onto the five slots and writes it back into the passed response, so day 7
        // becomes 2 and lights Day3. A negative day keeps a negative remainder, so no case below
        // matches.
        bonus.day = bonus.day%5;

        // Only the days before the current one are set inactive; days after it keep whatever
        // styling they already have.
        switch (bonus.day)
        {
            case 0:
                SetActiveDay(Day1);
                break;
            case 1:
                SetInactiveDay(Day1);
                SetActiveDay(Day2);
                break;
            case 2:
                SetInactiveDay(Day1);
                SetInactiveDay(Day2);
                SetActiveDay(Day3);
                break;
            case 3:
                SetInactiveDay(Day1);
                SetInactiveDay(Day2);
                SetInactiveDay(Day3);
                SetActiveDay(Day4);
                break;
            case 4:
                SetInactiveDay(Day1);
                SetInactiveDay(Day2);
                SetInactiveDay(Day3);
                SetInactiveDay(Day4);
                SetActiveDay(Day5);
                break;
        }
    }

    private void SetActiveDay(Transform day)
    {
        // Each day transform needs a Back child with a UISprite; Arrow and Label are optional and
        // are skipped when absent.
        UISprite back = day.FindChild("Back").GetComponent<UISprite>();
        back.spriteName = "difficulty-pick-button-active";
        if (day.FindChild("Arrow") != null)
        {
            UISprite arrow = day.FindChild("Arrow").GetComponent<UISprite>();
            arrow.spriteName = "arrows-orange";
        }
        if (day.FindChild("Label") != null)
        {
            UILabel label = day.FindChild("Label").GetComponent<UILabel>();
            label.color = NGUITools.ParseColor("FFFDC3", 0);
            label.effectColor = new Color(1f, 0.64f, 0f, 0.28f);
        }
    }

    private void SetInactiveDay(Transform day)
    {
        // Mirrors SetActiveDay with the blue sprite and colour set, and needs the same Back child.
        UISprite back = day.FindChild("Back").GetComponent<UISprite>();
        back.spriteName = "difficulty-pick-button";
        if (day.FindChild("Arrow") != null)
        {
            UISprite arrow = day.FindChild("Arrow").GetComponent<UISprite>();
            arrow.spriteName = "arrows-blue";
        }
        if (day.FindChild("Label") != null)
        {
            UILabel label = day.FindChild("Label").GetComponent<UILabel>();
            label.color = NGUITools.ParseColor("C3FFFC", 0);
            label.effectColor = new Color(0f, 0.79f, 1f, 0.28f);
        }
    }
}
