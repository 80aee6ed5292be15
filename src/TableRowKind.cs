/*
 * Displays one table row for a monster, spell or building kind: cell 0 gets the kind's icon and
 * localized name, and later cells get numbers. Cells sit side by side, each at the sum of the
 * widths before it. In the editor, Update rebuilds the cell list and reapplies the kind set in the
 * inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TableRowKind : MonoBehaviour
{
	public MonsterKind monsterKind;
	public SpellKind spellKind;
	public BuildingKind buildingKind;
	/// <summary>
	/// Records which kind field is current; SetKind sets it and resets the other two fields to
	/// None.
	/// </summary>
	private KindKind kindkind;
	
	public List<int> tdWidthList = new List<int>();
	public List<Transform> tdList = new List<Transform>();
	
	
	private void Start()
	{
	}
	
	/// <summary>
	/// Needs a width for every cell. Only sliced sprites are stretched, so simple icons keep their
	/// size.
	/// </summary>
	internal void SetTdSizes()
	{
		int i = 0;
		foreach (Transform td in tdList)
		{
			foreach (UISprite background in td.GetComponentsInChildren<UISprite>())
			{
				if (background.type == UISprite.Type.Sliced)
				{
					background.transform.localScale = new Vector2(tdWidthList[i], background.transform.localScale.y);
				}
			}
			
			i++;
			
			td.localPosition = new Vector2(this.GetTdPosition(i-1), 0);
		}
	}
	
	/// <summary>
	/// Example: widths [60, 120, 120] and index 2 give 180.
	/// </summary>
	private int GetTdPosition(int index)
	{
		if (tdWidthList.Count < index)
			return 0;
		
		int n = 0;
		for (int i=0;i<index;i++)
		{
			n += tdWidthList[i];
		}
		return n;
	}
	
	private void Update()
	{
		if (Application.isEditor && !Application.isPlaying) {
			tdList = new List<Transform>();
			int i = 0;
			foreach (Transform td in transform)
			{
				tdList.Add(td);
				
				i++;
			}
			
			// Appends at most one default width per Update until every child cell has one.
			if (tdWidthList.Count < i) {
				tdWidthList.Add(120);
			}
			
			// A kind field other than the current one, set in the inspector, takes over. SetKind
			// clears the other fields, so the later checks see None, and the current kind is then
			// reapplied.
			if (kindkind != KindKind.Monster && monsterKind != MonsterKind.None)
				SetKind(monsterKind);
			if (kindkind != KindKind.Spell && spellKind != SpellKind.None)
				SetKind(spellKind);
			if (kindkind != KindKind.Building && buildingKind != BuildingKind.None)
				SetKind(buildingKind);
			
			if (kindkind == KindKind.Monster)
				SetKind(monsterKind);
			if (kindkind == KindKind.Spell)
				SetKind(spellKind);
			if (kindkind == KindKind.Building)
				SetKind(buildingKind);
			
			SetTdSizes();
		}
	}
	
	private UISprite GetIcon(int index)
	{
		foreach (UISprite background in tdList[index].GetComponentsInChildren<UISprite>())
		{
			if (background.type == UISprite.Type.Simple && background.name == "Icon")
			{
				return background;
			}
		}
		return null;
	}
	
	private UILabel GetLabel(int index)
	{
		foreach (UILabel background in tdList[index].GetComponentsInChildren<UILabel>())
		{
			return background;
		}
		return null;
	}
	
	
	/// <summary>
	/// The numbers in columns go to cells 1 onward: {5, 2} writes "5" to cell 1 and "2" to cell 2.
	/// </summary>
	private void SetKindGeneric<T>(T kind, List<int> columns=null)
	{
		name = "TableRow" + kind;
		
		if (GetIcon(0) != null) {
			GetIcon(0).spriteName = Utils.GetSpriteNameGeneric<T>(kind, "icon16");
		}
		
		if (GetLabel(0) != null) {
			GetLabel(0).text = Localization.Localize(kind.ToString());
		}
		
		if (columns == null)
			return;
		
		int i = 1;
		foreach (var item in columns) {
			GetLabel(i).text = item.ToString();
			i++;
		}
	}
	
	internal void SetKind(MonsterKind kind, List<int> columns=null)
	{
		SetKindGeneric<MonsterKind>(kind, columns);
		kindkind = KindKind.Monster;
		spellKind = SpellKind.None;
		buildingKind = BuildingKind.None;
	}
	
	internal void SetKind(SpellKind kind, List<int> columns=null)
	{
		SetKindGeneric<SpellKind>(kind, columns);
		kindkind = KindKind.Spell;
		monsterKind = MonsterKind.None;
		buildingKind = BuildingKind.None;
	}
	
	internal void SetKind(BuildingKind kind, List<int> columns=null)
	{
		SetKindGeneric<BuildingKind>(kind, columns);
		kindkind = KindKind.Building;
		spellKind = SpellKind.None;
		monsterKind = MonsterKind.None;
	}
	
	/// <summary>
	/// Appending adds at the end of the list, so the width lands at index i only when the list
	/// holds exactly i entries.
	/// </summary>
	public void SetWidth(int i, int td0Width)
	{
		if (tdWidthList.Count <= i) {
			tdWidthList.Add(td0Width);
		}
		else {
			tdWidthList[i] = td0Width;
		}
		
	}
}
