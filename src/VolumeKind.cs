/// <summary>
/// Three kinds numbered 0 to 2; _3D, at 0, is the default.
/// </summary>
public enum VolumeKind
{
    _3D,
    _2DOneSided,
    _2DTwoSided
}
