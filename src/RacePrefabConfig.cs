using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds configuration to set sound pools for each race language
/// </summary>
[Serializable]
public class RacePrefabConfig
{
    public Race race;

    /// <summary>
    /// For example, triggered whan building construction is completed
    /// </summary>
    public SoundPool ConstructionComplete;

    /// <summary>
    /// Upgrade complete sound pool
    /// </summary>
    public SoundPool UpgradeComplete;
    public SoundPool BuildingDestroyed;
    public SoundPool CrystalDepleted;
    public SoundPool WoodDepleted;
    public SoundPool UnderAttack;
    public SoundPool ResearchComplete;

    /// <summary>
    /// Every pool must be assigned. A missing one stops at that call, and the pools after it get no
    /// languages.
    /// </summary>
    public void SetLanguages(List<Language> languages)
    {
        ConstructionComplete.SetLanguages(languages);
        UpgradeComplete.SetLanguages(languages);
        BuildingDestroyed.SetLanguages(languages);
        CrystalDepleted.SetLanguages(languages);
        WoodDepleted.SetLanguages(languages);
        UnderAttack.SetLanguages(languages);
        ResearchComplete.SetLanguages(languages);
    }
}
