/*
 * Exercises the integration service's wealth, the payment service chosen by launch arguments,
 * request and reply signing, and the ruby shop screens. StartService clears the singleton registry
 * by reflection, along with the hacking state and project config, then creates and initialises a
 * fresh IntegrationService. Its callback does nothing, so a second call reads stored wealth back
 * much as a new process would. StartWithSave adds a default save to the session, which
 * ruby-to-gold purchases credit. The launch-argument theory loads the game assembly into its own
 * collectible context, and the signing theory answers one request from a local HttpListener.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>Wealth rules, the payment service per launch argument, signed requests and replies, and the ruby shop.</summary>
    public class ServiceRulesTests : GameTest
    {
        /// <summary>The main menu's part: the integration service's callback.</summary>
        internal class Screen : IntegrationCallback
        {
            /// <summary>
            /// Every handler is a no-op; the tests read results from the service itself.
            /// </summary>
            public void OnLoginFailed(string message) { }
            public void OnConnectionFailed(string errorMessage) { }
            public void OnAuthorizationSuccessSaveReady() { }
            public void OnRubiesChanged() { }
            public void OnLoadFromBackup() { }
            public void OnFriendsReceived() { }
            public void OnPaymentSystemInit() { }
        }

        /// <summary>A new game process's integration service, started as the menu starts it.</summary>
        internal static IntegrationService StartService()
        {
            ((Dictionary<System.Type, SingletonScript>)typeof(SingletonScript).GetField("singletons", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            JsonHelper.ClearHacking();
            GlobalSetup.SetProjectConfig(new GameObject("Config").AddComponent<ProjectConfig>());
            var service = new GameObject("IntegrationService").AddComponent<IntegrationService>();
            // Initialised with the no-op callback, as the main menu starts it.
            service.Init(new Screen());
            return service;
        }

        [Fact]
        public void Wealth_is_consumed_only_when_there_and_lives_stay_capped()
        {
            var service = StartService();
            service.Set(WealthType.RUBIES, 10);

            // Consuming 0 is refused, as is consuming 11 of a balance of 10.
            Assert.False(service.Consume(WealthType.RUBIES, 0, TransactionType.ConvertRubies));
            Assert.False(service.Consume(WealthType.RUBIES, 11, TransactionType.ConvertRubies));
            // Taking 4 of 10 leaves 6, and adding 5 brings it to the 11 checked below.
            Assert.True(service.Consume(WealthType.RUBIES, 4, TransactionType.ConvertRubies));
            service.Add(WealthType.RUBIES, 5, TransactionType.ConvertRubies);
            // Setting lives two above MaxLives leaves them at MaxLives.
            service.Set(WealthType.LIVES, RubySetup.MaxLives + 2);

            Assert.Equal(11, service.Get(WealthType.RUBIES));
            Assert.Equal(RubySetup.MaxLives, service.Get(WealthType.LIVES));
        }

        [Theory]
        [InlineData(false, 50)]
        [InlineData(true, 0)]
        public void Stored_wealth_comes_back_and_an_edited_entry_resets_without_flagging_the_game(bool edit, int rubies)
        {
            var service = StartService();
            service.Set(WealthType.RUBIES, 50);
            // Stores the wealth encrypted in PlayerPrefs under "wealth" followed by the payment
            // service's client id.
            service.SaveCurrentState();
            string key = "wealth" + service.PaymentService.GetClientId();
            string json = Encryption.AutoDecryptJson(PlayerPrefs.GetString(key));
            // Replaces the two-number RUBIES entry with a bare 5000; on restart the entry must
            // come back as 0 rather than 5000, and the game must not be flagged as hacked.
            if (edit) PlayerPrefs.SetString(key, Encryption.Encrypt(System.Text.RegularExpressions.Regex.Replace(json, "\"RUBIES\":\\[-?\\d+,-?\\d+\\]", "\"RUBIES\":5000")));

            Assert.Equal(rubies, StartService().Get(WealthType.RUBIES));
            Assert.False(GameLogic.WasHacked);
        }

        [Fact]
        public void A_protected_number_edited_in_memory_flags_the_game()
        {
            var wealth = new ServerSynchronizedWealth();
            wealth.Set(WealthType.RUBIES, 7);
            // Cleared after Set, so only the Get below can raise the flag.
            JsonHelper.ClearHacking();
            // Overwrites the private value field of the pint holding the rubies, by reflection,
            // with 9999.
            typeof(pint).GetField("value", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(wealth.balances[WealthType.RUBIES], 9999);

            wealth.Get(WealthType.RUBIES);

            Assert.True(GameLogic.WasHacked);
            // Cleared so later tests start unflagged.
            JsonHelper.ClearHacking();
        }

        /// <summary>Launch arguments are read once per process, so each case runs in a fresh copy of the game.</summary>
        [Theory]
        [InlineData("-partner=vk", "VKPaymentService")]
        [InlineData("partner=mda", "SoomlaPurchaseService")]
        [InlineData("--partner=cheats", "EmptyPaymentService")]
        [InlineData("-partner=nopay", "EmptyPaymentService")]
        [InlineData("-partnervk", "EmptyPaymentService")]
        public void The_payment_service_follows_the_partner_argument_and_free_ones_are_unreachable(string argument, string expected)
        {
            // A collectible load context gives each case its own copy of the game's statics, so
            // LaunchArguments can be set anew. Its types differ from the test's own, so everything
            // is reached by reflection.
            var process = new System.Runtime.Loader.AssemblyLoadContext("launch", true);
            try
            {
                var game = process.LoadFromAssemblyPath(typeof(PartnerSetup).Assembly.Location);
                // A program name, an unrelated -pub flag, then the case's argument. The cases show
                // that -partner=, partner= and --partner= all name the partner, while -partnervk,
                // with no '=', falls back to EmptyPaymentService.
                game.GetType("Utils").GetField("LaunchArguments").SetValue(null, new List<string> { "game", "-pub=x", argument });
                game.GetType("GlobalSetup").GetMethod("SetProjectConfig").Invoke(null, new object[] { new GameObject("Config").AddComponent(game.GetType("ProjectConfig")) });
                var service = game.GetType("PaymentSystemFactory").GetMethod("CreatePaymentService").Invoke(null, new object[] { new GameObject("Payments"), null, null, "", false });
                Assert.Equal(expected, service.GetType().Name);
            }
            finally
            {
                // Unloaded in finally so a failing case still releases its copy of the game.
                process.Unload();
            }
        }

        /// <summary>
        /// MD5 of the string as a hex string, the form both signatures are compared in.
        /// </summary>
        static string Hex(string s)
        {
            return WWWRequestEncoder.ByteArrayToHexString(Encryption.Md5(s));
        }

        [Theory]
        [InlineData(true, null)]
        [InlineData(false, "Signature is wrong")]
        public void A_request_goes_out_signed_and_only_a_rightly_signed_reply_is_read(bool signReply, string error)
        {
            var listener = new HttpListener();
            // A port from 20000 to 39999 taken from the process id, for example id 12345 gives
            // 32345.
            int port = 20000 + System.Environment.ProcessId % 20000;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The lobby server's host name now leads to this listener.
            HostMap.Add(new System.Uri(GlobalSetup.LobbyServerAddress).Host, "127.0.0.1:" + port);
            string requestSigned = null;
            var server = System.Threading.Tasks.Task.Run(() =>
            {
                // The listener serves exactly one request.
                var context = listener.GetContext();
                string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd(), r = context.Request.Headers["r"];
                // The body is kept only if the sig header equals the MD5 over a fixed prefix, the
                // body, a fixed suffix and the r header; otherwise it stays null and the body
                // check below fails.
                requestSigned = context.Request.Headers["sig"] == Hex("REQUEST_SIGNING_SALT" + body + "!!-00" + r) ? body : null;
                string reply = "{\"_t\":\"LobbyStatus\",\"state\":\"MATCHED_READY\",\"gameId\":\"g1\"}";
                // When signReply is set, SIG hashes fixed text around the reply plus the same r
                // value; otherwise it is a bare hash of the reply, which decoding must refuse with
                // "Signature is wrong".
                context.Response.Headers["SIG"] = signReply ? Hex("s-((" + reply + "RESPONSE_SIGNING_SALT" + "rD" + r) : Hex(reply);
                context.Response.Close(Encoding.UTF8.GetBytes(reply), false);
            });
            try
            {
                var www = new CheckGame { playerToken = "t1" }.EncodeRequestWWWPost();
                var wait = www.www.WaitForResponse();
                while (wait.MoveNext()) System.Threading.Thread.Sleep(1);
                // Allows the listener task up to 5 seconds to finish.
                Assert.True(server.Wait(5000));

                Assert.Contains("\"playerToken\":\"t1\"", requestSigned);
                if (error == null)
                    Assert.Equal("g1", WWWRequestEncoder.DecodeResponse<LobbyStatus>(www).gameId);
                else
                    Assert.Equal(error, Assert.Throws<Error>(() => WWWRequestEncoder.DecodeResponse<LobbyStatus>(www)).error);
            }
            finally
            {
                // Stopped in finally so the port is released even when an assert fails.
                listener.Stop();
            }
        }

        static IntegrationService StartWithSave(int rubies)
        {
            var service = StartService();
            // Session.Save and Session.sessionPlayer get the same default save, and purchases are
            // read back as sessionPlayer's gold.
            Session.Save = Session.sessionPlayer = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign);
            service.Set(WealthType.RUBIES, rubies);
            return service;
        }

        /// <summary>
        /// Worked cases: 30 rubies buy the 25000 pack and leave 5, so it costs 25. With 24 rubies
        /// it is refused and nothing changes. A 26000 pack is refused even with 30 rubies.
        /// </summary>
        [Theory]
        [InlineData(30, 25000, true, 5, 25000)]
        [InlineData(24, 25000, false, 24, 0)]
        [InlineData(30, 26000, false, 30, 0)]
        public void Gold_packs_are_bought_for_rubies_only_when_they_suffice(int rubies, int pack, bool bought, int rubiesLeft, int goldGained)
        {
            var service = StartWithSave(rubies);
            int gold = Session.sessionPlayer.CurrentGold;

            Assert.Equal(bought, service.ConvertRubiesToGold(pack));

            Assert.Equal(rubiesLeft, service.Get(WealthType.RUBIES));
            Assert.Equal(gold + goldGained, Session.sessionPlayer.CurrentGold);
        }

        [Fact]
        public void The_missing_gold_popup_charges_the_rubies_it_shows_and_retries_the_purchase()
        {
            var service = StartWithSave(10);
            int gold = Session.sessionPlayer.CurrentGold, retried = 0;
            var popup = new GameObject("BuyGoldScreenNew").AddComponent<BuyGoldScreenNew>();
            popup.PriceLabel = new GameObject("Price").AddComponent<UILabel>();
            popup.ConvertButton = new GameObject("Convert").AddComponent<UIButton>();
            popup.onConvert = () => retried++;
            // Asks for 2500 gold more than the player has; the popup prices this at 3 rubies and
            // grants 3000 gold, so 10 rubies become 7.
            popup.SetGold(gold + 2500);
            // One frame runs before the click so the popup sets itself up.
            Engine.RunFrame();

            // The click spends the rubies shown on the label, credits the gold, then calls
            // onConvert once to retry the purchase.
            UICamera.Click(popup.ConvertButton.gameObject);

            Assert.Equal("3 [ruby]", popup.PriceLabel.text);
            Assert.Equal(7, service.Get(WealthType.RUBIES));
            Assert.Equal(gold + 3000, Session.sessionPlayer.CurrentGold);
            Assert.Equal(1, retried);
        }

        static T Popup<T>() where T : EquipmentScreenPopup
        {
            // Each popup gets only the reward label that SetBonus writes to.
            var popup = new GameObject(typeof(T).Name).AddComponent<T>();
            popup.RewardLabel = new GameObject("Reward").AddComponent<UILabel>();
            return popup;
        }

        [Fact]
        public void Bonus_popups_show_the_bonus_they_were_given()
        {
            var life = Popup<BonusPopupLife>();
            var stars = Popup<BonusPopupStars>();
            var gold = Popup<BonusPopupGold>();
            var ruby = Popup<BonusPopupRuby>();

            life.SetBonus(new BonusResponse { rewardType = RewardType.LIFE, amount = 2 });
            stars.SetBonus(new BonusResponse { rewardType = RewardType.STARS, amount = 5 });
            gold.SetBonus(new BonusResponse { rewardType = RewardType.GOLD, amount = 300 });
            ruby.SetBonus(new BonusResponse { rewardType = RewardType.RUBIES, amount = 7 });

            // Each label reads the amount followed by a bracketed tag for its reward type.
            Assert.Equal(new[] { "2 [life]", "5 [star]", "300 [gold]", "7 [ruby]" }, new EquipmentScreenPopup[] { life, stars, gold, ruby }.Select(p => p.RewardLabel.text));
        }
    }
}
