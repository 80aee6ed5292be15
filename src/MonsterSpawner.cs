/*
 * Spawns mobToSpawn at spawnPoint for its player through game logic: once at Start if initialDelay
 * is 0, then every period seconds. Example: initialDelay 0 and period 10 spawn at start, then 10 s
 * later, and so on.
 */
using UnityEngine;

public class MonsterSpawner : MonoBehaviour
{
	public MonsterKind mobToSpawn;
	public Node spawnPoint;
	public Player player;
	public bool waitForAction;
	public int period;
	public int initialDelay;
	
	/// <summary>
	/// -1 means no spawn is pending.
	/// </summary>
	private float nextSpawnTime = -1f;

	private void Start () {
		if (initialDelay == 0) {
			AddUnit();
		}
		if (period != 0 || initialDelay != 0) {
			nextSpawnTime = Time.time + (initialDelay == 0 ? period : initialDelay);
		}
	}
	
	private void AddUnit()
	{
		The.gameLogic.AddMonster(The.Players.GetPlayer(player), mobToSpawn, spawnPoint, waitForAction);
	}

	private void Update ()
	{
		if (nextSpawnTime > 0 && nextSpawnTime <= Time.time) {
			AddUnit();
			if (period != 0) {
				nextSpawnTime = Time.time + period;
			} else {
				nextSpawnTime = -1f;
			}
		}
	}
}
