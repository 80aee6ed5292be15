/*
 * Keeps the grid of equipped artifacts and rebuilds the whole equipment view from the player's
 * artifacts. ShowArtifacts allocates one array per slot type, numbers the scene's EquipmentSlot
 * objects and clears every visual slot. It then places equipped artifacts into free matching slots
 * and race-fitting unequipped ones into the backpack. Replace is the point where an equipment slot
 * changes: it updates player data, saves, records the artifact in mItems and redraws the slot,
 * while the static helpers refresh every button in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentScreen : MonoBehaviour {

	/// <summary>
	/// Per slot type, the artifact in each numbered slot or null; sized by ArtifactsSetup.SlotCount
	/// and indexed by EquipmentSlot.slotNumber.
	/// </summary>
	internal Dictionary<ArtifactSlot, Artifact[]> mItems;

	public Backpack backpack;

	public GameObject smallMenu;

	internal void ShowArtifacts()
	{
		mItems = new Dictionary<ArtifactSlot, Artifact[]>();
		var storageSlots = new Dictionary<ArtifactSlot, int>();

		// init
		StandartItemSlot.equipmentScreen = this;
		foreach (ArtifactSlot slot in System.Enum.GetValues(typeof(ArtifactSlot)))
		{
			if (!storageSlots.ContainsKey(slot))
			{
				storageSlots[slot] = 0;
			}

			if (!mItems.ContainsKey(slot) && slot != ArtifactSlot._LastDoNotUse)
			{
				mItems[slot] = new Artifact[ArtifactsSetup.SlotCount[slot]];
			}
		}

		// Get initial indexes of slots ranging from 0..n
		foreach (EquipmentSlot equipmentSlot in FindObjectsOfType(typeof(EquipmentSlot)))
		{
			// Numbers slots of one type in the order found: with two slots of the same type, the
			// first found gets 0 and the second gets 1.
			equipmentSlot.slotNumber = storageSlots[equipmentSlot.slot];
			storageSlots[equipmentSlot.slot]++;
		}

		// set slots to empty
		backpack.clearStorageSlots();
		foreach (EquipmentSlot s in FindObjectsOfType(typeof(EquipmentSlot)))
		{
			s.reset();
		}

		if (Backpack.storageSlots != null)
		{
			foreach (StorageSlot s in Backpack.storageSlots)
			{
				if(s.artifact != null)
				{
					Debug.Log("To null " + s.artifact.ArtifactKind);
				}
				s.reset();
			}
		}


		// assign artifacts to slots
	
		int storageIndex = 0;
		
		foreach (KeyValuePair<int, Artifact> item in Session.sessionPlayer.Artifacts)
		{
			var artifact = item.Value;
			if (Session.sessionPlayer.IsEquipped(artifact))
			{
				EquipmentSlot slot = GetFreeSlot(artifact.GetSlot());
				if (slot != null)
				{
					Equip(item.Value, slot);
				} else 
				{
					Debug.Log("No place for enquip!!!");
				}
			}
			else if (Session.sessionPlayer.IsArtifactsFitsRace(artifact))
			{
				// Unequipped artifacts that fit the race fill backpack positions 0, 1, 2 and so on
				// in dictionary order; artifacts that are neither equipped nor race-fitting are
				// not shown.
				backpack.Replace(storageIndex, item.Value);																   
				storageIndex++;
			}
		}
			ToggleSmallButtonPanel (true);

	}

	/// <summary>
	/// Returns the first EquipmentSlot found with the given type and no artifact, or null when all
	/// are taken.
	/// </summary>
	internal static EquipmentSlot GetFreeSlot(ArtifactSlot slot)
	{
		foreach (EquipmentSlot equipmentSlot in FindObjectsOfType(typeof(EquipmentSlot)))
		{
			if((equipmentSlot.slot == slot) && equipmentSlot.artifact == null)
			{
				return equipmentSlot;
			}
		}
		return null;
	}

	void Start () 
	{
		ShowArtifacts ();
	}

	/// <summary>
	/// Requires mItems built by ShowArtifacts and slotNumber below the count for that type. Returns
	/// what stays in hand: the item itself when it is rejected, otherwise the previous occupant or
	/// null.
	/// </summary>
	public Artifact Replace(EquipmentSlot equipmentSlot, ArtifactSlot slot, int slotNumber, Artifact item)
	{

		ArtifactKind itemType = (item != null) ? item.ArtifactKind : ArtifactKind.None;

		if (slot != ArtifactSlot.None)
		{
		// An item meant for another slot type is handed back unchanged and nothing is touched.
		if (itemType != ArtifactKind.None && item.GetSlot() != slot)
		{
			return item;
		}
			//equipment slot selected
		
			//---if has oldItem--
			//remove old item changes on players data
			Artifact oldItem = mItems[slot][slotNumber];
			if (oldItem != null)
			{
				Session.sessionPlayer.UnequipArtifact(oldItem);
				Session.SoftSave ();
			}

			if (item != null && !Session.sessionPlayer.IsEquipped(item))
			{
				Session.sessionPlayer.EquipArtifact(item);
				Session.SoftSave ();
			}

			//---if item != null--
			//apply effects of new item to players' data
			//add item to slots
			mItems[slot][slotNumber] = item;

			equipmentSlot.SetArtifact (item);

			//return the replaced item
			if (oldItem != null)
			{
				Debug.Log ("Picking:" + oldItem.ArtifactKind);
			}
			return oldItem;

		}

		// item is invalid. return
		if (item != null)
		{
			// we have an item that has no valid slot (should not happen if we configured well)
			Debug.LogWarning("Can't equip \"" + item.ArtifactKind + "\" because it doesn't specify an item slot");
		}
		return item;
			
	}
	public Artifact Equip(Artifact item, EquipmentSlot equipmentSlot)
	{
		if (item != null)
		{
			ArtifactSlot itemSlot = item.GetSlot();
			// The slot type comes from the item, and only the slot number comes from the target
			// EquipmentSlot.
			Artifact returnedItem = this.Replace(equipmentSlot, itemSlot, equipmentSlot.slotNumber, item);
			return returnedItem;
		} else 
		{
			return item;
		}
	}
	public Artifact Unequip(Artifact item, EquipmentSlot equipmentSlot)
{
		if (item != null)
		{
			ArtifactKind itemType = item.ArtifactKind;
			ArtifactSlot itemSlot = item.GetSlot();
			if (itemType != ArtifactKind.None)
			{
				Debug.Log("Unequip");
				Debug.Log(itemType + " << " + itemSlot + "Auto!");
				// Passing null unequips the occupant in player data and empties the slot; the
				// removed artifact is returned.
				Artifact returnedItem = this.Replace(equipmentSlot, itemSlot, equipmentSlot.slotNumber, null);

				return returnedItem;
			}
		}
		return item;
	}

	public Artifact GetItem(ArtifactSlot slot, int slotNumber)
	{
		// Unknown or out-of-range slots give null instead of throwing; before ShowArtifacts has
		// run, mItems is null and every lookup gives null.
		if (slot != ArtifactSlot.None && mItems != null && mItems.ContainsKey (slot) && slotNumber < mItems[slot].Length)
		{
			return mItems[slot][slotNumber];
		}

		return null;
	}

	internal static void UpdateButtons()
	{
		foreach(RepairButton repairButton in FindObjectsOfType(typeof(RepairButton)))
		{
			repairButton.UpdateSlotMode();
		}
		foreach(SharpenButton sharpButton in FindObjectsOfType(typeof(SharpenButton)))
		{
			sharpButton.updateSlotMode();
		}
		foreach(SellButton sellButton in FindObjectsOfType(typeof(SellButton)))
		{
			sellButton.updateSlotMode();
		}
		foreach (EquipButton equipButton in FindObjectsOfType(typeof(EquipButton)))
		{
			equipButton.UpdateSlotMode();
		}
	}

	internal static void UpdateSlots()
	{
		foreach(StandartItemSlot slot in FindObjectsOfType(typeof(StandartItemSlot)))
		{
			slot.UpdateArtifact();
		}
		UpdateButtons();
	}
	
	public void ToggleSmallButtonPanel(bool instant = false)
	{
		UpdateButtons();

			var delay = 0.2f;
		if (StandartItemSlot.draggedArtifact == null) {
			// The instant hide only sets the panel alpha to 0 and leaves its position as it is.
			if (instant) {
				smallMenu.GetComponent<UIPanel> ().alpha = 0;
			} else {
				TweenPosition.Begin (smallMenu, delay, new Vector3 (0, -300));
				TweenAlpha.Begin (smallMenu, delay, 0);

			}
		} else
		{
			// With an artifact dragged, the panel slides from y -340 to -320 and fades in over 0.2
			// s.
			TweenPosition.Begin (smallMenu, delay, new Vector3 (0, -320)).from = new Vector3 (0, -340);
			TweenAlpha.Begin (smallMenu, delay, 1).from = 0;
		}
		}

	/// <summary>
	/// Puts an artifact that player data has already unequipped into the first free backpack slot;
	/// buttons are refreshed even when no slot is free.
	/// </summary>
	public static void UnequipArtifact(Artifact artifact)
		{
		//find free storage slot and place unequipped artifact
		StorageSlot storageSlot = Backpack.GetFreeSlot();
		if (storageSlot != null) {
			storageSlot.SetArtifact(artifact);
		} else 
		{
			Debug.Log ("No place for Unequip!!!");
		}
		UpdateButtons();
	}
}
