/*
 * Every frame, also in the editor, syncs a button's icon and optional caption with its inspector
 * fields. An empty text hides the caption panel.
 */
using UnityEngine;

[ExecuteInEditMode]
public class KindButton : MonoBehaviour
{
	public UISprite Sprite;

	public UILabel Label;

	public GameObject LabelPanel;

	public UISprite LabelBack;

	public MonsterKind monsterKind;

	public BuildingKind buildingKind;

	public string text;

	private void Start()
	{
	}

	private void Update()
	{
		if (string.IsNullOrEmpty(this.text))
		{
			NGUITools.SetActive(this.LabelPanel, false);
		}
		else
		{
			NGUITools.SetActive(this.LabelPanel, true);
			this.Label.text = this.text;
			// The backing width is the label's scaled width plus 16, and never less than 50. The
			// height is the scaled height plus 4.
			this.LabelBack.transform.localScale = new Vector2(Mathf.Max(50f, this.Label.relativeSize.x * this.Label.transform.localScale.x + 16f), this.Label.relativeSize.y * this.Label.transform.localScale.y + 4f);
		}
		// When both kinds are set, the monster kind wins: it sets the icon and clears the building
		// kind, so the second check then fails.
		if (this.monsterKind != MonsterKind.None)
		{
			this.Sprite.spriteName = Utils.GetSpriteName(this.monsterKind, "icon90");
			this.buildingKind = BuildingKind.None;
		}
		if (this.buildingKind != BuildingKind.None)
		{
			this.Sprite.spriteName = Utils.GetSpriteName(this.buildingKind, "icon90");
			this.monsterKind = MonsterKind.None;
		}
	}
}
