/*
 * Holds static lookup tables of prefab configs, filled by Add and read by the Get methods. Add
 * walks each PrefabConfig and copies its spells, buildings, monsters, damage effects, music,
 * dialog faces and popups into the maps, keyed by kind, name or runtime type. Across configs, a
 * later entry for the same key overwrites an earlier one. Most lookups log and return null on a
 * missing key, so callers must check for null. Monster lookup prefers the 2D table when
 * QualityDetection.Use2DMonsters is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides game prefab configurations.
/// </summary>
public static class PrefabLibrary
{
    /// <summary>
    /// Stores spell prefabs
    /// </summary>
    internal static Map<SpellKind, SpellPrefabConfig> spells = new Map<SpellKind, SpellPrefabConfig>();

    /// <summary>
    /// Stores building prefabs
    /// </summary>
    internal static Dictionary<BuildingKind, BuildingPrefabConfig> buildings = new Dictionary<BuildingKind, BuildingPrefabConfig>();

    /// <summary>
    /// Stores monster prefabs
    /// </summary>
    private static Map<MonsterKind, UnitPrefabConfig> monsters = new Map<MonsterKind, UnitPrefabConfig>();

    /// <summary>
    /// Stores 2D monster prefabs
    /// </summary>
    private static Map<MonsterKind, UnitPrefabConfig> monsters2D = new Map<MonsterKind, UnitPrefabConfig>();


    /// <summary>
    /// Stores damage effect prefabs
    /// </summary>
    internal static Dictionary<DamageEffect, DamageEffectPrefab> damageEffects = new Dictionary<DamageEffect, DamageEffectPrefab>();

    /// <summary>
    /// Keyed by each texture's name, as set in Add.
    /// </summary>
    internal static Dictionary<string, Texture2D> dialogFaces = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Keyed by each popup's runtime type, so one popup is kept per concrete type and a later one
    /// of the same type replaces the earlier.
    /// </summary>
    internal static Dictionary<Type, IngamePopup> popups = new Dictionary<Type, IngamePopup>();

    /// <summary>
    /// Filled through AddMusic and keyed by TrackKind, so a second config for a kind replaces the
    /// first.
    /// </summary>
    internal static Dictionary<MusicTrackKind, MusicConfig> musics = new Dictionary<MusicTrackKind, MusicConfig>();

    static void CheckComponent<T>(GameObject go) where T : MonoBehaviour
    {
    }

    static void CheckNetworkView(GameObject go)
    {
    }

    public static Texture2D GetFace(string faceId)
    {
        // A missing id logs an error and returns null instead of throwing.
        if (!dialogFaces.ContainsKey(faceId))
        {
            Debug.LogError("Cannot find face " + faceId);
            return null;
        }

        return dialogFaces[faceId];
    }

    public static IngamePopup GetPopup(Type type)
    {
        IngamePopup popup;
        if (popups.TryGetValue(type, out popup))
        {
            return popup;
        }
        // A miss logs how many popups are registered along with the requested type, then returns
        // null.
        Debug.LogError("Cannot find popup from " + popups.Count + ": " + type);
        return null;
    }

    public static SpellPrefabConfig GetSpellPrefabConfig(SpellKind spellKind, bool assert = true)
    {
        SpellPrefabConfig spell;
        // A key stored with a null value counts as missing. Passing assert false suppresses only
        // the log, and null is still returned.
        if (spells.TryGetValue(spellKind, out spell) && spell != null)
        {
            return spell;
        }

        if (assert)
        {
            Debug.LogError(string.Format("Cannot find spell {0} prefab", spellKind));
        }


        return null;
    }

    public static SpellConfig GetSpellConfig(SpellKind spellKind)
    {
        return SpellsSetup.GetSpellConfig(spellKind);
    }

    public static BuildingPrefabConfig GetBuildingPrefabConfig(BuildingKind buildingKind)
    {
        BuildingPrefabConfig building;
        if (buildings.TryGetValue(buildingKind, out building))
        {
            return buildings[buildingKind];
        }

        Debug.LogError(string.Format("Cannot find building {0} prefab", buildingKind));
        return null;
    }

    internal static UnitPrefabConfig GetMonsterPrefabConfig(MonsterKind monsterKind, bool assert = true)
    {
        UnitPrefabConfig monster;

        // When Use2DMonsters is set and a 2D entry exists, it wins. Otherwise the regular table is
        // tried, and assert false makes a miss return null silently.
        if (QualityDetection.Use2DMonsters && monsters2D.TryGetValue(monsterKind, out monster))
        {
            return monster;
        }

        if (monsters.TryGetValue(monsterKind, out monster))
        {
            return monster;
        }

        if (assert)
        {
            Debug.LogError(string.Format("Cannot find monster {0} prefab", monsterKind));
        }


        return null;
    }

    internal static DamageEffectPrefab GetDamageEffectPrefab(DamageEffect damageEffect)
    {
        DamageEffectPrefab effect;
        if (damageEffects.TryGetValue(damageEffect, out effect))
        {
            return effect;
        }
        // Unlike the other lookups, a miss here is logged with Debug.Log rather than as an error.
        Debug.Log(string.Format("Cannot find damage effects {0} prefab", damageEffect));

        return null;
    }

    public static void Add(IEnumerable<PrefabConfig> list)
    {
        foreach (var prefabConfig in list)
        {
            // These sets are rebuilt for each PrefabConfig, so duplicate kinds are skipped only
            // within one config. A later config for the same kind still overwrites the map entry.
            HashSet<SpellKind> spellKinds = new HashSet<SpellKind>();
            HashSet<BuildingKind> buildingKinds = new HashSet<BuildingKind>();
            HashSet<MonsterKind> monsterKinds = new HashSet<MonsterKind>();
            HashSet<MonsterKind> monsterKinds2D = new HashSet<MonsterKind>();
            HashSet<DamageEffect> damageEffectsInBv = new HashSet<DamageEffect>();

            foreach (var spellPrefab in prefabConfig.Spells)
            {
                // The first prefab of a kind within a config wins, and later duplicates are logged
                // and skipped.
                if (spellKinds.Contains(spellPrefab.SpellKind))
                {
                    Debug.Log("Spell already exists " + spellPrefab.name + " " + spellPrefab.SpellKind);
                    continue;
                }
                spellKinds.Add(spellPrefab.SpellKind);
                spells[spellPrefab.SpellKind] = spellPrefab;

                // Gives the Spell component a back-reference to its config. A prefab without a
                // Spell is still registered, and is only logged.
                Spell spell = spellPrefab.GetComponent<Spell>();
                if (spell != null)
                {
                    spell.prefabConfig = spellPrefab;
                }
                else
                {
                    Debug.LogError("No Spell in " + spellPrefab);
                }
            }

            foreach (BuildingPrefabConfig buildingPrefab in prefabConfig.Buildings)
            {
                if (buildingKinds.Contains(buildingPrefab.BuildingKind))
                {
                    Debug.Log("Building already exists " + buildingPrefab.name + " " + buildingPrefab.BuildingKind);
                    continue;
                }
                buildingKinds.Add(buildingPrefab.BuildingKind);
                buildings[buildingPrefab.BuildingKind] = buildingPrefab;

                CheckComponent<Building>(buildingPrefab.gameObject);
                CheckComponent<Attackable>(buildingPrefab.gameObject);
                CheckComponent<GraphTraveler>(buildingPrefab.gameObject);
                CheckComponent<HealthBar>(buildingPrefab.gameObject);

                CheckNetworkView(buildingPrefab.gameObject);
            }

            foreach (var monsterPrefab in prefabConfig.Monsters)
            {
                // Null entries are logged with the loaded level index and skipped. Unlike the
                // other duplicates, a duplicate monster kind is logged as an error.
                if (monsterPrefab != null)
                {
                    if (monsterKinds.Contains(monsterPrefab.MonsterKind))
                    {
                        Debug.LogError("Monster already exists " + monsterPrefab.name + " " + monsterPrefab.MonsterKind);
                        continue;
                    }

                    monsterKinds.Add(monsterPrefab.MonsterKind);
                    monsters[monsterPrefab.MonsterKind] = monsterPrefab;

                    CheckMonster(monsterPrefab);
                }
                else
                {
                    Debug.LogError("No Monster prefab in level + " + Application.loadedLevel);
                }
            }


            foreach (var damageEffectPrefab in prefabConfig.DamageEffects)
            {
                if (damageEffectsInBv.Contains(damageEffectPrefab.DamageEffect))
                {
                    Debug.Log("Damage effect already exists " + damageEffectPrefab.name + " " + damageEffectPrefab.DamageEffect);
                    continue;
                }

                damageEffectsInBv.Add(damageEffectPrefab.DamageEffect);
                damageEffects[damageEffectPrefab.DamageEffect] = damageEffectPrefab;
            }

            foreach (var musicPrefab in prefabConfig.MusicTracks)
            {
                AddMusic(musicPrefab);
            }

            // Faces have no duplicate check, so a later texture with the same name replaces the
            // earlier one.
            foreach (var face in prefabConfig.DialogFaces)
            {
                dialogFaces[face.name] = face;
            }

            foreach (var popup in prefabConfig.Popups)
            {
                popups[popup.GetType()] = popup;
            }
        }
    }

    private static void CheckMonster(UnitPrefabConfig x)
    {
        CheckNetworkView(x.gameObject);
        CheckComponent<Monster>(x.gameObject);
        CheckComponent<Attackable>(x.gameObject);
        CheckComponent<GraphTraveler>(x.gameObject);
        CheckComponent<HealthBar>(x.gameObject);


        // Changes the prefab itself, so objects instantiated from it start with AI disabled and
        // without animator root motion.
        AbstractAI ai = x.GetComponent<AbstractAI>();

        if (ai != null)
        {
            ai.enabled = false;
        }

        // disable animator root motion
        Animator animator = x.GetComponent<Animator>();
        if (animator != null)
        {
            animator.applyRootMotion = false;
        }
    }

    public static void AddMusic(MusicConfig musicConfig)
    {
        musics[musicConfig.TrackKind] = musicConfig;
    }

    public static bool ContainsMonster(MonsterKind monsterKind)
    {
        // True if either the regular or the 2D table has the kind, whatever Use2DMonsters says.
        return monsters.ContainsKey(monsterKind) || monsters2D.ContainsKey(monsterKind);
    }
}
