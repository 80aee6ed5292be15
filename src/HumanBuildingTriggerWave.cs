using System;
using System.Collections.Generic;


/// <summary>
/// Same shape as the computer building waves, but for the human player by default.
/// </summary>
[Serializable]
public class HumanBuildingTriggerWave:List<CBTriggerCurve>
{
	/// <summary>
	/// Дефолтный конструктор.
	/// </summary>
	public HumanBuildingTriggerWave(MonsterKind monster, float waveDuration, float monsterCoountInWave, Player player = global::Player.Human)
	{
		this.Monster = monster;
		this.WaveDuration = waveDuration;
		this.MonsterCoountInWave = monsterCoountInWave;
		this.Player = player;
	}

	/// <summary>
	/// Какой вид монстра рисуем в волнах.
	/// </summary>
	public MonsterKind Monster;

	public Player Player;
	/// <summary>
	/// Кол-во таких волн. 
	/// </summary>
	public float NumberOfWaves;
	/// <summary>
	/// Длительность волны.
	/// </summary>
	public float WaveDuration;
	/// <summary>
	/// Кол-во монстров в волне.
	/// </summary>
	public float MonsterCoountInWave;

}
