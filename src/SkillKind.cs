/// <summary>
/// Saved as ints (SessionProgress.SkillsForUpgrade): never reorder; ReloadSpeed and MaxBullets came later and are appended.
/// </summary>
public enum SkillKind
{
    MaxHp = 0, AutoHealSpeed, EnergyRegenSpeed, MaxEnergy, Armor, Speed, Vision, Luck, Wisdom, ReloadSpeed, MaxBullets
}
