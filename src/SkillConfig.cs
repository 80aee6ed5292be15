/// <summary>
/// Public fields for one skill: its maximum level, description, kind and two lfloat values.
/// </summary>
public class SkillConfig {
    public int MaxLevel;
    public string Descr;
    public SkillKind SkillKind;
    public lfloat Value;
    public lfloat ValueByHeroLevel;
}
