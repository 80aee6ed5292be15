/*
 * Sizes a clipped, scrollable table and its rows from width, height, padding and scroll bar width.
 * In the editor it redoes the layout on each Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TableKinds : MonoBehaviour
{
	public GameObject clipPanelTable;
	public UIPanel clipPanel;
	
	public UISprite colliderSprite;
	public UIScrollBar scrollBar;
	public int width = 300;
	public int height = 200;
	public int padding = 4;
	public int scrollBarWidth = 10;
	
	public TableRowKind rowPrefab;
	
	internal void UpdateTable()
	{
		// The clip area is centred, so rows start at its top-left corner: 300x200 puts them at
		// (-150, 100).
		clipPanel.clipRange = new Vector4(0, 0, width, height);
		clipPanelTable.transform.localPosition = new Vector2(-width/2, height/2);
		
		scrollBar.transform.localPosition = new Vector2(width/2+scrollBarWidth/2, height/2);
		scrollBar.background.transform.localScale = new Vector2(6, height);
		
		colliderSprite.transform.localPosition = new Vector2(scrollBarWidth/2, 0);
		colliderSprite.transform.localScale = new Vector2(width+padding*2+scrollBarWidth, height+padding*2);
		
		// Column 0 gets the width left after 240 for the other columns: a width of 300 gives 60.
		int td0Width = width - 240;
		foreach (TableRowKind tableRowKind in clipPanelTable.GetComponentsInChildren<TableRowKind>())
		{
			tableRowKind.SetWidth(0, td0Width);
			tableRowKind.SetTdSizes();
		}
	}
	
	private void Update()
	{
		if (Application.isEditor && !Application.isPlaying) {
			UpdateTable();
		}
		
	}
}
