/*
 * Holds serializable spell-trigger settings tied to health: the spell kind, its level, the owning
 * player (computer by default), a StartHP, a DeltaHP and a NumberOfCasts, plus a list of curve
 * entries that each cover a range of cast indices with their own DeltaHP.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class ComputerMainTriggerSpells:List<CMTriggerSpellCurve>
{
	/// <summary>
	/// Дефолтный конструктор.
	/// </summary>
	public ComputerMainTriggerSpells(SpellKind spell,int spellLevel, float startHP, float deltaHP, int numberOfCasts, Player player = global::Player.Computer)
	{
		this.Spell = spell;
	    this.SpellLevel = spellLevel;
		this.Player = player;
        this.StartHP = startHP;
        this.DeltaHP = deltaHP;
        this.NumberOfCasts = numberOfCasts;
	}
    /// <summary>
    /// Какой вид спелла рисуем.
    /// </summary>
	public SpellKind Spell;
    public int SpellLevel;
	public Player Player;
    public float StartHP;
    public float DeltaHP;
    public int NumberOfCasts;
}	


[Serializable]
public class CMTriggerSpellCurve
{
	/// <summary>
	/// Дефолтный конструктор.
	/// </summary>
	public CMTriggerSpellCurve(int fromCastIndex, int toCastIndex, float deltaHP)
	{
        this.FromCastIndex = fromCastIndex;
        this.ToCastIndex = toCastIndex;
				this.DeltaHP = deltaHP;
	}
    /// <summary>
    /// Both cast indices are stored exactly as passed, so their order and bounds are up to whoever
    /// reads them.
    /// </summary>
    public int FromCastIndex;
    public int ToCastIndex;
	public float DeltaHP;
}
