/*
 * Holds the game's fixed artifact data: how many artifacts each equipment slot takes, one
 * configuration per artifact kind, and an index from monster to the artifacts it can drop. The
 * type's field initializers run in the order they appear. They fill SlotCount and Artifacts, and
 * they create an empty MonsterDrop. The static constructor then walks Artifacts once and copies
 * each artifact's own MonsterDrop entries into that index. All of this runs once, on first use of
 * the class. The tables are public mutable dictionaries, so any caller that edits them changes the
 * data every other caller sees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static, so no instance exists. All state lives in the three shared dictionaries, which are built
/// before any of them can be read. If a duplicate key in an initializer or an error in the static
/// constructor throws, the type fails to initialize, and every later access to it throws
/// TypeInitializationException.
/// </summary>
public static class ArtifactsSetup
{
    /// <summary>
    /// Maps each slot to a count. Other is the only slot with 2, Body, Head, Legs, Weapon and Hand
    /// have 1, and None and Backpack have 0. The collection initializer calls Add, so listing the
    /// same slot twice throws during type initialization and does not overwrite the first value.
    /// </summary>
    public static Dictionary<ArtifactSlot, int> SlotCount = new Dictionary<ArtifactSlot, int>()
    {
        { ArtifactSlot.Body, 1},
        { ArtifactSlot.Head, 1},
        { ArtifactSlot.Legs, 1},

        { ArtifactSlot.Weapon, 1},
        { ArtifactSlot.Hand, 1},

        { ArtifactSlot.Other, 2},
        { ArtifactSlot.None, 0},
        { ArtifactSlot.Backpack, 0},
    };

    public static Dictionary<ArtifactKind, ArtifactsConfig> Artifacts = new Dictionary<ArtifactKind, ArtifactsConfig>()
    {
        { ArtifactKind.Crown , new ArtifactsConfig{ Icon = "Crown", Race = Race.Neutral, SellPriceGold = 1f, UpgradeCostGold = 100, Slot = ArtifactSlot.Other, AddSkills = new Dictionary<SkillKind, lfloat>(), MonsterDrop = new Dictionary<MonsterKind, lfloat>() } },
        { ArtifactKind.DeadlyRuby , new ArtifactsConfig{ Icon = "DeadlyRuby", Race = Race.Neutral, SellPriceGold = 1f, UpgradeCostGold = 100, Slot = ArtifactSlot.Other, AddSkills = new Dictionary<SkillKind, lfloat>(), MonsterDrop = new Dictionary<MonsterKind, lfloat>() } },
        { ArtifactKind.Ring , new ArtifactsConfig{ Icon = "Ring", Race = Race.Neutral, SellPriceGold = 1f, UpgradeCostGold = 100, Slot = ArtifactSlot.Other, AddSkills = new Dictionary<SkillKind, lfloat>(), MonsterDrop = new Dictionary<MonsterKind, lfloat>() } },
        { ArtifactKind.Ruby , new ArtifactsConfig{ Icon = "Ruby", Race = Race.Neutral, SellPriceGold = 1f, UpgradeCostGold = 100, Slot = ArtifactSlot.Other, AddSkills = new Dictionary<SkillKind, lfloat>(), MonsterDrop = new Dictionary<MonsterKind, lfloat>() } },
        { ArtifactKind.RubyRing , new ArtifactsConfig{ Icon = "RubyRing", Race = Race.Neutral, SellPriceGold = 1f, UpgradeCostGold = 100, Slot = ArtifactSlot.Other, AddSkills = new Dictionary<SkillKind, lfloat>(), MonsterDrop = new Dictionary<MonsterKind, lfloat>() } },
        { ArtifactKind.UltimateRuby , new ArtifactsConfig{ Icon = "UltimateRuby", Race = Race.Neutral, SellPriceGold = 1f, MaxArtifactLevel = 1, ExpireSeconds = (float)TimeSpan.FromDays(1).TotalSeconds, OnCollectCallback = Session.CollectRubyCallback, AddSkills = new Dictionary<SkillKind, lfloat>(), MonsterDrop = new Dictionary<MonsterKind, lfloat>() } },


        { ArtifactKind.HydraulicServoAmplifier , new ArtifactsConfig{ Icon = "HydraulicServoAmplifier", Race = Race.Human, SellPriceGold = 500, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Legs,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.Speed, 0.2f },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Mastadont, 0.01f },
                { MonsterKind.MastadontBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.PlatinumReactionСatalyst , new ArtifactsConfig{ Icon = "PlatinumReactionСatalyst", Race = Race.Human, SellPriceGold = 300, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Weapon,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Blast, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.CooldownDelay, -0.015f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>(),
        }
        },
        { ArtifactKind.PlatinumReactionCatalyst , new ArtifactsConfig{ Icon = "PlatinumReactionCatalyst", Race = Race.Human, SellPriceGold = 300, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Weapon,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Blast, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.CooldownDelay, -0.015f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Eagle, 0.01f },
                { MonsterKind.EagleBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.CeramicArmorPlates , new ArtifactsConfig{ Icon = "CeramicArmorPlates", Race = Race.Human, SellPriceGold = 150, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Body,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.Armor, 4f },
                { SkillKind.MaxHp, 10 },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.ElfArcher, 0.01f },
                { MonsterKind.ElfArcherBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.SteamTurbineAccelerator , new ArtifactsConfig{ Icon = "SteamTurbineAccelerator", Race = Race.Human, SellPriceGold = 150, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Hand,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Blast, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.AttackDamage, 2f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Scorpion, 0.01f },
                { MonsterKind.ScorpionBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.InfraredScanner , new ArtifactsConfig{ Icon = "InfraredScanner", Race = Race.Human, SellPriceGold = 1000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Head,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.Vision, 1f },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Druid, 0.01f },
            },
        }
        },
        { ArtifactKind.JetPackMagneticNozzle , new ArtifactsConfig{ Icon = "JetPackMagneticNozzle", Race = Race.Human, SellPriceGold = 1000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Rocket, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.Duration, 1f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Ent, 0.01f },
                { MonsterKind.EntBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RotaryFuelPump , new ArtifactsConfig{ Icon = "RotaryFuelPump", Race = Race.Human, SellPriceGold = 1000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other, AddSkills = new Dictionary<SkillKind, lfloat>(),
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Rocket, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.CooldownDelay, -1f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Ent, 0.01f },
                { MonsterKind.EntBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.AuxiliaryGrenadeHolder , new ArtifactsConfig{ Icon = "AuxiliaryGrenadeHolder", Race = Race.Human, SellPriceGold = 1000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.GrenadeLauncher, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.CooldownDelay, -1f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Druid, 0.01f },
                { MonsterKind.ElfArcher, 0.001f },
            },
        }
        },
        { ArtifactKind.EnergyCapacitorUnit , new ArtifactsConfig{ Icon = "EnergyCapacitorUnit", Race = Race.Human, SellPriceGold = 150, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Body,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.MaxBullets, 1 },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Scorpion, 0.01f },
                { MonsterKind.ScorpionBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.LiquidAtomizer , new ArtifactsConfig{ Icon = "LiquidAtomizer", Race = Race.Human, SellPriceGold = 5000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.MageEquipment, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.CooldownDelay, -1f }, { SpellParamKind.Duration, 1f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Dragon, 0.1f },
            },
        }
        },
        { ArtifactKind.ReactorControlUnit , new ArtifactsConfig{ Icon = "ReactorControlUnit", Race = Race.Human, SellPriceGold = 500, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.ReloadSpeed, - 0.1f },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Mastadont, 0.01f },
                { MonsterKind.MastadontBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.AntennaAmplifier , new ArtifactsConfig{ Icon = "AntennaAmplifier", Race = Race.Human, SellPriceGold = 2500, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Hand,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.RepairStation, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.AttackRange, 1f }, { SpellParamKind.CooldownDelay, -1f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Dragon, 0.1f },
            },
        }
        },
        { ArtifactKind.PiezoelectricFuse , new ArtifactsConfig{ Icon = "PiezoelectricFuse", Race = Race.Human, SellPriceGold = 1000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Destroyer, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.AttackDamage, 500f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Dragon, 0.1f },
            },
        }
        },

        { ArtifactKind.TiaraOfMorningDawn , new ArtifactsConfig{ Icon = "TiaraOfMorningDawn", Race = Race.Nature, SellPriceGold = 1000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Head,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.Vision, 1f },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Cannon, 0.01f },
                { MonsterKind.CannonBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.WisdomCrownOfTheAncients , new ArtifactsConfig{ Icon = "WisdomCrownOfTheAncients", Race = Race.Nature, SellPriceGold = 2000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Head,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.Wisdom, 0.05f },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Airship, 0.1f },
            },
        }
        },
        { ArtifactKind.ArmorOfGraniteMight , new ArtifactsConfig{ Icon = "ArmorOfGraniteMight", Race = Race.Nature, SellPriceGold = 1000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Body,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.Armor, 4f },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.SteamTank, 0.01f },
                { MonsterKind.SteamTankBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RubyNecklace , new ArtifactsConfig{ Icon = "RubyNecklace", Race = Race.Nature, SellPriceGold = 500, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Body,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.Luck, 0.1f },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.SawMachine, 0.01f },
                { MonsterKind.SawMachineBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RunedChapletOofStrength , new ArtifactsConfig{ Icon = "RunedChapletOofStrength", Race = Race.Nature, SellPriceGold = 150, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.MaxHp, 100 },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Hammer, 0.01f },
                { MonsterKind.HammerBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RunedChapletOfConcentration , new ArtifactsConfig{ Icon = "RunedChapletOfConcentration", Race = Race.Nature, SellPriceGold = 150, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.EnergyRegenSpeed, 1 },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.RevoGirl, 0.01f },
            },
        }
        },
        { ArtifactKind.RunedChapletOfEndurance , new ArtifactsConfig{ Icon = "RunedChapletOfEndurance", Race = Race.Nature, SellPriceGold = 500, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            AddSkills = new Dictionary<SkillKind, lfloat>()
            {
                { SkillKind.MaxEnergy, 5 },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.SteamoCopter, 0.01f },
                { MonsterKind.SteamoCopterBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RunedBraceletOfTheAncients , new ArtifactsConfig{ Icon = "RunedBraceletOfTheAncients", Race = Race.Nature, SellPriceGold = 1000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Bite, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.AttackDamage, 2f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.SawMachineBoss, 0.1f },
                { MonsterKind.SteamHero, 0.05f },
            },
        }
        },
        { ArtifactKind.StaffOfTheWindfallWrath , new ArtifactsConfig{ Icon = "StaffOfTheWindfallWrath", Race = Race.Nature, SellPriceGold = 200, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Weapon,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Cannonball, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.AttackDamage, 10f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.RevoGirl, 0.01f },
            },
        }
        },
        { ArtifactKind.RingOfTheHowlingWinds , new ArtifactsConfig{ Icon = "RingOfTheHowlingWinds", Race = Race.Nature, SellPriceGold = 750, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.WindfallBoost, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.Duration, 1f }, { SpellParamKind.CooldownDelay, -1f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.SteamoCopter, 0.01f },
                { MonsterKind.SteamoCopterBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RingOfTheThunderclash , new ArtifactsConfig{ Icon = "RingOfTheThunderclash", Race = Race.Nature, SellPriceGold = 600, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Thunderbolt, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.Special1, 1f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.SawMachine, 0.01f },
                { MonsterKind.SawMachineBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.StaffOfTheIcyCliffs , new ArtifactsConfig{ Icon = "StaffOfTheIcyCliffs", Race = Race.Nature, SellPriceGold = 300, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Weapon,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Whirlwind, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.AttackDamage, 5f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.SteamoCopter, 0.01f },
                { MonsterKind.SteamoCopterBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RingOfTheBlizzardHeights , new ArtifactsConfig{ Icon = "RingOfTheBlizzardHeights", Race = Race.Nature, SellPriceGold = 1200, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Whirlwind, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.Duration, 1f }, { SpellParamKind.CooldownDelay, -1f }, } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.SteamTank, 0.01f },
                { MonsterKind.SteamTankBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RingOfTheShatteringDepths , new ArtifactsConfig{ Icon = "RingOfTheShatteringDepths", Race = Race.Nature, SellPriceGold = 1200, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.Fury, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.AttackDamage, 5f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Cannon, 0.01f },
                { MonsterKind.CannonBoss, 0.1f },
            },
        }
        },
        { ArtifactKind.RingOfTheFallenWelkin , new ArtifactsConfig{ Icon = "RingOfTheFallenWelkin", Race = Race.Nature, SellPriceGold = 5000, CanSell = true, UpgradeCostGold = 100, Slot = ArtifactSlot.Other,
            SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>()
            {
                { SpellKind.SkyFall, new Dictionary<SpellParamKind, lfloat>() { { SpellParamKind.AttackDamage, 50f }, { SpellParamKind.Duration, 1f } } },
            },
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
            {
                { MonsterKind.Airship, 0.1f },
            },
        }
        },
    };

    /// <summary>
    /// A reverse index, from a monster kind to the artifacts it can drop together with each drop
    /// value. It starts empty here and is filled only by the static constructor below. That works
    /// because C# runs every static field initializer, this one included, before the static
    /// constructor body, so Artifacts is already complete when the loop reads it. A monster with no
    /// entry in any artifact's MonsterDrop map gets no key at all. Callers must therefore check
    /// ContainsKey or use TryGetValue rather than index it directly.
    /// </summary>
    public static Dictionary<MonsterKind, ArtifactsDropConfig> MonsterDrop = new Dictionary<MonsterKind, ArtifactsDropConfig>();

    /// <summary>
    /// Runs once, after the field initializers above, and before the first access to any static
    /// member of the class. It does two things in a single pass over Artifacts. It logs a check on
    /// each entry's race, and it inverts each artifact's monster-to-value map into the shared
    /// MonsterDrop index. Nothing is cleared first, so the index holds exactly the pairs found
    /// during this pass.
    /// </summary>
    static ArtifactsSetup()
    {
        // Visits every artifact kind in Artifacts, including entries whose MonsterDrop map is
        // empty. Those pass the race check and add nothing to the index.
        foreach (var art in Artifacts)
        {
            // Only logs, through Unity's Debug.LogError, with the artifact key in the message. It
            // does not skip or remove the entry, so a Neutral artifact still takes part in the
            // drop indexing below. It gets one error line each time the class initializes.
            if (art.Value.Race == Race.Neutral)
                Debug.LogError("No Race for artifact " + art.Key.ToString());

            // Each pair here is one monster kind and the drop value this artifact has for it. For
            // example, HydraulicServoAmplifier yields two pairs: Mastadont with 0.01 and
            // MastadontBoss with 0.1.
            foreach (var md in art.Value.MonsterDrop)
            {
                // Creates the per-monster container the first time any artifact names that
                // monster. Later artifacts naming the same monster reuse it. For example,
                // Mastadont is listed by HydraulicServoAmplifier and by ReactorControlUnit, so its
                // ArtifactsDropConfig is created on the first of these the loop reaches and reused
                // for the second. Likewise Dragon gets a single container that ends up holding
                // LiquidAtomizer, AntennaAmplifier and PiezoelectricFuse, each with 0.1.
                if (!MonsterDrop.ContainsKey(md.Key))
                    MonsterDrop.Add(md.Key, new ArtifactsDropConfig());
                // Records this artifact and its drop value under the monster. Each artifact key in
                // Artifacts is unique, and each monster appears at most once in one artifact's
                // MonsterDrop map, so this line sees a given (monster, artifact) pair only once.
                // With Ent, for example, it runs once for JetPackMagneticNozzle and once for
                // RotaryFuelPump, both with 0.01.
                MonsterDrop[md.Key].Add(art.Key, md.Value);
            }
        }
    }
}
