using System;
using System.Collections.Generic;

/// <summary>
/// A scripted series of waves of one monster for one player; the list holds curves that override
/// settings for ranges of wave indexes.
/// </summary>
[Serializable]
public class Wave:List<WaveCurve>
{
    /// <summary>
    /// Дефолтный конструктор.
    /// </summary>
    public Wave(MonsterKind monster, Player player, float startTime, float numberOfWaves, float waveDuration, float monsterCoountInWave, float delayBetweenWaves, int? forceLevel = null )
    {
        this.Player = player;
        this.Monster = monster;
        this.StartTime = startTime;
        this.NumberOfWaves = numberOfWaves;
        this.WaveDuration = waveDuration;
        this.MonsterCoountInWave = monsterCoountInWave;
        this.DelayBetweenWaves = delayBetweenWaves;
        // A null level leaves the monster level to the usual rules.
        this.ForceLevel = forceLevel;
    }
	public Player Player;
	/// <summary>
	/// Какой вид монстра рисуем в волнах.
	/// </summary>
	public MonsterKind Monster;
	/// <summary>
	/// Начальное время волны. 
	/// </summary>
	public float StartTime;
	/// <summary>
	/// Кол-во волн. 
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
	/// <summary>
	/// Задержка между волнами. 
	/// </summary>
	public float DelayBetweenWaves;
    /// <summary>
    /// Фиксированный уровень монстра
    /// </summary>
    public int? ForceLevel;
}	


/// <summary>
/// Overrides duration, count, delay and level for waves FromWaveIndex through ToWaveIndex.
/// </summary>
[Serializable]
public class WaveCurve
{
	/// <summary>
	/// Дефолтный конструктор.
	/// </summary>
	public WaveCurve(int fromWaveIndex, int toWaveIndex, float waveDuration, float monsterCoountInWave, float delayBetweenWaves, int? forceLevel = null )
	{
		this.FromWaveIndex = fromWaveIndex;
		this.ToWaveIndex = toWaveIndex;
		this.WaveDuration = waveDuration;
		this.MonsterCoountInWave = monsterCoountInWave;
		this.DelayBetweenWaves = delayBetweenWaves;
        this.ForceLevel = forceLevel;
	}
	public int FromWaveIndex;
	public int ToWaveIndex;
	public float WaveDuration;
	public float MonsterCoountInWave;
	public float DelayBetweenWaves;
    public int? ForceLevel;

}
