/// <summary>
/// Buff kinds, None being zero; Frozen finds existing buffs by this value.
/// </summary>
public enum BuffType
{
    None = 0, Acid, Burning, Frozen, Haste, Healing, SiegeMode
}
