/*
 * Builds the loader, comic, main menu and loading scenes and the popup prefabs they share, from
 * blank GameObjects and scripts looked up by name. Register makes the shared friend button first,
 * then the Prefabs config holding every popup, then registers each scene's builder; MainMenu and
 * Loading both hand Prefabs on as their prefabConfig. Popup is the common pattern: a UIPanel
 * prefab whose script gets the fields a callback builds under the prefab's transform, with Fill
 * blank-filling the rest.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The scenes from the loader to the main menu: Loader, MainMenu, MainMenuAdditive, Loading, with the resources and popups they load.
    /// </summary>
    public static class MenuScenes
    {
        /// <summary>The menus' PrefabConfig: the popups the main menu and the loading screen register.</summary>
        public static Component Prefabs;

        /// <summary>A friend's button of the friends bar and of the mass-gift popup.</summary>
        static GameObject friendButton;

        public static void Register()
        {
            // Made before Prefabs and FriendList, whose friend button fields all point at this one
            // prefab.
            friendButton = Prefab("FriendButton", "UIPanel", "BoxCollider");
            Fill(Add(friendButton, "FriendButton"));
            // The popup list is the hand-built popups followed by eleven plain ones whose script
            // has the prefab's own name.
            Prefabs = Fill(Add(Prefab("MenuPrefabs"), "PrefabConfig", ("Popups", new[] { ConfirmPopup(), DifficultySelector(), CampaignUnlockPopup(), LifePopup(), Popup("VipPopup", "VipPopup"), ProfilePanel(), BuyScreen(),
                Popup("SendMassGiftPopup", "SendMassGiftPopup", t => new[] { ("extistingFriendButtonPrefab", (object)friendButton) }), DailyBonusPopup(), CollectArtifactPopup(),
                Popup("GiftNotSentTimerPopup", "GiftNotSentTimerPopup", t => new[] { ("timer", (object)Obj("timer", t, "UILabel", "GiftTimer")) }) }
                .Concat(new[] { "BonusPopupGold", "BonusPopupRuby", "BonusPopupStars", "BonusPopupLife", "BonusPopupArtifact", "ReceivedGiftPopup", "SendGiftPopup", "GiftSentPopup",
                    "MultipleGiftSentPopup", "PickAFriendPopup", "GiftNotSentInvitePopup" }.Select(n => Popup(n, n))).ToArray())));
            Scenes.Register("Loader", Loader);
            // The page name goes into a local declared inside the loop because a for loop's
            // variable is shared by all its closures; capturing i would make every comic scene
            // read 9.
            for (var i = 1; i <= 8; i++)
            {
                var page = "Page" + i;
                Scenes.Register("InitialComix" + i, () => ComixPage(Obj(page)));
            }
            // ResourceLoadStub and MainMenuAdditive build no objects of their own.
            Scenes.Register("ResourceLoadStub", () => { });
            Scenes.Register("MainMenu", MainMenu);
            Scenes.Register("MainMenuAdditive", () => { });
            Scenes.Register("Loading", Loading);
        }

        static void Loader()
        {
            var go = Obj("Loader", null, "ScreenManager");
            Add(go, "CommonScript", ("Localization", GameScenes.Localization));
            var comix = Prefab("InitialComix");
            var page0 = ComixPage(Obj("Page0", comix.transform));
            // The comic prefab holds one page, nine empty frame entries, and that page's panel and
            // balloon.
            Add(comix, "InitialComix", ("comixPages", new[] { page0.gameObject }), ("comixFrames", new UIWidget[9]),
                ("comixFramesPanels", new[] { page0.GetComponent<UIPanel>() }), ("dialogBaloons", new[] { page0.Baloon }));
            // The skip button and the loading indicator start inactive; Fill blank-fills the UI
            // script's other fields.
            var skip = Button("SkipButton", go.transform, "Skip");
            skip.SetActive(false);
            var loading = Obj("Loading", go.transform);
            loading.SetActive(false);
            Fill(Add(go, "LoaderUI", ("ProjectConfig", GameScenes.ProjectConfig), ("comixPrefab", comix), ("SkipButton", skip),
                ("SkipStepButton", Button("SkipStepButton", go.transform, "Next")), ("MusicConfig", Music(MusicTrackKind.Initial)),
                ("SmallMenu", SmallMenu(Obj("SmallMenu", go.transform)).transform), ("Loading", loading),
                ("DownloadingLabel", Obj("DownloadingLabel", loading.transform, "UILabel"))));
            // The integration service lives from the loader on, over every later scene.
            Add(Obj("IntegrationService"), "IntegrationService", ("MergeDialog", MergeDialog()), ("publicKey", new TextAsset()));
        }

        static GameObject MergeDialog()
        {
            // The callback builds two blank-labelled buttons and returns null, so Popup gives the
            // script no explicit fields.
            return Popup("MergeDialog", "IngamePopup", t => { Button("Button1", t, ""); Button("Button2", t, ""); return null; });
        }

        /// <summary>
        /// The page gets a panel and a balloon child with its own panel and label; Loader reads
        /// both back through the ComixPage component.
        /// </summary>
        static ComixPage ComixPage(GameObject page)
        {
            Add(page, "UIPanel");
            var baloon = Obj("Baloon", page.transform, "UIPanel");
            Obj("Label", baloon.transform, "UILabel");
            return (ComixPage)Add(page, "ComixPage", ("Baloon", baloon));
        }

        static GameObject SmallMenu(GameObject menu)
        {
            // Two buttons, each with a Background sprite; the menu is returned so callers can pass
            // it straight on.
            foreach (var b in new[] { "MaximizeMinimizeButton", "SoundOnOffButton" })
                Obj("Background", Button(b, menu.transform, b == "SoundOnOffButton" ? "Sound" : "Fullscreen").transform, "UISprite");
            return menu;
        }

        /// <summary>
        /// The prefab is named after the track kind, e.g. InitialMusic, and holds a blank clip.
        /// </summary>
        static MusicConfig Music(MusicTrackKind kind) => (MusicConfig)Add(Prefab(kind + "Music"), "MusicConfig", ("TrackKind", kind), ("Clip", new AudioClip()));

        static void MainMenu()
        {
            var go = Obj("MainMenu", null, "ScreenManager", "AudioSource", "AdditiveLoader");
            Add(go, "CommonScript", ("Localization", GameScenes.Localization));
            Add(go, "Multiplayer", ("DefaultSkin", new GUISkin()), ("clickSound", new AudioClip()));
            ((Behaviour)go.GetComponent(Type("Multiplayer"))).enabled = false;
            // Network pings and loading progress, kept over the loads into a network match.
            Obj("Ping", null, "NetworkView", "Ping");
            var panel = Prefab("ButtonPanel");
            var button = Prefab("MenuButton", "UIButton", "BoxCollider", "UIPanel");
            Obj("Label", button.transform, "UILabel");
            Fill(Add(panel, "MainMenuButtonPanel", ("buttonPrefab", button)));
            // The language selector reuses the small menu's two buttons and adds a third with an
            // Icon child, handed to CustomLanguageButton through a path lookup.
            var language = SmallMenu(Prefab("LanguageSelector"));
            Obj("Icon", Button("LanguageSelectorButton", language.transform, "Language").transform, "UISprite");
            Add(language.transform.Find("LanguageSelectorButton").gameObject, "CustomLanguageButton", ("icon", language.transform.Find("LanguageSelectorButton/Icon").gameObject));
            // AdditiveLoader points at this same object, which carries the AdditiveLoader
            // component added above.
            Add(go, "MainMenu", ("ProjectConfig", GameScenes.ProjectConfig), ("ButtonPanelPrefab", panel), ("DefaultSkin", new GUISkin()),
                ("LanguageSelectorPrefab", language), ("StartLogo", Prefab("StartLogo")), ("campaignSelectionScreenPrefab", CampaignSelectionScreen()),
                ("AdditiveLoader", go), ("prefabConfig", new[] { Prefabs }), ("friendListPrefab", FriendList()));
        }

        static void Loading()
        {
            var go = Obj("Loading", null, "ScreenManager");
            Add(go, "CommonScript", ("Localization", GameScenes.Localization));
            var bar = Obj("LoadingBar", go.transform);
            // Loading shares Prefabs with the main menu and hangs its labels under the bar.
            Fill(Add(go, "Loading", ("prefabConfig", new[] { Prefabs }), ("Loading", bar), ("DownloadingLabel", Obj("DownloadingLabel", bar.transform, "UILabel")),
                ("LoadingLabel", Button("LoadingLabel", bar.transform, "Loading"))));
        }

        /// <summary>A popup prefab: its script with the fields the build gives it, every other widget field blank-filled.</summary>
        public static GameObject Popup(string name, string script, System.Func<Transform, (string field, object value)[]> fields = null)
        {
            // The callback gets the prefab's transform so the widgets it makes become the popup's
            // children.
            var go = Prefab(name, "UIPanel");
            // A null callback and a null result both mean no explicit fields.
            Fill(Add(go, script, fields?.Invoke(go.transform) ?? new (string, object)[0]));
            return go;
        }

        static GameObject ConfirmPopup() => Popup("ConfirmPopup", "ConfirmPopup", t =>
        {
            var confirm = Button("ConfirmButton", t, "Confirm", "UIButton");
            // The confirm label is the Label child made under the button, found by name.
            return new[] { ("ConfirmButton", (object)confirm), ("ConfirmLabel", confirm.transform.Find("Label").gameObject) };
        });

        /// <summary>
        /// The lives listener is a label whose ResourcesListenerSmall tracks the Life resource.
        /// </summary>
        static GameObject LifePopup() => Popup("LifePopup", "LifePopup", t =>
            new[] { ("LivesListener", (object)Fill(Add(Obj("LivesListener", t, "UILabel"), "ResourcesListenerSmall", ("ListenerResourceType", "Life")))) });

        /// <summary>The chained daily bonus: a day panel per day of the five, its "Back" sprite marking it.</summary>
        static GameObject DailyBonusPopup() => Popup("DailyBonusPopup", "DailyBonusPopup", t => Enumerable.Range(1, 5).Select(i =>
        {
            // Days 1 to 5 each get an object with a Back sprite, passed to the fields Day1 to
            // Day5.
            var day = Obj("Day" + i, t);
            Obj("Back", day.transform, "UISprite");
            return ("Day" + i, (object)day.transform);
        }).ToArray());

        /// <summary>A collected artifact (an ITEM bonus, a pickup): icon, level, and a share button where the platform shares.</summary>
        static GameObject CollectArtifactPopup() => Popup("CollectArtifactPopup", "CollectArtifactPopup", t =>
            new[] { ("ShareButton", (object)Button("ShareButton", t, "Share", "UIImageButton")) });

        internal static GameObject DifficultySelector()
        {
            // Four difficulty buttons, each with a Check mark, a reward label and a OneTimeButton
            // child holding a second reward label; the buy-stars button is appended as a fifth
            // field.
            var go = Prefab("DifficultySelector", "UIPanel");
            Obj("WindowBack", go.transform);
            var buttons = new[] { "easyButton", "normalButton", "hardButton", "madButton" }.Select(n =>
            {
                var b = Button(n, go.transform, n);
                Obj("Check", b.transform);
                Obj("RewardLabel", b.transform, "UILabel");
                Obj("RewardLabel", Obj("OneTimeButton", b.transform).transform, "UILabel");
                return (n, (object)b.transform);
            });
            Fill(Add(go, "DifficultySelector", buttons.Append(("buyStarsButton", Button("buyStarsButton", go.transform, "BuyStars"))).ToArray()));
            return go;
        }

        /// <summary>
        /// All six icon and panel fields get 1x1 textures.
        /// </summary>
        static GameObject CampaignUnlockPopup() => Popup("CampaignUnlockPopup", "CampaignUnlockPopup", t =>
            new[] { "natureIcon", "humanIcon", "invadersIcon", "naturePanel", "humanPanel", "invadersPanel" }.Select(n => (n, (object)new Texture2D(1, 1))).ToArray());

        static GameObject CampaignSelectionScreen()
        {
            var go = Prefab("CampaignSelectionScreen", "UIPanel");
            var slots = new[] { "campaign1", "campaign2", "campaign3" }.Select(n =>
            {
                // Each campaign slot starts with its collider off and its Stars, Completed,
                // ComingSoon and Button children inactive; those three labels show their own names
                // as text.
                var slot = Obj(n, go.transform, "BoxCollider", "UIImageButton");
                slot.GetComponent<Collider>().enabled = false;
                Add(Obj("Label", slot.transform, "UILabel"), "UILocalize");
                foreach (var child in new[] { "Stars", "Completed", "ComingSoon" })
                    Add(Obj(child, slot.transform), "UILabel", ("text", child)).gameObject.SetActive(false);
                Obj("Button", slot.transform).SetActive(false);
                Obj("Texture", slot.transform, "UITexture");
                return (n, (object)slot);
            });
            Fill(Add(go, "CampaignSelectionScreen", slots.ToArray()));
            return go;
        }

        /// <summary>The chat window: its message list, and its input knowing the window and the list.</summary>
        internal static GameObject ChatWindow()
        {
            var chat = Prefab("ChatWindow");
            var textList = Obj("textList", chat.transform, "UITextList", "BoxCollider", "UILabel");
            var input = Obj("chatInput", chat.transform, "CustomChatInput", "BoxCollider");
            // The list's textLabel is its own object, which carries the UILabel.
            Add(textList, "UITextList", ("textLabel", textList));
            Fill(Add(chat, "ChatWindow", ("ChatLog", Obj("ChatLog", chat.transform, "UILabel")), ("InputText", Obj("InputText", chat.transform, "UILabel")),
                ("chatInput", input), ("textList", textList)));
            // The input is wired after the window script exists, so it can point back at both the
            // window and the list.
            Add(input, "CustomChatInput", ("chatWindow", chat), ("textList", textList));
            return chat;
        }

        static GameObject FriendList()
        {
            // Each friend list builds its own chat window; the existing and new friend button
            // fields share one prefab.
            var chat = ChatWindow();
            var go = Prefab("FriendList", "UIPanel");
            Fill(Add(go, "FriendList", ("chatWindowPrefab", chat), ("extistingFriendButtonPrefab", friendButton), ("newFriendButtonPrefab", friendButton)));
            return go;
        }

        /// <summary>The profile popup of the friends bar: rubies (to the payment window), lives, sync state, a bar per open campaign.</summary>
        static GameObject ProfilePanel()
        {
            var bar = Prefab("CampaignBarSmall");
            Fill(Add(bar, "CampaignBarSmall"));
            // The bar prefab goes to the profile popup together with a countdown label for the
            // life timer.
            return Popup("ProfilePanel", "ProfilePanel", t => new[] { ("campaignBarSmallPrefab", (object)bar), ("lifeTimer", Obj("lifeTimer", t, "UILabel", "CountDown")) });
        }

        /// <summary>The payment window: a button per ruby pack, its label showing the price.</summary>
        internal static GameObject BuyScreen() => Popup("BuyScreenNew", "BuyScreenNew", t =>
        {
            // Six pack buttons; PriceLabels are their Label children in the same order as
            // PackButtons.
            var packs = Enumerable.Range(1, 6).Select(i => Button("Pack" + i, t, "", "UIButton")).ToArray();
            return new[] { ("PackButtons", (object)packs), ("PriceLabels", packs.Select(b => b.transform.Find("Label").gameObject).ToArray()) };
        });
    }
}
