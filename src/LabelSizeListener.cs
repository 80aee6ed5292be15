/*
 * Only holds a sprite reference and X and Y padding values, with no logic.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LabelSizeListener : MonoBehaviour
{
	public UISprite sprite;

	public int paddingX = 40;

	public int paddingY = 16;
}
