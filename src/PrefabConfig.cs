/*
 * Gathers the inspector-assigned lists of spell, building, monster, effect, face, popup and music
 * assets, plus the UI root, on one component.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabConfig : MonoBehaviour
{		
#pragma warning disable 649
	public List<SpellPrefabConfig> Spells;
	public List<BuildingPrefabConfig> Buildings;	
	public List<UnitPrefabConfig> Monsters;
	public List<DamageEffectPrefab> DamageEffects;
	public List<Texture2D> DialogFaces;
	public List<IngamePopup> Popups;
	public List<MusicConfig> MusicTracks;
	public Transform UI_Root;
#pragma warning restore 649
}
