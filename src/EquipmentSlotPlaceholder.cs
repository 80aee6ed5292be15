using UnityEngine;

/// <summary>
/// Runs in the editor too, so placeholders can create their slot prefab at design time.
/// </summary>
[ExecuteInEditMode]
public class EquipmentSlotPlaceholder : MonoBehaviour {

	public ArtifactSlot slot;

	// we have to assign the slot prefab to the placeholder
	public GameObject equipmentSlotPrefab;
	
	/// <summary>
	/// Replaces any existing child slots with one new instance of the prefab, carrying this
	/// placeholder's slot type and a localized label.
	/// </summary>
	private void UpdateSlot()
	{
		// delete all old EquipmentSlot childs
		foreach (EquipmentSlot button in transform.GetComponentsInChildren<EquipmentSlot>())
		{
			// DestroyImmediate is needed here because edit mode does not process deferred
			// destroys.
			NGUITools.DestroyImmediate(button.gameObject);
		}
		
		// add the current EquipmentSlot prefab as child
		EquipmentSlot newChild = NGUITools.AddChild(this.gameObject, equipmentSlotPrefab).GetComponent<EquipmentSlot>();
		// set the properties of the placeholder on the dynamically created slot
		newChild.slot = slot;
		newChild.name = "EquipmentSlot-" + slot;
		newChild.label.text = Localization.Localize(slot.ToString());
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
