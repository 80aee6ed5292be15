/// <summary>
/// Keys the shared delay that each cast sets through SpellContainer.SetDelayTillNextAttack; Global
/// is 0.
/// </summary>
public enum SpellCooldownGroup
{
    Global = 0, Barrel, Hand2, Steam, AntAttack, MagicSpell
}
