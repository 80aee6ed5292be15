/*
 * Base component for level scripts. Start waits until game logic reports the game has started,
 * then calls the subclass's StartScenario. Subclasses build their scenario by chaining the helpers
 * here as coroutines: polling waits, spawns and waves whose level comes from the campaign setup,
 * dialogs, hero respawn, and the lose and win flow. In the win flow PreWin must run first and
 * schedules Win after a delay. Shared state is the set of monsters already reported dead and the
 * hero field refreshed on resurrection. Nearly all game state is read from the global The and
 * Session objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class NativeScenario : MonoBehaviour
{
    protected const int Endless = 100000000;
    /// <summary>
    /// Set to the newly spawned hero when DefaultLoseCondition resurrects the local player.
    /// </summary>
    protected Monster hero;
    /// <summary>
    /// Holds monsters that IsDeadOnce has already reported, so that each death is reported only
    /// once.
    /// </summary>
    private readonly HashSet<Monster> deadMonsters = new HashSet<Monster>();
    /// <summary>
    /// Both player properties default to null; subclasses override them to supply initial progress.
    /// </summary>
    public virtual InitialProgress HumanPlayer
    {
        get { return null; }
    }

    public virtual InitialProgress ComputerPlayer
    {
        get { return null; }
    }

    /// <summary>
    /// Result is 1, plus the global value for the session's difficulty level, plus the optional
    /// per-level base value, plus the optional per-level value for this difficulty. Example: global
    /// 0.2, base 0.1 and per-difficulty -0.05 give 1.25. A level missing from PerLevel gets only 1
    /// plus the global value.
    /// </summary>
    protected float DifficultyParam(DifficultySetting ds)
    {
        var dl = Session.sessionPlayer.DifficultyLevel;

        // Despite its name, this holds the current level's name, which is the key into PerLevel.
        var sDifficulty=Session.CurrentLevel.Name;
        var paramsProvider = DifficultyLevelsSetup.DifficultyLevels[dl];
        var ans = 1 + paramsProvider.Get(ds);

        if (DifficultyLevelsSetup.PerLevel.ContainsKey(sDifficulty))
        {
            if (DifficultyLevelsSetup.PerLevel[sDifficulty].BaseConfig != null)
                ans += DifficultyLevelsSetup.PerLevel[sDifficulty].BaseConfig.Get(ds);
            if (DifficultyLevelsSetup.PerLevel[sDifficulty].PerLevel != null &&DifficultyLevelsSetup.PerLevel[sDifficulty].PerLevel.ContainsKey(dl))
                ans += DifficultyLevelsSetup.PerLevel[sDifficulty].PerLevel[dl].Get(ds);
        }
		return ans;
    }

    /// <summary>
    /// Runs the scenario start through a coroutine so StartScenario is not called until the game
    /// has started. Until then it checks once per frame.
    /// </summary>
    protected void Start()
    {
        StartCoroutine(StartScenarioCoroutine());
    }

    IEnumerator StartScenarioCoroutine()
    {
        while (!The.gameLogic.GameStarted)
        {
            yield return null;
        }
        StartScenario();
    }

    protected abstract void StartScenario();

    /// <summary>
    /// Guards first. A detected hack logs and refuses, and a second call or an already ended game
    /// does nothing. It then marks PreWin as called, blocks spawning for every player, turns off
    /// wave spells, makes the living local hero invulnerable and kills the local player's enemies
    /// that are monsters without the Invul category. After collecting resources and recording and
    /// saving the session win, it schedules Win.
    /// </summary>
    public void PreWin()
    {
        if (GameLogic.WasHacked)
        {
            Debug.LogError("Cannot finish level when hacking detected");
            return;
        }
        if (The.gameLogic.PreWinCalled || The.gameLogic.GameEnded)
        {
            return;
        }
        The.gameLogic.PreWinCalled = true;
        The.ui.SetGoal("win_goa_01");
        foreach (var p in The.Players.players)
        {
            The.gameLogic.DisallowSpawn(p.Key);
        }
        The.gameLogic.AllowWaveSpells = false;
        if (Monster.IsAlive(The.Players.Local.Hero))
        {
            The.Players.Local.Hero.attackable.SetInvul();
        }
        // Copies the enemies to an array first, so the loop never walks a collection that the Die
        // calls might change.
        foreach (var enemy in The.Cells.GetEnemies(The.Players.Local).ToArray())
        {
            if (enemy.monster != null && !enemy.HasCategory(UnitCategory.Invul))
            {
                enemy.monster.Die(5);
            }
        }
        GameLogic.CollectAllResources();
        // Invoke finds Win by its string name and calls it 120 seconds later. Renaming Win would
        // break this without a compile error.
        Invoke("Win", 120);
        Session.SessionWin();
        Session.SoftSave();
    }

    /// <summary>
    /// Still finishes the level when PreWin was skipped, only logging an error. Once the game has
    /// ended it does nothing.
    /// </summary>
    public void Win()
    {
        if (!The.gameLogic.PreWinCalled)
        {
            Debug.LogError("PreWin was not called");
        }
        if (!The.gameLogic.GameEnded)
        {
            Session.FinishLevel(FinishState.Win);
        }
    }

    public void Lose()
    {
        if (!The.gameLogic.GameEnded)
        {
            Session.FinishLevel(FinishState.Lose);
        }
    }

    /// <summary>
    /// In a network game the loser is handed to the network logic. Offline, the result is from the
    /// local side: losing as the local player gives Lose, and any other player losing gives Win.
    /// </summary>
    public void Lose(PlayerClass player)
    {
        if (!The.gameLogic.GameEnded)
        {
            if (NetworkLogic.IsNetworkGame())
            {
                The.networkLogic.SetLoser(player);
            }
            else
            {
                Session.FinishLevel(player == The.Players.Local ? FinishState.Lose : FinishState.Win);
            }
        }
    }

    /// <summary>
    /// Returns null once the game has ended. Otherwise the spawn level is the forced one, the
    /// campaign-detected one, or none.
    /// </summary>
    public Monster Spawn(MonsterKind monsterKind, PlayerClass player, Node node = null, bool idle = false,
                         int? forceLevel = null, bool checkAllowSpawn = true)
    {
        if (!The.gameLogic.GameEnded)
        {
            return The.gameLogic.AddMonster(player, monsterKind, node, idle,
                                            GetMonsterWaveLevel(player.player, monsterKind, forceLevel), checkAllowSpawn);
        }
        return null;
    }

    public Monster Spawn(MonsterKind monsterKind, Player playerEnum, Node node = null, bool idle = false,
                         int? forceLevel = null, bool checkAllowSpawn = true)
    {
        var player = The.Players.GetPlayer(playerEnum);
        // The level is resolved here and passed on as forceLevel, so the other overload uses it
        // unchanged.
        return Spawn(monsterKind, player, node, idle, GetMonsterWaveLevel(playerEnum, monsterKind, forceLevel),checkAllowSpawn);
    }

    public Monster SpawnHero(Player player, Node spawn = null)
    {
        var pc = The.Players.GetPlayer(player);
        return pc.AddHero(spawn);
    }

    /// <summary>
    /// Null always counts as dead. A dead monster returns true only on the first call and false on
    /// every later call. A second WaitForDeath on the same monster therefore never finishes.
    /// </summary>
    public bool IsDeadOnce(Monster monster)
    {
        if (monster == null)
        {
            return true;
        }
        if (!deadMonsters.Contains(monster) && !monster.IsAlive())
        {
            deadMonsters.Add(monster);
            return true;
        }
        return false;
    }

    protected IEnumerator WaitForDeath(Monster enemy)
    {
        while (!IsDeadOnce(enemy))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Keeps waiting while there is no local hero. It ends once the hero's graph position is within
    /// distance of the node.
    /// </summary>
    protected IEnumerator WaitForHeroAppearsAt(Node ambushPoint, float distance)
    {
        while (The.Players.Local.Hero == null || Vector3.Distance(ambushPoint.transform.position, The.Players.Local.Hero.graphTraveler.GetGraphPosition()) > distance)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The opposite wait: it ends when the hero exists and is at least distance away from the node.
    /// </summary>
    protected IEnumerator WaitForHeroMovedFrom(Node waitPoint, float distance)
    {
        while (The.Players.Local.Hero == null || Vector3.Distance(waitPoint.transform.position, The.Players.Local.Hero.graphTraveler.GetGraphPosition()) < distance)
        {
            yield return null;
        }
    }

    protected IEnumerator WaitForHeroAppearsAt(Monster monster, float distance)
    {
        while (!IsHeroInDistance(monster, distance))
        {
            yield return null;
        }
    }

    /// <summary>
    /// False while the local hero is missing. The distance bound is inclusive.
    /// </summary>
    internal static bool IsHeroInDistance(Monster monster, float distance)
    {
        return The.Players.Local.Hero != null && Vector3.Distance(monster.graphTraveler.GetGraphPosition(), The.Players.Local.Hero.graphTraveler.GetGraphPosition()) <= distance;
    }

    /// <summary>
    /// Ends either when the timer runs out or when the hero comes into range, and the caller cannot
    /// tell which happened.
    /// </summary>
    protected IEnumerator WaitForHeroAppearsAtWithTimeout(Monster monster, float distance, float timeout)
    {
        var timer = new Timer(timeout);
        while (!timer.IsEnded() && (The.Players.Local.Hero == null || Vector3.Distance(monster.graphTraveler.GetGraphPosition(), The.Players.Local.Hero.graphTraveler.GetGraphPosition()) > distance))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Measures the unit's attackable position rather than its graph position and checks every 0.1
    /// seconds. The distance is computed before the loop, so a unit already in range ends the wait
    /// at once.
    /// </summary>
    protected IEnumerator WaitForUnitAppearsAt(Monster monster,Node ambushPoint, float distance)
    {
        var d = Vector3.Distance(ambushPoint.transform.position, monster.attackable.Position);
        while (monster != null && d > distance)
        {
            d = Vector3.Distance(ambushPoint.transform.position, monster.attackable.Position);
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected IEnumerator WaitForUnitMovedFrom(Monster monster, Node waitPoint, float distance)
    {
        while (monster != null && Vector3.Distance(waitPoint.transform.position, monster.graphTraveler.GetGraphPosition()) < distance)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Checks once per second whether any unit of the kind, owned by any player, is strictly closer
    /// than distance to the local hero. It also ends, with no way to tell the cases apart, as soon
    /// as the hero is missing or dead.
    /// </summary>
    protected IEnumerator WaitForHeroAppearsWith(MonsterKind monster, float distance)
    {
        while (true)
        {
            if (The.Players.Local.Hero == null || !The.Players.Local.Hero.IsAlive()) yield break;
            foreach (var unit in The.Cells.GetAllUnits())
            {
                if (unit.monster == null)
                    continue;
                if (monster == unit.monster.MonsterKind && Vector3.Distance(unit.graphTraveler.GetGraphPosition(), The.Players.Local.Hero.graphTraveler.GetGraphPosition()) < distance)
                {
                    yield break;
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    #region resources

    IEnumerator WaitForResourcesCoroutine(ResourceType resourceType, int p)
    {
        while (!IfResourcesAvailable(resourceType, p))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Starts the wait as its own coroutine and returns its handle, so a scenario can yield on it
    /// directly.
    /// </summary>
    public YieldInstruction WaitForResources(ResourceType resourceType, int p)
    {
        return StartCoroutine(WaitForResourcesCoroutine(resourceType, p));
    }

    #endregion
    public YieldInstruction WaitForBuildingDestruction(Player player, BuildingRole kind)
    {
        return StartCoroutine(WaitForBuildingDestructionCoroutine(player, kind));
    }

    public YieldInstruction DefaultWinCondition()
    {
        return StartCoroutine(DefaultWinConditionCoroutine());
    }

    /// <summary>
    /// Ends at once when the computer has no main building. Otherwise it waits for that building to
    /// fall or for a cheat ending, then keeps waiting until the local hero is alive.
    /// </summary>
    IEnumerator DefaultWinConditionCoroutine()
    {
        var main = The.gameLogic.FindAnyBuilding(Player.Computer, BuildingRole.Main);
        if (main == null)
        {
            yield break;
        }
        while (Building.IsAlive(main) && !The.gameLogic.GameEndedWithCheats)
        {
            yield return null;
        }
        while (!Monster.IsAlive(The.Players.Local.Hero))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Ends at once if the player has no building with that role at the start. Otherwise it waits
    /// until no building of that role remains, not just until the first one found is gone.
    /// </summary>
    IEnumerator WaitForBuildingDestructionCoroutine(Player player, BuildingRole kind)
    {
        var initial = The.gameLogic.FindAnyBuilding(player, kind);
        if (initial == null)
        {
            yield break;
        }
        while (The.gameLogic.FindAnyBuilding(player, kind) != null)
        {
            yield return null;
        }
    }

    public bool IfResourcesAvailable(ResourceType resourceType, int p)
    {
        return true;
    }

    /// <summary>
    /// Only delays anything when yielded from inside a coroutine.
    /// </summary>
    public YieldInstruction Delay(float seconds)
    {
        return new WaitForSeconds(seconds);
    }

    /// <summary>
    /// Checks every frame and ends on the first frame the player owns no units.
    /// </summary>
    protected IEnumerator WaitForNoUnits(Player playerEnum)
    {
        var player = The.Players.GetPlayer(playerEnum);
        while (true)
        {
            if (The.Cells.GetAllUnitsForPlayer(player).FirstOrDefault() == null)
                yield break;
            yield return null;
        }
    }

protected IEnumerator WaitForNoHero(Player playerEnum)
    {
        var player = The.Players.GetPlayer(playerEnum);
	    while (player.Hero != null)
	    {
		    yield return null;
	    }
    }

    public void PlayAudio(AudioClip clip)
    {
        NGUITools.PlaySound(clip);
    }

    /// <summary>
    /// Counts only non-null entries in the player's unit list.
    /// </summary>
    public int GetUnitCount(Player player)
    {
        var q = 0;
		foreach (var a in The.Cells.GetAllUnitsForPlayer(The.Players.GetPlayer(player)))
        q+= a!=null?1:0;
        return q;
    }

    public void Cast(SpellKind spell, Player playerEnum, Attackable target = null, bool consumeResources = false)
    {
        var player = The.Players.GetPlayer(playerEnum);
        player.Cast(spell, target, consumeResources);
    }

    /// <summary>
    /// Always spawns for the computer player.
    /// </summary>
    public Coroutine Wave(MonsterKind monster, int count, float delay)
    {
        return StartCoroutine(WaveCoroutine(monster, count, delay));
    }

    /// <summary>
    /// Waits after every spawn, including the last. Example: count 3 and delay 2 spawn at 0, 2 and
    /// 4 seconds, and the coroutine ends at 6.
    /// </summary>
    protected IEnumerator WaveCoroutine(MonsterKind monster, int count, float delay)
    {
        var player = Player.Computer;
        var i = 0;
        while (i < count)
        {
            Spawn(monster, player);
            yield return Delay(delay);
            i++;
        }
    }

    /// <summary>
    /// Checks all of the player's units every half second and ends once one is a monster of the
    /// given kind.
    /// </summary>
    protected IEnumerator WaitForUnitAppears(Player player, MonsterKind unitKind)
    {
        while (true)
        {
            foreach (var unit in The.Cells.GetAllUnitsForPlayer(The.Players.GetPlayer(player)))
            {
                if (unit.monster == null)
                    continue;
                if (unitKind == unit.monster.MonsterKind)
                {
                    yield break;
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// A forced level always wins. Otherwise campaign games look up the level from the campaign,
    /// player, kind and level index, and other game types return null.
    /// </summary>
    private int? GetMonsterWaveLevel(Player player, MonsterKind monsterKind,int? forceLevel=null)
    {
        if (forceLevel != null)
            return forceLevel;
        return Session.GameType == GameType.Campaign
            ? The.gameLogic.DetectMonsterLevel(Session.CurrentCampaignConfig.Campaign, player,
                monsterKind, Session.CurrentLevel.Index)
            : (int?)null;
    }

    /// <summary>
    /// The level is resolved once before the loop, so every monster in the wave shares it.
    /// </summary>
    protected IEnumerator SpawnWave(MonsterKind monsterKind, Player player,float delayBetween=0,int count=1,Node spawn = null,int? forceLevel=null)
    {
        var level = GetMonsterWaveLevel(player, monsterKind, forceLevel);
        var i = 0;
        // A count of 0 spawns without end. Example: count 3 runs with i at 0, 1 and 2.
        while (i < count || count==0)
        {
            var lvl = level;
            Spawn(monsterKind,player,spawn,idle:false,forceLevel:lvl);
            yield return new WaitForSeconds(delayBetween);
            i++;
        }
    }
    /// <summary>
    /// Same loop as SpawnWave, but each monster that actually spawned switches to simple AI and has
    /// its AI enabled. A null result, once the game has ended, is skipped.
    /// </summary>
    protected IEnumerator SpawnSimpleWave(MonsterKind monsterKind, Player player,int delayBetween=0,int count=1,Node spawn = null)
    {
        var level = GetMonsterWaveLevel(player, monsterKind);
        var i = 0;
        while (i < count || count==0)
        {
            var lvl = level;
            var m=Spawn(monsterKind,player,spawn,idle:false,forceLevel:lvl);
            if (m != null)
            {
                m.SetSimpleAi();
                m.ai.Enable();
            }
            yield return new WaitForSeconds(delayBetween);
            i++;
        }
    }

    /// <summary>
    /// Pairs a monster kind with its owning player for the SpawnWave overload that takes a start
    /// delay.
    /// </summary>
    protected class WaveInfo
    {
        public MonsterKind MonsterKind;
        public PlayerClass Player;

        public WaveInfo(MonsterKind monsterKind, PlayerClass player)
        {
            this.MonsterKind = monsterKind;
            Player = player;
        }
    }

    protected void Follow(Transform target)
    {
        The.ui.CameraFollow(target, 1, 2);
    }

    /// <summary>
    /// Stops the whole list when the time scale is above 3, checked before and after each dialog,
    /// or when a dialog was skipped. The pause follows every dialog, including the last.
    /// </summary>
    protected IEnumerator ShowDialogsList(float delayBetweenFrazes, params DialogConfig[] dialogs)
    {
        foreach (var dialogConfig in dialogs)
        {
            if (Time.timeScale>3)
                yield break;
            yield return StartCoroutine(ShowDialogCoroutine(dialogConfig));
            if (dialogConfig.WasSkipped || Time.timeScale>3)
            {
                yield break;
            }
            yield return new WaitForSeconds(delayBetweenFrazes);
        }
    }

    protected YieldInstruction ShowDialog(DialogConfig config, bool closeOthers = false)
    {
        return StartCoroutine(ShowDialogCoroutine(config, closeOthers));
    }

    IEnumerator ShowDialogCoroutine(DialogConfig config, bool closeOthers = false)
    {
        // A dialog whose session is already closed is dropped without showing.
        if (config.Session != null && Dialogs.singleton.ClosedSessions.Contains(config.Session))
        {
            yield break;
        }
        if (closeOthers)
        {
            // The open dialogs are copied first, so closing them cannot disturb the loop. Without
            // closeOthers the new dialog waits until none are showing.
            var dialogsCopy = new List<Dialog>(Dialogs.singleton.dialogs);
            foreach (var dialog in dialogsCopy)
            {
                dialog.Close();
            }
        }
        else
        {
            yield return StartCoroutine(WaitForDialogClose());
        }
        yield return Dialogs.singleton.Show(Dialogs.MakeSimple(config));
    }

    protected IEnumerator WaitForDialogClose()
    {
        while (Dialogs.singleton.Showed)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Wait when unit will loose some health.
    /// </summary>
    /// <param name="hp"> 
    /// value in range [0,1]
    /// eg.  0.7 - 70%
    /// </param>
    protected IEnumerator WaitForUnitHpLessPercent(Attackable unit, float hp)
    {
        // Also ends when the unit is no longer alive.
        while (Attackable.IsAlive(unit) && unit.HpPercent > hp)
        {
            yield return null;
        }
    }
    /// <summary>
    /// Has no alive check. It ends only when the HP percent reaches hp.
    /// </summary>
    protected IEnumerator WaitForUnitHpMorePercent(Attackable unit, float hp)
    {
        while (unit.HpPercent < hp)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Wait when unit will loose some energy.
    /// </summary>
    /// <param name="energy"> 
    /// value in range [0,1]
    /// eg.  0.7 - 70%
    /// </param>
    protected IEnumerator WaitForUnitEnergyLessPercent(Attackable unit, float energy)
    {
        // Has no alive check. It ends once the energy percent is at or below energy.
        while (unit.EnergyPercent > energy)
        {
            yield return null;
        }
    }

    protected IEnumerator WaitForUnitEnergyMorePercent(Attackable unit, float energy)
    {
        while (unit.EnergyPercent < energy)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Snaps the requested point to the nearest position on the local hero's graph, searching
    /// leftward, and creates the prefab there. The drop is then initialized and added to that
    /// position's edge. The prefab must carry a WeaponDrop component.
    /// </summary>
    protected WeaponDrop DropWeapon(SpellKind spellKind, Vector3 whereToDrop, Transform prefab)
    {
        var pos = The.Players.Local.HeroGraph.GetNearestPosition(whereToDrop, GraphDirection.Left);
        var dropInstance = (Instantiate(prefab, pos.GetGraphPosition(), Quaternion.identity) as Transform);
        var drop = dropInstance.GetComponent<WeaponDrop>();
        drop.ManualStart(pos, spellKind);
        pos.Edge.AddObject(drop);
        return drop;
    }

    /// <summary>
    /// Fire and forget: the wave runs in its own coroutine and the caller gets no handle.
    /// </summary>
    protected void SpawnWave(WaveInfo wave, float startDelay, int monsterCount, float delayBetweenMonsters)
    {
        StartCoroutine(SpawnWaveCoroutine(wave, startDelay, monsterCount, delayBetweenMonsters));
    }

    IEnumerator SpawnWaveCoroutine(WaveInfo wave, float startDelay, int monsterCount, float delayBetweenMonsters)
    {
        yield return new WaitForSeconds(startDelay);
        var level = GetMonsterWaveLevel(wave.Player.player, wave.MonsterKind);
        var i = 0;
        while (i < monsterCount)
        {
            var lvl = level;
            Spawn(wave.MonsterKind, wave.Player,forceLevel: lvl);
            // With no positive delay there is no yield, so the whole wave spawns in one frame.
            // Example: monsterCount 5 and delay 0 spawn all five at once.
            if (delayBetweenMonsters > 0)
            {
                yield return Delay(delayBetweenMonsters);
            }
            i++;
        }
    }

    protected YieldInstruction WaitForTierResearch(int tierNumber)
    {
        return StartCoroutine(WaitForTierResearching(tierNumber));
    }
    protected YieldInstruction WaitForUnitResearched(MonsterKind monsterKind)
    {
        return StartCoroutine(WaitForUnitResearchedCoroutine(monsterKind));
    }
    protected YieldInstruction WaitForUnitResearching(MonsterKind monsterKind)
    {
        return StartCoroutine(WaitForUnitResearchingCoroutine(monsterKind));
    }
    /// <summary>
    /// The research waits all poll once per physics step.
    /// </summary>
    IEnumerator WaitForUnitResearchedCoroutine(MonsterKind monsterKind)
    {
        while (!The.Players.Local.IsMonsterResearched(monsterKind))
        {
            yield return new WaitForFixedUpdate();
        }
    }
    IEnumerator WaitForUnitResearchingCoroutine(MonsterKind monsterKind)
    {
        while (!The.Players.Local.IsMonsterResearching(monsterKind))
        {
            yield return new WaitForFixedUpdate();
        }
    }

    protected YieldInstruction WaitForSpellResearch(SpellKind spellKind)
    {
        return StartCoroutine(WaitForSpellResearching(spellKind));
    }

    IEnumerator WaitForSpellResearching(SpellKind spellKind)
    {
        while (!The.Players.Local.IsSpellResearched(spellKind))
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Ends as soon as a tier research is under way, or once the current tier already reaches
    /// tierNumber. Example: at tier 1 with target 2, starting a tier research ends the wait before
    /// it finishes.
    /// </summary>
    IEnumerator WaitForTierResearching(int tierNumber)
    {
        while (!The.Players.Local.IsTierReserching() && The.Players.Local.GetCurrentTier() < tierNumber)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    protected YieldInstruction WaitForTier(int i)
    {
        return StartCoroutine(WaitForTierCoroutine(i));
    }

    /// <summary>
    /// Unlike the research wait, this ends only when the current tier actually reaches i.
    /// </summary>
    IEnumerator WaitForTierCoroutine(int i)
    {
        while (The.Players.Local.GetCurrentTier() < i)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Waits when userwill buld somethig new or start research
    /// </summary>
    protected IEnumerator WaitForAnyBuildingAtSlotOrQueued(BuildingSpawn slot)
    {
        // Ends when the slot has a building or its listener has anything queued.
        while (slot.building == null && !slot.listener.IsAnythingInQueue())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Wait while you will destruct smth on position
    /// </summary>
    protected IEnumerator WaitForBuildingDestructedAtSlot(BuildingSpawn slot)
    {
        // Ends at once if the slot is already empty.
        while (slot.building != null)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Cast spell to hero within range.
    /// </summary>
    public  IEnumerator CastSpellByHero(Monster hero, SpellKind spellKind)
    {
        // A hero without this spell ends the coroutine without casting.
        var spell = hero.SpellContainer.Get(spellKind);
        if (spell == null)
            yield break;
        hero.SpellContainer.Enqueue(spell);
        // After queuing the spell it waits until the spell is casting or cooling down, or the hero
        // dies. ToggleCast is then called in every one of those cases.
        while (spell.spellState != SpellState.Casting && spell.spellState != SpellState.Cooldown && hero.IsAlive())
        {
            yield return null;
        }
        spell.ToggleCast();
    }

    /// <summary>
    /// Empty hook that subclasses may override.
    /// </summary>
    public virtual void OnGuiStart()
    {
    }

    /// <summary>
    /// Each part is optional: wave config by level name, plus skirmish AI and computer hero respawn
    /// when the campaign settings for this level index enable them.
    /// </summary>
    protected void StartWaves()
    {
        var waveConfig = WavesSetup.GetConfig(Session.CurrentLevel.Name);
        if (waveConfig != null)
        {
            The.gameLogic.waves.StartWaves(waveConfig);
        }
        if (CampaignAiSetup.ComputerSkirmishAiEnabled[Session.CurrentCampaignConfig.Campaign].GetIntValue(Session.CurrentLevel.Index) >= 1)
        {
            The.gameLogic.AddSkirmishAI(The.Players.Computer, new SkirmishConfig
            {
                InitialTier = CampaignAiSetup.ComputerSkirmishAiInitalTier[Session.CurrentCampaignConfig.Campaign].GetValue(Session.CurrentLevel.Index),
                MaxAllowedTier = CampaignAiSetup.ComputerSkirmishAiMaxTier[Session.CurrentCampaignConfig.Campaign].GetValue(Session.CurrentLevel.Index),
                WoodCrystalsRatio = Session.CurrentCampaignConfig.ComputerSkirmishWoodCrustalsRatio.GetValue(Session.CurrentLevel.Index)
            });
        }

        if (CampaignAiSetup.ComputerHeroEnabled[Session.CurrentCampaignConfig.Campaign].GetIntValue(Session.CurrentLevel.Index) > 0)
        {
            var respawnInterval = CampaignAiSetup.ComputerHeroRespawnInterval[Session.CurrentCampaignConfig.Campaign].GetValue(Session.CurrentLevel.Index);
            var respawnStart = CampaignAiSetup.ComputerHeroRespawnStartTime[Session.CurrentCampaignConfig.Campaign].GetValue(Session.CurrentLevel.Index) ;
            StartCoroutine(RespawnHero(The.Players.Computer, respawnStart, respawnInterval));
        }
    }

    /// <summary>
    /// Loops without end. It waits out cinematic mode, adds a hero, then waits while that hero
    /// lives or, unless ignoreMain is set, while the player has no main building. After that it
    /// counts down interval seconds before the next spawn.
    /// </summary>
    protected IEnumerator RespawnHero(PlayerClass player, float startTime = 0f, float interval = 15f, bool ignoreMain = false)
    {
        if (startTime > 0)
        {
            yield return new WaitForSeconds(startTime);
        }
        while (true)
        {
            while (The.ui.CinematicMode)
            {
                yield return new WaitForSeconds(0.2f);
            }
            var hero = player.AddHero(null);
            yield return new WaitForSeconds(0.2f);
            // If AddHero returned null, only the main-building check can hold this loop.
            while ((hero != null && hero.IsAlive()) || (!ignoreMain && player.Main == null))
            {
                yield return null;
            }
            var t = new Timer(interval);
            while (!t.IsEnded())
            {
                if (player == The.Players.Local && !The.gameLogic.GameEnded)
                {
                    // Only the local player sees the countdown, and it is flagged once fewer than
                    // 3 seconds remain. Example: with interval 15 it shows from 15 down.
                    The.ui.SetGoalTemp(string.Format(Localization.Localize("Respawn"), t.Left()), t.Left() < 3);
                }
                yield return null;
            }
            if (player == The.Players.Local)
            {
                The.ui.SetGoalTemp(string.Empty, true);
            }
        }
    }

    /// <summary>
    /// Overrides that skip the base call also skip StartWaves.
    /// </summary>
    public virtual void OnStartLevel()
    {
        StartWaves();
    }

    /// <summary>
    /// Waits until the local hero dies or the main building falls. With only the main lost, it
    /// ends. When the hero dies, after 2 seconds it shows the resurrect screen and waits for a
    /// choice while the main still stands. Resurrect respawns the hero and loops. HeroDeath and
    /// Restart reset the mode and time scale and end.
    /// </summary>
    protected IEnumerator DefaultLoseCondition()
    {
        The.gameLogic.AllowRessurect = true;
        Session.SetResurrectMode(DefeatMode.None);
        while (The.gameLogic.AllowRessurect)
        {
            while (Monster.IsAlive(The.Players.Local.Hero) && Building.IsAlive(The.Players.Local.Main))
            {
                yield return null;
            }
            The.gameLogic.AllowRessurect = Building.IsAlive(The.Players.Local.Main);
            if (!Monster.IsAlive(The.Players.Local.Hero))
            {
                yield return new WaitForSeconds(2);
                The.gameLogic.ResurrectWindowCalled = true;
                The.gameLogic.gui.ShowRessurectScreen();
                while (Session.RessurectMode == DefeatMode.None && The.gameLogic.AllowRessurect)
                {
                    The.gameLogic.AllowRessurect = Building.IsAlive(The.Players.Local.Main);
                    yield return null;
                }
                switch (Session.RessurectMode)
                {
                    case DefeatMode.Resurrect:
                        hero = SpawnHero(Player.Human);
                        // Moves the new hero 5 along the player's default direction from its spawn
                        // position.
                        var position = hero.graphTraveler.graph.GetShiftedPosition(hero.graphTraveler.graphPosition, hero.graphTraveler.player.DefaultDirection, 5);
                        hero.graphTraveler.SetGraphPosition(position);
                        The.ui.CameraFollowHero(hero);
                        The.gameLogic.gui.SkillPickPanelPrefab.ShowLevelUpParticles();
                        Session.SetResurrectMode(DefeatMode.None);
                        The.gameLogic.ResurrectWindowCalled = false;
                        break;
                    case DefeatMode.HeroDeath:
                        Session.SetResurrectMode(DefeatMode.None);
                        Utils.ResetTimeScale();
                        yield break;
                    case DefeatMode.Restart:
                        Session.SetResurrectMode(DefeatMode.None);
                        Utils.ResetTimeScale();
                        yield break;
                    // The wait above only leaves with None when resurrection is no longer allowed.
                    // Breaking here then lets the outer loop's condition end the coroutine, while
                    // None with resurrection still allowed throws.
                    case DefeatMode.None:
                        if (!The.gameLogic.AllowRessurect)
                        {
                            break;
                        }
                        throw new Exception("case DefeatMode.None");
                }
                continue;
            }
            yield break;
        }
    }

    /// <summary>
    /// Passes the timer's completion fraction to the night effect each frame until the timer ends.
    /// </summary>
    protected IEnumerator SetNight(float fadeDuration, Color ambientColor)
    {
        var t = new Timer(fadeDuration);
        while (!t.IsEnded())
        {
            The.gameLogic.SetNight(t.GetCompletePercent(), ambientColor);
            yield return null;
        }
    }

    /// <summary>
    /// Applies the full night effect, fraction 1, at once.
    /// </summary>
    protected void SetNightImmediate(Color ambientColor)
    {
        The.gameLogic.SetNight(1, ambientColor);
    }

    /// <summary>
    /// Both helpers act on the human player's units, starting from its default target or default
    /// spawn.
    /// </summary>
    protected void MoveAllMonstersToRight()
    {
        MoveAllMonstersTo(The.Players.Human.DefaultTarget, GraphDirection.Right);
    }

    protected void MoveAllMonstersToLeft()
    {
        MoveAllMonstersTo(The.Players.Human.DefaultSpawn, GraphDirection.Left);
    }

    /// <summary>
    /// Follows edges from origin in the given direction until a node has none. Every node whose
    /// human access is not None is opened fully, and the human mob and hero graphs are rebuilt only
    /// if at least one node was opened. Finally it sets the default direction and starts moving
    /// every human unit.
    /// </summary>
    protected void MoveAllMonstersTo(Node origin, GraphDirection direction)
    {
        var player = The.Players.Human;
        var buildGraph = false;
        var node = origin;
        while (node != null)
        {
            if (node.HumanAccess != NodeAccess.None)
            {
                node.HumanAccess = NodeAccess.All;
                buildGraph = true;
            }
            var edge = node.GetAnyEdge(direction);
            if (edge == null)
            {
                break;
            }
            node = edge.GetOther(node);
        }
        if (buildGraph)
        {
            player.MobGraph.BuildGraph();
            player.HeroGraph.BuildGraph();
        }
        player.DefaultDirection = direction;
        foreach (var unit in The.Cells.GetAllUnitsForPlayer(player))
        {
            unit.graphTraveler.StartMove(direction);
        }
    }

    /// <summary>
    /// Monsters that are not alive are ignored.
    /// </summary>
    protected static void StartMove(Monster monster, GraphDirection direction)
    {
        if (Monster.IsAlive(monster))
        {
            monster.StartMove(direction);
        }
    }

    protected void Patrol(Monster monster, params Node[] nodes)
    {
        StartCoroutine(PatrolCoroutine(monster, nodes));
    }

    /// <summary>
    /// Cycles through the nodes without end, checking every 1.5 seconds until the monster dies, is
    /// within 0.1 of the node, or its AI stops being idle. A non-idle AI clears the target node and
    /// ends the patrol for good.
    /// </summary>
    IEnumerator PatrolCoroutine(Monster monster, params Node[] nodes)
    {
        while (true)
        {
            foreach (var node in nodes)
            {
                monster.SetTargetNode(node);
                while (true)
                {
                    var d = Vector3.Distance(node.transform.position, monster.attackable.Position);
                    if (!Monster.IsAlive(monster) || d < 0.1f || !monster.ai.IsIdle())
                    {
                        break;
                    }
                    yield return new WaitForSeconds(1.5f);
                }
                if (!monster.ai.IsIdle())
                {
                    monster.ClearTargetNode();
                    yield break;
                }
            }
        }
    }
}
