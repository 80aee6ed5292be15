/*
 * Writes a default human-campaign save holding 1234 gold through SaveProgress, then reads it back
 * through LoadProgress. Before each write, SavedGame clears the integration service and the
 * hacking state and sets a new project config. The theory edits the stored JSON so that the
 * HumanCampaign gold entry becomes a bare number. It then checks which check refuses the save: the
 * hash mismatch when the old hash is kept, or the hacked flag when a matching hash is written.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The save round trip through SessionPlayer's own save path into PlayerPrefs, and the checks that refuse a tampered save.</summary>
    public class SaveTests : GameTest
    {
        static SessionPlayer SavedGame()
        {
            Session.IntegrationService = null;
            JsonHelper.ClearHacking();
            GlobalSetup.SetProjectConfig(new GameObject("Config").AddComponent<ProjectConfig>());
            var save = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign);
            save.Gold[Campaign.HumanCampaign] = 1234;
            save.SaveProgress(false);
            return save;
        }

        [Fact]
        public void A_saved_game_loads_back_with_the_same_progress()
        {
            var save = SavedGame();
            // The stored data is not in decrypted form, so the save went out encrypted.
            Assert.False(Encryption.IsDecrypted(PlayerPrefs.GetString(SessionPlayer.SaveFileData("", SessionPlayer.RWMode.Read))));

            var back = SessionPlayer.LoadProgress();

            Assert.Equal(1234, (int)back.Gold[Campaign.HumanCampaign]);
            save.CheckHero();
            // Both saves are compared as JSON trees, so key order and spacing do not matter.
            Assert.True(Newtonsoft.Json.Linq.JToken.DeepEquals(Newtonsoft.Json.Linq.JToken.Parse(save.GetPlainSaceText()), Newtonsoft.Json.Linq.JToken.Parse(back.GetPlainSaceText())));
            Assert.False(JsonHelper.WasHacked);
        }

        [Theory]
        [InlineData(false, "GlobalSetup.CheckHash && needHash != realHash")]
        [InlineData(true, "GameLogic.WasHacked")]
        public void An_edited_save_is_refused_and_nothing_more_is_saved(bool rehash, string reason)
        {
            SavedGame();
            string dataKey = SessionPlayer.SaveFileData("", SessionPlayer.RWMode.Read), hashKey = SessionPlayer.SaveFileHash("", SessionPlayer.RWMode.Read);
            string text = Encryption.AutoDecryptJson(PlayerPrefs.GetString(dataKey));
            // Swaps the two-number HumanCampaign entry for one plain number, with a one-second
            // regex timeout; NotEqual proves the pattern matched.
            string edited = System.Text.RegularExpressions.Regex.Replace(text, "\"HumanCampaign\":\\[-?\\d+,-?\\d+\\]", "\"HumanCampaign\":99999", default, System.TimeSpan.FromSeconds(1));
            Assert.NotEqual(text, edited);
            PlayerPrefs.SetString(dataKey, Encryption.Encrypt(edited));
            // Only here is the hash rewritten to match the edit, so the hash check passes and the
            // refusal must come from the hacked flag.
            if (rehash) PlayerPrefs.SetString(hashKey, Encryption.HashString(edited));

            var refused = Assert.Throws<InvalidSaveException>(() => SessionPlayer.LoadProgress());

            Assert.Equal("CorruptedSaveFile", refused.error);
            Assert.Equal(reason, refused.description);
            // After a load refused as hacked, a later save must leave the stored hash as it was;
            // the flag is cleared afterwards for the tests that follow.
            if (!rehash) return;
            string hash = PlayerPrefs.GetString(hashKey);
            SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign).SaveProgress(false);
            Assert.Equal(hash, PlayerPrefs.GetString(hashKey));
            JsonHelper.ClearHacking();
        }
    }
}
