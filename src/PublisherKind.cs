/// <summary>
/// The distribution publisher; it picks the asset-bundle hosting.
/// </summary>
public enum PublisherKind
{
	Default,
	Eva,
	EvaVk,
	Vk,
	Ok,
	Fog
}
