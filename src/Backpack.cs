/*
 * Builds and tracks a grid of StorageSlot children for an inventory and swaps Artifacts in and out
 * of them. Awake sets capacity to rows times columns and then calls clearStorageSlots, which runs
 * in the editor too because of ExecuteInEditMode. That method either adopts existing StorageSlot
 * children or instantiates the template once per cell, numbering slots in order. The slot list is
 * static, so every Backpack shares it and whichever last ran clearStorageSlots fills it.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Backpack : MonoBehaviour
{
	public GameObject template;
	public UIWidget background;
	
	internal int maxItemCount = 8;
	public int maxRows = 4;
	public int maxColumns = 4;
	
	public int spacing = 128;
	public int padding = 10;
	internal static List<StorageSlot> storageSlots= new List<StorageSlot>();

    void Awake()
    {
        maxItemCount = maxRows * maxColumns;
        clearStorageSlots();
    }
	
	/// <summary>
	/// Returns the item unchanged when slotNumber is at or past capacity, so the caller keeps it;
	/// otherwise returns whatever the numbered slot held before.
	/// </summary>
	public Artifact Replace(int slotNumber, Artifact item)
	{
		if ( slotNumber < maxItemCount)
		{
			StorageSlot storageSlot = GetStorageSlot(slotNumber);
			return Replace(storageSlot, item);
		}
		return item;
	}
	
	public Artifact Replace(StandartItemSlot slot, Artifact item)
	{
		Artifact temp = slot.artifact;
		slot.SetArtifact(item);
		return temp;
	}
	
	private StorageSlot GetStorageSlot(int slotNumber)
	{
		foreach (StorageSlot slot in storageSlots)
		{
			if(slot.slotNumber == slotNumber)
			{
				return slot;
			}
		}		
		return null;
	}
	
    /// <summary>
    /// First slot in list order whose artifact is null, or null when every slot is filled.
    /// </summary>
    internal static StorageSlot GetFreeSlot()
    {
        foreach (StorageSlot slot in storageSlots)
        {
            if (slot.artifact == null)
            {
                return slot;
            }
        }
        return null;
    }

    internal void clearStorageSlots()
    {
        storageSlots = new List<StorageSlot>();

        if (transform.GetComponentInChildren<StorageSlot>() != null)
        {
            int i = 0;
            // Numbers follow GetComponentsInChildren order and advance only for non-null entries.
            foreach (StorageSlot slot in transform.GetComponentsInChildren<StorageSlot>())
            {
                storageSlots.Add(slot);
                if (slot != null)
                {
                    slot.backpack = this;
                    slot.slotNumber = i;
                    slot.reset();
                    i++;
                }
            }
        }
        else
        {
            Debug.Log("Creating children");
            storageSlots = new List<StorageSlot>();
            if (template != null)
            {
                int slotNumber = 0;
                Bounds bounds = new Bounds();
                for (int i = 0; i < maxRows; i++)
                {
                    for (int j = 0; j < maxColumns; j++)
                    {
                        GameObject r = NGUITools.AddChild(gameObject, template);
                        Transform t = r.transform;

                        // Cell centres sit half a spacing in from the padded corner, with rows
                        // going down: spacing 128 and padding 10 put column 0 at x 74 and column 1
                        // at x 202.
                        t.localPosition = new Vector3(padding + (j + 0.5f) * spacing, -padding - (i + 0.5f) * spacing, 0f);
                        StorageSlot s = r.GetComponent<StorageSlot>();
                        storageSlots.Add(s);

                        if (s != null)
                        {
                            s.backpack = this;
                            s.slotNumber = slotNumber;
                        }

                        // Tracks the far corner plus a second padding; Bounds starts at the origin
                        // with size zero, so a 4 by 4 grid ends at (532, -532) and the background
                        // is scaled to 532 by 532.
                        bounds.Encapsulate(new Vector3(padding * 2 + (j + 1) * spacing, -padding * 2 - (i + 1) * spacing, 0f));

                        // Stops once capacity is reached, so a capacity below rows times columns
                        // leaves later cells unbuilt.
                        if (++slotNumber >= maxItemCount)
                        {
                            if (background != null)
                            {
                                background.transform.localScale = bounds.size;
                            }
                            return;
                        }
                    }
                }

                if (background != null)
                {
                    background.transform.localScale = bounds.size;
                }
            }
        }
    }

}
