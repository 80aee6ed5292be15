/// <summary>
/// Run-time copy of the editor's build target groups; numbered as the editor numbers them.
/// </summary>
public enum BuildTargetGroupDaldeRio
{
	WebPlayer = 2
}
