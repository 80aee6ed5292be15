using System;
using System.Collections.Generic;


/// <summary>
/// Waves set off by buildings of the computer player, with curves by building index.
/// </summary>
[Serializable]
public class ComputerBuildingTriggerWave:List<CBTriggerCurve>
{
	/// <summary>
	/// Дефолтный конструктор.
	/// </summary>
	public ComputerBuildingTriggerWave(MonsterKind monster, float waveDuration, float monsterCoountInWave, Player player = global::Player.Computer)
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


/// <summary>
/// Gives duration and count for buildings FromBuildingIndex through ToBuildingIndex; shared by the
/// computer and human building waves.
/// </summary>
[Serializable]
public class CBTriggerCurve
{
	public CBTriggerCurve(int fromBuildingIndex, int toBuildingIndex, float waveDuration, float monsterCoountInWave)
	{
		this.FromBuildingIndex = fromBuildingIndex;
		this.ToBuildingIndex = toBuildingIndex;
		this.WaveDuration = waveDuration;
		this.MonsterCoountInWave = monsterCoountInWave;
	}
	public int FromBuildingIndex;
	public int ToBuildingIndex;
	public float WaveDuration;
	public float MonsterCoountInWave;

}
