/*
 * Runs a scripted level in which the hero meets a group of stationary creatures gathered around a
 * Hammer. StartScenario spawns the hero and starts four parallel coroutines: the intro and ambient
 * dialog, creature setup and activation, and the lose and win watchers. Creep1 stores the nine
 * creatures in the Cr fields; the other coroutines read them later. The group is released by
 * whichever fires first: the Hammer dropping below 99% HP (Creep1) or the trigger awaited in
 * Distance. When released, the Hammer's AI is enabled and each surviving Neutral creature is
 * handed to ComputerAlly and sent left, one after another.
 */
using System.Collections;
using UnityEngine;

class Nature04Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;
    public Node SpawnPoint5;
    public Node SpawnPoint6;
    public Node SpawnPoint7;
    public Node SpawnPoint8;

    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;

    public AudioClip helloSound;

    /// <summary>
    /// Assigned in Creep1 before its first yield, so they are set while StartScenario is still
    /// running; MainScenario reads Cr5 only after its first wait.
    /// </summary>
    Monster Cr1;
    Monster Cr2;
    Monster Cr3;
    Monster Cr4;
    Monster Cr5;
    Monster Cr6;
    Monster Cr7;
    Monster Cr8;
    Monster Cr9;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);

        // StartCoroutine runs each coroutine up to its first yield before returning. That means
        // the Cr fields are filled during this method, and MainScenario, which yields at once,
        // never sees them null.
        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_4_in_1_atara", 2.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_4_in_2_atara", 4.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_4_in_3_atara", 3f, null, "start")
            ));
        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");

        // After the intro, waits for the hero to reach MeetingPoint (argument 10). Then plays a
        // short chatter sequence that continues only while the Hammer is untouched.
        yield return StartCoroutine(WaitForHeroAppearsAt(MeetingPoint, 10));
        // HpPercent is compared as a fraction. A Hammer at 995 of 1000 HP gives 0.995 and the
        // chatter goes on; at 989 it gives 0.989 and the chatter stops. The check is repeated
        // before each step, so damage mid-sequence cuts it short.
        if (Cr5.attackable.HpPercent > 0.99f)
        {
            yield return ShowDialog(new DialogConfig(Cr5, "nature_mis_4_ig_1_hammer", 4.5f), false);
            if (Cr5.attackable.HpPercent > 0.99f)
            {
                // Not awaited, so this line shows while Cr4's line plays; only Cr4's dialog is
                // waited on.
                ShowDialog(new DialogConfig(Cr6, "nature_mis_4_ig_2_girl", 2.5f), false);
                yield return ShowDialog(new DialogConfig(Cr4, "nature_mis_4_ig_3_girl", 2f), false);
                yield return new WaitForSeconds(0.5f);
                if (Cr5.attackable.HpPercent > 0.99f)
                {
                    // Followed only by a 0.5 s wait, so Cr9's line can start while Cr1's is still
                    // showing.
                    ShowDialog(new DialogConfig(Cr1, "nature_mis_4_ig_2_girl", 2.7f), false);
                    yield return new WaitForSeconds(0.5f);
                    if (Cr5.attackable.HpPercent > 0.99f)
                    {
                        yield return ShowDialog(new DialogConfig(Cr9, "nature_mis_4_ig_4_girl", 3f), false);
                    }
                }
            }
        }
    }

    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3f);
        Lose();
    }

    IEnumerator WinCondition()
    {
        // The IEnumerator is yielded directly rather than wrapped in StartCoroutine; Unity runs it
        // as a nested coroutine and resumes here when it finishes.
        yield return DefaultWinCondition();

        // Cinematic mode comes on and resources are gathered before the 1.5 s pause. The closing
        // dialog plays only after monsters have been sent right.
        PreWin();
        The.ui.SetCinematicMode(true);
        GameLogic.CollectAllResources();
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_4_ou_1_atara", 5f, null, "end")
        ));
        yield return new WaitForSeconds(0.5f);
        Win();
    }

    IEnumerator Creep1()
    {
        // Only the Hammer (Cr5) starts as ComputerAlly; the other eight are Neutral until the
        // release code below reassigns them.
        Cr1 = Spawn(MonsterKind.RevoGirl, Player.Neutral, SpawnPoint);
        Cr2 = Spawn(MonsterKind.RevoGirl, Player.Neutral, SpawnPoint1);
        Cr3 = Spawn(MonsterKind.RevoGirl, Player.Neutral, SpawnPoint2);
        Cr4 = Spawn(MonsterKind.RevoGirl, Player.Neutral, SpawnPoint3);
        Cr5 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint4);
        Cr6 = Spawn(MonsterKind.RevoGirl, Player.Neutral, SpawnPoint5);
        Cr7 = Spawn(MonsterKind.RevoGirl, Player.Neutral, SpawnPoint6);
        Cr8 = Spawn(MonsterKind.RevoGirl, Player.Neutral, SpawnPoint7);
        Cr9 = Spawn(MonsterKind.RevoGirl, Player.Neutral, SpawnPoint8);
        // With AI disabled, no creature acts on its own until the release code re-enables it.
        Cr1.ai.Disable();
        Cr2.ai.Disable();
        Cr3.ai.Disable();
        Cr4.ai.Disable();
        Cr5.ai.Disable();
        Cr6.ai.Disable();
        Cr7.ai.Disable();
        Cr8.ai.Disable();
        Cr9.ai.Disable();
        // Every creature faces the Hammer, and the Hammer faces Cr3.
        Cr1.StartLookAtTarget(Cr5.attackable);
        Cr2.StartLookAtTarget(Cr5.attackable);
        Cr3.StartLookAtTarget(Cr5.attackable);
        Cr4.StartLookAtTarget(Cr5.attackable);
        Cr5.StartLookAtTarget(Cr3.attackable);
        Cr6.StartLookAtTarget(Cr5.attackable);
        Cr7.StartLookAtTarget(Cr5.attackable);
        Cr8.StartLookAtTarget(Cr5.attackable);
        Cr9.StartLookAtTarget(Cr5.attackable);

        // Started in parallel. Neither coroutine stops the other, so whichever trigger fires
        // second repeats the same steps on creatures still alive.
        StartCoroutine(Distance());

        // Release trigger: the Hammer falling below 99% HP. Cr5 is not in the list below because
        // it already belongs to ComputerAlly.
        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr5.attackable, 0.99f));
        Cr5.ai.Enable();

        // Each living creature is reassigned, reactivated and sent left, followed by a short gap.
        // Dead ones are skipped along with their delay, so with all alive the releases span
        // 0.5+0.5+1+1+0.5+0.5+1 = 5 s.
        if (Cr1.IsAlive())
        {
            Cr1.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr1.ai.Enable();
            Cr1.StartMove(GraphDirection.Left);
            yield return new WaitForSeconds(0.5f); 
        }
        if (Cr2.IsAlive())
        {
            Cr2.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr2.ai.Enable();
            Cr2.StartMove(GraphDirection.Left);
            yield return new WaitForSeconds(0.5f);
        }
        if (Cr3.IsAlive())
        {
            Cr3.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr3.ai.Enable();
            Cr3.StartMove(GraphDirection.Left);
            yield return new WaitForSeconds(1); 
        }
        if (Cr4.IsAlive())
        {
            Cr4.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr4.ai.Enable();
            Cr4.StartMove(GraphDirection.Left);
            yield return new WaitForSeconds(1); 
        }

        if (Cr6.IsAlive())
        {
            Cr6.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr6.ai.Enable();
            Cr6.StartMove(GraphDirection.Left);
            yield return new WaitForSeconds(0.5f);
        }
        if (Cr7.IsAlive())
        {
            Cr7.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr7.ai.Enable();
            Cr7.StartMove(GraphDirection.Left);
            yield return new WaitForSeconds(0.5f);
        }
        if (Cr8.IsAlive())
        {
            Cr8.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr8.ai.Enable();
            Cr8.StartMove(GraphDirection.Left);
            yield return new WaitForSeconds(1);
        }
        // No delay follows the last creature, so the coroutine ends right after Cr9 starts moving.
        if (Cr9.IsAlive())
        {
            Cr9.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr9.ai.Enable();
            Cr9.StartMove(GraphDirection.Left);
        }
    }

    IEnumerator Distance()  
    {
        // Second release trigger: waits for WaitForHeroAppearsWith on the Hammer kind with
        // argument 5, then enables the Hammer's AI only if it survives.
        yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.Hammer, 5));
        if (Cr5.IsAlive())
        {
            Cr5.ai.Enable();
        }
        // Same release order and delays as in Creep1.
        if (Cr1.IsAlive())
        {
            Cr1.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
            Cr1.ai.Enable();
            Cr1.StartMove(GraphDirection.Left);
            yield return new WaitForSeconds(0.5f);
        }
            if (Cr2.IsAlive())
            {
                Cr2.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
                Cr2.ai.Enable();
                Cr2.StartMove(GraphDirection.Left);
                yield return new WaitForSeconds(0.5f);
            }
            if (Cr3.IsAlive())
            {
                Cr3.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
                Cr3.ai.Enable();
                Cr3.StartMove(GraphDirection.Left);
                yield return new WaitForSeconds(1); 
            }
            if (Cr4.IsAlive())
            {
                Cr4.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
                Cr4.ai.Enable();
                Cr4.StartMove(GraphDirection.Left);
                yield return new WaitForSeconds(1); 
            }

            if (Cr6.IsAlive())
            {
                Cr6.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
                Cr6.ai.Enable();
                Cr6.StartMove(GraphDirection.Left);
                yield return new WaitForSeconds(0.5f);
            }
            if (Cr7.IsAlive())
            {
                Cr7.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
                Cr7.ai.Enable();
                Cr7.StartMove(GraphDirection.Left);
                yield return new WaitForSeconds(0.5f);
            }
            if (Cr8.IsAlive())
            {
                Cr8.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
                Cr8.ai.Enable();
                Cr8.StartMove(GraphDirection.Left);
                yield return new WaitForSeconds(1);
            }
            if (Cr9.IsAlive())
            {
                Cr9.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
                Cr9.ai.Enable();
                Cr9.StartMove(GraphDirection.Left);
            }


        yield break;
    }
}
