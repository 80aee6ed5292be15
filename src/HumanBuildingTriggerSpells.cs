using System;
using System.Collections.Generic;


/// <summary>
/// Same as the computer building spells, for the human player by default.
/// </summary>
[Serializable]
public class HumanBuildingTriggerSpells:List<CBTriggerSpellCurve>
{
	/// <summary>
	/// Дефолтный конструктор.
	/// </summary>
    public HumanBuildingTriggerSpells(SpellKind spell, int spellLevel, Player player = global::Player.Human)
	{
        this.Spell = spell;
        this.SpellLevel = spellLevel;
		this.Player = player;
	}
    /// <summary>
    /// Какой вид спелла рисуем.
    /// </summary>
    public SpellKind Spell;
    public int SpellLevel;
	public Player Player;
}	
