/*
 * Sets up a test level in which both players start from the same DevSetup.HumanRace progress. The
 * hero appears at once and research is completed. One computer Dragon and one human Airship are
 * spawned, then a single dialog line plays over the human hero.
 */
using System.Collections;
using UnityEngine;

public class LanvavanScenario : NativeScenario
{
    public Node node1;
    public Node node2;
    public Transform DialogPrefab;

    public override InitialProgress HumanPlayer
    {
        get { return DevSetup.HumanRace; }
    }

    public override InitialProgress ComputerPlayer
    {
        get { return DevSetup.HumanRace; }
    }

    protected override void StartScenario()
    {
		// A zero delay makes the hero appear at the start instead of after a wait.
		StartCoroutine(RespawnHero(The.Players.Human, 0f));
        DevSetup.AutoResearch();

        Spawn(MonsterKind.Dragon, Player.Computer, null, false, null, true);
        Spawn(MonsterKind.Airship, Player.Human, null, false, null, true);
        StartCoroutine(Dialog());
    }

    System.Collections.IEnumerator Dialog()
    {
        yield return ShowDialog(new DialogConfig(
            The.Players.Human.Hero, 
            "hum_mis_01_ig_14_revo", 200,
            null,
            null,
            false), false);
    }

    /// <summary>
    /// Spawns count monsters one after another at the given node, waiting delay seconds after each;
    /// a delay of zero or less spawns them all in the same frame.
    /// </summary>
    System.Collections.IEnumerator Test(MonsterKind m, Player player, Node node, int count, float delay)
    {
        for (int i = 0; i < count; i++)
        {
            Spawn(m, player, node, false, 1, true);
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
        }
    }
}
