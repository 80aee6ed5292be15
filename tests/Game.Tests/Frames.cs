using System.Linq;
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
            // No test reaches out: the game's host names lead to a closed local port unless a test points them at the server stand-in.
            foreach (var host in GameServer.Server.WebHosts.Append("logger.game-stats.example")) UnityEngine.Hosting.HostMap.Add(host, "127.0.0.1:9");
            UnityEngine.Hosting.Scenes.Clear();
            Host.GameScenes.Register();
        }
    }
}
