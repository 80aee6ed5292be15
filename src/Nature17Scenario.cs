/*
 * Runs one level as Unity coroutines started together from StartScenario: an intro cutscene, two
 * routines that place allied units, and lose and win watchers. The hero is spawned first because
 * the intro and the win routine both act relative to him. The spawn routines place all their units
 * at once and end. The intro has a neutral RevoGirl talk with the hero and then run off. The lose
 * and win routines each wait for their default condition, then play an ending before calling Lose
 * or Win.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature17Scenario : NativeScenario {
    public Node HeroSpawn;
    public Node GirlPoint;
    public Node GirlPointEscape;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;
    public Node SpawnPoint5;
    public Node SpawnPoint6;
    public Node SpawnPoint7;
    public Node SpawnPoint8;
    public Node SpawnPoint9;
    public Node SpawnPoint10;
    public Node SpawnPoint11;
    public Node SpawnPoint12;
    public Node SpawnPoint13;
    public Node SpawnPoint14;
    public Node SpawnPoint15;
    public Node SpawnPoint16;
    public Node SpawnPoint17;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    
    private Monster girl;
    
    public AudioClip helloSound;
    
    /// <summary>
    /// Unity runs each StartCoroutine call up to its first yield before returning. Creep1 and
    /// Creep2 never yield before spawning, so their units are already placed when StartScenario
    /// ends.
    /// </summary>
    protected override void StartScenario() {
        hero = SpawnHero (Player.Human, HeroSpawn);
        StartCoroutine (MainScenario());

        StartCoroutine(Creep1());
        StartCoroutine(Creep2());
        
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }
    
    /// <summary>
    /// Timeline: 0.5 s, spawn and follow, 1.5 s, three dialogs, 0.5 s, cinematic off, 1.5 s, then
    /// the escape and 8 s more. That makes 12 s of fixed waits plus dialog time before the girl is
    /// removed.
    /// </summary>
    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(0.5f);
        var girlBig = Spawn(MonsterKind.RevoGirl, Player.Neutral, GirlPoint, true);
        girlBig.graphTraveler.SetSpeed(2.5f);
        girlBig.Follow(hero.graphTraveler, 3.5f);
        yield return new WaitForSeconds(1.5f);
        
        yield return StartCoroutine (
			ShowDialogsList(0.5f,
				new DialogConfig(girlBig, "nature_mis_17_in_1_nica", 5f),
				new DialogConfig(hero, "nature_mis_17_in_2_atara", 3.5f),
				new DialogConfig(girlBig, "nature_mis_17_in_3_nica", 4f)
            ));
        yield return new WaitForSeconds(0.5f);
        
        The.ui.SetCinematicMode(false);
        yield return new WaitForSeconds(1.5f);
        
        // The follow link is dropped before she gets her own target node, so her escape heads for
        // GirlPointEscape rather than tracking the hero.
        girlBig.Unfollow();
        
        girlBig.SetTargetNode(GirlPointEscape);
		girlBig.animator.Running = true;
        girlBig.graphTraveler.SetSpeed(4.0f);
        
        // Removal uses a fixed 8-second timer, not an arrival check. If the path gets longer or
        // her speed lower, she disappears wherever she happens to be.
        yield return new WaitForSeconds(8);
        girlBig.Destroy();
    }
    
    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3f);
        Lose();
    }
    
    /// <summary>
    /// On victory: PreWin, cinematic mode, resources collected and remaining monsters sent right.
    /// The loops below then walk the hero to MeetingPoint2 before the closing line and Win.
    /// </summary>
    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();
        PreWin();
        
        The.ui.SetCinematicMode(true);
		GameLogic.CollectAllResources();
        MoveAllMonstersToRight();
        
        // Two loops, in order: first walk the hero left until he is at least 8 units from
        // MeetingPoint2, then right until he is again within 8 units. This way a hero who
        // starts near the point steps back and walks up to it, and one who starts far
        // walks up to it.
        while (Vector3.Distance(MeetingPoint2.transform.position, hero.transform.position) < 8f)
        {
            // One MoveHero call per frame, since each pass yields null, and the distance is
            // checked again on the next frame.
            The.Players.Local.MoveHero (GraphDirection.Left);
            yield return null;
        }
        while (Vector3.Distance(MeetingPoint2.transform.position, hero.transform.position) > 8f)
        {
            The.Players.Local.MoveHero (GraphDirection.Right);
            yield return null;
        }

        yield return new WaitForSeconds(1.5f);
        
        // The single closing line carries session "end", and Win follows 2 s after it finishes.
        yield return StartCoroutine (
            ShowDialogsList(0.5f, 
            new DialogConfig (hero, "nature_mis_17_ou_1_atara",3.0f,null,session:"end")
            ));
        
        yield return new WaitForSeconds(2.0f);

		Win();
    }
    
    /// <summary>
    /// Places five CannonSmall units, one on each of SpawnPoint to SpawnPoint4. For each one,
    /// AllowMove is set to false between SetSimpleAi and Enable, so movement is already off when
    /// its AI starts.
    /// </summary>
    IEnumerator Creep1()
    {
        Monster Katjusha1 =  Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint, false);
        Monster Katjusha2 =  Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint1, false);
        Monster Katjusha3 =  Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint2, false);
        Monster Katjusha4 =  Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint3, false);
        Monster Katjusha5 =  Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint4, false);
        Katjusha1.SetSimpleAi();
        Katjusha1.ai.AllowMove = false; // Не люблю, когда катюши выдвигаются вперед и стоят, подставляясь... Не нужны в этой сценке они,
            //пусть под хвост путаются мне, "Архерам" и гирлам...
        Katjusha1.ai.Enable();
        Katjusha2.SetSimpleAi();
        Katjusha2.ai.AllowMove = false;
        Katjusha2.ai.Enable();
        Katjusha3.SetSimpleAi();
        Katjusha3.ai.AllowMove = false;
        Katjusha3.ai.Enable();
        Katjusha4.SetSimpleAi();
        Katjusha4.ai.AllowMove = false;
        Katjusha4.ai.Enable();
        Katjusha5.SetSimpleAi();
        Katjusha5.ai.AllowMove = false;
        Katjusha5.ai.Enable();
        yield break;
    }
    
    /// <summary>
    /// Places ten Hammers over SpawnPoint to SpawnPoint7: two each on SpawnPoint and SpawnPoint1
    /// and one on each of the others. It also places ten RevoGirls, one on each of SpawnPoint8 to
    /// SpawnPoint17. None of them gets scripted orders here.
    /// </summary>
    IEnumerator Creep2() // пачки обычных и гирлов
    {
        Monster h1 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Monster h2 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Monster h3 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Monster h4 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Monster h5 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint2, true);
        Monster h6 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint5, true);
        Monster h7 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint3, true);
        Monster h8 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint6, true);
        Monster h9 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint4, true);
        Monster h10 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint7, true);
        
        Monster g1 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint8, true);
        Monster g2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint9, true);
        Monster g3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint10, true);
        Monster g4 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint11, true);
        Monster g5 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint12, true);
        Monster g6 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint13, true);
        Monster g7 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint14, true);
        Monster g8 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint15, true);
        Monster g9 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint16, true);
        Monster g10 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint17, true);
        yield break;
    }
}
