/*
 * Runs the multiplayer menus and the connection handshake with Unity's legacy networking (Network,
 * MasterServer, RPC). OnGUI draws one menu per frame based on the State field, and buttons call
 * OpenMenu to move between states. Manual games follow one of three paths: create game, where
 * StartServer and RegisterHost lead to Listen; the host list; or a typed IP, where the last two
 * call PrepareClient and Network.Connect. Quick play goes through IntegrationService, which calls
 * back OnRegisterGameServerMode or OnRegisterConnectedClientMode; if the JoinGame coroutine fails,
 * SwapClientAndServer swaps the roles once. After a connection the client sends its info by RPC,
 * the server checks the protocol and replies with the level, and both sides call StartGame through
 * static Session state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// RPCs are sent through networkView, so a NetworkView must sit on the same GameObject.
/// </summary>
[RequireComponent(typeof (NetworkView))]
public class Multiplayer : Script, MultiplayerCallback
{
    /// <summary>
    /// Selects the menu OnGUI draws; it is assigned only in OpenMenu and CloseMenu.
    /// </summary>
    internal enum State
    {
        MultiplayerMenu,
        Listen,
        ConnectToIP,
        CreateGame,
        GameList,
        Connecting,
        QuickPlay,
        QuickPlayConnecting,
    }

    public GUISkin DefaultSkin;
    public AudioClip clickSound;
    /// <summary>
    /// The persisted settings are created in Awake with their key names and defaults, so they are
    /// null before Awake runs.
    /// </summary>
    private PrefsString serverName;
    private PrefsString playerName;
    private PrefsInt selectedRace;
    private PrefsInt selectedMap;
    private PrefsInt selectedType;
    /// <summary>
    /// Set from the player info nick just before joining chat.
    /// </summary>
    internal static string nickname;
    private MainMenu mainMenu;
    /// <summary>
    /// Set by the quick-play registration callbacks and cleared on every draw of CommonMenu;
    /// StopServer compares it to decide whether its timeout still applies.
    /// </summary>
    private string gameId;
    internal PlayerInfoResponse playerInfo;
    private State state;
    /// <summary>
    /// Text shown in ConnectingMenu; it is built for display only and never parsed.
    /// </summary>
    private string connecting_to;
    /// <summary>
    /// Latch filled in Update and cleared by Escape, so a back press is consumed by a single check.
    /// </summary>
    private bool escape;
    internal Race race;
    internal FriendList friendList;
    internal Action onClose;
    const string defaultServerIp = "";
    string serverIp = defaultServerIp;
    /// <summary>
    /// Shared by StartServer for hosting and by ConnectToIp for joining.
    /// </summary>
    int serverPort = 7100;
    /// <summary>
    /// Trimmed by Fail and Log to at most five entries, drawn above every menu.
    /// </summary>
    List<string> error_message = new List<string>();
    /// <summary>
    /// Used as the master server game type for manual games and as the prefix for quick-play names,
    /// so listings from other protocol versions are not returned.
    /// </summary>
    private static string GameVersion { get { return "Steam Defense v" + GlobalSetup.NetworkProtocolVersion; } }

    /// <summary>
    /// Localizes the label and plays the click sound only when an AudioSource is present; returns
    /// true on the frame of the click.
    /// </summary>
    bool Button(string text)
    {
        if (GUILayout.Button(text.Localize()))
        {
            if (audio != null)
            {
                audio.PlayOneShot(clickSound);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Points the master server and the NAT facilitator at the same host on fixed ports.
    /// runInBackground keeps the networking running while the window is unfocused. The server name
    /// default takes the first six characters of DeviceID, so Substring throws if that ID is
    /// shorter than six.
    /// </summary>
    void Awake()
    {
        mainMenu = GetComponent<MainMenu>();
        Application.runInBackground = true;
        MasterServer.ipAddress = GlobalSetup.MasterServerAddress;
        MasterServer.port = 23466;
        Network.natFacilitatorIP = GlobalSetup.MasterServerAddress;
        Network.natFacilitatorPort = 50005;
        serverName = new PrefsString("ServerName", GlobalSetup.DeviceID.Substring(0, 6));
        playerName = new PrefsString("PlayerName", "");
        selectedRace = new PrefsInt("SelectedRace", 0);
        selectedMap = new PrefsInt("SelectedMap", 0);
        selectedType = new PrefsInt("SelectedMultiplayerType", 0);
    }

    /// <summary>
    /// Gives priority to the Network pack download that OnGUI waits for, and resets CurrentLevel so
    /// the menus fill in Scene from scratch.
    /// </summary>
    public void Enable()
    {
        AssetBundleLoader.SetHighPriority(Pack.Network);
        Session.CurrentLevel = new LevelConfig();
        enabled = true;
        SetPlayerInfo();
    }

    /// <summary>
    /// Reuses cached player info, otherwise requests it asynchronously; both paths end by joining
    /// chat, so friendList must be assigned before this runs.
    /// </summary>
    internal void SetPlayerInfo()
    {
        if (this.playerInfo == null)
        {
            RequestPlayerInfo();
        }
        else
        {
            // The nick is passed as the default of the PlayerName setting before it is copied into
            // the static nickname.
            playerName = new PrefsString("PlayerName", this.playerInfo.nick);
            Multiplayer.nickname = playerName.ToString();
            Debug.Log("Joining chat with existing login!");
            this.friendList.JoinChat(Multiplayer.nickname);
        }
    }

    /// <summary>
    /// Runs the callback whenever the response arrives, possibly frames later, then stores the info
    /// and joins chat exactly like the cached path.
    /// </summary>
    public void RequestPlayerInfo()
    {
        Session.IntegrationService.RequestPlayerInfo(delegate(PlayerInfoResponse response)
        {
            this.playerInfo = response;
            playerName = new PrefsString("PlayerName", this.playerInfo.nick);
            Multiplayer.nickname = playerName.ToString();
            this.friendList.JoinChat(Multiplayer.nickname);
        });
    }

    /// <summary>
    /// Read-and-clear: the first caller after a press gets true and later callers get false until
    /// another press.
    /// </summary>
    bool Escape()
    {
        bool result = escape;
        escape = false;
        return result;
    }

    void Update()
    {
        // The OR keeps a press pending until Escape consumes it.
        escape = escape || Utils.Back();
    }

    /// <summary>
    /// Keeps the newest messages only. Example: with five stored, the loop removes one to leave
    /// four, then the add brings the count back to five.
    /// </summary>
    private void Fail(string error)
    {
        while (error_message.Count > 4)
        {
            error_message.RemoveAt(0);
        }

        error_message.Add(error);
        Debug.LogError(error);
    }

    /// <summary>
    /// Same trimming as Fail, but empty strings are ignored and the message is logged at info
    /// level.
    /// </summary>
    private void Log(string error)
    {
        if (error.Length == 0)
        {
            return;
        }

        while (error_message.Count > 4)
        {
            error_message.RemoveAt(0);
        }

        error_message.Add(error);
        Debug.Log(error);
    }

    /// <summary>
    /// Entering GameList clears and re-requests the host list for GameVersion; ShowGameList polls
    /// it on every frame, so rows appear once the reply arrives.
    /// </summary>
    internal void OpenMenu(State new_state)
    {
        state = new_state;
        if (state == State.GameList)
        {
            MasterServer.ClearHostList();
            MasterServer.RequestHostList(GameVersion);
        }
    }

    /// <summary>
    /// Returns to the top menu; the window itself is closed only when an onClose handler is set.
    /// </summary>
    private void CloseMenu()
    {
        state = State.MultiplayerMenu;
        if (onClose != null)
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// Draws nothing while in-game popups are showing; the top menu shows download progress until
    /// the Network pack is loaded.
    /// </summary>
    void OnGUI()
    {
        if (IngamePopup.PopupsShown())
        {
            return;
        }

        GUI.skin = DefaultSkin;
        foreach (var err in error_message)
        {
            GUILayout.Label(err);
        }

        switch (state)
        {
            case State.MultiplayerMenu:
                if (AssetBundleLoader.IsPackLoaded(Pack.Network))
                {
                    CommonMenu();
                }
                else
                {
                    DownloadingMenu();
                }

                break;
            case State.Listen:
                ListenMenu();
                break;
            case State.ConnectToIP:
                ConnectToIp();
                break;
            case State.Connecting:
                ConnectingMenu();
                break;
            case State.QuickPlay:
                QuickPlayMenu();
                break;
            case State.QuickPlayConnecting:
                QuickPlayConnecting();
                break;
            case State.CreateGame:
                CreateGameMenu();
                break;
            case State.GameList:
                ShowGameList();
                break;
        }
    }

    void ShowGameList()
    {
        var games = MasterServer.PollHostList();

        // The row count passed to Menu.Begin is one per host plus three.
        Menu.Begin("GameList", games.Length + 3, 600, 0, delegate { OpenMenu(State.MultiplayerMenu); });
        PlayerMenu();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();

        foreach (var game in games)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(game.gameName);
            GUILayout.Space(5);
            // Lists every address with the shared port. Example: addresses a and b on port 7100
            // give "[a:7100 b:7100 ]".
            string ip = "[";
            foreach (var addr in game.ip)
            {
                ip += addr + ":" + game.port + " ";
            }

            ip += "]";
            GUILayout.Label(ip);
            GUILayout.Space(5);
            GUILayout.Label(game.comment);
            GUILayout.Space(5);
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("ConnectToGame".Localize()))
            {
                this.connecting_to = game.gameName + " (" + string.Join(",", game.ip) + ":" + game.port + ")";
                // PrepareClient already switches to Connecting, so an immediate Connect error is
                // only added to the message list.
                PrepareClient();
                NetworkConnectionError err = Network.Connect(game);
                if (err != NetworkConnectionError.NoError)
                {
                    Fail(err.ToString());
                }
            }

            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // Utils.Back is read directly here rather than through the Escape latch.
        if (GUILayout.Button("Back".Localize()) || Utils.Back())
        {
            OpenMenu(State.MultiplayerMenu);
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        Menu.End();
    }

    /// <summary>
    /// The Create button starts the server before registering it, then waits in Listen for a
    /// client.
    /// </summary>
    void CreateGameMenu()
    {
        Menu.Begin("NewGame", 9, 450, 0, delegate { OpenMenu(State.MultiplayerMenu); });
        PlayerMenu();
        MultiplayerKindMenu();
        ServerMenu(true, Session.MultiplayerKind);

        if (Button("CreateGame"))
        {
            StartServer();
            // The registration comment is space-separated: scene, multiplayer kind and race.
            string data = string.Format("{0} {1} {2}", Session.CurrentLevel.Scene, Session.MultiplayerKind, race);
            MasterServer.RegisterHost(GameVersion, serverName, data);
            OpenMenu(State.Listen);
        }

        if (Button("Cancel") || Escape())
        {
            OpenMenu(State.MultiplayerMenu);
        }

        Menu.End();
    }

    /// <summary>
    /// With a single allowed type no controls are drawn and that type is chosen silently.
    /// </summary>
    private void MultiplayerKindMenu()
    {
        if (GlobalSetup.MultiplayerTypes.Count() == 1)
        {
            Session.MultiplayerKind = GlobalSetup.MultiplayerTypes.First();
        }
        else
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label("Type");
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // The clamp keeps a saved index valid if the type list is shorter. Example: saved 3
            // with two types gives index 1.
            selectedType.SetValue(Mathf.Clamp(GUILayout.SelectionGrid((int)selectedType, MultiplayerSetup.MultiplayerTypeStrings, 2), 0, GlobalSetup.MultiplayerTypes.Length - 1));
            Session.MultiplayerKind = GlobalSetup.MultiplayerTypes[(int)selectedType];
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
    }

    /// <summary>
    /// Persists the given race as the SelectedRace setting as well as setting the field.
    /// </summary>
    internal void SetRace(Race race1)
    {
        race = race1;
        selectedRace.SetValue((int)race);
        Debug.Log("Setting race:" + race1 + " " + selectedRace);
    }

    public void PlayerMenu()
    {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label("YourName".Localize());
        string name = GUILayout.TextArea(playerName);
        if (playerName != null)
        {
            playerName.SetValue(name);
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label("YourRace".Localize());

        // Index 0 is always Race.None, followed by the allowed races; selectedRace indexes this
        // list. Example: with two allowed races, valid indexes are 0 to 2 and any larger value
        // clamps to 2.
        List<Race> races = new List<Race>() { Race.None };
        races.AddRange(GlobalSetup.AllowedRaces);
        string[] localizedRaces = races.Select(x => MainMenu.RaceString(x)).ToArray();
        selectedRace.SetValue(Mathf.Clamp(GUILayout.SelectionGrid(selectedRace, localizedRaces, 2), 0, races.Count - 1));
        race = races[selectedRace];
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Picks Session.CurrentLevel.Scene from the scene set for mapSet, automatically when the set
    /// has one entry and otherwise from a clamped grid choice.
    /// </summary>
    public void ServerMenu(bool showServerName, MultiplayerKind mapSet)
    {
        if (showServerName)
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label("ServerName".Localize());
            this.serverName.SetValue(GUILayout.TextArea(this.serverName));
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        if (MultiplayerSetup.ScenesSets[mapSet].Count() == 1)
        {
            Session.CurrentLevel.Scene = MultiplayerSetup.ScenesSets[mapSet].First();
        }
        else
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label("Map".Localize());
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            selectedMap.SetValue(Mathf.Clamp(GUILayout.SelectionGrid(selectedMap, mainMenu.LocalizedScenes[mapSet], 2), 0, MultiplayerSetup.ScenesSets[mapSet].Length - 1));
            Session.CurrentLevel.Scene = MultiplayerSetup.ScenesSets[mapSet][selectedMap];
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
    }

    void CommonMenu()
    {
        // Resetting lobby mode and gameId on every draw clears quick-play leftovers when the top
        // menu returns, and it also makes pending StopServer timeouts do nothing.
        Session.UseLobby = false;
        gameId = null;
        Menu.Begin("MultiplayerMenu", 5, 250, 0, CloseWindow);
        if (playerInfo != null)
        {
            GUILayout.Label(string.Format("PlayerRating".Localize(), playerInfo.rating));
        }

        if (Session.IntegrationService.IsAuthorized())
        {
            // Quick play is offered only to authorized users. It needs at least one life or a
            // premium account; after the purchase popup only lives are checked again.
            if (Button("QuickPlay"))
            {
                if (Session.IntegrationService.Get(WealthType.LIVES) > 0 ||
                    Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
                {
                    OpenMenu(State.QuickPlay);
                }
                else
                {
                    GuiBase.ShowLifeAndVipPopup(null, delegate
                    {
                        if (Session.IntegrationService.Get(WealthType.LIVES) > 0)
                        {
                            OpenMenu(State.QuickPlay);
                        }
                    });
                }
            }
        }

        // Manual hosting, the host list and direct IP join are shown only when the partner config
        // allows full multiplayer.
        if (PartnerSetup.CurrentPartnerConfig.FullMultiplayer)
        {
            if (Button("CreateGame"))
            {
                OpenMenu(State.CreateGame);
            }

            if (Button("GameList"))
            {
                OpenMenu(State.GameList);
            }

            if (Button("ConnectToIP"))
            {
                OpenMenu(State.ConnectToIP);
            }
        }

        // Only the label differs; both buttons close the window.
        if (mainMenu != null)
        {
            if (Button("MainMenu") || Escape())
            {
                CloseWindow();
            }
        }
        else if (Button("Close") || Escape())
        {
            CloseWindow();
        }

        Menu.End();
    }

    /// <summary>
    /// Shown until the Network pack finishes loading; progress is converted to megabytes for
    /// display.
    /// </summary>
    void DownloadingMenu()
    {
        Menu.Begin("DownloadingMultiplayerMenu", 5, 250, 0, CloseWindow);
        GUILayout.Label("DownloadingMultiplayerDescr".Localize());
        GUILayout.Label(string.Format("DownloadedMb".Localize(), Utils.ToMb(AssetBundleLoader.GetPackProgressBytes(Pack.Network)),
            Utils.ToMb(AssetBundleLoader.GetPackTotalSizeBytes(Pack.Network))));
        if (Button("MainMenu") || Escape())
        {
            CloseWindow();
        }

        Menu.End();
    }

    /// <summary>
    /// Returns false without changes when the player has no lives and no premium. Otherwise it
    /// resets SwapCount so this match may swap roles once, picks a random scene, turns on lobby
    /// mode and passes itself as the callback target before showing the queue.
    /// </summary>
    internal bool QuickPlayStart()
    {
        if (Session.IntegrationService.Get(WealthType.LIVES) <= 0 && !Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
        {
            return false;
        }

        SwapCount = 0;
        Session.CurrentLevel.Scene = MultiplayerSetup.RandomScenes[UnityEngine.Random.Range(0, MultiplayerSetup.RandomScenes.Length)];
        Session.UseLobby = true;
        Session.IntegrationService.PlayMultiplayerGame(MultiplayerGameType.Ranked, this);
        OpenMenu(State.QuickPlayConnecting);
        Debug.Log("Connecting...");

        return true;
    }

    /// <summary>
    /// If this peer is no longer a server, for example after a disconnect or a failed init, the
    /// menu closes instead of drawing.
    /// </summary>
    void ListenMenu()
    {
        if (Network.peerType == NetworkPeerType.Server)
        {
            Menu.Begin("ServerCreated", 3, 250, 0, CancelListenMenu);
            var ip = Network.player.ipAddress;
            var port = Network.player.port.ToString();
            GUILayout.Label(string.Format("ServerAddress".Localize(), ip, port));
            GUILayout.Label("WaitingForPlayers".Localize());
            if (Button("Cancel") || Escape())
            {
                CancelListenMenu();
            }

            Menu.End();
        }
        else
        {
            CloseMenu();
        }
    }

    /// <summary>
    /// The state is changed before Disconnect, so the next frame draws the top menu.
    /// </summary>
    private void CancelListenMenu()
    {
        StatisticCollector.NetworkEvent("CancelListenMenu", string.Empty);
        OpenMenu(State.MultiplayerMenu);
        Network.Disconnect();
    }

    /// <summary>
    /// Both branches disable this component and call onClose; with a MainMenu present it is
    /// re-enabled first.
    /// </summary>
    private void CloseWindow()
    {
        if (this.mainMenu != null)
        {
            this.mainMenu.Enable();
            this.enabled = false;
            if (this.onClose != null)
            {
                this.onClose();
            }
        }
        else
        {
            this.enabled = false;
            if (this.onClose != null)
            {
                this.onClose();
            }
        }
    }

    /// <summary>
    /// Uses the same lives-or-premium gate as CommonMenu before calling QuickPlayStart.
    /// </summary>
    void QuickPlayMenu()
    {
        Menu.Begin("QuickPlay", 5, 350, 0, CloseWindow);
        PlayerMenu();
        if (Button("Play"))
        {
            if (Session.IntegrationService.Get(WealthType.LIVES) > 0 ||
                Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
            {
                QuickPlayStart();
            }
            else
            {
                GuiBase.ShowLifeAndVipPopup(null, delegate
                {
                    if (Session.IntegrationService.Get(WealthType.LIVES) > 0)
                    {
                        QuickPlayStart();
                    }
                });
            }
        }

        if (Button("Cancel") || Escape())
        {
            CloseMenu();
        }

        Menu.End();
    }

    void QuickPlayConnecting()
    {
        Menu.Begin("QuickPlay", 4, 250, 0, CancelQuickPlayConnecting);
        // The queue size comes from the integration service and is re-read on every draw.
        GUILayout.Label(string.Format("PlayersInQueue".Localize(), Session.IntegrationService.QueueSize));
        if (Button("Cancel") || Escape())
        {
            CancelQuickPlayConnecting();
        }

        Menu.End();
    }

    private void CancelQuickPlayConnecting()
    {
        StatisticCollector.NetworkEvent("QuickPlayConnectingCancel", string.Empty);
        CancelAutoPlay();
    }

    private void OnApplicationQuit()
    {
        Session.IntegrationService.CancelGame();
    }

    /// <summary>
    /// StopCoroutine by name stops only coroutines started by name, which matches how
    /// OnRegisterConnectedClientMode starts JoinGame.
    /// </summary>
    void CancelAutoPlay()
    {
        StopCoroutine("JoinGame");
        Session.IntegrationService.CancelGame();
        CloseMenu();
    }

    /// <summary>
    /// Race.None means random, resolved here for the server side. The server accepts one client on
    /// serverPort and uses NAT only when no public address is available.
    /// </summary>
    private void StartServer()
    {
        Session.serverRace = race;
        if (Session.serverRace == Race.None)
        {
            Session.serverRace = MultiplayerSetup.GetRandomRace();
        }

        Session.serverPlayerName = playerName;
        Network.InitializeServer(1, serverPort, !Network.HavePublicAddress());
    }

    void ConnectingMenu()
    {
        Menu.Begin("Connecting", 3, 300, 0, CancelConnectingMenu);
        GUILayout.Label(string.Format("ServerAddress2".Localize(), connecting_to));
        GUILayout.Label("ConnectingWait".Localize());
        if (Button("Cancel") || Escape())
        {
            CancelConnectingMenu();
        }

        Menu.End();
    }

    /// <summary>
    /// Disconnect comes first; CancelAutoPlay then stops JoinGame, cancels the integration game and
    /// returns to the top menu.
    /// </summary>
    private void CancelConnectingMenu()
    {
        StatisticCollector.NetworkEvent("ConnectingMenuCancel", string.Empty);
        Network.Disconnect();
        CancelAutoPlay();
    }

    void ConnectToIp()
    {
        Menu.Begin("ConnectToIP", 6, 300, 0, CloseMenu);
        PlayerMenu();
        GUILayout.BeginHorizontal();
        GUILayout.Label("ServerIP".Localize());
        serverIp = GUILayout.TextField(serverIp);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("ServerPort".Localize());
        int port;
        // The field is rebuilt from serverPort on every frame, so text that does not parse is
        // discarded and the old port stays.
        if (Int32.TryParse(GUILayout.TextField("" + serverPort), out port))
        {
            serverPort = port;
        }
        GUILayout.EndHorizontal();
        if (Button("Connect"))
        {
            PrepareClient();
            connecting_to = serverIp + ":" + serverPort;
            NetworkConnectionError err = Network.Connect(serverIp, serverPort);
            if (err != NetworkConnectionError.NoError)
            {
                Fail("ConnectToIp error " + err);
            }
        }

        if (Button("Cancel") || Escape())
        {
            CloseMenu();
        }

        Menu.End();
    }

    /// <summary>
    /// Copies the client race and name into Session, picking a random race for None, and switches
    /// to Connecting before any Connect call.
    /// </summary>
    private void PrepareClient()
    {
        Session.clientRace = race;
        Session.clientPlayerName = playerName;
        if (Session.clientRace == Race.None)
        {
            Session.clientRace = MultiplayerSetup.GetRandomRace();
        }

        OpenMenu(State.Connecting);
    }

    /// <summary>
    /// Unity calls this on the client after a successful connect; stopping JoinGame ends its retry
    /// loop. The handshake method is called locally here, not over the network.
    /// </summary>
    void OnConnectedToServer()
    {
        StopCoroutine("JoinGame");
        Log("OnConnectedToServer");
        StatisticCollector.NetworkEvent("OnConnectedToServer", string.Empty);
        this.ConnectClientRPC();
    }

    [RPC]
    void ConnectClientRPC()
    {
        Log("ConnectClientRPC");
        StatisticCollector.NetworkEvent("ConnectClientRPC", string.Empty);
        // Sends the protocol version, name and race to the server as the first handshake step.
        networkView.RPC("ReceiveClientInfoRPC", RPCMode.Server, GlobalSetup.NetworkProtocolVersion, playerName.ToString(), (int)Session.clientRace);
        Session.IntegrationService.ConnectedToServer();
    }

    /// <summary>
    /// Server side of the handshake. It relies on OnPlayerConnected having stored
    /// clientNetworkPlayer. On a version mismatch the client is told and disconnected; otherwise
    /// the server stores the client details, sends back scene, its own player, name and race, and
    /// starts the game.
    /// </summary>
    [RPC]
    void ReceiveClientInfoRPC(int clientProtocolVersion, string clientName1, int clientRace1)
    {
        string message = "ReceiveClientInfoRPC " + clientProtocolVersion + " " + clientName1 + " " + clientRace1;
        Debug.Log(message);
        StatisticCollector.NetworkEvent("ReceiveClientInfoRPC", clientProtocolVersion + " " + clientName1 + " " + clientRace1);
        if (clientProtocolVersion != GlobalSetup.NetworkProtocolVersion)
        {
            networkView.RPC("WrongProtocolRPC", Session.clientNetworkPlayer, GlobalSetup.NetworkProtocolVersion);
            Network.CloseConnection(Session.clientNetworkPlayer, true);
            Log("Wrong protocol " + GlobalSetup.NetworkProtocolVersion + " vs " + clientProtocolVersion);
            OpenMenu(State.MultiplayerMenu);
            return;
        }

        Session.clientRace = (Race)clientRace1;
        Session.clientPlayerName = clientName1;
        networkView.RPC("ReceiveLevelRPC", Session.clientNetworkPlayer, Session.CurrentLevel.Scene, Network.player, playerName.ToString(), (int)Session.serverRace);
        StartGame();
    }

    /// <summary>
    /// Client side of a rejected handshake: logs both versions and returns to the top menu.
    /// </summary>
    [RPC]
    void WrongProtocolRPC(int serverProtocol)
    {
        StatisticCollector.NetworkEvent("WrongProtocolRPC", serverProtocol + " vs " + GlobalSetup.NetworkProtocolVersion);
        Log(string.Format("Disconnected from server: server use protocol version {0}, but you - {1}", serverProtocol,
            GlobalSetup.NetworkProtocolVersion));
        OpenMenu(State.MultiplayerMenu);
    }

    /// <summary>
    /// Server side: removes the leaving player's network objects and buffered RPCs before returning
    /// to the top menu.
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        StatisticCollector.NetworkEvent("OnPlayerDisconnected", string.Empty);
        Log("Player disconnected");
        Network.DestroyPlayerObjects(player);
        Network.RemoveRPCs(player);
        OpenMenu(State.MultiplayerMenu);
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        StatisticCollector.NetworkEvent("OnFailedToConnect", error.ToString());
        Fail("OnFailedToConnect " + error);
        // In lobby mode the state is kept, because JoinGame keeps retrying and may swap roles.
        if (!Session.UseLobby)
        {
            OpenMenu(State.MultiplayerMenu);
        }
    }

    /// <summary>
    /// Number of role swaps done since the last QuickPlayStart; a second swap is never made.
    /// </summary>
    int SwapCount = 0;

    /// <summary>
    /// Returns false when a swap was already made or lobby mode is off. Otherwise the peer that was
    /// not the lobby host becomes the server, and the host becomes the client, with the same
    /// gameId.
    /// </summary>
    private bool SwapClientAndServer()
    {
        if (SwapCount > 0 || !Session.UseLobby)
        {
            return false;
        }

        SwapCount++;
        if (!Session.QuickPlayLobbyStatus.isHost)
        {
            OnRegisterGameServerMode(Session.QuickPlayLobbyStatus.gameId);
        }
        else
        {
            this.OnRegisterConnectedClientMode(Session.QuickPlayLobbyStatus.gameId);
        }

        return true;
    }

    /// <summary>
    /// Server side: unregisters from the master server so no other client finds this game, and
    /// stores the client for the handshake RPCs.
    /// </summary>
    void OnPlayerConnected(NetworkPlayer player)
    {
        Log("Player connected from " + player.ipAddress + ":" + player.port);
        MasterServer.UnregisterHost();
        Session.clientNetworkPlayer = player;
        Session.IntegrationService.PlayerConnected();
        StatisticCollector.NetworkEvent("OnPlayerConnected", player.ipAddress);
    }

    /// <summary>
    /// Client side: takes the level and the server's details from the reply, then loads the same
    /// scene as the server.
    /// </summary>
    [RPC]
    void ReceiveLevelRPC(string scene, NetworkPlayer server, string serverPlayerName1, int serverRace1)
    {
        StatisticCollector.NetworkEvent("ReceiveLevelRPC", server.ipAddress);
        Log("ReceiveLevelRPC");
        Session.serverNetworkPlayer = server;
        Session.CurrentLevel.Scene = scene;
        Session.CurrentLevel.Name = scene;
        Session.serverRace = (Race)serverRace1;
        Session.serverPlayerName = serverPlayerName1;
        StartGame();
    }

    /// <summary>
    /// Marks the session as a network game before creating players and loading the scene.
    /// </summary>
    private void StartGame()
    {
        Session.GameType = GameType.Network;
        The.CreatePlayers();
        Session.LoadScene(Session.CurrentLevel.Scene, false);
    }

    /// <summary>
    /// Stops any join attempt and goes back to the quick-play menu.
    /// </summary>
    void OnFailedToConnectToMasterServer(NetworkConnectionError info)
    {
        StatisticCollector.NetworkEvent("OnFailedToConnectToMasterServer", info.ToString());
        Log("Could not connect to master server: " + info);
        StopCoroutine("JoinGame");
        OpenMenu(State.QuickPlay);
    }

    void OnMasterServerEvent(MasterServerEvent msEvent)
    {
        StatisticCollector.NetworkEvent("OnMasterServerEvent", msEvent.ToString());
        if (msEvent != MasterServerEvent.RegistrationSucceeded && msEvent != MasterServerEvent.HostListReceived)
        {
            Log("Server registered");
        }
    }

    /// <summary>
    /// For manual games gameId is null, and string concatenation turns it into an empty suffix.
    /// </summary>
    void OnServerInitialized()
    {
        string go = GetGameName(gameId);
        StatisticCollector.NetworkEvent("ServerCreated", go);
        Log("ServerCreated".Localize());
    }

    /// <summary>
    /// Quick-play host path: shows Listen, starts the server and registers it under a game type
    /// that includes gameId, so only the matching client finds it. A ten-second timeout is armed.
    /// </summary>
    public void OnRegisterGameServerMode(string gameId)
    {
        this.gameId = gameId;
        OpenMenu(State.Listen);
        Debug.Log("Registering host with gameId:" + gameId);
        StartServer();
        string go = GetGameName(gameId);
        MasterServer.RegisterHost(go, gameId);
        StatisticCollector.NetworkEvent("register_server", go);
        StartCoroutine(StopServer(gameId, 10));
    }

    /// <summary>
    /// Acts only if gameId is unchanged after the delay. It then disconnects and tries a single
    /// role swap, falling back to the quick-play menu.
    /// </summary>
    private IEnumerator StopServer(string gameId, int delay)
    {
        yield return new WaitForSeconds(delay);
        if (this.gameId == gameId)
        {
            Network.Disconnect();
            if (!SwapClientAndServer())
            {
                OpenMenu(State.QuickPlay);
            }
        }
    }

    /// <summary>
    /// Quick-play client path: requests hosts filtered by the gameId name, switches to Connecting,
    /// and starts JoinGame by name so it can be stopped by name.
    /// </summary>
    public void OnRegisterConnectedClientMode(string gameId)
    {
        this.gameId = gameId;
        MasterServer.ClearHostList();
        MasterServer.RequestHostList(GetGameName(gameId));
        PrepareClient();
        Debug.Log("Joining game on " + gameId);
        StartCoroutine("JoinGame");
    }

    static string GetGameName(string gameId)
    {
        return GameVersion + "/" + gameId;
    }

    /// <summary>
    /// Runs up to three polling rounds of five polls each, waiting j seconds per poll: round 0
    /// polls every frame, round 1 over about 5 s and round 2 over about 10 s. The list is
    /// re-requested between rounds. It then makes four connect attempts one second apart; a success
    /// stops it from OnConnectedToServer.
    /// </summary>
    IEnumerator JoinGame()
    {
        string gameTypeName = GetGameName(gameId);
        HostData[] hostData = null;
        for (int j = 0; j < 3; j++)
        {
            bool hostFound = false;
            StatisticCollector.NetworkEvent("connect_poll", j + ";" + gameTypeName);
            for (int i = 1; i <= 5; i++)
            {
                yield return new WaitForSeconds(j);
                hostData = MasterServer.PollHostList();
                if (hostData.Length != 0)
                {
                    hostFound = true;
                    break;
                }
            }

            if (!hostFound)
            {
                MasterServer.RequestHostList(gameTypeName);
            }
            else
            {
                break;
            }
        }

        // hostData is set on the first poll, so it is non-null here.
        if (hostData.Length == 0)
        {
            Log("Failed to retrieve game list with " + GetGameName(gameId));
            Session.IntegrationService.FailedToConnectMultiplayerGame();
            OpenMenu(State.MultiplayerMenu);
            yield break;
        }

        Log("Hosts received:" + hostData.Length);
        var builder = new System.Text.StringBuilder();
        foreach (HostData host in hostData)
        {
            Log("gameid:" + host.gameName);
            builder.Append(host.gameName + "=");
            string data = host.gameName + " " + string.Join(" ", host.ip) + ":" + host.port +
                          "(" + host.guid + ", useNat:" + host.useNat + ");";
            builder.Append(data);
            Log(data);
        }

        OpenMenu(State.Connecting);
        for (int i = 0; i < 4; i++)
        {
            // Only the first host and its first address are used.
            connecting_to = hostData[0].ip[0] + ":" + hostData[0].port;
            Log("Connecting to " + connecting_to + "...");
            NetworkConnectionError e;
            // NAT hosts are reached by GUID through the facilitator; others are reached by their
            // listed address.
            if (hostData[0].useNat)
            {
                e = Network.Connect(hostData[0].guid);
            }
            else
            {
                e = Network.Connect(hostData[0]);
            }

            if (e != NetworkConnectionError.NoError)
            {
                Log("Network.Connect error = " + e);
                StatisticCollector.NetworkEvent("connect_error", e.ToString());
            }

            yield return new WaitForSeconds(1f);
        }

        // Reached only when all four attempts ran out; the collected host details go to statistics
        // before one role swap is tried.
        StatisticCollector.NetworkEvent("connect_failed", builder.ToString());
        Session.IntegrationService.FailedToConnectMultiplayerGame();
        if (!SwapClientAndServer())
        {
            OpenMenu(State.MultiplayerMenu);
        }
    }

    /// <summary>
    /// Callback from the integration service when the match is cancelled.
    /// </summary>
    public void OnMultiplayerCancel()
    {
        CloseMenu();
    }
}
