/*
 * Routes Replace through the backpack when one is set and logs both the old and the incoming
 * artifact. Without a backpack it returns the incoming item, which OnDrop treats as a refused
 * drop.
 */
using System;
public class StorageSlot : StandartItemSlot
{
	public Backpack backpack;

	protected override Artifact Replace(Artifact item)
	{
		UnityEngine.Debug.Log("Storage slot abstract replace!");
		if (this.artifact != null)
		{
			UnityEngine.Debug.Log("Replacing:" + this.artifact.ArtifactKind);
		}
		else
		{
			UnityEngine.Debug.Log("Replacing null");
		}
		if (item != null)
		{
			UnityEngine.Debug.Log("With:" + item.ArtifactKind);
		}
		else
		{
			UnityEngine.Debug.Log("With null");
		}
		return (!(this.backpack != null)) ? item : this.backpack.Replace(this, item);
	}
}
