/// <summary>
/// Two values: BundlesEnabled is zero and BundlesDisabled is one.
/// </summary>
public enum BundlesKind
{
	BundlesEnabled,
	BundlesDisabled
}
