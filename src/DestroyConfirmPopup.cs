/*
 * Fills a confirmation popup for destroying one of the player's buildings and wires its button to
 * do it.
 */
using System;
using UnityEngine;

public class DestroyConfirmPopup : IngamePopup
{
    public UILabel lvlLabel;
    public UILabel Header;
    public UILabel Descr;
    public UISprite ArtifactIcon;
    public UISprite Durability;
    public UIImageButton DestroyButton;

    internal Action onDestroySuccess;

    public void SetBuilding(Building building)
    {
        ArtifactIcon.spriteName = Utils.GetSpriteName(building.buildingKind, "icon90");
        ArtifactIcon.MakePixelPerfect();
        lvlLabel.text = building.level.ToString();
        // Shows the missing share of health: an HpPercent of 0.25 fills 0.75 of the bar.
        Durability.fillAmount = 1 - building.attackable.HpPercent;

        // Assigning onClick replaces the handler from any earlier SetBuilding call; the building
        // is destroyed, the popup closed, and only then is onDestroySuccess invoked if set.
        UIEventListener.Get(DestroyButton.gameObject).onClick = delegate
                                                                 {
                                                                     Debug.Log("Destroy building:" + building.buildingKind);
                                                                     building.DestroyOwnBuilding();
                                                                     Close();
                                                                     if (onDestroySuccess != null)
                                                                         onDestroySuccess();
                                                                 };
    }
}
