using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Every test starts from a fresh engine with the host's scenes and resources registered.</summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            System.Environment.SetEnvironmentVariable("GAME_PREFS_FILE", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid() + ".json"));
            UnityEngine.Hosting.Engine.Reset();
            UnityEngine.Hosting.Scenes.Clear();
            Host.GameScenes.Register();
        }
    }
}
