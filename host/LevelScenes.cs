/*
 * Builds each battle scene as a straight path of waypoint nodes with building slots, cameras, the
 * GameLogic object and a scenario component. Register registers the level prefabs and then one
 * scene per name, each calling Level with that name. Level lays out the cameras, localization,
 * nodes, slots and marks, wires GameLogic and GameGUI to prefabs and the path ends, and last fills
 * the scenario's Node, BuildingSpawn and Transform fields by reflection, using Places, Cages and
 * the free-slot list built earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using static Host.SceneKit;
using static Host.LevelPrefabs;

namespace Host
{
    /// <summary>
    /// The level scenes (campaign, skirmish, network and test maps): GameLogic with its components, a small generated map, the scenario, and the prefabs they load.
    /// </summary>
    public static class LevelScenes
    {
        /// <summary>Waypoints along x; the human base is at the left end, the computer's at the right.</summary>
        public const int Waypoints = 12;
        /// <summary>
        /// Distance along x between neighbouring waypoints: node i stands at i * Step, so the
        /// twelve nodes run from x = 0 to x = 44.
        /// </summary>
        public const float Step = 4f;

        /// <summary>
        /// Maps whose scenario type can't be formed from the scene name; ScenarioOf checks here
        /// first, and Register adds these keys as scene names too.
        /// </summary>
        static readonly Dictionary<string, string> Scenarios = new Dictionary<string, string>
        {
            ["AllYouNeed"] = "NetworkScenario", ["AllYouNeedGreen"] = "NetworkScenario", ["AlternativeWays"] = "NetworkScenario",
            ["AppleOfDiscord"] = "NetworkScenario", ["Small"] = "NetworkScenario", ["Large"] = "NetworkScenario", ["Cooperative"] = "NetworkScenario",
            ["Benchmark2"] = "BenchmarkScenario", ["AllUnits"] = "AllUnitsScenario", ["BotWars2"] = "BotWars2Scenario", ["StabilityTest"] = "StabilityTestScenario",
        };

        /// <summary>Scenario points placed on the path by waypoint index where the level's play needs them in that order; other points take waypoints in turn.</summary>
        static readonly Dictionary<string, Dictionary<string, int>> Places = new Dictionary<string, Dictionary<string, int>>
        {
            ["level01"] = new Dictionary<string, int> { ["HeroSpawn"] = 1, ["LumbermillPoint"] = 2, ["SecondLumbermillPoint"] = 3, ["girlsStopPoint"] = 4,
                ["IdleAnts"] = 5, ["IdleArchers"] = 6, ["ShootTraningPoint"] = 5, ["AntMove"] = 5, ["ShootTraningSpawnPoint"] = 8, ["ShootTraningSpawnPoint2"] = 9 },
            // Nodes a won level's outro walks the hero right to stand at the computer's end, where no hero stands right of them.
            ["level03"] = new Dictionary<string, int> { ["MeetingPoint"] = Waypoints - 1 },
            ["level10"] = new Dictionary<string, int> { ["LastPoint"] = Waypoints - 1 }, ["level19"] = new Dictionary<string, int> { ["Main"] = Waypoints - 1 },
            ["level20"] = new Dictionary<string, int> { ["SpawnP"] = Waypoints - 1 }, ["level21"] = new Dictionary<string, int> { ["Main"] = Waypoints - 1 },
            ["level22"] = new Dictionary<string, int> { ["Main"] = Waypoints - 1 }, ["level23"] = new Dictionary<string, int> { ["MeetingPoint"] = Waypoints - 1 },
            ["level24"] = new Dictionary<string, int> { ["MeetingPoint"] = Waypoints - 1, ["MeetingPoint1"] = Waypoints - 1, ["MeetingPoint2"] = Waypoints - 1 },
        };

        /// <summary>Scenario fields naming a slot that holds a neutral Cage (node/spawn pairs are one slot), placed on the free middle waypoints.</summary>
        static readonly Dictionary<string, string> Cages = new Dictionary<string, string>
        {
            ["nature01"] = "CageSlot", ["nature02"] = "MeetingPoint/CageSlot1 SpawnPoint10/CageSlot2", ["nature03"] = "CageSlot1", ["nature06"] = "Cage1",
        };

        /// <summary>Scene objects a scenario finds by name (GameObject.Find), above the middle of the path.</summary>
        static readonly Dictionary<string, string> Marks = new Dictionary<string, string>
        {
            ["level07"] = "AntSpawn1 AntSpawn2 AntSpawn3 AntSpawn4 AntSpawn5 AntSpawn6",
        };

        public static void Register()
        {
            LevelPrefabs.Register();
            var names = new List<string> { "level05_temp" };
            // Each number yields three zero-padded names, e.g. i = 7 gives level07, nature07 and
            // aliens07, so this loop adds 72 names.
            for (int i = 1; i <= 24; i++)
                names.AddRange(new[] { "level", "nature", "aliens" }.Select(c => c + i.ToString("00")));
            names.AddRange(new[] { "demo01", "demo02", "demo03" });
            names.AddRange(Scenarios.Keys);
            // The foreach variable is fresh on each pass, so each builder calls Level with its own
            // scene name.
            foreach (var name in names) Scenes.Register(name, () => Level(name));
        }

        /// <summary>The scenario placed in a scene: LevelNNscenario / NatureNNScenario / DemoNNScenario by name, the map's own for skirmish and test maps.</summary>
        public static string ScenarioOf(string scene) =>
            Scenarios.TryGetValue(scene, out var s) ? s :
            typeof(NativeScenario).Assembly.GetTypes().FirstOrDefault(t => typeof(NativeScenario).IsAssignableFrom(t) &&
                (string.Equals(t.Name, scene + "scenario", StringComparison.OrdinalIgnoreCase) || string.Equals(t.Name, scene + "_scenario", StringComparison.OrdinalIgnoreCase)))?.Name
            ?? "EmptyScenario";

        public static void Level(string scene)
        {
            // The camera faces the middle of the path: x = 12 * 4 / 2 = 24, 5 up and 20 back along
            // z.
            var camera = Obj("Main Camera", null, "Camera", "BackgroundCamera", "AudioListener");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(Waypoints * Step / 2, 5, -20);
            // The main camera draws every layer except SpriteSheetFX, and its FX child draws only
            // that layer, so each layer has exactly one camera.
            var fx = LayerMask.NameToLayer("SpriteSheetFX");
            camera.GetComponent<Camera>().cullingMask = ~(1 << fx);
            var fxCamera = Obj("FXCamera", camera.transform, "Camera");
            fxCamera.layer = fx;
            fxCamera.GetComponent<Camera>().cullingMask = 1 << fx;
            var localization = Prefab("Localization");
            Ser(Add(localization, "CustomLocalization", ("ProjectConfig", Ser(Add(Prefab("ProjectConfig"), "ProjectConfig", ("Version", "1.0"), ("Languages", new[] { Language.English }))))));
            Add(Obj("CommonScript"), "CommonScript", ("Localization", localization.transform));

            // The map: a waypoint path with a slot at each end for the main buildings and free slots near each base.
            var map = Obj("Map");
            var nodes = new List<Node>();
            for (int i = 0; i < Waypoints; i++)
            {
                var n = Obj("Node" + i, map.transform, "Node", "NetworkView");
                n.transform.position = new Vector3(i * Step, 0, 0);
                nodes.Add(n.GetComponent<Node>());
            }
            // Chains the waypoints left to right; Node11 gets no Next here.
            for (int i = 0; i + 1 < Waypoints; i++) nodes[i].Next = nodes[i + 1];
            var spawns = new List<BuildingSpawn>();
            // Both ends get a main-building slot, and each side gets three free slots by its base:
            // nodes 1, 2, 3 for the human, nodes 10, 9, 8 for the computer.
            foreach (var (i, player, kind) in new[] { (0, Player.Human, BuildingKind.HumanMain), (Waypoints - 1, Player.Computer, BuildingKind.HumanMain),
                (1, Player.Human, BuildingKind.None), (2, Player.Human, BuildingKind.None), (3, Player.Human, BuildingKind.None),
                (Waypoints - 2, Player.Computer, BuildingKind.None), (Waypoints - 3, Player.Computer, BuildingKind.None), (Waypoints - 4, Player.Computer, BuildingKind.None) })
            {
                var spawn = SlotAt(nodes[i], kind, player);
                spawn.AllowedBuildings = kind != BuildingKind.None ? new List<BuildingRole> { BuildingRole.Main }
                    : new List<BuildingRole> { BuildingRole.WoodGenerator, BuildingRole.CrystalGenerator, BuildingRole.DefenseTower, BuildingRole.RallyPoint };
                // Only free slots enter spawns, in the order 1, 2, 3, 10, 9, 8; the scenario's
                // BuildingSpawn fields index into this list.
                if (kind == BuildingKind.None) spawns.Add(spawn);
            }
            foreach (var (i, end) in new[] { (0, "CameraLeft"), (1, "CameraRight") })
            {
                var n = Obj(end, map.transform, "Node", "NetworkView").GetComponent<Node>();
                n.NodeKind = NodeKind.Camera;
                n.transform.position = new Vector3(i * (Waypoints - 1) * Step, 0, 0);
                // CameraLeft is appended to nodes, so on the next pass CameraRight becomes its
                // Next; the first twelve entries stay the path.
                if (i == 0) nodes.Add(n); else nodes[nodes.Count - 1].Next = n;
            }

            // Marks stand one waypoint apart from the fifth, 6 up: level07's six ant spawns land
            // at x = 16 through 36.
            foreach (var (mark, i) in (Marks.TryGetValue(scene, out var m) ? m.Split(' ') : new string[0]).Select((n, i) => (n, i)))
                Obj(mark, map.transform).transform.position = new Vector3((4 + i) * Step, 6, 0);

            var root = Obj("GameLogic", null, "GameLogic", "GameGUI", "NetworkLogic", "Waves", "UI", "ScreenManager", "NetworkView");
            foreach (var c in root.GetComponents<MonoBehaviour>()) Ser(c);
            Set(root.GetComponent<GameLogic>(), "prefabConfig", new[] { Config });
            Set(root.GetComponent<GameLogic>(), "style", New<Style>());
            var advisor = new[] { Race.Human, Race.Nature, Race.Aliens }.Select(r => { var c = New<RacePrefabConfig>(); c.race = r; return c; }).ToList();
            Set(root.GetComponent<GameLogic>(), "SoundsSetup", Add(Obj("SoundsSetup", root.transform), "SoundsSetup", ("Advisor", advisor)));
            // The human starts at the left end heading right, the computer at the right end
            // heading left.
            Set(root.GetComponent<GameLogic>(), "HumanStart", nodes[0]);
            Set(root.GetComponent<GameLogic>(), "HumanDirection", nodes[Waypoints - 1]);
            Set(root.GetComponent<GameLogic>(), "ComputerStart", nodes[Waypoints - 1]);
            Set(root.GetComponent<GameLogic>(), "ComputerDirection", nodes[0]);
            foreach (var f in new[] { "cinematicPrefab", "LoseScreenPrefab", "WinScreenPrefab", "WinScreenNewPrefab", "PreloseScreenPrefab", "SkillPickPanelPrefab",
                "SmallUpgradeButtonPrefab", "SmallBuildPanelPrefab", "IngameMenuPrefab", "BottomPanelPrefab" })
            {
                // Each GUI prefab is named after the declared type of its GameGUI field, read by
                // reflection.
                var type = typeof(GameGUI).GetField(f).FieldType;
                Set(root.GetComponent<GameGUI>(), f, UI(Prefab(type.Name), type.Name));
            }
            Set(root.GetComponent<Dialogs>(), "simpleDialog", UI(Prefab("SimpleDialog"), "SimpleDialog"));

            // The scenario's own Node and BuildingSpawn fields point at the generated map.
            var scenario = Ser(Add(Obj("Scenario"), ScenarioOf(scene)));
            // Just the twelve waypoints; the camera nodes are never picked.
            var way = nodes.Take(Waypoints).ToList();
            var cages = new Dictionary<string, BuildingSpawn>();
            // Each space-separated entry is one neutral cage on way[4 + i], and every name joined
            // by '/' maps to it: nature02 puts MeetingPoint and CageSlot1 on way[4], SpawnPoint10
            // and CageSlot2 on way[5].
            foreach (var (slot, i) in (Cages.TryGetValue(scene, out var c) ? c.Split(' ') : new string[0]).Select((n, i) => (n, i)))
            {
                var cage = SlotAt(way[4 + i], BuildingKind.Cage, Player.Neutral);
                foreach (var name in slot.Split('/')) cages[name] = cage;
            }
            Places.TryGetValue(scene, out var places);
            int k = 0;
            // Walks from the scenario's type up to MonoBehaviour taking only each level's declared
            // fields, so the derived type's fields come first and none is seen twice.
            for (var t = scenario.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    // The default pick cycles through waypoints 1 to 10, skipping both bases: k =
                    // 0 gives way[1], k = 9 way[10], k = 10 way[1]; k is already advanced for the
                    // checks below.
                    var pick = way[1 + k++ % (Waypoints - 2)];
                    int at = 0;
                    var placed = places != null && places.TryGetValue(f.Name, out at);
                    if (placed) pick = way[at];
                    // A cage field gets its cage's node when typed Node, else the cage's
                    // BuildingSpawn. Otherwise the type decides: node fields and lists get the
                    // pick, a placed BuildingSpawn the free slot on the picked node, an unplaced
                    // one spawns[k % 6] (the first field gets spawns[1], node 2's slot), a
                    // Transform the pick's transform; other fields keep their values.
                    if (cages.TryGetValue(f.Name, out var cage)) f.SetValue(scenario, f.FieldType == typeof(Node) ? cage.transform.parent.GetComponent<Node>() : (object)cage);
                    else if (f.FieldType == typeof(Node)) f.SetValue(scenario, pick);
                    else if (f.FieldType == typeof(List<Node>)) f.SetValue(scenario, new List<Node> { pick });
                    else if (f.FieldType == typeof(Node[])) f.SetValue(scenario, new[] { pick });
                    else if (f.FieldType == typeof(BuildingSpawn)) f.SetValue(scenario, placed ? spawns.First(s => s.transform.parent == pick.transform) : spawns[k % spawns.Count]);
                    else if (f.FieldType == typeof(List<BuildingSpawn>)) f.SetValue(scenario, new List<BuildingSpawn> { spawns[k % spawns.Count] });
                    else if (f.FieldType == typeof(Transform)) f.SetValue(scenario, pick.transform);
                }
        }

        /// <summary>A slot on the node with its building spawn.</summary>
        static BuildingSpawn SlotAt(Node node, BuildingKind kind, Player player)
        {
            // The node gets a Slot component and a child spawn at its origin carrying the initial
            // building kind and owner.
            Ser(Add(node.gameObject, "Slot"));
            var spawn = (BuildingSpawn)Ser(Add(Obj("BuildingSpawn", node.transform), "BuildingSpawn", ("InitialBuilding", kind), ("InitialPlayer", player)));
            spawn.transform.localPosition = Vector3.zero;
            return spawn;
        }
    }
}
