/*
 * A plain data holder with no behaviour: a level name plus lists of spell entries, waves, and
 * trigger-based wave and spell entries. Each list stays null until assigned.
 */
using System.Collections.Generic;

public class WaveConfig
{
    public string LevelName;
    public List<SpellWaveConfig> Spells;
    public List<Wave> Waves;
    public List<ComputerMainTriggerWave> ComputerMainTriggerWaves;
    public List<ComputerBuildingTriggerWave> ComputerBuildingTriggerWaves;
    public List<HumanBuildingTriggerWave> HumanBuildingTriggerWaves;
    public List<ComputerBuildingTriggerSpells> ComputerBuildingTriggerSpells;
    public List<HumanBuildingTriggerSpells> HumanBuildingTriggerSpells;
    public List<ComputerMainTriggerSpells> ComputerMainTriggerSpells;
}
