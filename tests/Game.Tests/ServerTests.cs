/*
 * End-to-end tests of the game against the game server that the ServerTest base starts. Each test
 * picks a partner and boots a fresh game process to the main menu with a uid. It then drives the
 * game through clicks, typed steps or IntegrationService calls, and checks both the game's session
 * and the server's account record. Server data is read under server.Gate, because the server
 * answers on its own threads and in real time. So every check polls with Until or Wait, and Then
 * ties an action to the request that action must cause.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using Host;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class ServerTests : ServerTest
    {
        [Fact]
        public void The_first_start_signs_in_at_the_server_with_no_save_on_either_side()
        {
            Partner(PartnerKind.Inbox);
            Boot("u1");
            Until(() => Session.IntegrationService.CurrentAuth != null && Session.IntegrationService.Ready);

            // The session's login token equals the token the server issued to this account.
            // Neither the server nor the device holds a save yet.
            Assert.Equal(Account("u1").Token, Session.IntegrationService.CurrentAuth.loginToken);
            Assert.Null(Account("u1").SaveInfo);
            Assert.False(SessionPlayer.HasSave());
        }

        [Fact]
        public void Progress_saved_to_the_server_comes_back_on_another_device()
        {
            Partner(PartnerKind.Inbox);
            Boot("u2");
            NewProfile();
            // Gold is read after the 700 is added, and the save brought back later must match it
            // exactly. UntilSavedGold waits until the server's save description reports 700.
            Session.Save.AddGold(700);
            int gold = Session.Save.CurrentGold;
            Session.SaveToServer();
            UntilSavedGold("u2", 700);

            // Deleting PlayerPrefs and nulling the session leaves the device with no local save,
            // so the second boot can only get the progress from the server.
            PlayerPrefs.DeleteAll();
            Session.Save = Session.sessionPlayer = null;
            Boot("u2");
            Until(() => Session.Save != null);

            Assert.Equal(gold, Session.Save.CurrentGold);
            // The loaded session save and the save now stored on the device both carry the same
            // gold.
            Assert.Equal(gold, Session.LoadSave().CurrentGold);
        }

        [Fact]
        public void A_server_save_whose_download_fails_at_the_start_leaves_the_game_ready()
        {
            Partner(PartnerKind.Inbox);
            Boot("u2");
            NewProfile();
            Session.SaveToServer();
            Until(() => Account("u2").SaveInfo != null);

            PlayerPrefs.DeleteAll();
            Session.Save = Session.sessionPlayer = null;
            // The download is the next request after the save info: the server's names lead to a closed port from then on.
            int seen;
            lock (server.Gate) seen = server.Requests.Count;
            // The watcher spins until a save/info request appears after the count taken above. It
            // then repoints every server host name, so the request that follows fails.
            var watch = new Thread(() => { while (true) lock (server.Gate) if (server.Requests.Skip(seen).Contains("save/info")) break; foreach (var host in server.HostMap.Keys) HostMap.Add(host, "127.0.0.1:9"); });
            watch.Start();
            Boot("u2");
            // Joined after Boot, so the redirect is in place before the test waits on the game.
            watch.Join();
            Until(() => Session.IntegrationService.Ready);
            // No save/load request reached the server, yet the integration service still became
            // ready.
            lock (server.Gate) Assert.DoesNotContain("save/load", server.Requests.Skip(seen));
        }

        [Fact]
        public void An_account_registered_on_one_device_logs_in_on_another_with_the_default_partner_and_logs_out_to_a_new_players_progress()
        {
            Partner(PartnerKind.Inbox);
            Boot("u9");
            Until(() => Session.IntegrationService.Ready);
            NewProfile();
            Session.Save.AddGold(700);
            int gold = Session.Save.CurrentGold;
            Session.SaveToServer();
            UntilSavedGold("u9", 700);
            Wait(0.5f);
            // The second boot on the same uid is where the account gets registered through the
            // profile menu. Each step is a GameHost command: click a named button, or type a value
            // into a named field.
            Boot("u9");
            Until(() => Session.IntegrationService.Ready);
            foreach (var step in new[] { "click Profile", "click Register", "type EnterEmail=player@mail.example", "type Password=secret", "type RetypePassword=secret", "click Register" })
                GameHost.Execute(step);
            Until(() => Account("u9").Email == "player@mail.example");

            PlayerPrefs.DeleteAll();
            Session.Save = Session.sessionPlayer = null;
            // With Partner None and no uid, Boot's page address carries no uid value, and the
            // device starts unauthorized, as a different device would.
            Partner(PartnerKind.None);
            Boot();
            Assert.False(Session.IntegrationService.IsAuthorized());
            foreach (var step in new[] { "click Profile", "click SwitchAccount", "type EnterEmail=player@mail.example", "type Password=secret", "click Login" })
                GameHost.Execute(step);
            Until(() => Session.Save != null);

            // Logging in by email and password yields the registered account's server token and
            // brings back its gold.
            Assert.Equal(Account("u9").Token, Session.IntegrationService.CurrentAuth.loginToken);
            Assert.Equal(gold, Session.Save.CurrentGold);

            // The device's own account, signed in again, has no save on the server.
            int newPlayersGold = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign).CurrentGold;
            foreach (var step in new[] { "click Profile", "click Logout" })
                GameHost.Execute(step);
            // After logout, the progress that LoadProgressRaw reads ends with exactly the gold of
            // a default new save, and the service is no longer logged in.
            Until(() => SessionPlayer.LoadProgressRaw(string.Empty).CurrentGold == newPlayersGold);
            Assert.False(Session.IntegrationService.IsLoggedIn());
        }

        [Fact]
        public void Reset_profile_overwrites_the_save_on_the_server()
        {
            Partner(PartnerKind.Inbox);
            Boot("u10");
            NewProfile();
            Session.Save.AddGold(700);
            Session.SaveToServer();
            UntilSavedGold("u10", 700);
            Wait(0.5f);
            Boot("u10");
            foreach (var step in new[] { "click Options", "click Reset profile", "click ConfirmButton" })
                GameHost.Execute(step);
            // Resetting from the options menu uploads a save whose description shows 0 gold,
            // overwriting the 700 saved before.
            UntilSavedGold("u10", 0);
        }

        [Fact]
        public void A_save_edited_on_the_server_is_refused_and_not_loaded()
        {
            Partner(PartnerKind.Inbox);
            Boot("u3");
            NewProfile();
            Session.Save.AddGold(700);
            Session.SaveToServer();
            UntilSavedGold("u3", 700);
            // The account's save is rewritten while holding the gate. The base64 data is decoded
            // as UTF-8 text, its CurrentCampaign value is replaced, and it is encoded again. The
            // server now holds a save that differs from the one the game uploaded.
            lock (server.Gate)
            {
                var account = Account("u3");
                string text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(account.SaveData));
                account.SaveData = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text.Replace("\"CurrentCampaign\":\"HumanCampaign\"", "\"CurrentCampaign\":\"NatureCampaign\"")));
            }

            PlayerPrefs.DeleteAll();
            Session.Save = Session.sessionPlayer = null;
            // Boots the cleared device and waits for its save/load request and answer, so the
            // refusal is checked after the edited save was fetched.
            Then("save/load", () => Boot("u3"));

            // Nothing was loaded into the session, and no save was written on the device.
            Assert.Null(Session.Save);
            Assert.False(SessionPlayer.HasSave());
        }

        [Fact]
        public void A_spent_life_is_reported_and_comes_back_with_the_server_timer()
        {
            // Shortens the server's life income delay, so a spent life can come back within
            // Until's wait.
            server.LifeIncomeDelay = 1;
            Partner(PartnerKind.Inbox);
            Boot("u4");
            var service = Session.IntegrationService;
            Until(() => service.Get(WealthType.LIVES) == RubySetup.MaxLives);

            // Consume succeeds and lowers the local count at once, before any server answer.
            Assert.True(service.Consume(WealthType.LIVES, 1, TransactionType.SpendLife));
            Assert.Equal(RubySetup.MaxLives - 1, service.Get(WealthType.LIVES));
            // The spend is reported to the server first. The server's timer then restores the life
            // on both sides.
            Until(() => Account("u4").Reports.Count > 0);
            Until(() => service.Get(WealthType.LIVES) == RubySetup.MaxLives && Account("u4").Wealth["LIVES"] == RubySetup.MaxLives);
        }

        [Fact]
        public void Rubies_bought_on_the_web_arrive_only_once_paid_and_convert_to_gold()
        {
            var page = new System.Collections.Generic.List<string>();
            Partner(PartnerKind.Inbox);
            Boot("u5");
            // Every call the game makes to the web page is collected in page.
            WebPage.Handler = page.Add;
            NewProfile();
            var service = Session.IntegrationService;
            // Waits for the wealth/info request that the purchase causes. The page was asked to
            // open the payment overlay for payment 1, and no rubies arrive while it is unpaid.
            Then("wealth/info", () => service.PaymentService.Purchase(ItemType.purchase_250_rubies));
            Assert.Contains(page, p => p.Contains("OpenLightboxOverlay") && p.Contains("/pay/1"));
            Assert.Equal(0, service.Get(WealthType.RUBIES));

            // Marking payment 1 as paid lets a later wealth update credit the 250 rubies.
            server.MarkPaid(1);
            Until(() => service.Get(WealthType.RUBIES) == 250);
            int gold = Session.Save.CurrentGold;
            // Converting 10 of the 250 rubies leaves 240, so asking for 241 fails. The server ends
            // at 240, and gold rises by 10 times RubiesToGoldRatio.
            Assert.True(service.ConvertRubies(10));
            Assert.False(service.ConvertRubies(241));
            Until(() => Account("u5").Wealth["RUBIES"] == 240);
            Assert.Equal(gold + 10 * RubySetup.RubiesToGoldRatio, Session.Save.CurrentGold);
        }

        [Fact]
        public void A_bonus_comes_with_the_sign_in_and_a_gift_of_a_life_with_the_ping()
        {
            // A one-time bonus of 5 rubies waits on the server before the first sign-in, and the
            // main menu shows it.
            server.GrantBonus("u6", "ONE_TIME", "RUBIES", 5);
            Partner(PartnerKind.Inbox);
            Boot("u6");
            Until(() => Screen("5 [ruby]"));
            var service = Session.IntegrationService;
            Until(() => service.Get(WealthType.LIVES) == RubySetup.MaxLives);
            Assert.True(service.Consume(WealthType.LIVES, 1, TransactionType.SpendLife));
            // The server learns of the spent life, which leaves lives one below MaxLives so that a
            // gift has room.
            Until(() => Account("u6").Wealth["LIVES"] == RubySetup.MaxLives - 1);

            // A gift from u7 to u6 arrives later: its popup opens and lives return to MaxLives.
            server.Gift("u7", "u6");
            Until(() => UnityEngine.Object.FindObjectOfType(typeof(ReceivedGiftPopup)) != null);
            Until(() => service.Get(WealthType.LIVES) == RubySetup.MaxLives);
        }

        [Fact]
        public void A_ruby_bonus_is_credited_and_buys_a_spent_life_from_the_profile()
        {
            // The bonus is exactly LifeToRubyRatio rubies. The test later expects the server to
            // hold 0 rubies and full lives after one life is bought.
            server.GrantBonus("u11", "ONE_TIME", "RUBIES", RubySetup.LifeToRubyRatio);
            Partner(PartnerKind.Inbox);
            // A local profile exists before boot, so the menus open without NewProfile.
            Session.Save = Session.sessionPlayer = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign);
            Session.SoftSave();
            Boot("u11");
            var service = Session.IntegrationService;
            Until(() => service.Get(WealthType.RUBIES) == RubySetup.LifeToRubyRatio && service.Get(WealthType.LIVES) == RubySetup.MaxLives);
            Assert.True(service.Consume(WealthType.LIVES, 1, TransactionType.SpendLife));
            // Closes the popup shown at start, then opens the profile, which shows the ruby
            // balance.
            foreach (var step in new[] { "click CloseButton", "click profileButton" }) GameHost.Execute(step);
            Assert.True(Screen("[ruby] " + RubySetup.LifeToRubyRatio));
            foreach (var step in new[] { "click lifeButton", "click LiveButton" }) GameHost.Execute(step);

            // Buying the life spends all the bonus rubies on the server and brings its lives back
            // to MaxLives; the game's count matches.
            Until(() => { lock (server.Gate) return Account("u11").Wealth["RUBIES"] == 0 && Account("u11").Wealth["LIVES"] == RubySetup.MaxLives; });
            Assert.Equal(RubySetup.MaxLives, service.Get(WealthType.LIVES));
        }

        [Fact]
        public void A_life_bonus_shows_its_popup_once()
        {
            // A one-time life bonus. After its popup is closed it stays gone, and LoginData keeps
            // no bonus that could show it again.
            server.GrantBonus("u11", "ONE_TIME", "LIFE", 1);
            Partner(PartnerKind.Inbox);
            Boot("u11");
            Until(() => Screen("1 [life]"));
            GameHost.Click("CloseButton");
            Wait(1);
            Assert.False(Screen("1 [life]"));
            Assert.Empty(Session.IntegrationService.LoginData.bonuses);
        }

        [Fact]
        public void Chat_messages_go_to_the_room_and_come_back()
        {
            Partner(PartnerKind.Inbox);
            Boot("u8");
            Until(() => Session.IntegrationService.CurrentAuth != null);
            System.Collections.Generic.List<ChatMsg> got = null;
            // The callback receives the room's messages. The last one ends with ": hello", and the
            // server's chat holds that same text as its only entry.
            Session.IntegrationService.SendChat("hello", MsgType.Msg, list => got = list, "English");
            Until(() => got != null);

            Assert.EndsWith(": hello", got.Last().text);
            Assert.Equal(got.Last().text, (string)server.Chat.Single()["text"]);
        }

        [Fact]
        public void A_chat_line_typed_in_the_chat_window_goes_to_the_server_and_shows_in_the_window()
        {
            Partner(PartnerKind.Inbox);
            Boot("c1");
            // Opening Multiplayer causes a chat/send request. Then waits for it and its answer
            // before anything is typed.
            Then("chat/send", () => GameHost.Click("Multiplayer"));
            GameHost.Execute("type chatInput=hello from c1");
            Until(() => Screen(": hello from c1"));
            // The line typed into chatInput shows in the window and is also the last entry the
            // server holds.
            lock (server.Gate) Assert.EndsWith(": hello from c1", (string)server.Chat.Last()["text"]);
        }

        [Fact]
        public void The_logger_receives_the_game_statistics()
        {
            // Statistics are switched on before boot, so the game's loading event reaches the
            // server's statistics log.
            GlobalSetup.StatisticEnabled = true;
            Boot();
            Until(() => { lock (server.Gate) return server.Statistics.Any(s => s.Contains("\"evnt\":\"game_loading\"")); });
        }
    }
}
