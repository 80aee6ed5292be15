using UnityEngine;
using UnityEngine.Hosting;

namespace Host
{
    /// <summary>
    /// The developer test maps whose scenarios line units up along one edge (AllUnitsScenario,
    /// StabilityTestScenario: AllGraph.Left.GetEdge(AllGraph.Right)): the level map as one straight road between the two bases.
    /// </summary>
    public static class SkirmishScenes
    {
        public static void Register()
        {
            foreach (var scene in new[] { "AllUnits", "StabilityTest" })
                Scenes.Register(scene, () =>
                {
                    LevelScenes.Level(scene);
                    for (int i = 1; i < LevelScenes.Waypoints - 1; i++) Object.DestroyImmediate(GameObject.Find("Map/Node" + i));
                    GameObject.Find("Map/Node0").GetComponent<Node>().Next = GameObject.Find("Map/Node" + (LevelScenes.Waypoints - 1)).GetComponent<Node>();
                });
        }
    }
}
