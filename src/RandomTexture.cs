/*
 * Assigns a random texture from the list to this object's UITexture on start and each time it is
 * enabled. A null or empty list changes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomTexture : MonoBehaviour
{
	public List<Texture2D> Textures;

	private void Start()
	{
		this.SelectRandom();
	}

	private void OnEnable()
	{
		this.SelectRandom();
	}

	public void SelectRandom()
	{
		if (this.Textures != null && this.Textures.Count > 0)
		{
			// The integer Range excludes its upper bound, so the index runs from 0 to Count-1.
			int index = UnityEngine.Random.Range(0, this.Textures.Count);
			base.GetComponent<UITexture>().mainTexture = this.Textures[index];
		}
	}
}
