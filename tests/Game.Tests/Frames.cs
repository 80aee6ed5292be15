using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Every test starts as a new process would: a fresh engine with the host's scenes and resources
    /// registered, and the game's session statics back at their start values.
    /// </summary>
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
            ((System.Collections.IDictionary)typeof(SingletonScript).GetField("singletons", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            JsonHelper.ClearHacking();
            Session.GameType = GameType.None;
            Session.sessionPlayer = Session.Save = null;
            Session.CurrentLevel = null;
            Session.IntegrationService = null;
        }
    }
}
