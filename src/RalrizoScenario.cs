/*
 * Completes research and spawns the hero, then runs a short coroutine. It builds several wave
 * descriptions, spawns one wave of the Mastadont kind through SpawnWave, and waits three seconds
 * in total before it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RalrizoScenario : NativeScenario
{
    public Node weaponDrop;
    public Transform weaponPrefab;

    protected override void StartScenario()
    {
        DevSetup.AutoResearch();
        SpawnHero(Player.Human);
        StartCoroutine(MainScenario());
    }

    private IEnumerator MainScenario()
    {
        var en1 = new WaveInfo(MonsterKind.AlienWithGun, The.Players.Computer);
        var en2 = new WaveInfo(MonsterKind.EntBoss, The.Players.Computer);
        var en3 = new WaveInfo(MonsterKind.Ent, The.Players.Computer);
        var en4 = new WaveInfo(MonsterKind.ScorpionBoss, The.Players.Computer);
        var en5 = new WaveInfo(MonsterKind.Scorpion, The.Players.Computer);
        var en6 = new WaveInfo(MonsterKind.Mastadont, The.Players.Computer);
        var hum1 = new WaveInfo(MonsterKind.RevoGirl, The.Players.Human);
        var hum2 = new WaveInfo(MonsterKind.Airship, The.Players.Human);

        SpawnWave(en6, 1f, 1, 1);
        yield return new WaitForSeconds(1);

        // The loop body runs once, so the coroutine ends two seconds after the one-second wait
        // above.
        for (int i = 0; i < 1; i++)
        {
            yield return new WaitForSeconds(2f);
        }
    }
}
