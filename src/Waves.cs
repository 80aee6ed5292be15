/*
 * Turns a level's WaveConfig into monster spawns and spell casts. StartWaves starts one coroutine
 * for each timed wave, each repeating computer spell, and each trigger tied to the computer main
 * building's HP. The two building-wave methods are called from outside when a building fires; each
 * building spawn counts once, and a running per-side index picks which ranged overrides apply. An
 * override adds its values scaled by how far the current index has moved into its range. The spawn
 * coroutines spread the monsters of a wave across its duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class Waves : Script
{
    /// <summary>
    /// They count distinct building spawns per side, starting from zero, so the first building to
    /// trigger is index 1.
    /// </summary>
    int computerBuildingIndex;
    int humanBuildingIndex;
    /// <summary>
    /// One set serves both sides, so a spawn already counted for one side is ignored by the other
    /// method as well.
    /// </summary>
    HashSet<BuildingSpawn> triggeredSpawns = new HashSet<BuildingSpawn>();

    public void StartWaves(WaveConfig waveConfig)
    {
        if (waveConfig.Waves != null)
        {
            foreach (var w in waveConfig.Waves)
            {
                StartCoroutine(SpawnWaveCoroutine(w));
            }
        }

        if (waveConfig.Spells != null)
        {
            foreach (var w in waveConfig.Spells)
            {
                StartCoroutine(CastSpellCoroutine(w));
            }
        }

        // Looked up once; the exception fires only when a main-triggered list exists but the
        // computer has no main building.
        var computerMain = The.gameLogic.FindAnyBuilding(Player.Computer, BuildingRole.Main);

        if (waveConfig.ComputerMainTriggerWaves != null)
        {
            if (computerMain == null)
            {
                throw new Exception("No computer main for trigger");
            }
            foreach (var w in waveConfig.ComputerMainTriggerWaves)
            {
                StartCoroutine(ComputerMainTriggerCoroutine(computerMain, w));
            }
        }

        if (waveConfig.ComputerMainTriggerSpells != null)
        {
            if (computerMain == null)
            {
                throw new Exception("No computer main for trigger");
            }
            foreach (var w in waveConfig.ComputerMainTriggerSpells)
            {
                StartCoroutine(ComputerMainTriggerSpellsCoroutine(computerMain, w));
            }
        }
    }

    System.Collections.IEnumerator SpawnWaveCoroutine(Wave w)
    {
        if (w.StartTime > 0)
        {
            yield return new WaitForSeconds(w.StartTime);
        }

        for (int i = 0; i < w.NumberOfWaves; i++)
        {
            // The tiny bias keeps a float such as 2.9999998 from truncating to 2 in the cast
            // below.
            var monsterCoountInWave = w.MonsterCoountInWave + 0.0001f;
            var waveDuration = w.WaveDuration;
            var forceLevel = w.ForceLevel;
            var delayBetweenWaves = w.DelayBetweenWaves;

            foreach (var woverride in w)
            {
                // Wave numbers here are 1-based, while i counts from 0.
                if (woverride.FromWaveIndex <= i + 1 && i + 1 <= woverride.ToWaveIndex)
                {
                    // Example: an override for waves 2..4 with count 1 adds 1 in wave 2, 2 in wave
                    // 3 and 3 in wave 4.
                    var addLevel = i + 1 - woverride.FromWaveIndex + 1;
                    monsterCoountInWave += woverride.MonsterCoountInWave * addLevel;
                    waveDuration += woverride.WaveDuration * addLevel;
                    // The level is replaced, not added to, so when several overrides match, the
                    // last one in the list wins.
                    forceLevel = woverride.ForceLevel * addLevel;
                    delayBetweenWaves += woverride.DelayBetweenWaves * addLevel;
                }
            }

            var monsterCoountInWaveInt = (int)monsterCoountInWave;
            // Several monsters are spaced evenly, for example 4 in 10 seconds gives a 2.5 second
            // gap after each. A single monster is spawned first and followed by two half-duration
            // waits.
            float delay = monsterCoountInWaveInt == 1 ? waveDuration / 2 : waveDuration / monsterCoountInWave;
            // Without a forced level, the level comes from the campaign, player, monster kind and
            // level index.
            int level = forceLevel ?? The.gameLogic.DetectMonsterLevel(
                Session.CurrentCampaignConfig.Campaign, w.Player, w.Monster, Session.CurrentLevel.Index);

            for (int j = 0; j < monsterCoountInWaveInt; j++)
            {
                The.gameLogic.AddMonster(The.Players.GetPlayer(w.Player), w.Monster, spawn: null,
                    forceLevel: level);
                if (delay > 0)
                {
                    yield return new WaitForSeconds(delay);
                }
            }
            if (monsterCoountInWaveInt == 1)
            {
                yield return new WaitForSeconds(waveDuration / 2);
            }

            // The gate checks the base delay, but the wait uses the override-adjusted value, so
            // overrides add a gap only when the base delay is positive.
            if (w.DelayBetweenWaves > 0)
            {
                yield return new WaitForSeconds(delayBetweenWaves);
            }
        }
    }

    /// <summary>
    /// After the start time it casts, waits Interval, and repeats until the coroutine is stopped
    /// from outside.
    /// </summary>
    System.Collections.IEnumerator CastSpellCoroutine(SpellWaveConfig w)
    {
        yield return new WaitForSeconds(w.StartTime);

        while (true)
        {
            The.Players.Computer.Cast(w.SpellKind, null, false);
            yield return new WaitForSeconds(w.Interval);
        }
    }

    /// <summary>
    /// Called when a computer building fires. A repeat call for the same spawn, or any call after
    /// the game has ended, does nothing. The index grows before the config lookup, so it advances
    /// even when the level has no wave config.
    /// </summary>
    public void SpawnComputerBuildingWave(Building building)
    {
        if (The.gameLogic.GameEnded)
        {
            return;
        }
        if (triggeredSpawns.Contains(building.Spawn))
        {
            return;
        }
        triggeredSpawns.Add(building.Spawn);
        computerBuildingIndex++;

        var waveConfig = WavesSetup.GetConfig(Session.CurrentLevel.Name);
        if (waveConfig == null)
        {
            return;
        }

        if (waveConfig.ComputerBuildingTriggerWaves != null)
        {
            foreach (var w in waveConfig.ComputerBuildingTriggerWaves)
            {
                var MonsterCoountInWave = w.MonsterCoountInWave;
                var WaveDuration = w.WaveDuration;
                foreach (var woverride in w)
                {
                    if (woverride.FromBuildingIndex <= computerBuildingIndex && computerBuildingIndex <= woverride.ToBuildingIndex)
                    {
                        var addLevel = computerBuildingIndex - woverride.FromBuildingIndex + 1;
                        WaveDuration += woverride.WaveDuration * addLevel;
                        MonsterCoountInWave += woverride.MonsterCoountInWave * addLevel;
                    }
                }
                // The count is biased and truncated, as in SpawnWaveCoroutine, before the spread
                // coroutine takes it.
                StartCoroutine(SpawnTrigerWaveCoroutine(
                    w.Player, w.Monster, (int)(MonsterCoountInWave + 0.0001f), WaveDuration));
            }
        }

        if (waveConfig.ComputerBuildingTriggerSpells != null)
        {
            foreach (var w in waveConfig.ComputerBuildingTriggerSpells)
            {
                // A spell fires only if some override's building range covers the current index;
                // if several match, the last one's delay is used.
                bool isTriggered = false;
                float delay = 0;
                foreach (var woverride in w)
                {
                    if (woverride.FromBuildingIndex <= computerBuildingIndex && computerBuildingIndex <= woverride.ToBuildingIndex)
                    {
                        isTriggered = true;
                        delay = woverride.Delay;
                    }
                }
                if (isTriggered)
                {
                    // The spell lands at the building that fired, after the chosen delay.
                    StartCoroutine(CastWithoutCasterWithDelay(delay, w.Spell, w.SpellLevel, building.graphTraveler.graphPosition));
                }
            }
        }
    }

    System.Collections.IEnumerator CastWithoutCasterWithDelay(
        float delay,
        SpellKind spell,
        int spellLevel,
        GraphPosition graphPosition)
    { 
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        The.Players.Computer.CastWithoutCaster(spell, spellLevel, graphPosition);
    }


    /// <summary>
    /// Works like the computer version, except that its spells are cast right away without a delay.
    /// Here the index grows before the config is checked for null.
    /// </summary>
    public void SpawnHumanBuildingWave(Building building)
    {
        if (The.gameLogic.GameEnded)
        {
            return;
        }
        if (triggeredSpawns.Contains(building.Spawn))
        {
            return;
        }
        triggeredSpawns.Add(building.Spawn);

        humanBuildingIndex++;
        var waveConfig = WavesSetup.GetConfig(Session.CurrentLevel.Name);

        if (waveConfig != null && waveConfig.HumanBuildingTriggerWaves != null)
        {
            foreach (var w in waveConfig.HumanBuildingTriggerWaves)
            {
                var MonsterCoountInWave = w.MonsterCoountInWave;
                var WaveDuration = w.WaveDuration;
                foreach (var woverride in w)
                {
                    if (woverride.FromBuildingIndex <= humanBuildingIndex && humanBuildingIndex <= woverride.ToBuildingIndex)
                    {
                        var addLevel = humanBuildingIndex - woverride.FromBuildingIndex + 1;
                        WaveDuration += woverride.WaveDuration * addLevel;
                        MonsterCoountInWave += woverride.MonsterCoountInWave * addLevel;
                    }
                }
                StartCoroutine(SpawnTrigerWaveCoroutine(
                    w.Player, w.Monster, (int)(MonsterCoountInWave + 0.0001f), WaveDuration));
            }
        }

        if (waveConfig != null && waveConfig.HumanBuildingTriggerSpells != null)
        {
            foreach (var w in waveConfig.HumanBuildingTriggerSpells)
            {
                bool isTriggered = false;
                foreach (var woverride in w)
                {
                    if (woverride.FromBuildingIndex <= humanBuildingIndex && humanBuildingIndex <= woverride.ToBuildingIndex)
                    {
                        isTriggered = true;
                    }
                }
                if (isTriggered)
                {
                    The.Players.Human.CastWithoutCaster(w.Spell, w.SpellLevel, building.graphTraveler.graphPosition);
                }
            }
        }
    }

    /// <summary>
    /// Releases waves as the computer main's HP percent falls past thresholds. Example: StartHP 80
    /// and DeltaHP 20 give thresholds of 80, 60 and 40 for waves 1 to 3; a matching curve lowers a
    /// threshold further and enlarges that wave.
    /// </summary>
    System.Collections.IEnumerator ComputerMainTriggerCoroutine(Building main, ComputerMainTriggerWave wave)
    {
        for (int i = 1; i <= wave.NumberOfWaves; i++)
        {
            var needHp = wave.StartHP - wave.DeltaHP * (i - 1);
            var MonsterCoountInWave = wave.MonsterCoountInWave;
            var WaveDuration = wave.WaveDuration;

            foreach (var curve in wave)
            {
                if (curve.FromWaveIndex <= i && i <= curve.ToWaveIndex)
                {
                    // addLevel counts from 1 at FromWaveIndex, as for the spell casts below.
                    var addLevel = i - curve.FromWaveIndex + 1;
                    needHp -= curve.DeltaHP * addLevel;
                    WaveDuration += curve.WaveDuration * addLevel;
                    MonsterCoountInWave += curve.MonsterCoountInWave * addLevel;
                }
            }

            // The HP is checked once per physics step; each wave's spawning runs in its own
            // coroutine, so this loop moves on to the next threshold at once.
            while (main.attackable.HpPercent > needHp)
            {
                yield return new WaitForFixedUpdate();
            }

            StartCoroutine(SpawnTrigerWaveCoroutine(
                wave.Player, wave.Monster, (int)(MonsterCoountInWave + 0.0001f), WaveDuration));
        }
    }

    /// <summary>
    /// Uses the same thresholds as the wave trigger, but each crossing casts the spell at the main
    /// building's position instead of spawning monsters.
    /// </summary>
    System.Collections.IEnumerator ComputerMainTriggerSpellsCoroutine(Building main, ComputerMainTriggerSpells wave)
    {
        for (int i = 1; i <= wave.NumberOfCasts; i++)
        {
            var needHp = wave.StartHP - wave.DeltaHP * (i - 1);

            foreach (var curve in wave)
            {
                if (curve.FromCastIndex <= i && i <= curve.ToCastIndex)
                {
                    var addLevel = i - curve.FromCastIndex + 1;
                    needHp -= curve.DeltaHP * addLevel;
                }
            }

            while (main.attackable.HpPercent > needHp)
            {
                yield return new WaitForFixedUpdate();
            }

            The.Players.Computer.CastWithoutCaster(wave.Spell, wave.SpellLevel, main.graphTraveler.graphPosition);
        }
    }

    /// <summary>
    /// Spawns a set number of monsters at evenly spaced intervals at a level detected once per
    /// wave. A single monster waits half the duration first, then a full duration after spawning. A
    /// count of zero spawns nothing.
    /// </summary>
    System.Collections.IEnumerator SpawnTrigerWaveCoroutine(
        Player player,
        MonsterKind monsterKind,
        int monsterCoountInWave,
        float waveDuration)
    {
        float delay = waveDuration / monsterCoountInWave;
        var playerClass = The.Players.GetPlayer(player);
        var level = The.gameLogic.DetectMonsterLevel(
                Session.CurrentCampaignConfig.Campaign, player, monsterKind, Session.CurrentLevel.Index);

        if (monsterCoountInWave == 1 && waveDuration > 0)
        {
            yield return new WaitForSeconds(waveDuration / 2);
        }
        for (int j = 0; j < monsterCoountInWave; j++)
        {
            The.gameLogic.AddMonster(playerClass, monsterKind, spawn: null, forceLevel: level);
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
        }
    }
}
