/*
 * Fills an end-of-game statistics popup: it shows the stats string in a gold label, then builds
 * four tables of rows from the game's counters. The unit and building sections each get an
 * own-side table with built and lost columns, and an enemy table with a single killed column. Each
 * row is cloned from the prefab under its panel and placed 48 units below the previous one. Once a
 * section's rows exist, the TableKinds two levels above each panel lays out their columns.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatisticsPopup : IngamePopup 
{
	public GameInfo gameInfo;
	public string stats;
	
	public UICheckbox Tab1Gold;
	public UICheckbox Tab2Units;
	public UICheckbox Tab3Buildings;
	public UICheckbox Tab4Resources;
	
	public UILabel GoldText;
	
	public TableRowKind tableRowKindPrefab;
	
	public GameObject UnitsMyRowPanel;
	public GameObject UnitsEnemyRowPanel;
	public GameObject BuildingsMyRowPanel;
	public GameObject BuildingsEnemyRowPanel;
	
	protected override void ManualStart()
	{
		GoldText.text = stats;
		
		//Units MyRow
		Dictionary<MonsterKind, int> unitsBuilt = gameInfo.monstersBuilt;
		// Both dictionaries are gameInfo's own objects, so entries removed from the lost
		// dictionary below are also removed from gameInfo.
		Dictionary<MonsterKind, int> unitsLost = gameInfo.monstersLost;
		// Numbering starts at 1, so the first row sits at y = -48 and row n sits at -48n.
		int i = 1;
		foreach (var item in unitsBuilt) {
			TableRowKind tableRow = NGUITools.AddChild(UnitsMyRowPanel, tableRowKindPrefab.gameObject).GetComponent<TableRowKind>();
			int column1 = item.Value;
			int column2 = 0;
			// A built kind takes its lost count here, and that entry is removed so the next loop
			// only sees kinds that were lost but never built. Example: built {A:3} and lost {A:1,
			// B:2} give row A [3, 1] at -48, then row B [0, 2] at -96.
			if (unitsLost.ContainsKey(item.Key)) {
				column2 = unitsLost[item.Key];
				unitsLost.Remove(item.Key);
			}
			tableRow.SetKind(item.Key, new List<int>{column1, column2});
			
			tableRow.transform.localPosition = new Vector2(0, -48*i);
			i++;
		}
		// Numbering continues from the built loop, so these rows go below it.
		foreach (var item in unitsLost) {
			TableRowKind tableRow = NGUITools.AddChild(UnitsMyRowPanel, tableRowKindPrefab.gameObject).GetComponent<TableRowKind>();
			int column1 = 0;
			int column2 = item.Value;
			tableRow.SetKind(item.Key, new List<int>{column1, column2});
			
			tableRow.transform.localPosition = new Vector2(0, -48*i);
			i++;
		}
		// The enemy table is a separate panel, so its numbering restarts at the top.
		i = 1;
		foreach (var item in gameInfo.monstersKilled)
		{
			TableRowKind tableRow = NGUITools.AddChild(UnitsEnemyRowPanel, tableRowKindPrefab.gameObject).GetComponent<TableRowKind>();
			// Enemy rows have one column: how many of that kind were killed.
			tableRow.SetKind(item.Key, new List<int>{item.Value});
			
			tableRow.transform.localPosition = new Vector2(0, -48*i);
			i++;
		}
		
		// This runs after all rows exist, because UpdateTable only resizes rows already under the
		// table. It expects a TableKinds component on each panel's grandparent.
		UnitsEnemyRowPanel.transform.parent.parent.GetComponent<TableKinds>().UpdateTable();
		UnitsMyRowPanel.transform.parent.parent.GetComponent<TableKinds>().UpdateTable();
		
		
		//Buildings MyRow
		Dictionary<BuildingKind, int> buildingsBuilt = gameInfo.buildingsBuilt;
		Dictionary<BuildingKind, int> buildingsLost = gameInfo.buildingsLost;
		i = 1;
		// Buildings use the same pairing as units: built count, lost count taken from
		// buildingsLost and removed there, then lost-only kinds with a built count of 0.
		foreach (var item in buildingsBuilt) {
			TableRowKind tableRow = NGUITools.AddChild(BuildingsMyRowPanel, tableRowKindPrefab.gameObject).GetComponent<TableRowKind>();
			int column1 = item.Value;
			int column2 = 0;
			if (buildingsLost.ContainsKey(item.Key)) {
				column2 = buildingsLost[item.Key];
				buildingsLost.Remove(item.Key);
			}
			tableRow.SetKind(item.Key, new List<int>{column1, column2});
			
			tableRow.transform.localPosition = new Vector2(0, -48*i);
			i++;
		}
		foreach (var item in buildingsLost) {
			TableRowKind tableRow = NGUITools.AddChild(BuildingsMyRowPanel, tableRowKindPrefab.gameObject).GetComponent<TableRowKind>();
			int column1 = 0;
			int column2 = item.Value;
			tableRow.SetKind(item.Key, new List<int>{column1, column2});
			
			tableRow.transform.localPosition = new Vector2(0, -48*i);
			i++;
		}
		
		i = 1;
		foreach (var item in gameInfo.buildingsKilled)
		{
			TableRowKind tableRow = NGUITools.AddChild(BuildingsEnemyRowPanel, tableRowKindPrefab.gameObject).GetComponent<TableRowKind>();
			tableRow.SetKind(item.Key, new List<int>{item.Value});
			
			tableRow.transform.localPosition = new Vector2(0, -48*i);
			i++;
		}
		
		BuildingsEnemyRowPanel.transform.parent.parent.GetComponent<TableKinds>().UpdateTable();
		BuildingsMyRowPanel.transform.parent.parent.GetComponent<TableKinds>().UpdateTable();
	}
}
