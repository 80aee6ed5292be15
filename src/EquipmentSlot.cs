/*
 * An equipment slot that accepts only artifacts of its own slot type and hands every placement to
 * the shared EquipmentScreen, returning the item unchanged when no screen is set.
 */
using UnityEngine;

public class EquipmentSlot : StandartItemSlot {

	void Awake()
	{
		label.text = slot.ToString ();

	}

	internal bool canEquip(Artifact item)
	{
		ArtifactKind itemType = (item != null) ? item.ArtifactKind : ArtifactKind.None;
		if ((this.slot != ArtifactSlot.None) && (itemType != ArtifactKind.None) && (item.GetSlot() == this.slot))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	protected override Artifact Replace(Artifact item)
	{
		return equipmentScreen != null ? equipmentScreen.Replace(this, this.slot, this.slotNumber, item) : item;
	}

}
