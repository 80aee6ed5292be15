using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class LevelTests : GameTest
    {
        readonly ITestOutputHelper output;
        public LevelTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>Starts a campaign level as DifficultySelector.LoadLevel does, then loads its scene as Loading would.</summary>
        static SessionPlayer Play(Campaign campaign, int index, DifficultyLevel difficulty = DifficultyLevel.Easy)
        {
            Session.GameType = GameType.Campaign;
            Session.IntegrationService = null;
            Session.RessurectMode = DefeatMode.None;
            var save = Session.Save = Session.sessionPlayer = SessionPlayer.CreateDefaultSave(campaign);
            save.DifficultyLevel = difficulty;
            Session.CurrentLevel = CampaignSetup.Campaigns[campaign].Levels[index - 1];
            Application.LoadLevel(Session.CurrentLevel.Scene);
            Engine.RunFrame();
            return save;
        }

        [Fact]
        public void Level01_starts()
        {
            var log = new System.IO.StringWriter(); var stdout = System.Console.Out; System.Console.SetOut(log);
            try {
            Play(Campaign.HumanCampaign, 1);
            Engine.RunSeconds(5);
            Assert.True(The.gameLogic.GameStarted);
            } finally { System.Console.SetOut(stdout); output.WriteLine(log.ToString()); }
        }
    }
}
