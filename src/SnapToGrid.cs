/*
 * Declares only serialized settings for snapping positions, colliders and scale to steps, and for
 * handling depth and Z. ExecuteInEditMode makes Unity also run the component in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnapToGrid : MonoBehaviour {

	public bool roundColliders;
	public bool snapChildren;
	
	public bool FlushZ;
	public bool FlushDepth;
	
	public bool ConvertDepthToZ;
	public bool AlwaysConvertDepthToZ;
	
	public bool GenerateDepth;
	public bool ReGenerateDepth;
	public int ReGenerateDepthStart;
	
	public bool OnlyLabels;
	
	public bool DepthPlus;
	public bool DepthMinus;
	
	public int step = 1;
	public bool roundScale = true;
	public float scaleStep = 0.5f;
	
	public int childrenStep = 1;

	public UIAtlas atlasForChildren;
}
