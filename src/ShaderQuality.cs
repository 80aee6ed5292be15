using UnityEngine;

/// <summary>
/// This script will automatically adjust the maximum shader LOD to the detected quality level.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Examples/Shader Quality")]
public class ShaderQuality : MonoBehaviour
{
	int mCurrent = 600;

	void Update()
	{
		// Quality level 0 maps to LOD 100, level 1 to 200, and so on.
		int level = (QualityDetection.GetLevel() + 1) * 100;

		// The global is written only when the level changes. Because of ExecuteInEditMode, this
		// also runs in the editor.
		if (mCurrent != level)
		{
			mCurrent = level;
			Shader.globalMaximumLOD = mCurrent;
		}
	}
}
