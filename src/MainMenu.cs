/*
 * Drives the game's main menu as a state machine. SetState records the new MainMenuState, tears
 * down the current NGUI button column and builds the buttons for that state. States that need
 * forms (skirmish, quality, login, register and the progress screens) are drawn each frame in
 * immediate-mode GUI by OnGUI through OnGuiMenu. Start must run first: it fetches the Multiplayer
 * component, creates the button panel and starts the integration service, whose callbacks (login
 * failure, connection failure, authorization ready, friends, payments) move the menu forward.
 * Entering multiplayer disables this component until Enable is called again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class MainMenu : Script, IntegrationCallback
{
    public ProjectConfig ProjectConfig;

    public MainMenuButtonPanel ButtonPanelPrefab;
    /// <summary>
    /// Created in Start before the first SetState, because AddButton parents every button to it.
    /// </summary>
    internal MainMenuButtonPanel buttonPanel;

    /// <summary>
    /// Buttons currently laid out in the column, in insertion order; AddButton positions from this
    /// list and DeleteButtons empties it.
    /// </summary>
    private List<Transform> buttons = new List<Transform>();

    public GUISkin DefaultSkin;

    public GameObject LanguageSelectorPrefab;
    public GameObject StartLogo;

    public GameObject campaignSelectionScreenPrefab;

    public AdditiveLoader AdditiveLoader;

    public List<PrefabConfig> prefabConfig;
    private CampaignSelectionScreen campaignSelectionScreen;

    /// <summary>
    /// Current menu state; OnGuiMenu switches on it every GUI pass, and SetState(state) rebuilds
    /// the same screen after a change in login or developer mode.
    /// </summary>
    private MainMenuState state;

    public FriendList friendListPrefab;
    internal FriendList friendList;
    /// <summary>
    /// Latched by Update when the back input is seen and cleared by Update or by Escape(), so each
    /// press is acted on once.
    /// </summary>
    private bool escape = false;

    private bool autodetectQuality;
    private int selectedQualityLevel;

    internal Multiplayer multiplayer;
    /// <summary>
    /// Shared by the login and register forms, so text typed in one is still present after
    /// switching to the other.
    /// </summary>
    private string password = string.Empty;
    private string repeatPassword = string.Empty;
    private string playerName = string.Empty;
    private Race computerRace = Race.None;
    /// <summary>
    /// These two flags are set by the integration service callbacks and polled each frame by
    /// Process, which turns them into a state change or an error screen.
    /// </summary>
    private bool registrationFailed;
    private bool registrationSucceeded;
    private string registrationError;
    private string[] DifficultyStrings;
    /// <summary>
    /// Holds the same levels as DifficultyStrings in the same order, so a selection-grid index
    /// picks the matching level.
    /// </summary>
    private List<DifficultyLevel> difficultyLevels;

    /// <summary>
    /// Null until LoadPrefs runs; DifficultyMenu and ComputerMenu read and write through these.
    /// </summary>
    private PrefsInt selectedDifficulty;
    private PrefsInt selectedComputerRace;

    private string loginMessage;

    /// <summary>
    /// Index 0 is always Race.None, shown as "Random"; AllowedRacesString holds the localized label
    /// at the same index.
    /// </summary>
    public List<Race> AllowedRaces;
    public string[] AllowedRacesString;

    internal Dictionary<MultiplayerKind, string[]> LocalizedScenes;

    private string[] LocalizedQualityNames;

    /// <summary>
    /// Static, so the key bindings are set up once per run even if the menu scene is loaded again.
    /// </summary>
    private static bool keysInitialized = false;

    /// <summary>
    /// Instance flag guarding the additive scene load in Start, so it is requested only once for
    /// this component.
    /// </summary>
    private bool AdditiveLoaded;

    /// <summary>
    /// Becomes true the first time the Main buttons are built; later connection or authorization
    /// callbacks then leave the current screen alone.
    /// </summary>
    private bool mainMenuShowed;

    /// <summary>
    /// When set, OnGUI polls streaming progress for this level and loads it once fully streamed.
    /// </summary>
    private string LevelToLoad;

    #region state handling

    /// <summary>
    /// States that build NGUI buttons in SetState versus those drawn in OnGuiMenu; a few, such as
    /// Multiplayer, Loading and Initialization, add no buttons here.
    /// </summary>
    public enum MainMenuState
    {
        Main,
        Tests,
        Initialization,
        Loading,

        Options,

        Admin,
        Quality,
        CreateProfileAndSelectCampaign,
        Profile,
        Skirmish,
        Multiplayer,
        Register,
        Login,
        RegisterProcess,
        LoginProcess,
        Singleplayer,
        KeyBindings,
        LeaveFeedback,
        SaveBackupList,
        ResetCampaign
    }

    public void SetState(MainMenuState newState)
    {
        // Makes sure the friend list exists before it is minimized or maximized below; it stays
        // open only on the multiplayer screen.
        ShowFriendsPanel();
        if (friendList != null)
        {
            if (newState != MainMenuState.Multiplayer)
            {
                friendList.Minimize(false);
            }
            else
            {
                friendList.Maximize();
            }
        }
        // Each transition is reported with the enum name appended, for example
        // "main_menu_Options".
        StatisticCollector.GenericEvent("main_menu_" + newState, true);
        state = newState;


        // Old buttons start their exit animation and leave the list before the new ones are added,
        // so the layout in AddButton counts only the new set.
        DeleteButtons();
        switch (newState)
        {
            case MainMenuState.Main:
                mainMenuShowed = true;
                AddButton("Singleplayer", Singleplayer);
                AddButton("Skirmish", () => SetState(MainMenuState.Skirmish));
                if (PartnerSetup.CurrentPartnerConfig.ProfilesEnabled)
                {
                    AddButton("Profile", () => SetState(MainMenuState.Profile));
                }
                if (!PartnerSetup.CurrentPartnerConfig.MultiplayerDisabled)
                {
                    AddButton("Multiplayer", MultiplayerMenu);
                }
                AddButton("Options", () => SetState(MainMenuState.Options));
                if (GlobalSetup.Cheats)
                {
                    AddButton("AdminPage", () => SetState(MainMenuState.Admin));
                }
                break;

            case MainMenuState.Skirmish:
                // A fresh level config for the skirmish setup; StartSkirmish later loads its
                // Scene.
                Session.CurrentLevel = new LevelConfig();
                AssetBundleLoader.SetHighPriority(Pack.Network);

                break;

            case MainMenuState.Tests:
                AssetBundleLoader.SetHighPriority(Pack.Network);

                AddButton("Benchmark", () => LoadScene("Benchmark2"));
                AddButton("AllUnits", () => LoadScene("AllUnits"));
                AddButton("BotWars", () => LoadScene("BotWars2"));
                AddButton("Stability", () => LoadScene("StabilityTest"));
                AddButton("Back", () => SetState(MainMenuState.Main));
                break;

            case MainMenuState.Options:
                AddButton("Quality", () => SetState(MainMenuState.Quality));
                if (PartnerSetup.CurrentPartnerConfig.KeyOptionsEnabled)
                {
                    AddButton("Key bindings", () =>
                    {
                        // The key-binding GUI is opened here; OnGuiMenu watches
                        // cGUI.showingInputGUI and returns to Main once it closes.
                        cGUI.ToggleGUI(); SetState(MainMenuState.KeyBindings);
                    });
                }
                if (GlobalSetup.Developer)
                {
                    AddButton("Tests", () => SetState(MainMenuState.Tests));
                }
                AddButton("Reset profile", ResetProfile);
                AddButton("Intro", () => LoadScene("Loader"));
                AddButton("Back", () => SetState(MainMenuState.Main));
                break;

            case MainMenuState.Quality:
                LoadQuality();
                break;

            case MainMenuState.Singleplayer:
                ShowCampaignSelectionScreen();
                campaignSelectionScreen.StartSingleplayer();
                break;

            case MainMenuState.CreateProfileAndSelectCampaign:
                ShowCampaignSelectionScreen();
                campaignSelectionScreen.CreateProfileAndSelectCampaign();
                break;
            case MainMenuState.ResetCampaign:
                ShowCampaignSelectionScreen();
                campaignSelectionScreen.ResetCampaign();
                break;

            case MainMenuState.Profile:

                // Register and Login are offered only when the service is authorized but not
                // logged in; in every other case a SwitchAccount button leads to the same login
                // form.
                if (!Session.IntegrationService.IsLoggedIn() && Session.IntegrationService.IsAuthorized())
                {
                    AddButton("Register", () => SetState(MainMenuState.Register));
                    AddButton("Login", () => { loginMessage = string.Empty; SetState(MainMenuState.Login); });
                }
                else
                {
                    AddButton("SwitchAccount", () => { loginMessage = string.Empty; SetState(MainMenuState.Login); });
                }

                if (GlobalSetup.Developer)
                {
                    AddButton("Reset profile", ResetProfile);
                    AddButton("Reset campaign", () => SetState(MainMenuState.ResetCampaign));
                    AddButton("Restore old save", () => SetState(MainMenuState.SaveBackupList));
                }
                if (Session.IntegrationService.HasCredintials())
                    AddButton("Logout", Logout);
                AddButton("Back", () => SetState(MainMenuState.Main));
                break;

            case MainMenuState.KeyBindings:
                break;
            case MainMenuState.LeaveFeedback:
                break;
            case MainMenuState.SaveBackupList:
                // Each backup suffix gets one button, labelled with a display date stored in
                // PlayerPrefs under that backup's read file name.
                var e = SessionPlayer.GetSaveBackups();

                foreach (var element in e)
                {
                    var str = SessionPlayer.SaveFileName(element, SessionPlayer.RWMode.Read);
                    string friendlyDate = PlayerPrefs.GetString(str);
                    // Copied into a local inside the loop so every button's closure restores its
                    // own backup.
                    var suffix = element;
                    AddButton(friendlyDate, new Action(() =>
                    {
                        SessionPlayer.RestoreBackup(suffix);
                        SetState(MainMenuState.Main);
                    }), 2);
                }
                AddButton("Back", () => SetState(MainMenuState.Main));
                break;


        }

        // Runs for every state, including those that added nothing, in which case it has nothing
        // to animate.
        ShowButtons();
    }

    /// <summary>
    /// Immediate-mode button with a localized caption; plays the click sound held by the
    /// Multiplayer component, so multiplayer must already be assigned.
    /// </summary>
    private bool Button(string text)
    {
        if (GUILayout.Button(Localization.Localize(text)))
        {
            audio.PlayOneShot(multiplayer.clickSound);
            return true;
        }
        return false;
    }

    #endregion

    void OnDisable()
    {
        StatisticCollector.Flush();
    }

    /// <summary>
    /// Registered in Start as the screen manager's size-change callback; rescales the GUI and
    /// updates the fullscreen icon.
    /// </summary>
    public void ResizeScreen(Vector2 newScreenSize, bool isFullscreen)
    {
        GuiBase.UpdateResizeKoef(false);
        SyncFullScreen();
    }

    #region Start

    /// <summary>
    /// The steps run in order: settings and libraries are set up first, then the session is reset,
    /// the UI root and button panel are created, the integration service is started, and the first
    /// state is set. The top-right controls, the logo and the additive scene come last.
    /// </summary>
    void Start()
    {
        QualityDetection.AutoChooseQualityLevel();
        Debug.Log("SystemInfo.graphicsDeviceVersion = " + SystemInfo.graphicsDeviceVersion);
        GlobalSetup.SetProjectConfig(ProjectConfig);
        PrefabLibrary.Add(prefabConfig);
        Music.Play(MusicTrackKind.HumanSmallest, false);

        if (!keysInitialized)
        {
            InitKeys();
            keysInitialized = true;
        }

        StatisticCollector.Init();
        StatisticCollector.GenericEvent("main_menu_start", true);
        // Four samples of multisample anti-aliasing for the menu.
        QualitySettings.antiAliasing = 4;

        Utils.ResetTimeScale();

        // -1 stops the screen from dimming or sleeping while the menu is open.
        Screen.sleepTimeout = -1;

        // Clears whatever a previous game left in the session, so the menu always starts without a
        // level, player or game type.
        Session.GameType = GameType.None;
        Session.CurrentLevel = null;
        Session.sessionPlayer = null;
        // Must be assigned before the first SetState, because ShowFriendsPanel hands it to the
        // friend list and Button plays its click sound.
        multiplayer = GetComponent<Multiplayer>();
        var sw = GetComponent<ScreenManager>();
        sw.onScreenSizeChanged = ResizeScreen;
        GuiBase.CheckOrAddUIRoot();

        // Runs before fullScreenButton is assigned further down, which is why SyncFullScreen
        // checks for null.
        sw.ResizeScreen();
        buttonPanel = NGUITools.AddChild(GuiBase.PanelBottom, ButtonPanelPrefab.gameObject).GetComponent<MainMenuButtonPanel>();

        Session.IntegrationService.StartSystem(this);
        // Without a ready service the menu waits in Initialization;
        // OnAuthorizationSuccessSaveReady or OnConnectionFailed later switches it to Main.
        SetState(Session.IntegrationService.Ready ? MainMenuState.Main : MainMenuState.Initialization);

        // Preferences are loaded now only when the service is ready or a client id already exists;
        // otherwise those callbacks load them.
        if (Session.IntegrationService.Ready || Session.IntegrationService.GetClientId() != null)
        {
            LoadPrefs();
        }

        Transform lang = NGUITools.AddChild(GuiBase.PanelTopRight, LanguageSelectorPrefab).transform;
        lang.localPosition = new Vector2(-48, -48);
        var selector = lang.FindChild("LanguageSelectorButton").GetComponent<CustomLanguageButton>();
        // Switching language rebuilds every localized array this class keeps.
        selector.action = TranslateStrings;
        fullScreenButton = lang.FindChild("MaximizeMinimizeButton");
        Transform soundButton = lang.FindChild("SoundOnOffButton");

        // Music counts as on when the stored volume is above zero, with 0.5 as the default when
        // nothing is stored.
        if (PlayerPrefs.GetFloat("MusicVolume", 0.5f) > 0)
        {
            soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-on";
        }
        else
        {
            soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-off";
        }

        UIEventListener.Get(fullScreenButton.gameObject).onClick = (go) => Utils.ToggleScreen();
        SyncFullScreen();

        // Toggles between silent (music and general volume 0) and on (music 0.5, general 1), saves
        // the choice and swaps the icon to match.
        UIEventListener.Get(soundButton.gameObject).onClick = (go) =>
        {
            if (PlayerPrefs.GetFloat("MusicVolume", 0.5f) > 0)
            {
                Music.SetVolume(0f);
                PlayerPrefs.SetFloat("MusicVolume", 0f);
                PlayerPrefs.SetFloat("GenericVolume", 0f);
                soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-off";
            }
            else
            {
                Music.SetVolume(0.5f);
                PlayerPrefs.SetFloat("MusicVolume", 0.5f);
                PlayerPrefs.SetFloat("GenericVolume", 1f);
                soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-on";
            }
        };
        Transform startLogo = NGUITools.AddChild(GuiBase.PanelTop, StartLogo).transform;
        // z of 10 places the logo behind other top-panel content at z 0.
        startLogo.localPosition = new Vector3(0, 0, 10);

        if (!AdditiveLoaded)
        {
            AdditiveLoaded = true;
            AdditiveLoader.LoadScene("MainMenuAdditive");
        }
        // Called last so the difficulty, race, scene and quality arrays exist before OnGUI first
        // draws a form that uses them.
        TranslateStrings();
    }

    private Transform fullScreenButton;

    /// <summary>
    /// Shows "minimize" while fullscreen and "maximize" while windowed; does nothing before Start
    /// has found the button.
    /// </summary>
    private void SyncFullScreen()
    {
        if (fullScreenButton != null)
        {
            if (Screen.fullScreen)
            {
                fullScreenButton.FindChild("Background").GetComponent<UISprite>().spriteName = "minimize";
            }
            else
            {
                fullScreenButton.FindChild("Background").GetComponent<UISprite>().spriteName = "maximize";
            }
        }
    }

    /// <summary>
    /// Binds each action to a primary and a secondary key. Spell5–8 reuse the joystick buttons of
    /// Spell1–4 with Joystick1Button6 as an extra argument, and the unit slots do the same with
    /// buttons 7 and 5. Alt and left Control are registered as modifiers.
    /// </summary>
    private void InitKeys()
    {
        cGUI.cSkin = DefaultSkin;
        cInput.Init();
        cInput.SetKey("Spell1", "Alpha1", "Space");
        cInput.SetKey("Spell2", "Alpha2", "Joystick1Button1");
        cInput.SetKey("Spell3", "Alpha3", "Joystick1Button2");
        cInput.SetKey("Spell4", "Alpha4", "Joystick1Button3");

        cInput.SetKey("Spell5", "Alpha5", "Joystick1Button0", "None", "Joystick1Button6");
        cInput.SetKey("Spell6", "Alpha6", "Joystick1Button1", "None", "Joystick1Button6");
        cInput.SetKey("Spell7", "Alpha7", "Joystick1Button2", "None", "Joystick1Button6");
        cInput.SetKey("Spell8", "Alpha8", "Joystick1Button3", "None", "Joystick1Button6");

        cInput.SetKey("Unit1", "F1", "Joystick1Button0", "None", "Joystick1Button7");
        cInput.SetKey("Unit2", "F2", "Joystick1Button1", "None", "Joystick1Button7");
        cInput.SetKey("Unit3", "F3", "Joystick1Button2", "None", "Joystick1Button7");
        cInput.SetKey("Unit4", "F4", "Joystick1Button3", "None", "Joystick1Button7");

        cInput.SetKey("Unit5", "F5", "Joystick1Button0", "None", "Joystick1Button5");
        cInput.SetKey("Unit6", "F6", "Joystick1Button1", "None", "Joystick1Button5");
        cInput.SetKey("Unit7", "F7", "Joystick1Button2", "None", "Joystick1Button5");
        cInput.SetKey("Unit8", "F8", "Joystick1Button3", "None", "Joystick1Button5");

        cInput.AddModifier(KeyCode.LeftAlt);
        cInput.AddModifier(KeyCode.RightAlt);
        cInput.AddModifier(KeyCode.LeftControl);
        cInput.SetKey("ResearchTier", "PageUp");
    }

    /// <summary>
    /// Creates the popup once and keeps it; later calls reuse the same instance, and its entry
    /// animation plays only on creation.
    /// </summary>
    private void ShowCampaignSelectionScreen()
    {
        if (campaignSelectionScreen == null)
        {
            campaignSelectionScreen = NGUITools.AddChild(GuiBase.PopupPanel, campaignSelectionScreenPrefab).GetComponent<CampaignSelectionScreen>();
            campaignSelectionScreen.mainMenu = this;
            campaignSelectionScreen.StartAnimation();
        }
    }
    #endregion

    /// <summary>
    /// Draws, once per GUI pass, the screens that have no NGUI buttons, plus extra labels for the
    /// Options and Profile screens.
    /// </summary>
    private void OnGuiMenu()
    {
        switch (state)
        {
            case MainMenuState.Quality:
                QualityMenu();
                break;
            case MainMenuState.Skirmish:
                SkirmishMenu();
                break;
            case MainMenuState.Register:
                RegisterMenu();
                break;
            case MainMenuState.Login:
                LoginMenu();
                break;
            case MainMenuState.Options:
                if (GlobalSetup.Developer)
                {
                    // Developer builds see the full build string: version, protocol, partner,
                    // cheat marker, build date, machine and user.
                    GUILayout.Label(string.Format(Localization.Localize("GameVersion"), GlobalSetup.GameVersion, 15, GlobalSetup.NetworkProtocolVersion, PartnerSetup.Parther, GlobalSetup.Cheats ? Localization.Localize("CheatsOn") : string.Empty, GlobalSetup.ProjectConfig.BuildDate, GlobalSetup.ProjectConfig.LastBuildMachine, GlobalSetup.ProjectConfig.LastBuildUser));
                    GUILayout.Label(GlobalSetup.LobbyServerAddress);
                }
                else
                {
                    GUILayout.Label(string.Format(Localization.Localize("GameVersionShort"), GlobalSetup.GameVersion, GlobalSetup.ProjectConfig.BuildDate));

                }
                break;

            case MainMenuState.Profile:
                // The premium label depends only on a nonzero PlayerPrefs int stored under the
                // premium_account item name.
                if (PlayerPrefs.GetInt(ItemType.premium_account.ToString(), 0) != 0)
                    GUILayout.Label("Premium Account");

                break;

            case MainMenuState.RegisterProcess:
                // A finished registration leads to Profile and a failed one back to the form; a
                // finished login also leads to Profile, but a failed one returns to Main.
                Process("registering", MainMenuState.Profile, MainMenuState.Register);
                break;
            case MainMenuState.LoginProcess:
                Process("LoggingIn", MainMenuState.Profile, MainMenuState.Main);
                break;
            case MainMenuState.KeyBindings:
                // Polled every frame while key bindings are open; as soon as the cInput GUI closes
                // the menu returns to Main.
                if (!cGUI.showingInputGUI)
                {
                    Debug.Log("Back from keys");
                    SetState(MainMenuState.Main);
                }
                break;
            case MainMenuState.Admin:
                AdminMenu();
                break;
        }
    }

    /// <summary>
    /// Test page for switching the payment partner. Each button sets the partner kind and its
    /// static data, then reinitializes payments using the name typed above.
    /// </summary>
    private void AdminMenu()
    {
        Menu.Begin("AdminPage", 5, 300, 0, () => SetState(MainMenuState.Profile));
        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("VKUser"));
        playerName = GUILayout.TextArea(playerName);
        if (Button("Login"))
        {
            PartnerSetup.Parther = PartnerKind.Vk;
            // The hash bytes are turned into a hex string and stored as the partner's static data
            // before payments are reinitialized.
            byte[] hash = Encryption.Md5("VK_APP_ID_PLACEHOLDER" + "_" + playerName + "_" + "VK_SECRET_KEY_PLACEHOLDER");
            VKPaymentService.staticData = WWWRequestEncoder.ByteArrayToHexString(hash);
            Session.IntegrationService.ReInitPayments(playerName);
            SetState(MainMenuState.Profile);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (Button("Login inbox"))
        {
            PartnerSetup.Parther = PartnerKind.Inbox;
            Session.IntegrationService.ReInitPayments(playerName);
        }
        if (Button("Login OK"))
        {
            PartnerSetup.Parther = PartnerKind.Ok;
            OdnoklassnikiRu.staticData = Convert.ToBase64String(Encoding.UTF8.GetBytes("{}"));
            Session.IntegrationService.ReInitPayments(playerName);
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(30);
        GUILayout.BeginHorizontal();
        if (Button("Cancel")) { SetState(MainMenuState.Profile); }
        GUILayout.EndHorizontal();
        Menu.End();
    }

    /// <summary>
    /// Calling SetState with the current state rebuilds its buttons, so the Profile screen swaps
    /// its login-related buttons right after logout.
    /// </summary>
    internal void Logout()
    {
        JsonHelper.ClearHacking();
        Session.IntegrationService.Logout();
        SetState(state);
    }

    /// <summary>
    /// Runs only after confirmation: builds a default save for the first campaign that is unlocked
    /// by default and saves it, clears the session's player and save, and then opens profile
    /// creation. First() throws if no campaign is unlocked by default.
    /// </summary>
    private void ResetProfile()
    {
        GuiBase.ConfirmPopup(null, Localization.Localize("AreYouSureToResetProfile"), Localization.Localize("SureToResetProfile"), () =>
        {
            JsonHelper.ClearHacking();
            var s = SessionPlayer.CreateDefaultSave(CampaignSetup.GetUnlockedBydefaultCampaigns().First().Campaign);
            s.SaveProgress(true, true, true, false, true);
            Session.sessionPlayer = null;
            Session.Save = null;
            CreateProfile();
        });

    }

    /// <summary>
    /// Hands control to the Multiplayer component. Disabling this component stops its Update and
    /// OnGUI, and Enable is the way back to Main.
    /// </summary>
    internal void MultiplayerMenu()
    {
        SetState(MainMenuState.Multiplayer);
        enabled = false;
        ShowFriendsPanel();
        multiplayer.friendList = friendList;
        multiplayer.Enable();
    }

    private void CreateProfile()
    {
        SetState(MainMenuState.CreateProfileAndSelectCampaign);
    }

    /// <summary>
    /// Staggers the entry animation by 0.08 s per button. Each button slides up from y 0 to its
    /// laid-out position and fades in over 0.2 s; for example, the third button (n = 2) starts at
    /// 0.16 s.
    /// </summary>
    private void ShowButtons()
    {
        int n = 0;
        foreach (Transform button in buttons)
        {
            TweenPosition tpos = TweenPosition.Begin(button.gameObject, 0.2f, button.localPosition);
            tpos.delay = 0.08f * n;
            tpos.method = UITweener.Method.EaseOut;
            tpos.from = new Vector3(button.localPosition.x, 0, button.localPosition.z);

            // Alpha is zeroed at once so the button cannot flash at full opacity before its
            // delayed fade begins.
            button.GetComponent<UIPanel>().alpha = 0;
            TweenAlpha talp = TweenAlpha.Begin(button.gameObject, 0.2f, 1f);
            talp.delay = 0.08f * n;
            talp.from = 0f;
            n++;
        }
    }

    /// <summary>
    /// Adds one button to the column and lays out the whole column again. Scale stretches only the
    /// x axis, and the label is localized from the name.
    /// </summary>
    private void AddButton(string name, Action callback, float scale = 1)
    {
        buttonPanel.HideLoading();
        Transform button = NGUITools.AddChild(buttonPanel.gameObject, buttonPanel.buttonPrefab.gameObject).transform;
        button.localScale = new Vector3(scale, 1, 1);
        buttons.Add(button);
        UIEventListener.Get(button.gameObject).onClick = (go) => callback();
        Utils.Localize(button.GetComponentInChildren<UILabel>(), name);

        // The first button added sits highest: y = height × (count − i − 0.4) + 40. With a 50-unit
        // collider and three buttons this gives 170, 120 and 70. The newest button's collider
        // height is used for all of them.
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].localPosition = new Vector3(0, button.GetComponent<BoxCollider>().size.y * (buttons.Count - i - 0.4f) + 40, -2);
        }

       
    }

    /// <summary>
    /// Over 0.3 s each button moves back 100 on z, shrinks to half size and fades out, and is
    /// destroyed when the fade ends. The list is cleared at once, so these buttons are no longer
    /// tracked.
    /// </summary>
    private void DeleteButtons()
    {
        float x = 0.3f;
        foreach (Transform button in buttons)
        {
            TweenPosition.Begin(button.gameObject, x, button.localPosition + new Vector3(0, 0, 100)).delay = 0;
            TweenScale.Begin(button.gameObject, x, new Vector2(0.5f, 0.5f));
            TweenAlpha ta = TweenAlpha.Begin(button.gameObject, x, 0);
            ta.delay = 0;
            ta.onFinished = (go) => { Destroy(go.gameObject); };
        }
        buttons.Clear();
    }

    /// <summary>
    /// The Loading state shows no buttons while the scene loads; LevelToLoad makes OnGUI show
    /// streaming progress and load the "Loading" level once it is fully streamed.
    /// </summary>
    private void LoadScene(string scene)
    {
        SetState(MainMenuState.Loading);

        Session.LoadScene(scene, false);

        LevelToLoad = "Loading";
    }

    /// <summary>
    /// Without a save the player is sent to profile creation first; with one, the campaign
    /// selection screen opens straight to singleplayer.
    /// </summary>
    public void Singleplayer()
    {
        SessionPlayer save = Session.LoadSave();
        if (save == null)
        {
            CreateProfile();
        }
        else
        {
            SetState(MainMenuState.Singleplayer);
        }
    }

    /// <summary>
    /// Nothing here is drawn while an in-game popup is open, so popups are never covered by menu
    /// controls.
    /// </summary>
    void OnGUI()
    {
        if (IngamePopup.PopupsShown())
            return;
        GUI.skin = DefaultSkin;
        GUILayout.BeginVertical(); //outer vertical
        if (Session.IntegrationService != null && Session.IntegrationService.PaymentService != null)
        {
            var auth = Session.IntegrationService.PaymentService.GetAuthRequest();
            if (auth != null)
            {
                GUILayout.Label(auth.email);
            }
        }
        Session.PrintErrors();
        if (!String.IsNullOrEmpty(LevelToLoad))
        {
            float percents = Application.GetStreamProgressForLevel(LevelToLoad);
            if (percents < 1)
                GUILayout.Label(string.Format("Please Wait! Loading level {0} - {1}%", LevelToLoad, percents * 100));
            else
                Application.LoadLevel(LevelToLoad);
        }


        // Only the first level that is not fully streamed is listed, because the loop stops at the
        // first match.
        for (int i = 0; i < Application.levelCount; i++)
        {
            var p = (int)(Application.GetStreamProgressForLevel(i) * 100);
            if (p < 100)
            {
                GUILayout.Label(string.Format("Level {0} - {1} %", i, p));
                break;
            }
        }



        OnGuiMenu();

        GUILayout.EndVertical();
    }

    private void LoginMenu()
    {
        Menu.Begin("LoginMenu", 5, 300, 0, CancelLoginMenu);
        GUILayout.BeginHorizontal();
        GUILayout.Label(loginMessage);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("EnterEmail"));
        playerName = GUILayout.TextField(playerName);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("Password"));
        password = GUILayout.PasswordField(password, '*');
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (Button("Login"))
        {
            // A failed check sets the error and moves to LoginProcess, so Process shows the
            // message with a Back button at once.
            if (!IsValidLogin(playerName)) RegisterError("Login is empty", MainMenuState.LoginProcess);
            else if (password.Length < 1) RegisterError("Password is empty", MainMenuState.LoginProcess);
            else
            {
                // The flags are reset after the state switch but before the request starts, so any
                // callback fired by the request is not overwritten.
                SetState(MainMenuState.LoginProcess);
                registrationFailed = false; registrationSucceeded = false;
                Session.IntegrationService.Login(playerName, password, () => { registrationSucceeded = true; }, (s) => { registrationFailed = true; registrationError = s; });
            }
        }
        if (Button("Cancel"))
        {
            CancelLoginMenu();
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(30);


        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("RegisterIfHasNoLogin"));
        if (GUILayout.Button(Localization.Localize("Register")))
        {
            SetState(MainMenuState.Register);
        }
        GUILayout.EndHorizontal();

        Menu.End();
    }

    /// <summary>
    /// With no current auth there is no profile to return to, so the session is logged out and the
    /// menu goes back to Initialization, or to Main once the main menu has been shown.
    /// </summary>
    private void CancelLoginMenu()
    {
        if (Session.IntegrationService.CurrentAuth == null)
        {
            Session.IntegrationService.Logout();
            SetState(mainMenuShowed ? MainMenuState.Main : MainMenuState.Initialization);
        }
        else
        {
            SetState(MainMenuState.Profile);
        }
    }

    /// <summary>
    /// Progress screen shared by login and registration. It switches to success once the callback
    /// sets registrationSucceeded, shows the error with Back after a failure, and otherwise waits
    /// with Cancel. Cancel and Back both lead to fail.
    /// </summary>
    private void Process(string caption, MainMenuState success, MainMenuState fail)
    {
        Menu.Begin(caption, 6, 300, 0, () => SetState(fail));
        if (registrationSucceeded) 
        {
            SetState(success);
        }
        else if (registrationFailed)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(registrationError);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (Button("Back"))
            {
                SetState(fail);
            }
            GUILayout.EndHorizontal();
        }
        else
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Please wait...");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (Button("Cancel"))
            {
                SetState(fail);
            }
            GUILayout.EndHorizontal();
        }
        Menu.End();
    }



    private void RegisterMenu()
    {
        Menu.Begin("RegisterMenu", 5, 300, 0, () => SetState(MainMenuState.Profile));
        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("EnterEmail"));
        playerName = GUILayout.TextArea(playerName);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("Password"));
        password = GUILayout.PasswordField(password, '*');
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("RetypePassword"));
        repeatPassword = GUILayout.PasswordField(repeatPassword, '*');
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (Button("Register"))
        {
            // Checks run in order: the passwords must match, the password must not be empty, and
            // the email must pass IsValidLogin. The first failure is the one shown.
            if (password != repeatPassword) RegisterError("Password do not match", MainMenuState.RegisterProcess);
            else if (password.Length < 1) RegisterError("Password is too small (min 1)", MainMenuState.RegisterProcess);
            else if (!IsValidLogin(playerName)) RegisterError("Illegal email", MainMenuState.RegisterProcess);
            else
            {
                SetState(MainMenuState.RegisterProcess);
                registrationFailed = false; registrationSucceeded = false;
                Session.IntegrationService.Register(playerName, password, () => { registrationSucceeded = true; }, (s) => { registrationFailed = true; registrationError = s; });
            }
        }
        if (Button("Cancel"))
        {
            SetState(MainMenuState.Profile);
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(30);

        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("LoginIfHasLogin"));
        if (GUILayout.Button(Localization.Localize("Login")))
        {
            SetState(MainMenuState.Login);
        }
        GUILayout.EndHorizontal();

        Menu.End();
    }

    /// <summary>
    /// Accepts any text of at least three characters that contains '@'; for example "a@b" passes
    /// and "ab" fails.
    /// </summary>
    private bool IsValidLogin(string playerName)
    {
        return playerName.Length >= 3 && playerName.Contains("@");
    }

    /// <summary>
    /// Sets registrationFailed and registrationError so that, once the menu moves to newState,
    /// Process shows this message as a failed request.
    /// </summary>
    private void RegisterError(string s, MainMenuState newState)
    {
        registrationFailed = true;
        registrationError = s;
        Session.LogWarning(s);
        SetState(newState);
    }

    public void ComputerMenu()
    {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(Localization.Localize("ComputerRace"));
        // Two-column grid of race labels. The choice is clamped to a valid index into AllowedRaces
        // and stored through the PrefsInt.
        selectedComputerRace.SetValue(Mathf.Clamp(GUILayout.SelectionGrid((int)selectedComputerRace, AllowedRacesString, 2), 0, AllowedRaces.Count - 1));
        computerRace = AllowedRaces[(int)selectedComputerRace];
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    private void SkirmishMenu()
    {
        Menu.Begin("Skirmish", 11, 480, 0, () => SetState(MainMenuState.Main));
        multiplayer.PlayerMenu();
        ComputerMenu();
        multiplayer.ServerMenu(false, MultiplayerKind.Skirmish);
        DifficultyMenu();

        if (GUILayout.Button(Localization.Localize("StartPlay")))
        {
            StartSkirmish(multiplayer.race, computerRace);
        }
        if (GUILayout.Button(Localization.Localize("Back")) || Escape())
        {
            SetState(MainMenuState.Main);
        }
        Menu.End();
    }

    private void DifficultyMenu()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Localize("Difficulty"));
        // Four-column grid; the index is clamped to difficultyLevels and the chosen level is
        // written to the session at once.
        selectedDifficulty.SetValue(Mathf.Clamp(GUILayout.SelectionGrid((int)selectedDifficulty, DifficultyStrings, 4), 0, difficultyLevels.Count - 1));
        Session.SelectedDifficultyLevel = difficultyLevels[(int)selectedDifficulty];
        GUILayout.EndHorizontal();
    }




    /// <summary>
    /// A side left as Race.None gets a random race before the skirmish scene for the current level
    /// is loaded.
    /// </summary>
    private void StartSkirmish(Race playerRace, Race computerRace)
    {
        Session.serverRace = playerRace;
        Session.clientRace = computerRace;
        if (Session.serverRace == Race.None) Session.serverRace = MultiplayerSetup.GetRandomRace();
        if (Session.clientRace == Race.None) Session.clientRace = MultiplayerSetup.GetRandomRace();
        Session.GameType = GameType.Skirmish;
        Session.LoadScene(Session.CurrentLevel.Scene, false);

    }

    /// <summary>
    /// Edits local copies of the quality settings, which are written to PlayerPrefs only when
    /// accepted; Cancel or back discards them.
    /// </summary>
    private void QualityMenu()
    {
        Menu.Begin("Quality", 10, 250, 0, () => SetState(MainMenuState.Options));
        autodetectQuality = GUILayout.Toggle(autodetectQuality, Localization.Localize("AutodetectQuality"));
        selectedQualityLevel = GUILayout.SelectionGrid(selectedQualityLevel, LocalizedQualityNames, 1);
        GUILayout.Label(string.Empty);
        if (Button("AcceptQuality"))
        {
            SaveQuality();
            SetState(MainMenuState.Options);
        }
        if (Button("Cancel") || Escape())
        {
            SetState(MainMenuState.Options);
        }
        Menu.End();
    }

    private void SaveQuality()
    {
        PlayerPrefs.SetInt("AutodetectQuality", autodetectQuality ? 1 : 0);
        PlayerPrefs.SetInt("SelectedQualityLevel", selectedQualityLevel);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// With nothing saved yet, autodetect defaults to on and the level defaults to the one
    /// QualityDetection reports.
    /// </summary>
    private void LoadQuality()
    {
        autodetectQuality = (PlayerPrefs.GetInt("AutodetectQuality", 1) != 0);
        selectedQualityLevel = PlayerPrefs.GetInt("SelectedQualityLevel", (int)QualityDetection.DetectQuality());
    }

    /// <summary>
    /// Returns the latched back press and clears it, so one press is acted on only once.
    /// </summary>
    private bool Escape()
    {
        var r = escape;
        escape = false;
        return r;
    }

    #region general

    void Update()
    {
        // The back press stays latched until handled; a press seen here turns the current screen
        // into Main below.
        escape = escape || Utils.Back();

        // The developer key turns on developer mode and rebuilds the current state, so
        // developer-only buttons appear at once.
        if (Utils.GetKeyDown(KeyCode.F12, true, true, true))
        {
            GlobalSetup.EnableDeveloper();
            SetState(state);
        }

        if (escape)
        {
            escape = false;
            // Main and Initialization ignore back; every other button-driven state returns to
            // Main.
            if (state != MainMenuState.Main && state != MainMenuState.Initialization)
            {
                SetState(MainMenuState.Main);
            }
        }
        GuiBase.GuiPrefabs.ManualUpdate();
    }

    /// <summary>
    /// Entry point back from the multiplayer screen: turns this component on again and shows the
    /// main buttons.
    /// </summary>
    public void Enable()
    {
        Debug.Log("MainMenu.Enable " + this);
        enabled = true;
        SetState(MainMenuState.Main);
        Session.CurrentLevel = null;
    }

    /// <summary>
    /// Rebuilds every localized list from the current language. Difficulty skips
    /// DifficultyLevel.Random, races start with Race.None, scene names are localized per
    /// multiplayer kind, and quality names are localized for the allowed levels only.
    /// </summary>
    private void TranslateStrings()
    {
        List<string> list = new List<string>();
        difficultyLevels = new List<DifficultyLevel>();
        foreach (DifficultyLevel difficultyLevel in Enum.GetValues(typeof(DifficultyLevel)))
        {
            if (difficultyLevel == DifficultyLevel.Random) continue;
            list.Add(Localization.Localize(difficultyLevel.ToString()));
            difficultyLevels.Add(difficultyLevel);
        }
        DifficultyStrings = list.ToArray();
        AllowedRaces = new List<Race>() { Race.None };
        AllowedRaces.AddRange(GlobalSetup.AllowedRaces);
        AllowedRacesString = AllowedRaces.Select(x => RaceString(x)).ToArray();
        LocalizedScenes = new Dictionary<MultiplayerKind, string[]>();
        foreach (var i in MultiplayerSetup.ScenesSets)
        {
            var LocalizedScenesOne = i.Value.Select(x => Localization.Localize(x)).ToArray();
            LocalizedScenes.Add(i.Key, LocalizedScenesOne);
        }
        LocalizedQualityNames = QualityDetection.GetAllowedQualityLevels().Select(x => Localization.Localize(x.ToString())).ToArray();
    }

    /// <summary>
    /// Race.None is shown as "Random", matching what StartSkirmish does with it.
    /// </summary>
    internal static string RaceString(Race race)
    {
        if (race == Race.None)
        {
            return Localization.Localize("Random");
        }
        return Localization.Localize(race.ToString());
    }



    /// <summary>
    /// The message is shown in a box and kept above the login form, which is opened again.
    /// </summary>
    public void OnLoginFailed(string message)
    {
        Session.ShowMessageBox(Localization.Localize(message));
        loginMessage = Localization.Localize(message);
        SetState(MainMenuState.Login);
    }

    /// <summary>
    /// Before the main menu has been shown, a connection failure still loads preferences and opens
    /// Main; after that it is only logged.
    /// </summary>
    public void OnConnectionFailed(string errorMesssage)
    {
        Debug.LogWarning(errorMesssage);
        if (!mainMenuShowed)
        {
            LoadPrefs();
            SetState(MainMenuState.Main);
        }
    }

    /// <summary>
    /// Handled only on the first arrival at the main menu: loads preferences, shows Main and the
    /// friend panel, asks for the gifts popup and loads the save.
    /// </summary>
    public void OnAuthorizationSuccessSaveReady()
    {
        if (!mainMenuShowed)
        {
            LoadPrefs();
            SetState(MainMenuState.Main);
            ShowFriendsPanel();
            Session.IntegrationService.ShowGiftsAndBonusesPopup(null);
            Session.LoadSave();
        }
    }

    /// <summary>
    /// Creates the friend list once, under the bottom panel, wired to this menu and to the
    /// Multiplayer component; later calls reuse it.
    /// </summary>
    private void ShowFriendsPanel()
    {
        if (friendList == null)
        {
            friendList = NGUITools.AddChild(GuiBase.PanelBottom, friendListPrefab.gameObject).GetComponent<FriendList>();
            friendList.SetMainMenu(this);
            friendList.SetMultiplayer(multiplayer);
            friendList.SetPreChat();
        }
    }

    public void OnRubiesChanged()
    {
        GuiBase.UpdateResourceListeners();
    }

    public void OnLoadFromBackup()
    {
        SetState(MainMenuState.SaveBackupList);
    }

    #endregion

    /// <summary>
    /// The panel is created if needed and opened fully once friend data arrives.
    /// </summary>
    public void OnFriendsReceived()
    {
        ShowFriendsPanel();
        friendList.EnableFriends();
        friendList.Maximize();

    }

    public void OnPaymentSystemInit()
    {
        if (friendList != null) friendList.UpdateFriendSupported();
    }

    /// <summary>
    /// Binds the difficulty and computer-race choices to stored preferences, defaulting to Normal
    /// and Race.None.
    /// </summary>
    private void LoadPrefs()
    {
        selectedDifficulty = new PrefsInt("SelectedDifficulty", (int)DifficultyLevel.Normal);
        selectedComputerRace = new PrefsInt("SelectedComputerRace", (int)Race.None);
    }
}
