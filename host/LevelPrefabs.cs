/*
 * Builds, as plain objects, the prefabs and Resources entries a level loads, so the game's scripts
 * find what they look up. Register fills a PrefabConfig component's lists with one prefab per
 * non-zero enum kind, adds the fixed Resources paths, and builds the NGUI root. Every script added
 * here goes through Fill, which sets still-null serialised fields as Unity would load them. A
 * depth argument decides whether scene-object fields get blank children: Ser passes -1, which sets
 * none, while UI passes 0. Tree then adds the named children listed in Trees, and Default builds
 * each field's value, recursing back into Fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The prefab and resource files a level loads: one blank prefab per monster, building, spell,
    /// damage effect, popup and music track, carrying the project's scripts; the level's UI prefabs
    /// and Resources paths. Fields hold what Unity's serialisation gives them (empty lists, strings
    /// and [Serializable] objects); a UI prefab's widget fields point at blank children.
    /// </summary>
    public static class LevelPrefabs
    {
        /// <summary>
        /// DeclaredOnly makes each level of a type walk yield only its own fields, private ones
        /// included, so the loops over base types see every field exactly once.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The hero kinds get their AI when spawned (PlayerClass.RespawnHero), the others carry it.</summary>
        static readonly MonsterKind[] Heroes = { MonsterKind.SteamHero, MonsterKind.SteamHeroEnemy, MonsterKind.Elf, MonsterKind.AlienHero };

        /// <summary>The spell script of each kind's prefab where the class is not named after the kind; uncertain, from the spell classes' roles.</summary>
        static readonly Dictionary<string, string> SpellScripts = new Dictionary<string, string>
        {
            ["CopterReload"] = "CopterReloadSpell", ["DropTheBomb"] = "DropTheBombSpell", ["Follow"] = "FollowSpell",
            ["Grenade"] = "GrenadeSpell", ["SmokeGrenade"] = "GrenadeSpell", ["GrenadeLauncher"] = "GrenadeSpell", ["SteamReload"] = "ReloadSpell",
            ["BuildUnit"] = "UnitBuildSpell", ["BuildUnitOnSlot"] = "UnitBuildSpell", ["GiantAntPoison"] = "Poison", ["Replicate"] = "Duplicate",
            ["JetPack"] = "Accelerate", ["MindControl"] = "Grab", ["FireWindAir"] = "DragonBreath", ["Rocket"] = "CopterRocket",
            ["EmptySpell"] = "SimpleSpell", ["WaveOfSteam"] = "SelfSplashSpell", ["Destruction"] = "SelfSplashSpell",
            ["GlobalLightning"] = "NormalAttack", ["ChainLightning"] = "NormalAttack", ["Blizzard"] = "MassAttackSpell",
            ["VolcanoEruption"] = "MassAttackSpell", ["Tornado"] = "MassAttackSpell", ["BallLightning"] = "MassAttackSpell", ["SkyFall"] = "MassAttackSpell",
            ["Thunderbolt"] = "MassAttackSpell", ["InstantReinforcements"] = "SimpleSpell", ["AlienShield"] = "SimpleSpell", ["RepairStation"] = "SimpleSpell",
            ["MageEquipment"] = "SimpleSpell", ["WindfallBoost"] = "SimpleSpell", ["Fury"] = "SimpleSpell", ["SpawnAnt"] = "SimpleSpell",
        };

        /// <summary>The small unlock and upgrade popups' buttons with their label and background (the upgrade screen's copies too).</summary>
        internal const string SmallPopup = "buttonUpgrade:UIButton,BoxCollider buttonUpgrade/ButtonLabel:UILabel buttonUpgrade/ButtonBg:UISprite buttonUpgradeRuby:UIButton,BoxCollider buttonUpgradeRuby/ButtonLabel:UILabel buttonUpgradeRuby/ButtonBg:UISprite panelContents:UIPanel";

        /// <summary>Children a UI script finds by name (Transform.FindChild), per script: path[:Script,Script].</summary>
        static readonly Dictionary<string, string> Trees = new Dictionary<string, string>
        {
            ["SmallUpgradeButton"] = ".:BoxCollider LoadingFill:UIFilledSprite Life:UIFilledSprite Image:UISprite Border:UISprite BorderBG:UISprite Enqued Price Level/InfoLabel:UILabel UpgradeLabel:UILabel,UILocalize",
            ["SmallBuildButton"] = ".:BoxCollider Image:UISprite Border:UISlicedSprite BorderBG:UISlicedSprite Life:UIFilledSprite Enqued Resleft:UILabel Price:UILabel",
            ["skillUpgradeButtonPrefab"] = ".:SkillUpgradeButton,BoxCollider",
            ["skillSmallButtonPrefab"] = ".:UIButton",
            ["SkillInfoPopup"] = "shareButton:UIButton",
            ["SkillPickPanel"] = "InnerPanel/Close:BoxCollider Header/Name:UILabel InnerPanel/Footer/Level:UILabel InnerPanel/Footer/SkillPoints:UILabel",
            ["LevelUpParticlesMeshPrefab"] = ".:TweenScale",
            ["LoseScreen"] = "Logo/Text:UILabel Back:UISprite StatsWindow/Label:UILabel",
            ["WinScreen"] = "Logo/Text:UILabel Back:UISprite StatsWindow/Label:UILabel",
            ["WinScreenNew"] = "shareButtonBig:UIButton shareButtonBig/Icon:UISprite",
            ["WinScreenNewBuildings"] = "shareButton:UIButton shareButton/Icon:UISprite",
            ["RepairPopup"] = "durability:UISlider",
            ["SmallSpellPopup"] = SmallPopup, ["SmallUnitPopup"] = SmallPopup, ["SmallBuildingPopup"] = SmallPopup,
            ["ArtifactMenuPopup"] = "repairButton:UIButton sharpenButton:UIButton sellButton:UIButton equipButton:UIButton",
            ["newItemPrefab"] = ".:BoxCollider,UIPanel ItemPanel/LabelCount:UILabel ItemPanel/QtyPanel ItemPanel/Sprite:UISprite ItemPanel/TimeoutPanel/Timer:CountDown Label:UILabel",
            ["ButtonPanel"] = "PanelBackground",
            ["goalPanel"] = "Background:UISprite Top",
            ["MinimapObjectPrefab"] = "Image:UISprite",
            ["DialogCloudCinematic"] = ".:UIPanel,SimpleDialog nextDialog:BoxCollider",
            ["ResourcesListener"] = ".:BoxCollider Resources-Orb:UISprite Resources-Bg:UISprite Resources-Frame:UISprite Icon:UISprite Label:UILabel LabelFull:UILabel AddInfo",
            ["HeaderPanelResourcesLeft"] = "ResourceListenerWood:ResourcesListener ResourceListenerCrystal:ResourcesListener",
            ["HeaderPanelResourcesRight"] = "ResourceListenerGold:ResourcesListener MaximizeMinimizeButton:BoxCollider SoundOnOffButton:BoxCollider",
            ["HeaderPanelLeft"] = "ConfigButton:BoxCollider",
            ["HeaderPanelRight"] = "ButtonBuild:BoxCollider",
            ["facePanel"] = ".:BoxCollider",
            ["AbilityButton"] = ".:BoxCollider,UIButton,UIButtonScale ShortCutPanel/KeycodeLabel:UILabel Price/Crystal/Label:UILabel Price/Wood/Label:UILabel Price/Energy/Label:UILabel Price/Bullets/Label:UILabel Price/Gold/Label:UILabel",
        };

        /// <summary>Button scripts whose prefab holds a UIButtonMessage sending Activate(gameObject) to the button on click.</summary>
        static readonly string[] Messages = { "SmallBuildButton", "SmallUpgradeButton", "SkillUpgradeButton" };

        /// <summary>The inspector lists of GameLogic.prefabConfig, built once per engine run.</summary>
        public static GameObject Config;

        public static void Register()
        {
            Config = Prefab("PrefabConfig");
            // Ser only sets strings, lists and plain objects here; the lists below are assigned
            // explicitly.
            var pc = Ser(Add(Config, "PrefabConfig"));
            Set(pc, "Monsters", Kinds<MonsterKind>().Select(MonsterPrefab).ToList());
            Set(pc, "Buildings", Kinds<BuildingKind>().Select(BuildingPrefab).ToList());
            Set(pc, "Spells", Kinds<SpellKind>().Select(SpellPrefab).ToList());
            // AnyDamage and Any get no effect prefab. Each other effect gets a ParticleSystem
            // prefab named like "<effect>Effect" whose SimpleDamageEffects script has its
            // DamageEffect field set.
            Set(pc, "DamageEffects", Kinds<DamageEffect>().Where(e => e != DamageEffect.AnyDamage && e != DamageEffect.Any)
                .Select(e => UI(Prefab(e + "Effect", "ParticleSystem"), "SimpleDamageEffects", ("DamageEffect", e))).ToList());
            // Face textures are named by lower-cased monster kind plus a suffix, e.g. a kind named
            // Elf gives "elf-monster-icon300". Every SkillKind name follows, even a zero-valued
            // one, because Enum.GetNames is not filtered like Kinds. The names "left" and "right"
            // come last.
            Set(pc, "DialogFaces", Kinds<MonsterKind>().Select(k => k.ToString().ToLower() + "-monster-icon300").Concat(Enum.GetNames(typeof(SkillKind))).Concat(new[] { "left", "right" })
                .Select(n => new Texture2D(2, 2) { name = n }).ToList());
            Set(pc, "MusicTracks", Kinds<MusicTrackKind>().Select(k => Add(Prefab(k + "Music"), "MusicConfig", ("TrackKind", k))).ToList());
            // Every non-abstract IngamePopup type in that assembly gets a popup.
            // DifficultySelector and BuyScreenNew reuse the components on the menu scenes'
            // objects; every other type gets a blank prefab named after the type, carrying that
            // script.
            Set(pc, "Popups", typeof(IngamePopup).Assembly.GetTypes().Where(t => typeof(IngamePopup).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => t == typeof(DifficultySelector) ? MenuScenes.DifficultySelector().GetComponent(t) : t == typeof(BuyScreenNew) ? MenuScenes.BuyScreen().GetComponent(t)
                    : UI(Prefab(t.Name), t.Name)).ToList());

            foreach (var (path, scripts) in new (string, string[])[]
            {
                ("AudioListenerPrefab", new[] { "AudioListenerFollower" }), ("Level/SignSwitch", new[] { "Switch" }),
                ("CrystalPrefab", new[] { "DroppedResource", "Animation" }), ("WoodPrefab", new[] { "DroppedResource", "Animation" }), ("GoldPrefab", new[] { "DroppedResource", "Animation" }),
                ("ArtifactPrefab", new[] { "ArtifactObject", "Animation" }), ("MinimapCamera", new[] { "Camera", "Minimap" }),
                ("DialogCloud/DialogCloud", new[] { "DialogCloud", "SimpleDialog", "BoxCollider" }), ("BuildingExplosion", new string[0]), ("FogOfWar", new string[0]),
                ("FloatingTextRed", new[] { "GUIText", "AccumulatedNumber" }), ("FloatingTextPurple", new[] { "GUIText", "AccumulatedNumber" }), ("PriceCost", new string[0]),
                ("AimPoint/AimPoint", new[] { "Animation" }), ("ui/TutorialArrowAbilities", new string[0]), ("ui/BackFade", new[] { "UISprite", "BoxCollider" }),
            })
            {
                // The prefab is named after the last path segment but registered under the full
                // path, e.g. "DialogCloud/DialogCloud" becomes an object named DialogCloud at that
                // path.
                var go = Prefab(path.Split('/').Last());
                foreach (var s in scripts) UI(go, s);
                Resources.Register(path, go);
            }
            // These prefabs are loaded back after registration so that their children can be
            // added.
            Child(Resources.Load("ArtifactPrefab") as GameObject, "Icon", "UISprite");
            var cloud = (GameObject)Resources.Load("DialogCloud/DialogCloud");
            cloud.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[23], uv = new Vector2[23] };
            Child(cloud, "Label", "UILabel");
            Child(Resources.Load("PriceCost") as GameObject, "Label", "UILabel", "TweenPosition");
            // Each dropped resource gets its own FloatingNumbers prefab for its floatingNumbers
            // field, not one shared instance.
            foreach (var drop in new[] { "CrystalPrefab", "WoodPrefab", "GoldPrefab" })
                Set(((GameObject)Resources.Load(drop)).GetComponent<DroppedResource>(), "floatingNumbers", Prefab("FloatingNumbers", "GUIText").GetComponent<GUIText>());
            foreach (var bar in new[] { "HealthBarRed", "HealthBarGreen", "HealthBarGray", "HealthBarBlack", "BulletBarBlue", "BulletBarBlack", "EnergyBarBlue", "EnergyBarBlack" })
                Resources.Register("HealthBar/" + bar, Prefab(bar, "MeshRenderer"));
            foreach (var panel in new[] { "HeaderPanelLeft", "HeaderPanelResourcesLeft", "HeaderPanelResourcesRight", "HeaderPanelRight", "HeaderPanelTop" })
            {
                var go = Prefab(panel);
                // HeaderPanelTop has no Trees entry, so it stays an empty object.
                Tree(go, panel);
                Resources.Register("ui/" + panel, go);
            }
            // This must follow the Tree calls above, which create the listeners. Gold's listener
            // lives in the right panel and Wood's and Crystal's in the left. A listener is matched
            // when its name ends with the resource name, e.g. ResourceListenerWood.
            foreach (var (name, type) in new[] { ("Wood", ResourceType.Wood), ("Crystal", ResourceType.Crystal), ("Gold", ResourceType.Gold) })
                foreach (var l in ((GameObject)Resources.Load("ui/HeaderPanelResources" + (type == ResourceType.Gold ? "Right" : "Left"))).GetComponentsInChildren<ResourcesListener>(true).Where(l => l.name.EndsWith(name)))
                    l.ListenerResourceType = type;
            UI(Resources.Load("MinimapCamera") as GameObject, "Minimap");
            UI(Obj("MinimapPanel", (Resources.Load("MinimapCamera") as GameObject).transform), "MinimapPanel");
            Resources.Register("ui/UIRoot", UIRootPrefab());
        }

        /// <summary>The NGUI root with the anchored panels GuiBasePrefabs looks up by name.</summary>
        static GameObject UIRootPrefab()
        {
            var go = Prefab("UIRoot");
            var root2D = Obj("UIRoot2D", go.transform, "UIRoot");
            var anchors = Obj("Anchors", Obj("NGUICamera", root2D.transform, "Camera", "UICamera").transform);
            // The chain runs UIRoot, UIRoot2D, NGUICamera, Anchors, then anchor, then panel.
            // AnchorCenter holds two panels, so the second one finds the anchor through Find
            // instead of creating it again.
            foreach (var (anchor, panels) in new[] { ("AnchorBottomLeft", "PanelBottomLeft"), ("AnchorBottomRight", "PanelBottomRight"), ("AnchorBottom", "PanelBottom"),
                ("AnchorTopLeft", "PanelTopLeft"), ("AnchorTopRight", "PanelTopRight"), ("AnchorTop", "PanelTop"), ("AnchorCenter", "PanelCenter PanelCenterNoResize") })
                foreach (var panel in panels.Split(' ')) Obj(panel, (anchors.transform.Find(anchor) ?? Obj(anchor, anchors.transform, "UIAnchor").transform), "UIPanel");
            Obj("Tooltip", anchors.transform.Find("AnchorTop/PanelTop"), "UILabel");
            var box = Prefab("MessageBox");
            Obj("Text", box.transform, "UILabel");
            // uiRoot2D and MessageBox are set before Ser runs, because Ser fills only fields that
            // are still null.
            var gbp = Ser(Add(go, "GuiBasePrefabs", ("uiRoot2D", root2D.GetComponent<UIRoot>()), ("MessageBox", box.transform)));
            // Each public UIFont field gets its own child of the root, named after the field.
            foreach (var f in gbp.GetType().GetFields().Where(f => f.FieldType == typeof(UIFont))) f.SetValue(gbp, Obj(f.Name, go.transform).AddComponent<UIFont>());
            return go;
        }

        /// <summary>
        /// Distinct drops enum names that share a value. Any member whose value is zero is skipped,
        /// so it gets no prefab.
        /// </summary>
        static IEnumerable<T> Kinds<T>() where T : struct, Enum =>
            Enum.GetValues(typeof(T)).Cast<T>().Distinct().Where(k => System.Convert.ToInt32(k) != 0);

        /// <summary>
        /// The returned UnitPrefabConfig is what the Monsters list holds; the monster's other
        /// scripts sit on the same object.
        /// </summary>
        static Component MonsterPrefab(MonsterKind kind)
        {
            var go = Prefab(kind.ToString(), "NetworkView", "Monster", "Attackable", "GraphTraveler", "HealthBar", "AudioSource");
            Shots(go, MonstersSetup.GetMonsterConfig(kind).SpellConfig);
            // Hero kinds get no AI script here. SteamoCopter and SteamoCopterBoss get CopterAI,
            // Druid gets DruidAI, and every other kind gets MobAI.
            if (!Heroes.Contains(kind))
                Add(go, kind == MonsterKind.SteamoCopter || kind == MonsterKind.SteamoCopterBoss ? "CopterAI" : kind == MonsterKind.Druid ? "DruidAI" : "MobAI");
            // These scripts are Ser'd, not UI'd, so they get no blank children. The config added
            // last is Ser'd on its own.
            foreach (var c in go.GetComponents<MonoBehaviour>()) Ser(c);
            // Each child is named after its tag and carries that tag.
            foreach (var tag in new[] { GameLogic.TagLaunchPoint, GameLogic.TagShotEmitter, GameLogic.TagHitTarget, GameLogic.TagWeaponSlot1, GameLogic.TagGunBarrel, GameLogic.TagSuperShot })
                Obj(tag, go.transform).tag = tag;
            return Ser(Add(go, "UnitPrefabConfig", ("MonsterKind", kind)));
        }

        static Component BuildingPrefab(BuildingKind kind)
        {
            var go = Prefab(kind.ToString(), "NetworkView", "Building", "Attackable", "GraphTraveler", "HealthBar", "AudioSource");
            var spells = BuildingsSetup.GetBuildingConfig(kind).SpellConfig;
            Shots(go, spells);
            // Only buildings that have spells get an AI.
            if (spells.Any()) Add(go, "MobAI");
            foreach (var c in go.GetComponents<MonoBehaviour>()) Ser(c);
            return Ser(Add(go, "BuildingPrefabConfig", ("BuildingKind", kind)));
        }

        /// <summary>
        /// The animator: blank, except that a ranged attack's shot is passed to a child whose AnimationEventShot plays its
        /// MobAnimatorLaunchProjectile, which launches a blank projectile at the target.
        /// </summary>
        static void Shots(GameObject go, IEnumerable<SpellConfig> spells)
        {
            // A spell counts as a shot when the script ScriptOf picks for it derives from
            // ProjectileSpell. A script name that resolves to no type gives null, and
            // IsAssignableFrom(null) is false.
            var shots = spells.Select(s => s.SpellKind).Where(k => typeof(ProjectileSpell).IsAssignableFrom(Type(ScriptOf(k)))).ToList();
            Add(go, shots.Any() ? "MobAnimatorSimplePassthrow" : "MobAnimatorEmpty");
            foreach (var kind in shots)
            {
                // Each projectile spell gets its own child, e.g. "ShotGrenade". On it, the
                // AnimationEventShot filters on that kind, and the launcher fires a projectile
                // prefab at speed 40.
                var shot = Obj("Shot" + kind, go.transform);
                Ser(Add(shot, "AnimationEventShot", ("filter", kind)));
                Ser(Add(shot, "MobAnimatorLaunchProjectile", ("rocketPrefab", Ser(Add(Prefab(kind + "Projectile"), "Projectile"))), ("speed", 40f)));
            }
        }

        /// <summary>
        /// Lookup order: the SpellScripts entry, then a class named exactly after the kind, then
        /// NormalAttack. For example, Grenade gives GrenadeSpell, and a kind with neither an entry
        /// nor a class gives NormalAttack.
        /// </summary>
        static string ScriptOf(SpellKind kind) => SpellScripts.TryGetValue(kind.ToString(), out var script) ? script : Type(kind.ToString()) != null ? kind.ToString() : "NormalAttack";

        static Component SpellPrefab(SpellKind kind)
        {
            var go = Prefab(kind.ToString());
            // UI gives the spell script blank children for its widget and object fields.
            var spell = UI(go, ScriptOf(kind));
            if (spell is GrenadeSpell g) g.GrenadePrefab = Grenade(kind);
            if (spell is CallTheBomb b) b.CallTheBombScript.grenadePrefab = Grenade(kind);
            // The effect prefab's BlizzardScript is cast to MassAttackScript, so that cast throws
            // if BlizzardScript does not derive from it.
            if (spell is MassAttackSpell mass) mass.MassAttackEffect = (MassAttackScript)UI(Prefab(kind + "Effect"), "BlizzardScript");
            return Ser(Add(go, "SpellPrefabConfig", ("SpellKind", kind)));
        }

        /// <summary>The grenade a spell throws or drops: a blank prefab carrying the grenade script of its kind, its explosion a blank prefab.</summary>
        static Transform Grenade(SpellKind kind) =>
            UI(Prefab(kind + "Grenade", "NetworkView"), kind == SpellKind.SmokeGrenade ? "SmokeGrenadeScript" : "GrenadeScript", ("Explosion", Prefab("Explosion").transform)).transform;

        static GameObject Child(GameObject parent, string name, params string[] scripts)
        {
            var go = Obj(name, parent.transform, scripts);
            // Objects whose names end in Button get a Background sprite, the same rule Tree
            // applies.
            if (name.EndsWith("Button")) Obj("Background", go.transform, "UISprite");
            return go;
        }

        /// <summary>Unity's serialisation defaults on a scene or prefab component: empty strings and lists, new [Serializable] objects.</summary>
        public static Component Ser(Component c) => Fill(c, -1);

        /// <summary>A UI prefab's script: as Ser, and its widget and object fields point at blank children named after them, prefab fields at blank prefabs.</summary>
        public static Component UI(GameObject go, string script, params (string field, object value)[] fields) => Fill(Add(go, script, fields), 0);

        /// <summary>
        /// When depth is 0 or more, scene-object fields get blank children, and Tree adds the
        /// script's listed children. At -1 only strings, lists and plain objects are set.
        /// </summary>
        static Component Fill(Component c, int depth)
        {
            if (c == null) return null;
            // The walk goes from the script's own type up through its base types and stops at the
            // first type in UnityEngine's assembly, so engine fields are never touched.
            for (var t = c.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(c) == null)
                        f.SetValue(c, Default(f.FieldType, f.Name, c.gameObject, depth, 0));
            // Trees is keyed by the script's type name, e.g. SmallUpgradeButton.
            if (depth >= 0) Tree(c.gameObject, c.GetType().Name);
            // This message makes a click on the button call Activate on its own object.
            if (Messages.Contains(c.GetType().Name)) Add(c.gameObject, "UIButtonMessage", ("target", c.gameObject), ("functionName", "Activate"));
            return c;
        }

        /// <summary>
        /// A tree holds space-separated paths, each "a/b:Script,Script", where "." means the object
        /// itself. For example, "Price/Crystal/Label:UILabel" finds or creates Price, then Crystal,
        /// then Label, and adds a UILabel to Label.
        /// </summary>
        static void Tree(GameObject go, string key)
        {
            if (Trees.TryGetValue(key, out var tree))
                foreach (var path in tree.Split(' '))
                {
                    var t = go.transform;
                    var parts = path.Split(':');
                    // An existing child is reused, so shared prefixes such as Price/... build a
                    // single Price child.
                    if (parts[0] != ".") foreach (var n in parts[0].Split('/')) t = t.Find(n) ?? Obj(n, t).transform;
                        // Each script is added through UI, so a script with its own Trees entry
                        // grows its own children too; ResourcesListener does this inside the
                        // header panels.
                        if (parts.Length > 1) foreach (var s in parts[1].Split(',')) UI(t.gameObject, s);
                    if (t.name.EndsWith("Button") && t.Find("Background") == null) Obj("Background", t, "UISprite");
                }
        }

        /// <summary>A [Serializable] object as Unity's serialisation creates it.</summary>
        public static T New<T>() => (T)Default(typeof(T), "", null, -1, 0);

        /// <summary>
        /// Depth limits how deep blank children go: calls at 0, 1 and 2 create them, and deeper
        /// calls return null. Nest limits plain objects to five levels.
        /// </summary>
        static object Default(Type type, string name, GameObject owner, int depth, int nest)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (!typeof(Object).IsAssignableFrom(type))
            {
                // Only classes marked [Serializable], or in the UnityEngine namespace, that have a
                // parameterless constructor are built. Value types and other classes stay null.
                if (!type.IsClass || !(type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "UnityEngine") || type.GetConstructor(System.Type.EmptyTypes) == null || nest > 4) return null;
                var v = Activator.CreateInstance(type);
                // Nested plain objects use depth -1, so they never get scene-object children, and
                // only their public fields are filled.
                for (var t = type; t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        if (f.IsPublic && !f.IsInitOnly && f.GetValue(v) == null) f.SetValue(v, Default(f.FieldType, f.Name, owner, -1, nest + 1));
                return v;
            }
            // Below 0 or above 2, and for abstract types or scene objects that are neither
            // GameObject nor Component (textures, for example), nothing is built.
            if (depth < 0 || depth > 2 || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) || type.IsAbstract) return null;
            // A field whose name ends in "Prefab" (any case) gets a separate prefab, not a child,
            // and Fill restarts at depth 0 for it.
            bool prefab = name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase);
            var go = prefab ? Prefab(name) : Obj(name, owner.transform);
            // GameHost.Clickable treats an object with a Collider as clickable, so button fields
            // get one.
            if (!prefab && (name.Contains("Button") || typeof(UIButton).IsAssignableFrom(type))) go.AddComponent<BoxCollider>();
            if (!prefab && (type == typeof(Transform) || type == typeof(GameObject))) go.AddComponent<UISprite>();
            // The pause menu's shortcuts checkbox finds the ability buttons' key labels by their tag.
            if (name == "ShortCutPanel") go.tag = "ShortCut";
            Tree(go, name);
            if (type == typeof(GameObject)) return go;
            // A Transform field points at the child's own transform; any other component type is
            // added to the child.
            Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            // A child script is filled one level deeper, so its fields go at most two levels
            // further down.
            if (c is MonoBehaviour) Fill(c, prefab ? 0 : depth + 1);
            return type == typeof(GameObject) ? go : (object)c;
        }
    }
}
