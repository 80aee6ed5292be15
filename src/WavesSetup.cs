/*
 * Holds every level's spawn setup in one static table and looks entries up by level name. Each
 * WaveConfig pairs a LevelName with some of these lists: timed Waves, computer and human trigger
 * waves, and trigger spells. Each list entry is built from positional numbers and an owning
 * Player. Where braces follow a constructor, one or more curve objects are added to that entry.
 * GetConfig scans the table in written order and returns the first entry whose LevelName matches
 * exactly, and SpellWaveConfig builds a new SpellWaveConfig on each call. Private constants at the
 * top alias MonsterKind members so most entries can name a kind briefly, though several entries
 * spell MonsterKind members directly.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static class, so it has no instances; its only state is the static Waves list, which lives for
/// the rest of the process once the type is initialized.
/// </summary>
public static class WavesSetup
{
	/// <summary>
	/// Compile-time aliases for MonsterKind members. The compiler substitutes the enum value at
	/// each use, so retargeting an alias changes every entry that names it, and only those. Entries
	/// that write the member out are not affected: nature21 spells MonsterKind.Mastadont in both
	/// its building lists, so changing Bear1 would leave those two entries on Mastadont.
	/// </summary>
	private const MonsterKind Bear1 = MonsterKind.Mastadont;
	/// <summary>
	/// The elf archer boss has no alias and is written as MonsterKind.ElfArcherBoss wherever it
	/// appears, so retargeting Archer1 does not touch boss entries.
	/// </summary>
	private const MonsterKind Archer1 = MonsterKind.ElfArcher;
	/// <summary>
	/// Ant1 stands for Scorpion; the scorpion boss appears only as MonsterKind.ScorpionBoss,
	/// outside this alias.
	/// </summary>
	private const MonsterKind Ant1 = MonsterKind.Scorpion;
	/// <summary>
	/// nature21 writes MonsterKind.Eagle directly in its computer and human building lists, so
	/// changing Eagle1 does not reach those two entries.
	/// </summary>
	private const MonsterKind Eagle1 = MonsterKind.Eagle;
	/// <summary>
	/// Only the plain Ent goes through this alias; EntSmall and EntBoss are spelled out at each
	/// use.
	/// </summary>
	private const MonsterKind Ent1 = MonsterKind.Ent;
	/// <summary>
	/// nature21 names MonsterKind.Druid directly in four entries, two per building list, and those
	/// would stay on Druid if this alias changed.
	/// </summary>
	private const MonsterKind Druid1 = MonsterKind.Druid;
	private const MonsterKind Dragon1 = MonsterKind.Dragon;
	/// <summary>
	/// Girl1, Hammer1, Saw1, Copter1 and Tank1 carry most of the nature levels; their boss forms
	/// are written out as MonsterKind members.
	/// </summary>
	private const MonsterKind Girl1 = MonsterKind.RevoGirl;
	private const MonsterKind Hammer1 = MonsterKind.Hammer;
	private const MonsterKind Saw1 = MonsterKind.SawMachine;
	/// <summary>
	/// Copter1 is used on both sides: level03 builds a Wave of it owned by Player.Human, while
	/// elsewhere it sits in computer trigger lists.
	/// </summary>
	private const MonsterKind Copter1 = MonsterKind.SteamoCopter;
	/// <summary>
	/// Tank1 also appears under Player.Human, in level09's Wave list and level12's human building
	/// list, so its owner comes from each entry's argument.
	/// </summary>
	private const MonsterKind Tank1 = MonsterKind.SteamTank;
	/// <summary>
	/// Cannon1 appears in nature11, nature16, nature19 and demo03; CannonBoss and CannonSmall are
	/// written out separately.
	/// </summary>
	private const MonsterKind Cannon1 = MonsterKind.Cannon;
	/// <summary>
	/// Ship1 appears only as a building wave, at the highest step of nature14, nature23 and
	/// nature24.
	/// </summary>
	private const MonsterKind Ship1 = MonsterKind.Airship;
	private const MonsterKind Mine1 = MonsterKind.WalkingMine;
	private const MonsterKind Alien1 = MonsterKind.AlienWithGun;
	private const MonsterKind Replic1 = MonsterKind.Interceptor;
	private const MonsterKind Ball1 = MonsterKind.DeathBall;
	private const MonsterKind Disen1 = MonsterKind.Disenergizer;
	private const MonsterKind Controller1 = MonsterKind.MindController; 
	private const MonsterKind Ufo1 = MonsterKind.Ufo; 
	
	/// <summary>
	/// The whole table is one collection initializer, evaluated once when the type is initialized.
	/// Each new List and new WaveConfig makes its own object, so levels with identical numbers
	/// (level21, level22 and nature22) still hold separate lists, and editing one at runtime leaves
	/// the others alone. The field is public, static and not readonly, so any caller can replace or
	/// mutate it, and GetConfig searches whatever it holds at call time.
	/// </summary>
	public static List<WaveConfig> Waves = new List<WaveConfig>
	{
		new WaveConfig // level01
		{
			// LevelName is the only key GetConfig compares. The comment after new WaveConfig is
			// never read: the entry commented "level nature01" is found only by the string
			// "nature01", and a typo in LevelName makes that level unreachable even if the comment
			// is right.
			LevelName = "level01",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Archer1, 0.95f, 0.2f, 3, 5, 1, Player.Computer)
                {
				// Braces after a constructor are a collection initializer. The compiler calls the
				// wave's Add once per curve in written order, which requires the wave type to
				// implement IEnumerable and expose Add. Each of level01's two waves gets exactly
				// one curve. The fourth number before the owner is 5 here, while nature01, built
				// the same way, passes 1.
				new CMTriggerCurve(1, 6, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Ant1, 1, 0.15f, 4, 5, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 6, 0, 3, 1),
				},
			}
		},
		
		new WaveConfig // level02
		{
			LevelName = "level02",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Archer1, 0.9f, 0.1f,  7, 1, 1, Player.Computer)
                {
				// Both level02 waves get the same curve, (2, 5, 0, 2, 1). They differ only in
				// kind, in the first number (0.9 versus 0.95) and in the third (7 versus 6), so
				// retuning one curve does not retune the other.
				new CMTriggerCurve(2, 5, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Ant1, 0.95f,  0.1f, 6, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(2, 5, 0, 2, 1),
				},
			}
		},
		
		new WaveConfig // level03
		{
			LevelName = "level03",
			Waves = new List<Wave>
			{
				new Wave(Bear1, Player.Computer, 20, 10, 10, 1, 20)
				{
				// level03 is one of the few configs that fills Waves. Its two entries name
				// different owners, Player.Computer for Bear1 and Player.Human for Copter1, so
				// ownership comes from the argument, not from the list. Each wave gets one
				// WaveCurve with all-zero numbers, which still costs an Add call.
				new WaveCurve(0, 0, 0, 0, 0),
				},
				new Wave(Copter1, Player.Human, 30, 3, 10, 1, 20)
				{
				new WaveCurve(0, 0, 0, 0, 0),
				},
			},
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Archer1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// These two trigger waves carry exactly the numbers nature03 uses for Girl1 and
				// Hammer1, including the 0.5f last curve value on the second wave. The copies are
				// independent literals, so changing one does not update the other.
				new CMTriggerCurve(1, 9, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Ant1, 0.9f, 0.1f, 4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 9, 0, 2, 0.5f),
				},
			}
		},
		
		new WaveConfig // level04
		{
			LevelName = "level04",
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Archer1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// level04 and level05 share identical trigger-wave and building-wave numbers; the
				// only difference is that level04 also sets ComputerBuildingTriggerSpells. Bear1
				// gets an all-zero curve rather than no braces, so it still makes one Add call,
				// unlike entries written without a body.
				new CMTriggerCurve(1, 9, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Bear1, 0.5f, 0.15f, 4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(0, 0, 0, 0, 0),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Archer1, 0, 0, Player.Computer)
                {
				// Building trigger waves take two numbers and an owner before their braces. Their
				// CBTriggerCurve takes four numbers, one fewer than the main trigger waves'
				// CMTriggerCurve, so the two curve types cannot be swapped between lists.
				new CBTriggerCurve(1, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(Bear1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 4, 2, 0.5f),
				},
			},
			
			ComputerBuildingTriggerSpells = new List<ComputerBuildingTriggerSpells>
			{
				new ComputerBuildingTriggerSpells(SpellKind.Tornado, 1, Player.Computer)
                {
				// Spell entries use their own three-number curve type. level04's Tornado passes 1
				// before the owner and adds one curve, while demo01's Tornado passes -20 and adds
				// none.
				new CBTriggerSpellCurve(1, 3, 10),
				},
			},
			
		},
		
		new WaveConfig // level05
		{
			LevelName = "level05",
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Archer1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// Same main trigger numbers as level04. nature04 and nature05 reuse them with
				// Girl1 in place of Archer1 and Saw1 in place of Bear1, including Saw1's all-zero
				// curve.
				new CMTriggerCurve(1, 9, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Bear1, 0.5f, 0.15f, 4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(0, 0, 0, 0, 0),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Archer1, 0, 0, Player.Computer)
                {
				// Without a spells list, level05 leaves ComputerBuildingTriggerSpells at
				// WaveConfig's own default. Code that reads a config must not assume every level
				// sets the same properties.
				new CBTriggerCurve(1, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(Bear1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 4, 2, 0.5f),
				},
			},
			
		},
		
		
		new WaveConfig // level06
		{
			LevelName = "level06",
			
			Waves = new List<Wave>(),
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Ant1, 0.95f, 0.25f, 9, 1, 1, Player.Computer)
                {
				// level06 assigns an empty Waves list, while most configs omit Waves entirely, so
				// a reader may get an empty list or the property's default depending on the level.
				// nature06 copies these two trigger waves with Hammer1 and Saw1, except that its
				// first wave passes 0.15f where this one passes 0.25f.
				new CMTriggerCurve(1, 9, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Bear1, 0.7f, 0.15f, 6, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(2, 6, 0, 0, 1),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Ant1, 0, 0, Player.Computer)
                {
				// The first three building curves here (Ant1, Archer1, Bear1) reappear in
				// nature06, in the same order, for Hammer1, Girl1 and Copter1. That level has no
				// counterpart to the ScorpionBoss entry below, whose third curve number is 25.
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(Archer1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(Bear1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 2, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 3, 25, 1),
				},
			},
		},
		
		
		new WaveConfig // level07
		{
			LevelName = "level07",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.25f, 3, 1, 1, Player.Computer)
                {
				// nature07's Copter1 wave has the same constructor and curve numbers as this
				// Eagle1 wave, including the fourth curve value 5. Its second wave, Tank1, has no
				// braces and so no curve, unlike Ent1 here.
				new CMTriggerCurve(1, 9, 0, 5, 1),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.25f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
	
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.ElfArcherBoss, 0, 0, Player.Computer)
                {
				// Both level07 building waves are bosses written as MonsterKind members.
				// MastadontBoss's curve has equal first and second numbers (2, 2), while
				// ElfArcherBoss's spans 2 to 4.
				new CBTriggerCurve(2, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.MastadontBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 0, 1),
				},
			},
		},
		
				
		new WaveConfig // level08
		{
			LevelName = "level08",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.25f, 7, 1, 1, Player.Computer)
                {
				// level08 and nature08 share this single Ent1 trigger wave and an explicitly empty
				// Spells list. An empty list makes a reader's loop do nothing, while a level that
				// omits Spells leaves the property to WaveConfig's default. The two levels differ
				// only in their building waves.
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
	
			
			Spells = new List<SpellWaveConfig>
			{
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Archer1, 0, 0, Player.Computer)
                {
				// Archer1's curve (1, 3, 2, 1) is repeated literally in nature08, level09 and
				// level10.
				new CBTriggerCurve(1, 3, 2, 1),
				},
			},
		},
		
		new WaveConfig // level09
		{
			LevelName = "level09",
			Waves = new List<Wave>
			{
				new Wave(Tank1, Player.Human, 40, 10, 25, 1, 60),
			},
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// Entries without braces, such as level09's Tank1 Wave and the EntBoss trigger
				// wave below, make no Add call, so those waves hold only what their constructors
				// set. EntBoss passes 0, 1, 0 after its first number, the same pattern the
				// EagleBoss waves of nature20 and nature21 use.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(MonsterKind.EntBoss, 0.4f, 0, 1, 0, 1, Player.Computer),
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Archer1, 0, 0, Player.Computer)
                {
				// Bear1 passes 1 as its second number, as do the Bear1 entries of level10 and
				// level11, Eagle1 in level11 and Cannon1 in nature11. The other building waves in
				// the table pass 0, 0, apart from demo01's ElfArcherBoss with 1, 1.
				new CBTriggerCurve(1, 3, 2, 1),
				},
				new ComputerBuildingTriggerWave(Bear1, 0, 1, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level10
		{
			LevelName = "level10",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// level10 through level15 all end the first trigger wave's curve with 4. From
				// level16 on, that first curve ends in 2 or 1.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
			
			
			//Buildings
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Archer1, 0, 0, Player.Computer)
                {
				// The Archer1 and Bear1 curves here differ only in their second number, 3 versus
				// 5.
				new CBTriggerCurve(1, 3, 2, 1),
				},
				new ComputerBuildingTriggerWave(Bear1, 0, 1, Player.Computer)
                {
				new CBTriggerCurve(1, 5, 2, 1),
				},
			},
		},
		
		new WaveConfig // level11
		{
			LevelName = "level11",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// Compared with level10, Ent1's curve has 0 instead of 2 as its fourth number. A
				// third building wave adds Eagle1 with the same (0, 1) arguments and curve as
				// Bear1.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Archer1, 0, 0, Player.Computer)
                {
				// Archer1's curve (1, 4, 1, 1) matches the Archer1 curves of level04 and level05,
				// and Bear1 and Eagle1 share (1, 3, 2, 2).
				new CBTriggerCurve(1, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(Bear1, 0, 1, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
				new ComputerBuildingTriggerWave(Eagle1, 0, 1, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level12
		{
			LevelName = "level12",
			
			Waves = new List<Wave>
			{
				new Wave(MonsterKind.ScorpionBoss, Player.Computer, 60, 1, 20, 3, 0),
				new Wave(MonsterKind.MastadontBoss, Player.Computer, 120, 1, 20, 3, 0),
				new Wave(MonsterKind.EntBoss, Player.Computer, 180, 1, 20, 3, 0),
			},
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// level12 fills both Waves and the trigger lists. Its three boss Wave entries
				// differ only in the third constructor number: 60, 120 and 180, steps of 60.
				// Nothing derives these values, so extending the series means writing the next
				// one, 240, explicitly. These trigger waves repeat level11's exactly.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Eagle1, 0, 0, Player.Computer)
                {
				// The human list that follows also uses CBTriggerCurve, so human and computer
				// building waves share one curve type and one four-number layout.
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(Ent1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
			
			HumanBuildingTriggerWaves = new List<HumanBuildingTriggerWave>
			{
				new HumanBuildingTriggerWave(MonsterKind.CannonBoss, 0, 0, Player.Human)
                {
				// Human building entries pass Player.Human, but the owner still travels as an
				// argument, so the list type alone would not catch a mismatched Player value.
				// level12 also sets ComputerMainTriggerSpells with one Earthquake entry whose
				// first number is -20; it is passed to the constructor as written and has no
				// curve.
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new HumanBuildingTriggerWave(Tank1, 0, 0, Player.Human)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
			
			ComputerMainTriggerSpells = new List<ComputerMainTriggerSpells>
			{
				new ComputerMainTriggerSpells(SpellKind.Earthquake, -20, 0.9f, 0.25f, 3, Player.Computer),
			},
		},
		
		new WaveConfig // level13
		{
			LevelName = "level13",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// level13's trigger waves are identical to level10's; only the building list
				// differs, pairing Eagle1 with the elf archer boss.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Eagle1, 0, 0, Player.Computer)
                {
				// Both building curves start at 1 and end with (2, 2); only the second number
				// differs, 2 for Eagle1 and 3 for the boss.
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(MonsterKind.ElfArcherBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level14
		{
			LevelName = "level14",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Druid1 takes the slot Ent1 holds in level13, with the same constructor and curve
				// numbers.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Druid1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Eagle1, 0, 0, Player.Computer)
                {
				// Druid1 and ScorpionBoss carry identical curves (1, 3, 1, 1). They are separate
				// entries, so each can be retuned without touching the other.
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(Druid1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 1, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 1, 1),
				},
			},
		},
		
		new WaveConfig // level15
		{
			LevelName = "level15",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// level15's trigger waves repeat level13's exactly; only the building list
				// changes.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.EntSmall, 0, 0, Player.Computer)
                {
				// EntSmall has no alias, and this level is its only appearance in the table.
				new CBTriggerCurve(1, 2, 2, 1),
				},
				new ComputerBuildingTriggerWave(Druid1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level16
		{
			LevelName = "level16",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Druid1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Druid1 leads here with a first curve ending in 2, and Ent1's fourth curve number
				// is 0, the variant level11 introduced.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Eagle1, 0, 0, Player.Computer)
                {
				// Eagle1 appears in level16 only as a building wave, with curve (1, 4, 4, 2).
				new CBTriggerCurve(1, 4, 4, 2),
				},
				new ComputerBuildingTriggerWave(Ent1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level17
		{
			LevelName = "level17",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// level17, level18 and level23 share exactly these trigger waves and differ only
				// in their building lists.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Druid1, 0, 0, Player.Computer)
                {
				// Druid1's curve (1, 4, 4, 1) here becomes (3, 4, 4, 1) in level18, the only
				// change to that entry.
				new CBTriggerCurve(1, 4, 4, 1),
				},
				new ComputerBuildingTriggerWave(Ent1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level18
		{
			LevelName = "level18",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Same trigger waves as level17.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Druid1, 0, 0, Player.Computer)
                {
				// The EntBoss entry below gets two curves through two Add calls in written order:
				// (3, 4, 2, 1), then (4, 4, 2, -1). Swapping the lines swaps the order the wave
				// receives them. The negative last value is passed through unchanged.
				new CBTriggerCurve(3, 4, 4, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.EntBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 4, 2, 1),
				new CBTriggerCurve(4, 4, 2, -1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 4, 2, 1),
				},
			},
		},
		
		
		new WaveConfig // level19
		{
			LevelName = "level19",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// As in level20, Eagle1's curve ends in 1. Druid1 is the second wave, using the
				// zero fourth curve number.
				new CMTriggerCurve(1, 9, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Druid1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Eagle1, 0, 0, Player.Computer)
                {
				// Ant1 returns only as a building wave, with the (1, 3, 2, 2) curve common across
				// the table.
				new CBTriggerCurve(1, 4, 4, 1),
				},
				new ComputerBuildingTriggerWave(Ant1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level20
		{
			LevelName = "level20",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Same trigger numbers as level19, with Ent1 in place of Druid1.
				new CMTriggerCurve(1, 9, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Eagle1, 0, 0, Player.Computer)
                {
				// MastadontBoss uses (3, 3, 10, 1). Its first two numbers are equal, as in the
				// one-step boss entries of level24 and nature20, but its third number is 10 where
				// theirs is 0.
				new CBTriggerCurve(1, 4, 4, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.MastadontBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 10, 1),
				},
			},
		},
		
		new WaveConfig // level21
		{
			LevelName = "level21",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Saw1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// level21, level22 and nature22 hold identical numbers in every list they set.
				// They are still three separate objects, so a balance change must be made in all
				// three.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				// Saw1 (1, 4, 4, 2) and Copter1 (1, 3, 2, 2), repeated literally in level22 and
				// nature22.
				new CBTriggerCurve(1, 4, 4, 2),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level22
		{
			LevelName = "level22",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Saw1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Copy of level21's trigger waves.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				// Copy of level21's building waves.
				new CBTriggerCurve(1, 4, 4, 2),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level23
		{
			LevelName = "level23",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Eagle1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// level23 pairs level17's trigger waves with the building curves (1, 4, 4, 2) and
				// (1, 3, 2, 2), the same numbers level21 uses, applied here to Eagle1 and Ent1.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Eagle1, 0, 0, Player.Computer)
                {
				// Same Eagle1 building curve as level16.
				new CBTriggerCurve(1, 4, 4, 2),
				},
				new ComputerBuildingTriggerWave(Ent1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // level24
		{
			LevelName = "level24",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.ElfArcherBoss, 0, 0, Player.Computer)
                {
				// ComputerMainTriggerWaves is set to an empty list here, so this level adds no
				// main trigger waves. Everything comes from six building waves whose curves step
				// the first two numbers together from 1 to 6, each ending in 0, 1.
				new CBTriggerCurve(1, 1, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.EagleBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.MastadontBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(4, 4, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.EntBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(5, 5, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.Dragon, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(6, 6, 0, 1),
				},
			},
		},
		
		
		new WaveConfig // level nature01
		{
			LevelName = "nature01",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Girl1, 0.95f, 0.2f, 3, 1, 1, Player.Computer)
                {
				// Same numbers as level01 except the fourth constructor number before the owner, 1
				// here and 5 there.
				new CMTriggerCurve(1, 6, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Hammer1, 1, 0.15f,  4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 6, 0, 3, 1),
				},
			}
		},
		
		new WaveConfig // nature02
		{
			LevelName = "nature02",
			
			Waves = new List<Wave>
			{
				new Wave(Hammer1, Player.Computer, 30, 10, 10, 2, 10)
				{
				// The only WaveCurve in the table with nonzero numbers; level03 and nature03 pass
				// all zeros, and the Waves of level09 and level12 have no curve.
				new WaveCurve(6, 10, 0, 1, 4),
				},
			},
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Girl1, 0.8f, 0.2f, 5, 1, 0, Player.Computer)
                {
				// Both nature02 trigger waves pass 0 as their last number before the owner, unlike
				// the other main trigger waves in the table, which pass 1. Both get (2, 5, 0, 2,
				// 1), the curve level02 also uses.
				new CMTriggerCurve(2, 5, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Hammer1, 0.95f, 0.2f,  5, 1, 0, Player.Computer)
                {
				new CMTriggerCurve(2, 5, 0, 2, 1),
				},
			},
			
						
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				// Hammer1 and Copter1 both have curves of the form (1, 1, x, 1), differing only in
				// the third number, 5 versus 15.
				new CBTriggerCurve(1, 1, 5, 1),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 1, 15, 1),
				},
			},
		},
		
		new WaveConfig // nature03
		{
			LevelName = "nature03",
			
			Waves = new List<Wave>
			{
				new Wave(Saw1, Player.Computer, 30, 10, 10, 1, 60)
				{
				// Saw1's Wave gets an all-zero curve, mirroring the Waves of level03.
				new WaveCurve(0, 0, 0, 0, 0),
				},
			},
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Girl1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// These trigger waves carry level03's numbers exactly, with Girl1 and Hammer1 as
				// the kinds.
				new CMTriggerCurve(1, 9, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Hammer1, 0.9f, 0.1f, 4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 9, 0, 2, 0.5f),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				// Copter1's curve (1, 2, 0, 1) passes 0 where Hammer1's passes 5; otherwise the
				// two match.
				new CBTriggerCurve(1, 2, 5, 1),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 0, 1),
				},
			},
		},
		
		new WaveConfig // level nature04
		{
			LevelName = "nature04",
			
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Girl1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// Same trigger numbers as level04 and level05, with Girl1 and Saw1 as the kinds.
				new CMTriggerCurve(1, 9, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Saw1, 0.5f, 0.15f, 4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(0, 0, 0, 0, 0),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
                {
				// SawMachineBoss has equal first two numbers (2, 2), while Girl1's curve spans 1
				// to 4.
				new CBTriggerCurve(1, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SawMachineBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 0, 1),
				},
			},
		},
		
		
		new WaveConfig // level nature05
		{
			LevelName = "nature05",
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Girl1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// nature05's trigger waves are identical to nature04's.
				new CMTriggerCurve(1, 9, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Saw1, 0.5f, 0.15f, 4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(0, 0, 0, 0, 0),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				// Hammer1 and Girl1 share (1, 4, 1, 1), and Copter1 changes only the third number,
				// to 5.
				new CBTriggerCurve(1, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 4, 5, 1),
				},
			},
		},
		
		new WaveConfig // level nature06
		{
			LevelName = "nature06",
				
			Waves = new List<Wave>(),
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Hammer1, 0.95f, 0.15f, 9, 1, 1, Player.Computer)
                {
				// Matches level06's trigger waves except that the first wave passes 0.15f where
				// level06 passes 0.25f.
				new CMTriggerCurve(1, 9, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Saw1, 0.7f, 0.15f, 6, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(2, 6, 0, 0, 1),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				// Same curves, in the same order, as level06's first three building entries, with
				// no boss entry after them.
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 2, 1),
				},
			},
		},
		
		
		new WaveConfig // level nature07
		{
			LevelName = "nature07",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.25f, 3, 1, 1, Player.Computer)
                {
				// Same numbers as level07's Eagle1 wave. The Tank1 wave below has no braces, so it
				// receives no curve.
				new CMTriggerCurve(1, 9, 0, 5, 1),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer),
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
				{
				// A kind may appear in several entries. Hammer1 and Girl1 each occur three times,
				// once for each equal pair of first numbers 1, 2 and 3, and every curve ends in 2,
				// 10. Each is a separate object, so removing one leaves the others in the list.
				new CBTriggerCurve(1, 1, 2, 10),
				},
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
				{
				new CBTriggerCurve(1, 1, 2, 10),
				},
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 2, 10),
				},
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 2, 10),
				},
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
				{
				new CBTriggerCurve(3, 3, 2, 10),
				},
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
				{
				new CBTriggerCurve(3, 3, 2, 10),
				},
			},
		},
		
				
		new WaveConfig // nature08
		{
			LevelName = "nature08",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Ent1, 0.8f, 0.25f, 7, 1, 1, Player.Computer)
                {
				// Same single trigger wave and empty Spells list as level08.
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
	
			
			Spells = new List<SpellWaveConfig>
			{
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Archer1, 0, 0, Player.Computer)
                {
				// Every nature08 building curve ends in (3, 2, 1); Archer1 and Eagle1 start at 1,
				// and Druid1 and Ent1 start at 2.
				new CBTriggerCurve(1, 3, 2, 1),
				},
				new ComputerBuildingTriggerWave(Eagle1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 1),
				},
				new ComputerBuildingTriggerWave(Druid1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 3, 2, 1),
				},
				new ComputerBuildingTriggerWave(Ent1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 3, 2, 1),
				},
			},
		},
		
		new WaveConfig // level nature09
		{
			LevelName = "nature09",
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// A single trigger wave, with curve (1, 9, 0, 2, 2).
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				// Copter1 occurs twice below with different curves, (1, 2, 10, 2) and (1, 5, 5,
				// 1). Both entries stay in the list in written order; the later one does not
				// replace the earlier.
				new CBTriggerCurve(1, 1, 2, 1),
				},
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 10, 2),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SteamTankBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 0, 1),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 5, 5, 1),
				},
			},
		},
		
		new WaveConfig // level nature10
		{
			LevelName = "nature10",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// Same numbers as level10's trigger waves, with Copter1 and Tank1 as the kinds.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
                {
				// Saw1 and Copter1 share (1, 5, 5, 1), and Girl1 uses (1, 3, 2, 1).
				new CBTriggerCurve(1, 3, 2, 1),
				},
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 5, 5, 1),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 5, 5, 1),
				},
			},
		},
		
		new WaveConfig // nature11
		{
			LevelName = "nature11",
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Tank1 passes 0.9f as its first number, where the similar second waves in this
				// table pass 0.8f.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Tank1, 0.9f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},

			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
                {
				// Cannon1 passes 1 as its second number before the owner, like the Bear1 entries
				// of level09 to level11.
				new CBTriggerCurve(1, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(Cannon1, 0, 1, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 5, 2),
				},
			},
		},
		
				
		new WaveConfig // nature12
		{
			LevelName = "nature12",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(MonsterKind.SteamoCopterBoss, 0.95f, 0.25f, 3, 1, 1, Player.Computer)
                {
				// The lead trigger wave uses the copter boss with 0.25f as its second number,
				// where the regular Copter1 leads of nearby levels pass 0.15f.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.SteamoCopterBoss, 0, 0, Player.Computer)
                {
				// Three computer-side boss building waves. All start at 1 and reach 2 in their
				// second number; the cannon and saw bosses pass 10 as the third.
				new CBTriggerCurve(1, 2, 2, 2),
				},
				new ComputerBuildingTriggerWave(MonsterKind.CannonBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 10, 2),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SawMachineBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 2, 10, 1),
				},
			},
			
			HumanBuildingTriggerWaves = new List<HumanBuildingTriggerWave>
			{
				new HumanBuildingTriggerWave(MonsterKind.MastadontBoss, 0, 0, Player.Human)
                {
				// Entries sit in written order, with first curve numbers 3, 2, 1, 2. The table
				// does not sort them, so any ordering by those numbers has to happen wherever the
				// list is read.
				new CBTriggerCurve(3, 3, 5, 2),
				},
				new HumanBuildingTriggerWave(MonsterKind.EntBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(2, 2, 10, 2),
				},
				new HumanBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(1, 1, 5, 4),
				},
				new HumanBuildingTriggerWave(MonsterKind.EagleBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(2, 2, 10, 4),
				},
			},
		},
		
		
		new WaveConfig // nature13
		{
			LevelName = "nature13",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// Same trigger numbers as nature10.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.SteamoCopterBoss, 0, 0, Player.Computer)
                {
				// The copter boss (1, 4, 5, 1) and Saw1 (1, 5, 5, 1) differ only in the second
				// number.
				new CBTriggerCurve(1, 4, 5, 1),
				},
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 5, 5, 1),
				},
			},
		},
		
		new WaveConfig // nature14
		{
			LevelName = "nature14",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(MonsterKind.SteamoCopterBoss, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				// A single boss trigger wave, with the same numbers the second Ent1 or Tank1 waves
				// use elsewhere: (0.8, 0.15, 7, 1, 1) and curve (1, 7, 0, 2, 0.5).
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.SawMachineBoss, 0, 0, Player.Computer)
                {
				// In written order, the first curve numbers run 2, 1, 3, 4. Saw1's (1, 1, 2, 10)
				// has the largest last number on this list.
				new CBTriggerCurve(2, 2, 2, 1),
				},
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 1, 2, 10),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SteamTankBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 0, 1),
				},
				new ComputerBuildingTriggerWave(Ship1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(4, 4, 0, 1),
				},
			},
		},
		
		new WaveConfig // level nature15
		{
			LevelName = "nature15",
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.15f, 3, 1, 1, Player.Computer)
                {
				// Same trigger numbers as nature13.
				new CMTriggerCurve(1, 9, 0, 2, 4),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 2, 0.5f),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.SawMachineBoss, 0, 0, Player.Computer)
                {
				// One building wave; its third number, 35, is the largest third number in any
				// building curve in the table.
				new CBTriggerCurve(1, 4, 35, 1),
				},
			},
		},
		
		new WaveConfig // level nature16
		{
			LevelName = "nature16",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Cannon1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Cannon1 leads here with (1, 9, 0, 2, 2); the Tank1 wave matches nature17's.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				// Copter1 (1, 4, 4, 1) and Tank1 (1, 4, 2, 1) differ only in the third number.
				new CBTriggerCurve(1, 4, 4, 1),
				},
				new ComputerBuildingTriggerWave(Tank1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 4, 2, 1),
				},
			},
		},
		
		new WaveConfig // level nature17
		{
			LevelName = "nature17",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Same trigger waves as nature18.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Cannon1, 0, 0, Player.Computer)
                {
				// Cannon1 takes the (1, 4, 4, 1) curve that Copter1 has in nature16.
				new CBTriggerCurve(1, 4, 4, 1),
				},
				new ComputerBuildingTriggerWave(Tank1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // nature18
		{
			LevelName = "nature18",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Same trigger waves as nature17.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				// Five building waves staged by equal first pairs 1, 1, 2, 3, 4. Hammer1 and Girl1
				// share (1, 1, 1, 15), and 15 is the largest last number in the table. CannonSmall
				// is named directly and appears only here.
				new CBTriggerCurve(1, 1, 1, 15),
				},
				new ComputerBuildingTriggerWave(Girl1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 1, 1, 15),
				},
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 4, 10),
				},
				new ComputerBuildingTriggerWave(MonsterKind.CannonSmall, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 5, 5),
				},
				new ComputerBuildingTriggerWave(Tank1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(4, 4, 4, 5),
				},
			},
		},
		
		new WaveConfig // level nature19
		{
			LevelName = "nature19",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Copter1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Cannon1 is the second wave here, with the zero fourth curve number.
				new CMTriggerCurve(1, 9, 0, 2, 1),
				},
				new ComputerMainTriggerWave(Cannon1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				// Copter1 (1, 4, 4, 1) and Hammer1 (1, 3, 2, 2).
				new CBTriggerCurve(1, 4, 4, 1),
				},
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // nature20
		{
			LevelName = "nature20",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{				
				new ComputerMainTriggerWave(MonsterKind.EagleBoss, 0.3f, 0, 1, 0, 1, Player.Computer),
			},
			
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Computer)
                {
				// EagleBoss appears both as a curveless main trigger wave and as the step-2
				// building wave. The five building curves step their first pair from 1 to 5 with
				// 0, 1 after.
				new CBTriggerCurve(1, 1, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.EagleBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.MastadontBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.EntBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(4, 4, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.Dragon, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(5, 5, 0, 1),
				},
			},
		},
		
		
		new WaveConfig // nature21
		{
			LevelName = "nature21",
			
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{				
				new ComputerMainTriggerWave(MonsterKind.EagleBoss, 0.3f, 0, 1, 0, 1, Player.Computer),
			},
			
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Computer)
                {
				// nature21 shares nature20's single EagleBoss trigger wave. Its computer building
				// list is repeated entry for entry in the human list below.
				new CBTriggerCurve(1, 1, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.ElfArcherBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 1, 3, 5),
				},
				new ComputerBuildingTriggerWave(MonsterKind.EagleBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.Mastadont, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 5, 3),
				},
				new ComputerBuildingTriggerWave(MonsterKind.MastadontBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.Eagle, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 5, 3),
				},
				new ComputerBuildingTriggerWave(MonsterKind.EntBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(4, 4, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.Druid, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(4, 4, 5, 3),
				},
				new ComputerBuildingTriggerWave(MonsterKind.Dragon, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(5, 5, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.Druid, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(5, 5, 5, 3),
				},
			},
			
			HumanBuildingTriggerWaves = new List<HumanBuildingTriggerWave>
			{
				new HumanBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Human)
                {
				// This human list repeats the computer list above exactly in kinds, order and
				// curves, differing only in wave type and owner. Editing one side leaves the other
				// unchanged.
				new CBTriggerCurve(1, 1, 0, 1),
				},
				new HumanBuildingTriggerWave(MonsterKind.ElfArcherBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(1, 1, 3, 5),
				},
				new HumanBuildingTriggerWave(MonsterKind.EagleBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(2, 2, 0, 1),
				},
				new HumanBuildingTriggerWave(MonsterKind.Mastadont, 0, 0, Player.Human)
                {
				new CBTriggerCurve(2, 2, 5, 3),
				},
				new HumanBuildingTriggerWave(MonsterKind.MastadontBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(3, 3, 0, 1),
				},
				new HumanBuildingTriggerWave(MonsterKind.Eagle, 0, 0, Player.Human)
                {
				new CBTriggerCurve(3, 3, 5, 3),
				},
				new HumanBuildingTriggerWave(MonsterKind.EntBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(4, 4, 0, 1),
				},
				new HumanBuildingTriggerWave(MonsterKind.Druid, 0, 0, Player.Human)
                {
				new CBTriggerCurve(4, 4, 5, 3),
				},
				new HumanBuildingTriggerWave(MonsterKind.Dragon, 0, 0, Player.Human)
                {
				new CBTriggerCurve(5, 5, 0, 1),
				},
				new HumanBuildingTriggerWave(MonsterKind.Druid, 0, 0, Player.Human)
                {
				new CBTriggerCurve(5, 5, 5, 3),
				},
			},
		},
		
		
		new WaveConfig // nature22
		{
			LevelName = "nature22",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Saw1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Identical to level21 and level22.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				// Same building curves as level21.
				new CBTriggerCurve(1, 4, 4, 2),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 2, 2),
				},
			},
		},
		
		new WaveConfig // nature23
		{
			LevelName = "nature23",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Saw1, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Same trigger waves as nature22.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(Tank1, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.HammerBoss, 0, 0, Player.Computer)
                {
				// Six building steps, one per equal pair from 1 to 6. The boss kinds are written
				// out, and Ship1 closes the series with (6, 6, 5, 3).
				new CBTriggerCurve(1, 1, 5, 10),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SteamoCopterBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 5, 3),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SawMachineBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 5, 3),
				},
				new ComputerBuildingTriggerWave(MonsterKind.CannonBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(4, 4, 0, 1),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SteamTankBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(5, 5, 0, 1),
				},
				new ComputerBuildingTriggerWave(Ship1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(6, 6, 5, 3),
				},
			},
		},
		
		new WaveConfig // nature24
		{
			LevelName = "nature24",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(MonsterKind.SawMachineBoss, 0.95f, 0.15f,  3, 1, 1, Player.Computer)
                {
				// Uses nature23's trigger numbers unchanged but puts the saw and tank bosses in
				// place of Saw1 and Tank1.
				new CMTriggerCurve(1, 9, 0, 2, 2),
				},
				new ComputerMainTriggerWave(MonsterKind.SteamTankBoss, 0.8f, 0.15f, 7, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 7, 0, 0, 0.5f),
				},
			},
			
			
			 ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.HammerBoss, 0, 0, Player.Computer)
                {
				// Ten building waves, not in step order. HammerBoss and SteamoCopterBoss each
				// appear twice with different curves, and the separate entries all remain in the
				// list.
				new CBTriggerCurve(1, 1, 10, 10),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SteamoCopterBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 25, 3),
				},
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 5, 10),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SawMachineBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(3, 3, 25, 3),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 15, 3),
				},
				new ComputerBuildingTriggerWave(MonsterKind.CannonBoss, 0, 0, Player.Computer)
                       {
				new CBTriggerCurve(4, 4, 15, 3),
				},
				new ComputerBuildingTriggerWave(MonsterKind.HammerBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 10, 5),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SteamTankBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(5, 5, 15, 3),
				},
				new ComputerBuildingTriggerWave(MonsterKind.SteamoCopterBoss, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 2, 20, 3),
				},
				new ComputerBuildingTriggerWave(Ship1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(6, 6, 10, 3),
				},
			},
		},
		
		
		new WaveConfig // demo01
		{
			LevelName = "demo01",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Ant1, 0.95f, 0.2f, 3, 1, 1, Player.Computer)
                {
				// The ScorpionBoss trigger wave has no braces and gets no curve. The ElfArcherBoss
				// building wave and the Tornado spell below have none either, and the spell's -20
				// goes to its constructor as written.
				new CMTriggerCurve(1, 6, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Archer1, 0.9f, 0.15f,  4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 6, 0, 1, 1),
				},
				new ComputerMainTriggerWave(MonsterKind.ScorpionBoss, 0.5f, 0.15f, 1, 1, 1, Player.Computer),
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.ElfArcherBoss, 1, 1, Player.Computer),
			},
			
			ComputerBuildingTriggerSpells = new List<ComputerBuildingTriggerSpells>
			{
				new ComputerBuildingTriggerSpells(SpellKind.Tornado, -20, Player.Computer),
			},
		},
		
		new WaveConfig // demo02
		{
			LevelName = "demo02",
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				//Monsters
				new ComputerMainTriggerWave(Ant1, 0.95f, 0.2f, 3, 1, 1, Player.Computer)
                {
				// Ant1 matches demo01; Archer1 passes 1 as its first number where demo01 passes
				// 0.9f.
				new CMTriggerCurve(1, 6, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Archer1, 1, 0.15f,  4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 6, 0, 1, 1),
				},
			},
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(MonsterKind.ElfArcherBoss, 0, 0, Player.Computer)
                {
				// These curves repeat level04's Archer1 and Bear1 building numbers, with the elf
				// archer boss in Archer1's place.
				new CBTriggerCurve(1, 4, 1, 1),
				},
				new ComputerBuildingTriggerWave(Bear1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 4, 2, 0.5f),
				},
			},
		},
		
		new WaveConfig // demo03
		{
			LevelName = "demo03",
			
			//Monsters
			ComputerMainTriggerWaves = new List<ComputerMainTriggerWave>
			{
				new ComputerMainTriggerWave(Hammer1, 0.95f, 0.2f, 3, 1, 1, Player.Computer)
                {
				// Girl1 is listed twice with identical arguments and curves. Both entries are kept
				// as separate objects, so deleting one changes this level's setup.
				new CMTriggerCurve(1, 6, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Girl1, 1, 0.15f,  4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 6, 0, 1, 1),
				},
				new ComputerMainTriggerWave(Girl1, 1, 0.15f,  4, 1, 1, Player.Computer)
                {
				new CMTriggerCurve(1, 6, 0, 1, 1),
				},
			},
			
			
			HumanBuildingTriggerWaves = new List<HumanBuildingTriggerWave>
			{
				new HumanBuildingTriggerWave(MonsterKind.ScorpionBoss, 0, 0, Player.Human)
                {
				// The human bosses are staged at equal pairs 1, 2 and 3, each with third number 3;
				// ScorpionBoss ends in 2 and the others in 1.
				new CBTriggerCurve(1, 1, 3, 2),
				},
				new HumanBuildingTriggerWave(MonsterKind.MastadontBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(2, 2, 3, 1),
				},
				new HumanBuildingTriggerWave(MonsterKind.EntBoss, 0, 0, Player.Human)
                {
				new CBTriggerCurve(3, 3, 3, 1),
				},
			},
			HumanBuildingTriggerSpells = new List<HumanBuildingTriggerSpells>
			{
				new HumanBuildingTriggerSpells(SpellKind.Tornado, 0, Player.Human)
                {
				// The human spell list uses the same three-number CBTriggerSpellCurve as the
				// computer-side spell list in level04.
				new CBTriggerSpellCurve(1, 1, 0),
				},
			},
			
			
			ComputerBuildingTriggerWaves = new List<ComputerBuildingTriggerWave>
			{
				new ComputerBuildingTriggerWave(Hammer1, 0, 0, Player.Computer)
                {
				// Tank1 and Cannon1 each get two curves in written order. The second, (3, 3, -3,
				// -1), carries negative numbers that are passed through unchanged.
				new CBTriggerCurve(1, 4, 2, 1),
				},
				new ComputerBuildingTriggerWave(Copter1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 4, 3, 1),
				},
				new ComputerBuildingTriggerWave(Saw1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(1, 3, 3, 1),
				},
				new ComputerBuildingTriggerWave(Tank1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 3, 3, 1),
				new CBTriggerCurve(3, 3, -3, -1),
				},
				new ComputerBuildingTriggerWave(Cannon1, 0, 0, Player.Computer)
                {
				new CBTriggerCurve(2, 3, 3, 1),
				new CBTriggerCurve(3, 3, -3, -1),
				},
			},
		},
		
	};
	
	/// <summary>
	/// Linear lookup by name. It compares each LevelName to name with C#'s string equality, which
	/// is ordinal and case-sensitive. GetConfig("level03") returns the third entry, while "Level03"
	/// or "level3" match nothing and yield default(WaveConfig), which is null if WaveConfig is a
	/// class. Callers must handle that no-match result.
	/// </summary>
	public static WaveConfig GetConfig(string name)
    {
        // FirstOrDefault stops at the first match, so a late name such as "demo03" is compared
        // against all 50 entries before it. If two entries ever shared a LevelName, the later one
        // could never be returned.
        return Waves.FirstOrDefault(x => x.LevelName == name);
    }

	
	/// <summary>
	/// Factory that passes its three arguments to the SpellWaveConfig constructor and returns the
	/// result. The method shares its name with the type it builds, but in type positions such as
	/// the return type or after new, C# resolves the name to the type, so the body does not call
	/// itself.
	/// </summary>
	public static SpellWaveConfig SpellWaveConfig(SpellKind spellKind, float startTime, float interval)
    {
        // Each call builds a new object; nothing is cached or added to any config's Spells list,
        // so the caller must place the result where it is needed.
        return new SpellWaveConfig(spellKind, startTime, interval);
    }
}
