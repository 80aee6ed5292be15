/*
 * Scripts a night-time level in which the human hero spawns and an invulnerable computer-owned
 * Atara waits for the hero at a meeting node. When the hero arrives, the Atara stares for ten
 * seconds and then walks off while small scorpions attack in two rounds of four parallel waves.
 * StartScenario launches every coroutine at once, so the dialog intro, the Atara sequence, the
 * lose watcher and the win watcher run side by side. They share only the hero field, which is set
 * before any of them starts. The second round of waves starts only after the Atara has reached
 * WaitPoint and been destroyed, and the hero has then reached MeetingPoint1. Winning can grant a
 * one-day UltimateRuby artifact before the outro dialog and Win.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Level06scenario : Tutorial
{
  /// <summary>
  /// HeroSpawn is both the hero's spawn node and the node every scorpion is sent toward, so moving
  /// it in the scene changes where all eight waves head.
  /// </summary>
  public Node HeroSpawn;
  /// <summary>
  /// Node where the Atara appears when MotherScenario starts.
  /// </summary>
  public Node SpawnPoint;
  /// <summary>
  /// SpawnPoint1 to SpawnPoint4 each feed one of the first four waves, paired in order with
  /// Antpoint to Antpoint3 as the spot where a scorpion loses invulnerability.
  /// </summary>
  public Node SpawnPoint1;
  public Node SpawnPoint2;
  public Node SpawnPoint3;
  public Node SpawnPoint4;
  public Node TrapPoint;
  public Node TrapPoint2;
  /// <summary>
  /// WaitPoint is where the Atara walks after its ten-second stare; once it arrives, the unit is
  /// destroyed.
  /// </summary>
  public Node WaitPoint;
  public Node WaitPoint1;
  public Node WaitPoint2;
  public Node LastPoint;
  /// <summary>
  /// Reaching MeetingPoint starts the first round of waves; MeetingPoint1 starts the second round
  /// and is only checked after the Atara is gone.
  /// </summary>
  public Node MeetingPoint;
  public Node MeetingPoint1;
  public Node MeetingPoint2;
  public Node MeetingPoint3;
  /// <summary>
  /// AntSpawn to AntSpawn3 feed waves five to eight, each paired with the AntWait node of the same
  /// suffix as its invulnerability checkpoint.
  /// </summary>
  public Node AntSpawn;
  public Node AntSpawn1;
  public Node AntSpawn2;
  public Node AntSpawn3;

  public Node AntWait;
  public Node AntWait1;
  public Node AntWait2;
  public Node AntWait3;

  public Node Antpoint;
  public Node Antpoint1;
  public Node Antpoint2;
  public Node Antpoint3;

  public Slot NatureMain;


  public AudioClip helloSound;



  protected override void StartScenario()
  {
    // hero is assigned before any coroutine starts, since MainScenario, MotherScenario and
    // WinCondition all read it.
    hero = SpawnHero( Player.Human, HeroSpawn );
    StartCoroutine( MainScenario() );
    StartCoroutine( MotherScenario() );
    StartCoroutine( LoseCondition1() );
    StartCoroutine( WinCondition() );
    // The integer channels are divided by 255.0f to get floats in Unity's 0 to 1 range, so 66
    // becomes about 0.259; the float literal keeps this from being integer division, which would
    // give 0.
    StartCoroutine( SetNight( 5, new Color( 66/255.0f, 71/255.0f, 99/255.0f ) ) );
  }

  IEnumerator MainScenario()
  {
    // Cinematic mode stays on through both intro dialogs, because ShowDialogsList is awaited and
    // the two lines play in order before control is handed back.
    The.ui.SetCinematicMode( true );
    yield return new WaitForSeconds( 0.5f );

    yield return StartCoroutine( ShowDialogsList( 0.5f,
     new DialogConfig( hero, "hum_mis_06_in_01_vince", 2.5f, null, "start" ),
     new DialogConfig( hero, "hum_mis_06_in_02_vince", 3.5f, null, "start" )
    ) );
    The.ui.SetCinematicMode( false );

    yield return new WaitForSeconds( 0.5f );
    // The goal is set half a second after the cinematic ends, and the upgrade tutorial starts
    // seven seconds later.
    The.ui.SetGoal( "tut_step_07R_goa_02" );
    yield return new WaitForSeconds( 7 );
	// Tutorial2_UpgradeTier is started without being awaited, so MainScenario finishes right after
	// launching it and the optional HeroHP step.
	StartCoroutine( Tutorial2_UpgradeTier( hero, "hum_mis_02_ig_03_vince", "tut_step_07R_goa_02" ) );
    // HeroHP runs only if Healing.wereUsed is false at this exact moment; the flag is not checked
    // again later.
    if ( !Healing.wereUsed ) { StartCoroutine( HeroHP( true, true ) ); }
  }

  IEnumerator MotherScenario()
  {
    var Mother = Spawn( MonsterKind.Atara, Player.Computer, SpawnPoint, true );
    // SetInvul is never cleared for the Atara, so it stays invulnerable until Destroy removes it.
    Mother.attackable.SetInvul();
    yield return StartCoroutine( WaitForHeroAppearsAt( MeetingPoint, 1 ) );
    // AI is turned off first, so the StopMove, look-at and SetTargetNode calls below are what
    // steer the unit.
    Mother.ai.Disable();
    Mother.StopMove();
    Mother.StartLookAtTarget( hero.attackable );

    // The four waves are started without waiting, so they run in parallel with each other and with
    // the ten-second pause below.
    StartCoroutine( AntWave() );
    StartCoroutine( AntWave2() );
    StartCoroutine( AntWave3() );
    StartCoroutine( AntWave4() );
    yield return new WaitForSeconds( 10 );
    Mother.StopLookAt();
    Mother.SetTargetNode( WaitPoint );
    // Destroy waits until the Atara actually reaches WaitPoint; if it never arrives, the hero
    // check for MeetingPoint1 and the second round never happen.
    yield return StartCoroutine( WaitForUnitAppearsAt( Mother, WaitPoint, 1 ) );
    Mother.Destroy();

    yield return StartCoroutine( WaitForHeroAppearsAt( MeetingPoint1, 1 ) );
    // Waves five to eight also run in parallel; MotherScenario ends once they are launched.
    StartCoroutine( AntWave5() );
    StartCoroutine( AntWave6() );
    StartCoroutine( AntWave7() );
    StartCoroutine( AntWave8() );
  }


  IEnumerator LoseCondition1()
  {
    // Cinematic mode goes on as soon as the default lose check completes, and Lose is called three
    // seconds later.
    yield return StartCoroutine( DefaultLoseCondition() );
    The.ui.SetCinematicMode( true );
    yield return new WaitForSeconds( 3 );
    Lose();
  }

  IEnumerator WinCondition()
  {
    // Everything below runs only after DefaultWinCondition finishes.
    yield return DefaultWinCondition();

    // The reward check runs before PreWin and Win. It needs both conditions: this player has not
    // yet completed the current level, and the partner config does not disable real-money
    // purchases.
    if ( !Session.sessionPlayer.IsLevelCompleted( Session.CurrentLevel.Name ) && !PartnerSetup.CurrentPartnerConfig.RealMoneyPurchaseDisabled )
    {
      // A single UltimateRuby is created with an expiry of DateTime.Now plus one day, which is
      // local time 24 hours after the win, and is then collected at once.
      var artifact = Session.sessionPlayer.CreateArtifact( ArtifactKind.UltimateRuby, 1, System.DateTime.Now + System.TimeSpan.FromDays( 1 ) );
      Session.sessionPlayer.CollectArtifact( artifact );
    }
    // The outro runs in order: PreWin, cinematic on, resources collected, goal cleared, monsters
    // sent right, then a two-second pause, the 4.5-second dialog, a half-second pause and Win.
    PreWin();
    The.ui.SetCinematicMode( true );
    GameLogic.CollectAllResources();
    The.ui.ClearGoal();
    MoveAllMonstersToRight();
    yield return new WaitForSeconds( 2 );
    yield return ShowDialog( new DialogConfig( hero, "hum_mis_06_ou_01_vince", 4.5f ) );
    yield return new WaitForSeconds( 0.5f );
    Win();
  }

  /// <summary>
  /// Sends four small scorpions from SpawnPoint1 toward HeroSpawn, one at a time. Each one is
  /// invulnerable from spawn until it reaches Antpoint, and only then is the next spawned, so this
  /// wave never has two invulnerable scorpions at once. If one never reaches Antpoint, the rest are
  /// not spawned. The scale and max HP pairs are 0.55/50, 0.6/65, 0.7/100 and 0.65/85.
  /// </summary>
  IEnumerator AntWave()
  {
    var Ant = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint1 );
    Ant.SetScale( 0.55f );
    Ant.attackable.SetInvul();
    Ant.attackable.SetMaxHpCinematic( 50f );
    Ant.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant, Antpoint, 1 ) );
    // Past Antpoint the scorpion is attackable for the rest of its way toward HeroSpawn.
    Ant.attackable.ClearInvul();
    var Ant1 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint1 );
    Ant1.SetScale( 0.6f );
    Ant1.attackable.SetInvul();
    Ant1.attackable.SetMaxHpCinematic( 65f );
    Ant1.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant1, Antpoint, 1 ) );
    Ant1.attackable.ClearInvul();
    var Ant2 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint1 );
    Ant2.SetScale( 0.7f );
    Ant2.attackable.SetInvul();
    Ant2.attackable.SetMaxHpCinematic( 100f );
    Ant2.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant2, Antpoint, 1 ) );
    Ant2.attackable.ClearInvul();
    var Ant3 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint1 );
    Ant3.SetScale( 0.65f );
    Ant3.attackable.SetInvul();
    Ant3.attackable.SetMaxHpCinematic( 85f );
    Ant3.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant3, Antpoint, 1 ) );
    Ant3.attackable.ClearInvul();
  }

  /// <summary>
  /// Runs the same four-scorpion sequence as AntWave, from SpawnPoint2 with Antpoint1 as the
  /// checkpoint, and starts together with the other first-round waves.
  /// </summary>
  IEnumerator AntWave2()
  {
    var Ant = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint2 );
    Ant.SetScale( 0.55f );
    Ant.attackable.SetInvul();
    Ant.attackable.SetMaxHpCinematic( 50f );
    Ant.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant, Antpoint1, 1 ) );
    Ant.attackable.ClearInvul();
    var Ant1 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint2 );
    Ant1.SetScale( 0.6f );
    Ant1.attackable.SetInvul();
    Ant1.attackable.SetMaxHpCinematic( 65f );
    Ant1.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant1, Antpoint1, 1 ) );
    Ant1.attackable.ClearInvul();
    var Ant2 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint2 );
    Ant2.SetScale( 0.7f );
    Ant2.attackable.SetInvul();
    Ant2.attackable.SetMaxHpCinematic( 100f );
    Ant2.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant2, Antpoint1, 1 ) );
    Ant2.attackable.ClearInvul();
    var Ant3 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint2 );
    Ant3.SetScale( 0.65f );
    Ant3.attackable.SetInvul();
    Ant3.attackable.SetMaxHpCinematic( 85f );
    Ant3.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant3, Antpoint1, 1 ) );
    Ant3.attackable.ClearInvul();
  }
  /// <summary>
  /// Runs the same sequence from SpawnPoint3, with Antpoint2 as the checkpoint.
  /// </summary>
  IEnumerator AntWave3()
  {
    var Ant = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint3 );
    Ant.SetScale( 0.55f );
    Ant.attackable.SetInvul();
    Ant.attackable.SetMaxHpCinematic( 50f );
    Ant.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant, Antpoint2, 1 ) );
    Ant.attackable.ClearInvul();
    var Ant1 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint3 );
    Ant1.SetScale( 0.6f );
    Ant1.attackable.SetInvul();
    Ant1.attackable.SetMaxHpCinematic( 65f );
    Ant1.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant1, Antpoint2, 1 ) );
    Ant1.attackable.ClearInvul();
    var Ant2 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint3 );
    Ant2.SetScale( 0.7f );
    Ant2.attackable.SetInvul();
    Ant2.attackable.SetMaxHpCinematic( 100f );
    Ant2.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant2, Antpoint2, 1 ) );
    Ant2.attackable.ClearInvul();
    var Ant3 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint3 );
    Ant3.SetScale( 0.65f );
    Ant3.attackable.SetInvul();
    Ant3.attackable.SetMaxHpCinematic( 85f );
    Ant3.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant3, Antpoint2, 1 ) );
    Ant3.attackable.ClearInvul();
  }

  /// <summary>
  /// Runs the same sequence from SpawnPoint4, with Antpoint3 as the checkpoint.
  /// </summary>
  IEnumerator AntWave4()
  {
    var Ant = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint4 );
    Ant.SetScale( 0.55f );
    Ant.attackable.SetInvul();
    Ant.attackable.SetMaxHpCinematic( 50f );
    Ant.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant, Antpoint3, 1 ) );
    Ant.attackable.ClearInvul();
    var Ant1 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint4 );
    Ant1.SetScale( 0.6f );
    Ant1.attackable.SetInvul();
    Ant1.attackable.SetMaxHpCinematic( 65f );
    Ant1.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant1, Antpoint3, 1 ) );
    Ant1.attackable.ClearInvul();
    var Ant2 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint4 );
    Ant2.SetScale( 0.7f );
    Ant2.attackable.SetInvul();
    Ant2.attackable.SetMaxHpCinematic( 100f );
    Ant2.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant2, Antpoint3, 1 ) );
    Ant2.attackable.ClearInvul();
    var Ant3 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint4 );
    Ant3.SetScale( 0.65f );
    Ant3.attackable.SetInvul();
    Ant3.attackable.SetMaxHpCinematic( 85f );
    Ant3.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant3, Antpoint3, 1 ) );
    Ant3.attackable.ClearInvul();
  }
  /// <summary>
  /// Second-round copy of the pattern, from AntSpawn with AntWait as the checkpoint; it can only
  /// start after the Atara is destroyed and the hero reaches MeetingPoint1.
  /// </summary>
  IEnumerator AntWave5()
  {
    var Ant = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn );
    Ant.SetScale( 0.55f );
    Ant.attackable.SetInvul();
    Ant.attackable.SetMaxHpCinematic( 50f );
    Ant.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant, AntWait, 1 ) );
    Ant.attackable.ClearInvul();
    var Ant1 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn );
    Ant1.SetScale( 0.6f );
    Ant1.attackable.SetInvul();
    Ant1.attackable.SetMaxHpCinematic( 65f );
    Ant1.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant1, AntWait, 1 ) );
    Ant1.attackable.ClearInvul();
    var Ant2 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn );
    Ant2.SetScale( 0.7f );
    Ant2.attackable.SetInvul();
    Ant2.attackable.SetMaxHpCinematic( 100f );
    Ant2.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant2, AntWait, 1 ) );
    Ant2.attackable.ClearInvul();
    var Ant3 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn );
    Ant3.SetScale( 0.65f );
    Ant3.attackable.SetInvul();
    Ant3.attackable.SetMaxHpCinematic( 85f );
    Ant3.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant3, AntWait, 1 ) );
    Ant3.attackable.ClearInvul();
  }
  /// <summary>
  /// Runs the second-round sequence from AntSpawn1, with AntWait1 as the checkpoint.
  /// </summary>
  IEnumerator AntWave6()
  {
    var Ant = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn1 );
    Ant.SetScale( 0.55f );
    Ant.attackable.SetInvul();
    Ant.attackable.SetMaxHpCinematic( 50f );
    Ant.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant, AntWait1, 1 ) );
    Ant.attackable.ClearInvul();
    var Ant1 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn1 );
    Ant1.SetScale( 0.6f );
    Ant1.attackable.SetInvul();
    Ant1.attackable.SetMaxHpCinematic( 65f );
    Ant1.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant1, AntWait1, 1 ) );
    Ant1.attackable.ClearInvul();
    var Ant2 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn1 );
    Ant2.SetScale( 0.7f );
    Ant2.attackable.SetInvul();
    Ant2.attackable.SetMaxHpCinematic( 100f );
    Ant2.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant2, AntWait1, 1 ) );
    Ant2.attackable.ClearInvul();
    var Ant3 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn1 );
    Ant3.SetScale( 0.65f );
    Ant3.attackable.SetInvul();
    Ant3.attackable.SetMaxHpCinematic( 85f );
    Ant3.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant3, AntWait1, 1 ) );
    Ant3.attackable.ClearInvul();
  }
  /// <summary>
  /// Runs the second-round sequence from AntSpawn2, with AntWait2 as the checkpoint.
  /// </summary>
  IEnumerator AntWave7()
  {
    var Ant = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn2 );
    Ant.SetScale( 0.55f );
    Ant.attackable.SetInvul();
    Ant.attackable.SetMaxHpCinematic( 50f );
    Ant.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant, AntWait2, 1 ) );
    Ant.attackable.ClearInvul();
    var Ant1 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn2 );
    Ant1.SetScale( 0.6f );
    Ant1.attackable.SetInvul();
    Ant1.attackable.SetMaxHpCinematic( 65f );
    Ant1.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant1, AntWait2, 1 ) );
    Ant1.attackable.ClearInvul();
    var Ant2 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn2 );
    Ant2.SetScale( 0.7f );
    Ant2.attackable.SetInvul();
    Ant2.attackable.SetMaxHpCinematic( 100f );
    Ant2.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant2, AntWait2, 1 ) );
    Ant2.attackable.ClearInvul();
    var Ant3 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn2 );
    Ant3.SetScale( 0.65f );
    Ant3.attackable.SetInvul();
    Ant3.attackable.SetMaxHpCinematic( 85f );
    Ant3.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant3, AntWait2, 1 ) );
    Ant3.attackable.ClearInvul();
  }
  /// <summary>
  /// Runs the second-round sequence from AntSpawn3, with AntWait3 as the checkpoint.
  /// </summary>
  IEnumerator AntWave8()
  {
    var Ant = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn3 );
    Ant.SetScale( 0.55f );
    Ant.attackable.SetInvul();
    Ant.attackable.SetMaxHpCinematic( 50f );
    Ant.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant, AntWait3, 1 ) );
    Ant.attackable.ClearInvul();
    var Ant1 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn3 );
    Ant1.SetScale( 0.6f );
    Ant1.attackable.SetInvul();
    Ant1.attackable.SetMaxHpCinematic( 65f );
    Ant1.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant1, AntWait3, 1 ) );
    Ant1.attackable.ClearInvul();
    var Ant2 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn3 );
    Ant2.SetScale( 0.7f );
    Ant2.attackable.SetInvul();
    Ant2.attackable.SetMaxHpCinematic( 100f );
    Ant2.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant2, AntWait3, 1 ) );
    Ant2.attackable.ClearInvul();
    var Ant3 = Spawn( MonsterKind.ScorpionSmall, Player.Computer, AntSpawn3 );
    Ant3.SetScale( 0.65f );
    Ant3.attackable.SetInvul();
    Ant3.attackable.SetMaxHpCinematic( 85f );
    Ant3.SetTargetNode( HeroSpawn );
    yield return StartCoroutine( WaitForUnitAppearsAt( Ant3, AntWait3, 1 ) );
    // After the last scorpion's invulnerability is cleared, the coroutine ends and this script
    // spawns nothing more.
    Ant3.attackable.ClearInvul();
  }
}
