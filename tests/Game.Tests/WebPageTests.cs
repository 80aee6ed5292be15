/*
 * Per-partner tests of the game started with a partner argument. Start gives the player a local
 * profile and boots with that argument, so the game signs in through the partner's page or, where
 * there is no page, through the device. Each test then drives menus and checks what the game asked
 * of the page, read from Page.Current's windows, shares and invites, along with the matching
 * account on the server. For partners whose test data gives no uid, that account is the one for
 * GlobalSetup.DeviceID.
 */
using System;
using System.Linq;
using Host;
using Portal;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game on each platform: started with its partner argument, inside the portal's page stand-in where it has one, against the server stand-in.</summary>
    public class WebPageTests : ServerTest
    {
        /// <summary>
        /// The uid the page signs in as for most partners. The friends test expects its friends to
        /// be 100501 and 100502.
        /// </summary>
        const string Guest = "100500";

        /// <summary>A player with a profile starting the game on the platform.</summary>
        void Start(PartnerKind kind, string partner)
        {
            // The partner is set before the save is made and stored. The boot passes only the
            // partner argument, so the game takes its uid from the partner, not from an address.
            Partner(kind);
            Session.Save = Session.sessionPlayer = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign);
            Session.SoftSave();
            Boot(partner: partner);
        }

        [Theory]
        [InlineData(PartnerKind.Vk, "vk", Guest, "OpenPaymentVk(\"purchase_55_rubies\")")]
        [InlineData(PartnerKind.Kongregate, "kongregate", Guest, "kongregate.mtx.purchaseItems([\"purchase_55_rubies\"])")]
        [InlineData(PartnerKind.Moimir, "mm", Guest, "mailru.app.payments.showDialog({\"service_id\":1,\"service_name\":\"purchase_55_rubies\",\"mailiki_price\":null})")]
        [InlineData(PartnerKind.Facebook, "facebook", Guest, "OpenPaymentFb(\"purchase_55_rubies\")")]
        [InlineData(PartnerKind.Fog, "fog", "guest-token", "OpenLightboxOverlay(\"http://studio.example:8080/adlobby1/pay/1\")")]
        [InlineData(PartnerKind.Inbox, "inbox", Guest, "OpenLightboxOverlay(\"http://studio.example:8080/adlobby1/pay/1\")")]
        [InlineData(PartnerKind.Ok, "ok", Guest, "OpenPaymentOk(\"purchase_55_rubies\")")]
        [InlineData(PartnerKind.NotDoppler, "notd", null, "OpenLightboxOverlay(\"http://studio.example:8080/adlobby1/pay/1\")")]
        [InlineData(PartnerKind.Soomla, "mda", null, null)]
        [InlineData(PartnerKind.None, "none", null, null)]
        public void Each_platform_signs_in_and_its_payment_window_closes_unpaid(PartnerKind kind, string partner, string uid, string window)
        {
            Start(kind, partner);
            var service = Session.IntegrationService;
            Until(() => service.Ready);
            // Partners sign in to the account for their uid, or for the device's uid when uid is
            // null. PartnerKind.None signs in nowhere.
            if (kind != PartnerKind.None) Assert.Equal(Account(uid ?? GlobalSetup.DeviceID).Token, service.CurrentAuth.loginToken);
            else Assert.Null(service.CurrentAuth);
            GameHost.Click("CloseButton");
            // Closes the start popup, then opens the profile, the ruby shop and the second pack,
            // which asks the page for a payment window.
            foreach (var target in new[] { "profileButton", "rubyButton", "Pack2" }) GameHost.Click(target);
            Wait(1);

            // With no expected window, the game has no page handler at all. Otherwise exactly one
            // window was opened, with the expected call text.
            if (window == null) Assert.Null(UnityEngine.Hosting.WebPage.Handler);
            else Assert.Equal(window, Page.Current.Windows.Single());
            // The window is never paid, so rubies stay 0 in the game, on screen and, for partners,
            // on the server.
            Assert.Equal(0, service.Get(WealthType.RUBIES));
            Assert.Contains("[ruby] 0", GameHost.ScreenText());
            if (kind != PartnerKind.None) Assert.Equal(0, Account(uid ?? GlobalSetup.DeviceID).Wealth["RUBIES"]);
        }

        [Theory]
        [InlineData(PartnerKind.Vk, "vk")]
        [InlineData(PartnerKind.Moimir, "mm")]
        [InlineData(PartnerKind.Kongregate, "kongregate")]
        public void The_page_friends_fill_the_friends_bar(PartnerKind kind, string partner)
        {
            Start(kind, partner);
            Until(() => Screen("[Anna]") && Screen("[Boris]"));
            // The server's account holds the page's friends by uid, in order.
            Assert.Equal(new[] { "100501", "100502" }, Account(Guest).Friends.Select(f => (string)f["uid"]));
        }

        [Fact]
        public void A_Kongregate_sign_in_on_the_page_moves_the_account_to_the_signed_in_user()
        {
            Start(PartnerKind.Kongregate, "kongregate");
            Until(() => Session.IntegrationService.Ready);
            // The account record is taken before the sign-in. The check below therefore proves
            // that this same record took the new uid and name.
            var account = Account(Guest);
            // A page command signs a user in on the page with a uid, name and token.
            GameHost.Execute("page signin 100600 Kong kong-token");

            Until(() => { lock (server.Gate) return account.Uid == "100600" && account.Name == "Kong"; });
        }

        [Fact]
        public void A_gift_to_the_page_friends_shows_at_a_friends_next_sign_in_who_gifts_back()
        {
            Start(PartnerKind.Vk, "vk");
            Until(() => Screen("[Anna]") && Screen("[Boris]"));
            GameHost.Click("massSendButton");
            GameHost.Click("sendGiftsButton");
            // Mass send delivers one gift to each of the two page friends.
            Until(() => Account("100501").Gifts.Count == 1 && Account("100502").Gifts.Count == 1);

            var page = System.IO.Path.GetTempFileName();
            // A page description for the first friend, listing the guest as its friend, is written
            // to a temporary file. GAME_PAGE names that file only for this boot, so the game
            // starts as that friend and later boots read the default page again.
            System.IO.File.WriteAllText(page, "{\"uid\": \"100501\", \"name\": \"Anna\", \"token\": \"t2\", \"friends\": [{\"uid\": \"100500\", \"name\": \"Guest\", \"lastName\": \"Player\", \"photo\": \"\"}]}");
            Environment.SetEnvironmentVariable("GAME_PAGE", page);
            Boot(partner: "vk");
            Environment.SetEnvironmentVariable("GAME_PAGE", null);
            Until(() => UnityEngine.Object.FindObjectOfType(typeof(ReceivedGiftPopup)) != null);
            var received = (ReceivedGiftPopup)UnityEngine.Object.FindObjectOfType(typeof(ReceivedGiftPopup));
            // The popup names the guest as the sender. Gifting back from it delivers one gift to
            // the guest's account.
            Assert.Equal("Guest", received.FriendNameLabel.text);
            UICamera.Click(received.GiftBackButton.gameObject);
            Wait(1);
            UICamera.Click(((SendGiftPopup)UnityEngine.Object.FindObjectOfType(typeof(SendGiftPopup))).SendGiftButton.gameObject);
            Until(() => Account(Guest).Gifts.Count == 1);
        }

        [Fact]
        public void A_gift_sent_while_the_gift_timer_runs_is_not_sent_and_says_so()
        {
            Start(PartnerKind.Vk, "vk");
            Until(() => Screen("[Anna]"));
            // Opens the send popup for the first friend.
            GuiBase.SendGiftPopup(null, null, Session.IntegrationService.GetFriends()[0]);
            Wait(1);
            // A gift sent meanwhile restarts the timer, as IntegrationService.GiveGiftRequest does.
            Session.IntegrationService.LoginData.giftTimer = new Timer(RubySetup.GiftsInterval);
            UICamera.Click(((SendGiftPopup)UnityEngine.Object.FindObjectOfType(typeof(SendGiftPopup))).SendGiftButton.gameObject);
            Wait(1);
            // The restarted timer refuses the send: the timer popup opens and the sent popup does
            // not.
            Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(GiftNotSentTimerPopup)));
            Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(GiftSentPopup)));
        }

        [Fact]
        public void An_artifact_bonus_collected_in_the_main_menu_is_shared_on_the_page()
        {
            // A one-time item bonus naming an artifact kind waits before boot, and its collect
            // popup opens in the main menu.
            server.GrantBonus(Guest, "ONE_TIME", "ITEM", 1, "HydraulicServoAmplifier");
            Start(PartnerKind.Vk, "vk");
            Until(() => UnityEngine.Object.FindObjectOfType(typeof(CollectArtifactPopup)) != null);
            UICamera.Click(((CollectArtifactPopup)UnityEngine.Object.FindObjectOfType(typeof(CollectArtifactPopup))).ShareButton.gameObject);

            // Sharing sends one share call to the page, naming the language, the campaign, the
            // kind Artifact and the artifact.
            Assert.StartsWith("shareCollect(\"English\", \"HumanCampaign\", \"Artifact\", \"HydraulicServoAmplifier\"", Page.Current.Shares.Single());
        }

        /// <summary>A platform that can share offers the share in place of the reward button; one that can't (facebook) keeps the reward button.</summary>
        [Theory]
        [InlineData(PartnerKind.Vk, "vk", "shareButtonBig")]
        [InlineData(PartnerKind.Facebook, "facebook", "rewardButton")]
        public void A_win_screen_shares_the_win_where_the_platform_can_and_goes_on(PartnerKind kind, string partner, string button)
        {
            Start(kind, partner);
            var service = Session.IntegrationService;
            Until(() => service.Ready);
            LevelTests.Play(Campaign.HumanCampaign, 1);
            // Puts back the signed-in service captured before the level was played.
            Session.IntegrationService = service;
            Wait(2);
            // Ten times MaxHP destroys the computer's main building, which wins the level.
            The.Players.Computer.Main.attackable.Hit(The.Players.Computer.Main.attackable.MaxHP * 10, DamageEffect.None, null, null);
            Until(() => UnityEngine.Object.FindObjectOfType(typeof(WinScreenNew)) != null);
            Wait(2);
            GameHost.Click(button);
            // Each window of what the win brought offers its share in place of Close where the platform shares; either closes it, then level02 loads.
            Until(() =>
            {
                var items = (WinScreenNewBuildings)UnityEngine.Object.FindObjectOfType(typeof(WinScreenNewBuildings));
                // On each active buildings window, clicks Close when Close is active and the share
                // button otherwise, until the Loading scene starts.
                if (items != null && items.IsActive()) UICamera.Click(NGUITools.GetActive(items.CloseButton.gameObject) ? items.CloseButton.gameObject : items.shareButton);
                return UnityEngine.Application.loadedLevelName == "Loading";
            });

            Assert.Equal("level02", Session.CurrentLevel.Name);
            // Where the platform shares, a win share is recorded first and an upgrade share
            // somewhere after it. Every other platform records no shares.
            if (kind != PartnerKind.Vk) { Assert.Empty(Page.Current.Shares); return; }
            Assert.StartsWith("shareWin(\"English\", \"HumanCampaign\"", Page.Current.Shares.First());
            Assert.Contains(Page.Current.Shares, s => s.StartsWith("shareUpgrade("));
        }

        [Theory]
        [InlineData(PartnerKind.Vk, "vk", "VKCallMethod(\"showInviteBox\")", "shareLevelUp(\"English\", \"HumanCampaign\", {\"level\":\"2\"})")]
        [InlineData(PartnerKind.Kongregate, "kongregate", "kongregate.services.showInvitationBox", "kongregate.services.showShoutBox")]
        [InlineData(PartnerKind.Moimir, "mm", "mailru.app.friends.invite({\"text\":\"Play this game\"})", "mailru.common.stream.post")]
        [InlineData(PartnerKind.Ok, "ok", null, "FAPI.UI.showConfirmation(\"stream.publish\"")]
        [InlineData(PartnerKind.Facebook, "facebook", null, null)]
        [InlineData(PartnerKind.Inbox, "inbox", null, null)]
        public void Invites_and_shares_reach_the_page_where_the_platform_has_them(PartnerKind kind, string partner, string invite, string share)
        {
            Start(kind, partner);
            var service = Session.IntegrationService;
            Until(() => service.Ready);
            GameHost.Click("CloseButton");
            GameHost.Click("inviteFriends");
            // The session player is set to the loaded save before ShareLevelUp(2), which is called
            // only where the service can share.
            Session.sessionPlayer = Session.Save;
            if (service.CanShare()) service.ShareLevelUp(2);

            // Compares only each call's prefix: the single recorded call is cut to the expected
            // length. When nothing is expected, both sides are null; any recorded call would then
            // become an empty string and fail.
            Assert.Equal(invite, Page.Current.Invites.SingleOrDefault()?.Substring(0, invite?.Length ?? 0));
            Assert.Equal(share, Page.Current.Shares.SingleOrDefault()?.Substring(0, share?.Length ?? 0));
        }
    }
}
