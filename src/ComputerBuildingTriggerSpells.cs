/*
 * Holds serializable spell-trigger settings: a list of curve entries, each with a from and to
 * building index and a delay (0 by default), plus the spell kind, its level and the owning player,
 * which defaults to the computer.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class ComputerBuildingTriggerSpells:List<CBTriggerSpellCurve>
{
    public ComputerBuildingTriggerSpells(SpellKind spell, int spellLevel, Player player = global::Player.Computer)
	{
        this.Spell = spell;
	    this.SpellLevel = spellLevel;
		this.Player = player;
	}
    public SpellKind Spell;
    public int SpellLevel;
	public Player Player;

}	


[Serializable]
public class CBTriggerSpellCurve
{
	public CBTriggerSpellCurve(int fromBuildingIndex, int toBuildingIndex, float delay = 0)
	{
		this.FromBuildingIndex = fromBuildingIndex;
		this.ToBuildingIndex = toBuildingIndex;
        this.Delay = delay;
	}
	public int FromBuildingIndex;
	public int ToBuildingIndex;
    public float Delay;
}
