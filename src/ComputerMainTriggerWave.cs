using System;
using System.Collections.Generic;


/// <summary>
/// Waves set off as the main building of a player loses health, starting at StartHP and again each
/// DeltaHP lower.
/// </summary>
[Serializable]
public class ComputerMainTriggerWave:List<CMTriggerCurve>
{
	/// <summary>
	/// Дефолтный конструктор.
	/// </summary>
    public ComputerMainTriggerWave(MonsterKind monster,float startHP, float deltaHP, float numberOfWaves, float waveDuration, float monsterCoountInWave, Player player = global::Player.Computer)
	{
		this.Monster = monster;
		this.StartHP = startHP;
		this.DeltaHP = deltaHP;
		this.NumberOfWaves = numberOfWaves;
		this.WaveDuration = waveDuration;
		this.MonsterCoountInWave = monsterCoountInWave;
		this.Player = player;
	}
	/// <summary>
	/// Какой вид монстра рисуем в волнах.
	/// </summary>
	public MonsterKind Monster;
	public Player Player;
	public float StartHP;
	/// <summary>
	/// На какое кол-во здоровья должно понизиться здоровье главного здания.
	/// </summary>
	public float DeltaHP;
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
/// Changes the health step, duration and count for a range of these triggered waves.
/// </summary>
[Serializable]
public class CMTriggerCurve
{
	/// <summary>
	/// Дефолтный конструктор.
	/// </summary>
	public CMTriggerCurve(int fromWaveIndex, int toWaveIndex, float deltaHP ,float waveDuration, float monsterCoountInWave)
	{
		this.FromWaveIndex = fromWaveIndex;
		this.ToWaveIndex = toWaveIndex;
		this.DeltaHP = deltaHP;
		this.WaveDuration = waveDuration;
		this.MonsterCoountInWave = monsterCoountInWave;
	}
	public int FromWaveIndex;
	public int ToWaveIndex;
	public float DeltaHP;
	public float WaveDuration;
	public float MonsterCoountInWave;

}
