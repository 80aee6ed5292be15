/*
 * Connects the game client to its server: it creates the payment service, waits for authorization,
 * reconciles the local save with the server save, and keeps the player's wealth and a queue of
 * unreported wealth transactions in PlayerPrefs. StartSystemCoroutine picks a lobby address and
 * then calls Init, which starts InitSystemCoroutine; that coroutine compares saveState's hashes
 * with the server's save info and settles on a side. Most requests come from a getter that returns
 * null without currentAuth and otherwise wraps the request through WrapRequest, and
 * SendPostRequest drops a null request, so calls made before authorization do nothing. Background
 * coroutines report queued transactions every ten seconds, ping for bonuses and gifts, and poll
 * the lobby during matchmaking. The callback given to Init receives most outcomes, so Init has to
 * run before the methods that forward to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HTTP;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Serves as PlayerWealth by wrapping playerWealth with reporting and change notices, and as
/// IntegrationCallback so the payment service, which gets this instance in Init and ReInitPayments,
/// can report back here; most of those callback methods pass the call on to the callback given to
/// Init.
/// </summary>
public class IntegrationService : SingletonScript, PlayerWealth, IntegrationCallback
{
    /// <summary>
    /// Its bonuses list is the queue ShowGiftsAndBonusesPopup takes from, filled by ReportBonus and
    /// by ping replies; its giftTimer is restarted by GiveGiftRequest.
    /// </summary>
    public LoginData LoginData = new LoginData(null);

    /// <summary>
    /// The same instance is given to every payment service that Init or ReInitPayments creates,
    /// both to the factory and to the service's Init.
    /// </summary>
    private DefaultPurchaseCallback defaultPurchaseCallback = new DefaultPurchaseCallback();

    public TextAsset publicKey;

    /// <summary>
    /// Prefab that ShowMergeDialog places under GuiBase.PanelCenter; it must have children Button1
    /// and Button2, each with a Label child carrying a UILabel.
    /// </summary>
    public GameObject MergeDialog;

    /// <summary>
    /// Null means not authorized: WrapRequest then throws and every request getter returns null, so
    /// requests are dropped. It is set through CurrentAuth or the field, for example by
    /// RegisterCoroutine, and ReInitPayments clears it.
    /// </summary>
    public AuthData currentAuth;

    internal bool EnqueOnlineSave;

    /// <summary>
    /// Spaces server saves: SaveProgressCoroutine waits until the previous RealTimer(5) has ended
    /// before it starts the next upload and then sets a new one.
    /// </summary>
    private RealTimer saveTimer;
    /// <summary>
    /// localSaveHash is the hash of the last local save and remoteSaveHash the last server save
    /// hash this client knows; InitSystemCoroutine compares both with the server's current hash to
    /// choose a side. Stored under the saveInfo prefs key.
    /// </summary>
    private SaveProgressState saveState = new SaveProgressState();
    /// <summary>
    /// Non-null from PlayMultiplayerGame until FinishMultiplayerGame or CancelGame clears it;
    /// QueueSize reads 0 while it is null.
    /// </summary>
    private MultiplayerState multiplayerState;

    /// <summary>
    /// Set once the start-up save question is settled, whichever way it went; InitSystemCoroutine
    /// also stops waiting for authorization as soon as it is true, and ReInitPayments clears it
    /// before the rerun.
    /// </summary>
    private bool ready;

    private ServerSynchronizedWealth playerWealth;
    /// <summary>
    /// Wealth transactions the server has not accepted yet. ReportConsume appends failed or offline
    /// reports, ReportPaymentsCoroutine drains it, and it is stored under the wealthTransactions
    /// prefs key so it outlasts a restart.
    /// </summary>
    private TransactionContainer transactionContainer = new TransactionContainer();

    internal IPaymentService paymentService;
    /// <summary>
    /// Set by Init. OnRubiesChanged checks it for null, but the other forwarding methods and
    /// ReInitPayments call it directly, so Init has to run first.
    /// </summary>
    private IntegrationCallback callback;
    /// <summary>
    /// After the first Init, later calls only swap the callback and report the save as ready.
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// Per wealth type, the timer until Update grants one unit; SetSecondsTilNextIncome sets or
    /// clears an entry.
    /// </summary>
    private Dictionary<WealthType, Timer> incomeMap = new Dictionary<WealthType, Timer>();

    /// <summary>
    /// Returns false instead of throwing while no payment service exists yet.
    /// </summary>
    public bool IsFriendsSupported()
    {
        if (paymentService == null)
            return false;
        return paymentService.IsFriendsSupported();
    }

    /// <summary>
    /// Unlike IsFriendsSupported this has no null check, so Init must have created the payment
    /// service.
    /// </summary>
    public string GetPartnerCurrencyIcon()
    {
        return paymentService.GetPartnerCurrencyIcon();
    }

    /// <summary>
    /// Static, so the mass gift offer appears at most once per process, even across instances.
    /// </summary>
    private static bool shownMassGiftRequest = false;

    /// <summary>
    /// Id of the newest chat message received; chat requests send it, and each non-empty reply
    /// advances it to the id of its last message.
    /// </summary>
    private int lastChatPos = 0;
    /// <summary>
    /// Set when the local save fails to load; it sends the no-save and failed-download cases to
    /// OnLoadFromBackup instead of starting fresh.
    /// </summary>
    private bool localSaveBroken = false;

    /// <summary>
    /// Keyed by friend uid; null until the first UpdateFriends.
    /// </summary>
    internal Dictionary<string, FriendInfo> ourFriends;

    private List<GiftResponse> currentGifts;

    /// <summary>
    /// Set whenever ShowGiftsAndBonusesPopup opens a popup, and cleared by its recheck action
    /// before the next item is looked for.
    /// </summary>
    internal bool shownGiftPopup = false;
    /// <summary>
    /// Set once any friend info reply decodes to a non-null value; nothing here clears it.
    /// </summary>
    internal bool GotAtLeastOneFriendInfo = false;

    #region overrides of SingletonScript

    /// <summary>
    /// A null list reads as a new empty list that is not stored, so items added to it are lost;
    /// AddGifts creates the stored list instead.
    /// </summary>
    public List<GiftResponse> CurrentGifts
    {
        get { return currentGifts ?? new List<GiftResponse>(); }
        set { currentGifts = value; }
    }

    /// <summary>
    /// Starts with an empty wealth store; Init later replaces it with the one read from prefs.
    /// </summary>
    protected override void ManualInit()
    {
        playerWealth = new ServerSynchronizedWealth();
    }

    public bool Ready
    {
        get { return ready; }
        set { ready = value; }
    }

    public AuthData CurrentAuth
    {
        get { return currentAuth; }
        set { currentAuth = value; }
    }

    /// <summary>
    /// Empty string while no payment service exists.
    /// </summary>
    public string GetItemPrice(ItemType type)
    {
        if (paymentService == null)
            return string.Empty;

        return paymentService.GetItemPrice(type);
    }

    #endregion

    /// <summary>
    /// Only the instance that wins RegisterSingleton becomes Session.IntegrationService, but every
    /// instance starts the anchor refresh loop.
    /// </summary>
    void Awake()
    {
        if (RegisterSingleton())
        {
            Session.IntegrationService = this;
        }

        StartCoroutine(UpdateAnchors());
    }

    /// <summary>
    /// Calls UIOptimizedAnchor.OnResize every three seconds until the object is disabled or
    /// destroyed.
    /// </summary>
    private IEnumerator UpdateAnchors()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            UIOptimizedAnchor.OnResize();
        }

    }

    /// <summary>
    /// Replaces the payment service for a new uid and reruns start-up: the old
    /// AbstractPaymentService component is destroyed, auth and readiness are cleared so
    /// InitSystemCoroutine waits for the new service to authorize, and callback.OnPaymentSystemInit
    /// runs before InitSystem, which needs Init to have set the callback.
    /// </summary>
    public void ReInitPayments(string uid)
    {
        Destroy(GetComponent<AbstractPaymentService>());

        currentAuth = null;
        ready = false;

        paymentService = PaymentSystemFactory.CreatePaymentService(gameObject, defaultPurchaseCallback, this, uid, true);
        paymentService.ParseParams(uid);
        paymentService.Init(defaultPurchaseCallback, this, uid);
        callback.OnPaymentSystemInit();

        InitSystem();
    }

    /// <summary>
    /// The first call creates the payment service, reads the stored wealth and transaction queue,
    /// initializes the service and starts InitSystem.
    /// </summary>
    public void Init(IntegrationCallback aCallback)
    {
        // Master comes from SingletonScript; a copy that is not master ignores the call, so its
        // callback stays unset.
        if (!Master)
            return;

        // A repeat call only rebinds the callback on this object and on the payment service,
        // reports the save as ready straight away because start-up already ran, and offers pending
        // bonuses and gifts.
        if (initialized)
        {
            callback = aCallback;
            paymentService.SetCallback(aCallback);
            aCallback.OnAuthorizationSuccessSaveReady();
            ShowGiftsAndBonusesPopup();
            return;
        }
        initialized = true;

        callback = aCallback;

        Debug.LogWarning("Integration service registered");
        // Wealth is read only after the service exists because GetPrefsKeyFor appends the
        // service's client id to every key; with no service that id is empty.
        paymentService = PaymentSystemFactory.CreatePaymentService(gameObject, defaultPurchaseCallback, this, string.Empty, false);
        paymentService.ParseParams(string.Empty);

        // ReadPrefs gives a new default object when nothing is stored or the data fails to decrypt
        // or to pass its check.
        playerWealth = ReadPrefs<ServerSynchronizedWealth>("wealth");
        // A new player (no wealth stored yet) starts with full lives, as a new server account does.
        if (!PlayerPrefs.HasKey(GetPrefsKeyFor("wealth")) && !PlayerPrefs.HasKey("wealth")) playerWealth.Set(WealthType.LIVES, RubySetup.MaxLives);
        transactionContainer = ReadPrefs<TransactionContainer>("wealthTransactions");

        try
        {
            // A throwing Init is logged and start-up goes on, so OnPaymentSystemInit and
            // InitSystem still run; InitSystemCoroutine then ends in its authorization failure
            // branch unless auth still arrives.
            paymentService.Init(defaultPurchaseCallback, this, string.Empty);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        callback.OnPaymentSystemInit();
        InitSystem();
    }

    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Every request getter checks currentAuth first, so this throw is reached only by callers that
    /// do not, such as GetGiftRequest.
    /// </summary>
    internal void WrapRequest(Request request)
    {
        if (currentAuth == null)
        {
            throw new Exception("Auth is null while wraping request: " + request);
        }
        currentAuth.WrapRequest(request);
    }

    void OnDisable()
    {
        if (Master)
        {
        }
    }

    /// <summary>
    /// A non-empty hash becomes the new local save hash before saveState is written; an empty one
    /// keeps the old hash. All three parts go through SaveToPrefs together.
    /// </summary>
    public void SaveCurrentState(string hash = "")
    {
        if (!string.IsNullOrEmpty(hash))
        {
            saveState.localSaveHash = hash;
        }
        SaveToPrefs("wealth", playerWealth);
        SaveToPrefs("wealthTransactions", transactionContainer);
        SaveToPrefs("saveInfo", saveState);
    }

    public IPaymentService PaymentService
    {
        get
        {
            return paymentService;
        }
        set
        {
            paymentService = value;
        }
    }

    /// <summary>
    /// Sends the encoded request and passes the response to callback whether or not it failed,
    /// after logging a failure; callers decode and handle errors. A null request, as every getter
    /// returns without auth, or a failed encoding ends the coroutine without calling back.
    /// </summary>
    protected IEnumerator SendPostRequest(Request request, Action<WWWRequest> callback)
    {
        if (request == null)
            yield break;

        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request);
        if (www == null)
            yield break;

        www.www.Send((request1) =>
            {
                if (request1.exception != null)
                {
                    Debug.Log("Failed to process request to " + request.url + " error:" + request1.exception);
                    callback(www);
                }
                else
                {
                    callback(www);
                }
            });
    }

    /// <summary>
    /// Unlike SendPostRequest, a failed encoding or a failed request goes to failed instead of
    /// callback; failed receives null when encoding returned nothing.
    /// </summary>
    public IEnumerator SendPostRequestArray<T>(Request request, List<T> list, Action<WWWRequest> callback, Action<WWWRequest> failed)
    {
        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPostArray(request, list);
        if (www == null)
        {
            failed(null);
            yield break;
        }

        www.www.Send((request1) =>
        {
            if (request1.exception != null)
            {
                Debug.Log("Failed to process request to " + request.url + " error:" + request1.exception);
                failed(www);
            }
            else
            {
                callback(www);
            }
        });
    }

    /// <summary>
    /// On failure this variant logs and calls failed, if one is given, instead of the callback.
    /// </summary>
    protected IEnumerator SendPostRequestBytes(Request request, ResponseCallback callback, Action<WWWRequest> failed = null)
    {
        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request);
        www.www.Send((request1) =>
        {
            if (request1.exception != null)
            {
                Debug.Log("Failed to process request to " + request.url + " error:" + request1.exception);
                if (failed != null)
                    failed(www);
            }
            else
            {
                callback(www);
            }
        });
        yield break;
    }

    /// <summary>
    /// Writes data as serialized, optionally encrypted text under the client-specific key. While
    /// GameLogic.WasHacked is set nothing is written, so the stored wealth and save state stay as
    /// last written.
    /// </summary>
    private void SaveToPrefs<T>(string key, T data)
    {
        if (GameLogic.WasHacked)
        {
            Debug.LogError("Cannot save " + typeof(T).Name + " while hacking");
            return;
        }

        // SaveRandom is set to the wealth key before serializing, matching ReadPrefs, which sets
        // it before deserializing.
        JsonHelper.SaveRandom = GlobalSetup.WealthKey;

        string saves = Encryption.Serialize(data);
        // With EncryptWealth off the serialized text is stored as is.
        PlayerPrefs.SetString(GetPrefsKeyFor(key), GlobalSetup.EncryptWealth ? Encryption.Encrypt(saves) : saves);
    }

    public void InitSystem()
    {
        StartCoroutine(InitSystemCoroutine());
    }

    /// <summary>
    /// Loads the stored save state, waits for authorization, then compares three hashes: the local
    /// save's (saveState.localSaveHash), the last server save this client knew
    /// (saveState.remoteSaveHash) and the server's current one. From them it keeps the local save,
    /// uploads it, downloads the server save, tries a backup or asks the player through the merge
    /// dialog. Runs after each Init and ReInitPayments.
    /// </summary>
    private IEnumerator InitSystemCoroutine()
    {
        saveState = ReadPrefs<SaveProgressState>("saveInfo");

        // Waits a frame at a time until the Timer(8) ends, auth arrives, or ready is set by
        // another path, whichever comes first.
        Timer authTimeout = new Timer(8);
        while (!authTimeout.IsEnded() && currentAuth == null && !ready)
            yield return null;

        // Without auth, unless the partner config disables it, start-up stops here: the connection
        // failure is reported and ready is set although no save was reconciled.
        if (currentAuth == null && !PartnerSetup.CurrentPartnerConfig.AuthDisabled)
        {
            Session.Log(Localization.Localize("ServerAuthorizationFailed"));
            callback.OnConnectionFailed("Failed to authorize");
            ready = true;
            StatisticCollector.Error(LogType.Warning, "FailedToAuthorize", default(string), true);
            yield break;
        }

        StatisticCollector.PlayerAuthorized(currentAuth, saveState, playerWealth.Get(WealthType.RUBIES), paymentService.GetPartnerName());

        // OnFirstRun is told when no local save exists yet, before any loading.
        if (!SessionPlayer.HasSave())
            paymentService.OnFirstRun();
        SessionPlayer localProgress = null;
        string localDescription = "";
        try
        {
            // A null save also clears the stored local hash, so the comparison below treats the
            // local side as empty.
            localProgress = Session.LoadSave();
            localDescription = SessionPlayer.LoadDescription(string.Empty);

            if (localProgress == null)
            {
                Session.Log("Clearing local save");
                saveState.localSaveHash = null;
            }
        }
        catch (InvalidSaveException e)
        {
            Debug.LogError(e);
            Session.ShowMessageBox(Localization.Localize(e.error));
            localSaveBroken = true;
            //Если сохранение при загрузке повредилось, делаем вид, что нет локального сохранения.
            saveState.localSaveHash = null;
        }

        // A rerun (ReInitPayments) replaces the running report loop, so one loop sends the queue.
        if (!PartnerSetup.CurrentPartnerConfig.AuthDisabled)
        {
            StopCoroutine("ReportPaymentsCoroutine");
            StartCoroutine("ReportPaymentsCoroutine");
        }

        // With auth disabled no server is asked and the local save is used as it is.
        if (PartnerSetup.CurrentPartnerConfig.AuthDisabled)
        {
            LoadLocalSave();
            callback.OnAuthorizationSuccessSaveReady();
            yield break;
        }

        // LoadDescription may give null; the description is then built from the loaded progress,
        // for the statistics and the merge dialog.
        if (localDescription == null && localProgress != null)
            localDescription = localProgress.GetPackedNiceDescription();

        // Worked cases, with L = saveState.localSaveHash, K = saveState.remoteSaveHash and S = the
        // server's hash: L empty takes the server save when S exists; L = K = A with S = B means
        // only the server changed, so download; L = C with K = S = A means only local changed, so
        // upload; L = K = S keeps the local save; L = C, K = A, S = B means both changed, so the
        // merge dialog opens.
        StartCoroutine(SendPostRequest(SaveInfoRequest(), request =>
        {
            try
            {
                SaveLogInfo remoteSaveInfo = WWWRequestEncoder.DecodeResponse<SaveLogInfo>(request);
                Debug.LogWarning("Remote server version:" + remoteSaveInfo.format);
                string reason;
                string remoteHashHack = remoteSaveInfo.saveHash;

                // A server save in a format this client cannot read is treated as no server save,
                // which routes to the upload or local branches below.
                if (!SessionPlayer.IsValidSaveVersion(remoteSaveInfo.format, out reason))
                {
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "invalid_save_version");
                    remoteSaveInfo = null;
                }


                Debug.LogWarning("Log info:" + remoteSaveInfo);
                Debug.LogWarning("Local save info:" + saveState.localSaveHash);

                // Neither save exists: a broken local save tries the backup, otherwise the game
                // starts fresh.
                if (string.IsNullOrEmpty(saveState.localSaveHash) && remoteSaveInfo == null)
                {
                    if (localSaveBroken)
                    {
                        StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "local_save_broken");
                        Session.Log("Local save is broken and no remote save, lets try to load backup");
                        callback.OnLoadFromBackup();
                    }
                    else
                    {
                        Session.Log("No saves at all, start from scrach");
                        StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "no_both_saves");
                        LoadLocalSave();
                        callback.OnAuthorizationSuccessSaveReady();
                    }
                }
                else if (string.IsNullOrEmpty(saveState.localSaveHash) && remoteSaveInfo != null)
                {
                    Session.Log("No local save - try to load Server save");
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "no_local_save");
                    LoadServerSave(remoteSaveInfo);
                }
                else if ((remoteSaveInfo != null && remoteSaveInfo.saveHash == "overwrite") ||
                        (remoteSaveInfo != null && !(HasLocalProgress) && HasRemoteProgress(remoteSaveInfo)))
                {
                    // Reached when the server's save hash reads overwrite, or when nothing changed
                    // locally since the last sync while the server save did.
                    Session.Log("Server -> Local");
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "has_remote_progress");
                    LoadServerSave(remoteSaveInfo);
                }

                else if (remoteSaveInfo == null || (saveState.remoteSaveHash != saveState.localSaveHash && remoteSaveInfo.saveHash == saveState.remoteSaveHash))
                {
                    // Upload when there is no usable server save, or when local changed and the
                    // server still holds the save this client last knew; SaveToServer gets true
                    // exactly when remoteSaveInfo is null.
                    Session.Log("Local->Server");
                    Session.LoadSave();
                    Session.SaveToServer(remoteSaveInfo == null);
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "save_local_progress");
                    callback.OnAuthorizationSuccessSaveReady();
                    ready = true;
                }

                else if (!HasRemoteProgress(remoteSaveInfo))
                {
                    // Server save unchanged since the last sync; reaching here also means the
                    // local hash equals the last known one, so both sides agree.
                    Session.Log("Use Local save (no newer save on server)");
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "no_changes");
                    LoadLocalSave();
                    callback.OnAuthorizationSuccessSaveReady();
                }
                else if (HasLocalProgress && HasRemoteProgress(remoteSaveInfo))
                {
                    // Both sides moved since the last sync; the player picks one in
                    // ShowMergeDialog, whose resolve methods set ready.
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "merge_dialog");
                    Debug.LogError("Local save hash: " + saveState.localSaveHash + "(" + localDescription + ") Remote server hash: " + remoteSaveInfo.saveHash + " (" + remoteSaveInfo.description + ") last known server hash: " + saveState.remoteSaveHash);
                    StartCoroutine(ShowMergeDialog(localProgress, localDescription, remoteSaveInfo));
                }
                else
                {
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, remoteHashHack, localDescription, "unknown_case");
                    Session.LogError("Unknown case");
                }
            }
            catch (Error e)
            {
                // NoSavesFound and any other Error both let the game continue on the local save
                // and mark start-up ready.
                if (e.error == "NoSavesFound")
                {
                    ready = true;
                    StatisticCollector.SaveInfo(saveState.localSaveHash, saveState.remoteSaveHash, string.Empty, localDescription, "no_remote_save");
                    callback.OnAuthorizationSuccessSaveReady();
                }
                else
                {
                    Debug.LogError("Error while checking current save info:" + e);
                    ready = true;
                    callback.OnAuthorizationSuccessSaveReady();
                }
            }
            catch (Exception e)
            {
                // Any other exception still marks ready before it is rethrown.
                Debug.LogError("Exception:" + e);
                ready = true;
                throw;
            }
        }));
    }

    /// <summary>
    /// Replaces the friend map with the server's list through UpdateFriends; without auth the
    /// request is dropped and nothing changes.
    /// </summary>
    public void StartFriendsRequest()
    {
        StartCoroutine(SendPostRequest(GetGetFriendsRequest(), request =>
        {
            try
            {
                GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request);
                foreach (FriendInfo friend in response.friends)
                {
                    Debug.Log("Friend:" + friend);
                }
                UpdateFriends(response.friends);
            }
            catch (Exception)
            {
                throw;
            }
        }));
    }

    /// <summary>
    /// The gift timer restarts as soon as the request is started, not when the server confirms it,
    /// and the reply is ignored. GetGiftRequest has no auth check, so WrapRequest throws without
    /// auth.
    /// </summary>
    public void GiveGiftRequest(List<FriendInfo> friends, GiftType giftType)
    {
        StartCoroutine(SendPostRequest(GetGiftRequest(friends, giftType), request =>
        {
        }));
        Debug.Log("AFTER GIFT SENT: " + RubySetup.GiftsInterval);
        LoginData.giftTimer = new Timer(RubySetup.GiftsInterval);
    }

    /// <summary>
    /// The response callback runs even for a null response; an Error while decoding is only logged
    /// and the callback is skipped.
    /// </summary>
    public void GetFriendInfo(FriendInfo friend, Action<FriendInfoResponse> responseCallback)
    {
        StartCoroutine(SendPostRequest(GetGetFriendInfoRequest(friend.uid, paymentService.GetPartnerName()), request =>
        {
            try
            {
                FriendInfoResponse response = WWWRequestEncoder.DecodeResponse<FriendInfoResponse>(request);
                if (response != null)
                {
                    GotAtLeastOneFriendInfo = true;
                }

                responseCallback(response);
                Debug.LogError("Received friend info: " + friend);
            }
            catch (Error e)
            {
                Debug.LogError("Failed to receive friend info: " + friend + " error:" + e);
            }
        }));
    }
    /// <summary>
    /// Same shape as each getter below: null without auth, otherwise a new request wrapped with the
    /// auth data.
    /// </summary>
    private Request GetGetFriendInfoRequest(string uid, string source)
    {
        if (currentAuth == null)
            return null;
        GetFriendInfoRequest request = new GetFriendInfoRequest(uid, source);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// A completed bonus joins the queue and is offered at once; the hosting web page is told
    /// through ReportBonusResponse in either case.
    /// </summary>
    public void ReportBonus(string bonusId)
    {
        StartCoroutine(SendPostRequest(GetBonusRequest(bonusId), www =>
        {
            BonusResponse bonusResponse = WWWRequestEncoder.DecodeResponse<BonusResponse>(www);
            if (bonusResponse.completed)
            {
                LoginData.bonuses.Add(bonusResponse);
                ShowGiftsAndBonusesPopup();
            }
            ReportBonusResponse();
        }));
    }

    /// <summary>
    /// Drops the bonus from the queue only when ApplyBonusOnStartup reports it applied; otherwise
    /// it stays first and is offered again on the next check.
    /// </summary>
    private static void OnCollectBonusResponse(BonusResponse bonusResponse)
    {
        if (ApplyBonusOnStartup(bonusResponse))
        {
            Session.IntegrationService.LoginData.bonuses.Remove(bonusResponse);
        }
    }

    /// <summary>
    /// Shows at most one popup per call, and only when no game is running: the first queued bonus,
    /// else the first received gift, else a one-time mass gift offer. Each popup is given an action
    /// that clears shownGiftPopup and calls this again, so queued items appear one after another
    /// until the queues are empty.
    /// </summary>
    internal void ShowGiftsAndBonusesPopup(Transform prevPopupTransform = null)
    {
        Action recheckGiftsAndBonuses = delegate
        {
            shownGiftPopup = false;
            ShowGiftsAndBonusesPopup();
        };

        if (The.gameLogic == null || !The.gameLogic.GameStarted)
        {
            if (Session.IntegrationService.LoginData.bonuses.Count > 0)
            {
                BonusResponse bonusResponse = Session.IntegrationService.LoginData.bonuses[0];
                switch (bonusResponse.bonusType)
                {
                    // A chained daily bonus leaves the queue when shown and is applied only when
                    // the player collects it in the daily popup.
                    case BonusType.PER_DAY_CHAINED:
                        shownGiftPopup = true;
                        GuiBase.ShowDailyPopup(prevPopupTransform, bonusResponse, () =>
                        {
                            OnCollectBonusResponse(bonusResponse);
                            recheckGiftsAndBonuses();
                        });
                        Session.IntegrationService.LoginData.bonuses.Remove(bonusResponse);
                        break;
                    case BonusType.PER_DAY:
                    case BonusType.ONE_TIME:
                    case BonusType.REFERRAL:
                    case BonusType.VIP:
                        // Ruby rewards leave the queue without being applied here, since
                        // ApplyBonusOnStartup does nothing for rubies; the other rewards are
                        // applied as soon as their popup opens and leave the queue only if that
                        // worked.
                        switch (bonusResponse.rewardType)
                        {
                            case RewardType.RUBIES:
                                shownGiftPopup = true;
                                GuiBase.ShowBonusRubyPopup(prevPopupTransform, bonusResponse, recheckGiftsAndBonuses);
                                Session.IntegrationService.LoginData.bonuses.Remove(bonusResponse);
                                break;
                            case RewardType.STARS:
                                shownGiftPopup = true;
                                GuiBase.ShowBonusStarsPopup(prevPopupTransform, bonusResponse, recheckGiftsAndBonuses);
                                OnCollectBonusResponse(bonusResponse);
                                break;
                            case RewardType.GOLD:
                                shownGiftPopup = true;
                                GuiBase.ShowBonusGoldPopup(prevPopupTransform, bonusResponse, recheckGiftsAndBonuses);
                                OnCollectBonusResponse(bonusResponse);
                                break;
                            case RewardType.LIFE:
                                shownGiftPopup = true;
                                GuiBase.ShowBonusLifePopup(prevPopupTransform, bonusResponse, recheckGiftsAndBonuses);
                                OnCollectBonusResponse(bonusResponse);
                                break;
                            case RewardType.ITEM:
                                shownGiftPopup = true;
                                GuiBase.ShowBonusArtifactPopup(prevPopupTransform, bonusResponse, recheckGiftsAndBonuses);
                                OnCollectBonusResponse(bonusResponse);
                                break;
                            default:
                                break;
                        }
                        break;
                    // Here, and for reward types not listed above, nothing is shown and the bonus
                    // stays first, so later bonuses and gifts are not reached by this method.
                    default:
                        break;
                }
            }
            else if (CurrentGifts.Count > 0)
            {
                GiftResponse gift = CurrentGifts[0];
                shownGiftPopup = true;


                GuiBase.ShowReceivedGiftPopup(prevPopupTransform, gift, recheckGiftsAndBonuses);
                // Removed through the property, which returns the stored list here because Count
                // was above zero.
                Session.IntegrationService.CurrentGifts.RemoveAt(0);
            }
            else if ((LoginData.CanGiftsBeSentNow) && !shownMassGiftRequest)
            {
                // Offered once per process, and only when LoginData says gifts may be sent now.
                shownMassGiftRequest = true;
                shownGiftPopup = true;

                GuiBase.SendMassGift(prevPopupTransform, recheckGiftsAndBonuses);
            }
        }
    }

    /// <summary>
    /// Picks one localized text at random from the candidates for the action and kind, then fills
    /// its placeholders. A pair that adds nothing, such as collect with a kind other than Artifact
    /// or an action not listed, leaves the list empty, and the index below throws.
    /// </summary>
    internal string GetShareText(string action, KindKind kindtype, Campaign campaign, Dictionary<string, string> json_var)
    {
        List<string> daryKind = new List<string>();
        switch (action)
        {
            case "collect":
                if (kindtype == KindKind.Artifact)
                {
                    daryKind.Add(Localization.Localize("shareCollectArtifact01"));
                    daryKind.Add(Localization.Localize("shareCollectArtifact02"));
                    daryKind.Add(Localization.Localize("shareCollectArtifact03"));
                    daryKind.Add(Localization.Localize("shareCollectArtifact04"));
                }
                break;
            case "unlock":
                if (kindtype == KindKind.Spell)
                {
                    daryKind.Add(Localization.Localize("shareUnlockSpell01"));
                    daryKind.Add(Localization.Localize("shareUnlockSpell02"));
                    daryKind.Add(Localization.Localize("shareUnlockSpell03"));
                    daryKind.Add(Localization.Localize("shareUnlockSpell04"));
                }
                else if (kindtype == KindKind.Monster)
                {
                    daryKind.Add(Localization.Localize("shareUnlockMonster01"));
                    daryKind.Add(Localization.Localize("shareUnlockMonster02"));
                    daryKind.Add(Localization.Localize("shareUnlockMonster03"));
                    daryKind.Add(Localization.Localize("shareUnlockMonster04"));
                    daryKind.Add(Localization.Localize("shareUnlockMonster05"));
                    if (campaign == Campaign.NatureCampaign)
                        daryKind.Add(Localization.Localize("shareUnlockMonsterNature01"));
                }
                else if (kindtype == KindKind.Building)
                {
                    daryKind.Add(Localization.Localize("shareUnlockBuilding01"));
                    daryKind.Add(Localization.Localize("shareUnlockBuilding02"));
                    daryKind.Add(Localization.Localize("shareUnlockBuilding03"));
                    daryKind.Add(Localization.Localize("shareUnlockBuilding04"));
                }
                break;
            case "upgrade":
                if (kindtype == KindKind.Spell)
                {
                    daryKind.Add(Localization.Localize("shareUpgradeSpell01"));
                }
                else if (kindtype == KindKind.Monster)
                {
                    daryKind.Add(Localization.Localize("shareUpgradeMonster01"));
                }
                else if (kindtype == KindKind.Building)
                {
                    daryKind.Add(Localization.Localize("shareUpgradeBuilding01"));
                }
                break;
            case "levelUp":
                daryKind.Add(Localization.Localize("shareLevelUp01"));
                daryKind.Add(Localization.Localize("shareLevelUp02"));
                daryKind.Add(Localization.Localize("shareLevelUp03"));
                if (campaign == Campaign.HumanCampaign)
                {
                    daryKind.Add(Localization.Localize("shareLevelUpHuman01"));
                    daryKind.Add(Localization.Localize("shareLevelUpHuman02"));
                }
                break;
            case "win":
                if (campaign == Campaign.HumanCampaign)
                {
                    daryKind.Add(Localization.Localize("shareWinHuman01"));
                    daryKind.Add(Localization.Localize("shareWinHuman02"));
                    daryKind.Add(Localization.Localize("shareWinHuman03"));
                    daryKind.Add(Localization.Localize("shareWinHuman04"));
                }
                else {
                    daryKind.Add(Localization.Localize("shareWinNature01"));
                    daryKind.Add(Localization.Localize("shareWinNature02"));
                    daryKind.Add(Localization.Localize("shareWinNature03"));
                }
                break;
        }
        // Range with int bounds excludes the maximum, so every candidate can be picked: levelUp in
        // the human campaign has 5 candidates and gets an index from 0 to 4.
        string text = daryKind[UnityEngine.Random.Range(0, daryKind.Count)];
        foreach (var kvp in json_var)
        {
            // Each $key$ is replaced by its value; with level mapped to 12, the text Reached
            // $level$! becomes Reached 12!. Keys absent from the text change nothing.
            text = text.Replace('$' + kvp.Key + '$', kvp.Value);
        }
        return text;
    }
    /// <summary>
    /// Same selection and placeholder filling as GetShareText, with one title per action and kind.
    /// </summary>
    internal string GetShareImageTitle(string action, KindKind kindtype, Campaign campaign, Dictionary<string, string> json_var)
    {
        List<string> daryKind = new List<string>();
        switch (action)
        {
            case "collect":
                if (kindtype == KindKind.Artifact)
                {
                    daryKind.Add(Localization.Localize("shareTitleCollectArtifact01"));
                }
                break;
            case "unlock":
                if (kindtype == KindKind.Spell)
                {
                    daryKind.Add(Localization.Localize("shareTitleUnlockSpell01"));
                }
                else if (kindtype == KindKind.Monster)
                {
                    daryKind.Add(Localization.Localize("shareTitleUnlockMonster01"));
                }
                else if (kindtype == KindKind.Building)
                {
                    daryKind.Add(Localization.Localize("shareTitleUnlockBuilding01"));
                }
                break;
            case "upgrade":
                if (kindtype == KindKind.Spell)
                {
                    daryKind.Add(Localization.Localize("shareTitleUpgradeSpell01"));
                }
                else if (kindtype == KindKind.Monster)
                {
                    daryKind.Add(Localization.Localize("shareTitleUpgradeMonster01"));
                }
                else if (kindtype == KindKind.Building)
                {
                    daryKind.Add(Localization.Localize("shareTitleUpgradeBuilding01"));
                }
                break;
            case "levelUp":
                daryKind.Add(Localization.Localize("shareTitleLevelUp01"));
                break;
            case "win":
                if (campaign == Campaign.HumanCampaign)
                {
                    daryKind.Add(Localization.Localize("shareTitleWinHuman01"));
                }
                else
                {
                    daryKind.Add(Localization.Localize("shareTitleWinNature01"));
                }
                break;
        }
        // Each branch adds one entry, so Count - 1 is 0 and Unity's Range(0, 0) returns 0, the
        // only entry.
        string text = daryKind[UnityEngine.Random.Range(0, daryKind.Count - 1)];
        foreach (var kvp in json_var)
        {
            text = text.Replace('$' + kvp.Key + '$', kvp.Value);
        }
        return text;
    }

    /// <summary>
    /// Button caption counterpart of GetShareImageTitle, built the same way.
    /// </summary>
    internal string GetShareButtonText(string action, KindKind kindtype, Campaign campaign, Dictionary<string, string> json_var)
    {
        List<string> daryKind = new List<string>();
        switch (action)
        {
            case "collect":
                if (kindtype == KindKind.Artifact)
                {
                    daryKind.Add(Localization.Localize("shareButtonCollectArtifact01"));
                }
                break;
            case "unlock":
                if (kindtype == KindKind.Spell)
                {
                    daryKind.Add(Localization.Localize("shareButtonUnlockSpell01"));
                }
                else if (kindtype == KindKind.Monster)
                {
                    daryKind.Add(Localization.Localize("shareButtonUnlockMonster01"));
                }
                else if (kindtype == KindKind.Building)
                {
                    daryKind.Add(Localization.Localize("shareButtonUnlockBuilding01"));
                }
                break;
            case "upgrade":
                if (kindtype == KindKind.Spell)
                {
                    daryKind.Add(Localization.Localize("shareButtonUpgradeSpell01"));
                }
                else if (kindtype == KindKind.Monster)
                {
                    daryKind.Add(Localization.Localize("shareButtonUpgradeMonster01"));
                }
                else if (kindtype == KindKind.Building)
                {
                    daryKind.Add(Localization.Localize("shareButtonUpgradeBuilding01"));
                }
                break;
            case "levelUp":
                daryKind.Add(Localization.Localize("shareButtonLevelUp01"));
                break;
            case "win":
                if (campaign == Campaign.HumanCampaign)
                {
                    daryKind.Add(Localization.Localize("shareButtonWinHuman01"));
                }
                else
                {
                    daryKind.Add(Localization.Localize("shareButtonWinNature01"));
                }
                break;
        }
        // As in GetShareImageTitle, the single entry is taken at index 0.
        string text = daryKind[UnityEngine.Random.Range(0, daryKind.Count - 1)];
        foreach (var kvp in json_var)
        {
            text = text.Replace('$' + kvp.Key + '$', kvp.Value);
        }
        return text;
    }

    /// <summary>
    /// Calls the JavaScript function ReportBonusResponse in the hosting web page with OK, whatever
    /// the bonus result was.
    /// </summary>
    public void ReportBonusResponse()
    {
        Application.ExternalEval("ReportBonusResponse(\"OK\");");
    }
    private Request GetBonusRequest(string bonusId)
    {
        if (currentAuth == null)
            return null;
        BonusRequest request = new BonusRequest(bonusId);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Sends only the uids of the given friends, together with the partner name and gift type.
    /// </summary>
    private Request GetGiftRequest(IEnumerable<FriendInfo> friends, GiftType giftType)
    {

        List<string> strings = new List<string>();
        foreach (FriendInfo friend in friends)
        {
            strings.Add(friend.uid);
        }

        GiftRequest request = new GiftRequest(strings, paymentService.GetPartnerName(), giftType);
        WrapRequest(request);
        return request;
    }
    private Request GetGetFriendsRequest()
    {
        if (currentAuth == null)
            return null;
        GetFriendsRequest request = new GetFriendsRequest();
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Waits until the scene named Loader is gone, then shows the merge dialog: Button1 keeps the
    /// local save, Button2 takes the server save. The server save is downloaded in the background
    /// to fill Button2's label, and when its plain text equals the local one the dialog resolves
    /// itself as local without the player choosing.
    /// </summary>
    private IEnumerator ShowMergeDialog(SessionPlayer localProgress, String localDescr, SaveLogInfo remoteSaveInfo)
    {
        while (Application.loadedLevelName == "Loader")
            yield return null;

        Transform popup = NGUITools.AddChild(GuiBase.PanelCenter, MergeDialog).transform;
        popup.localPosition = new Vector3(0, 0, -100);

        popup.FindChild("Button1").FindChild("Label").GetComponent<UILabel>().text = localProgress.GetNiceDescription(SessionPlayer.GetDescriptionFromText(localDescr));
        // Until the download arrives, Button2 shows the raw server description in developer builds
        // and a loading text otherwise.
        popup.FindChild("Button2").FindChild("Label").GetComponent<UILabel>().text = GlobalSetup.Developer ? remoteSaveInfo.description : Localization.Localize("Loading");

        SessionPlayer serverProgress = null;

        StartCoroutine(SendPostRequestBytes(LoadSaveRequest(), responseData =>
            {
                string realHash;
                string protectedSaveText = localProgress.GetSaveTextAndHash(out realHash);

                string localPlainSaveText = localProgress.GetPlainSaceText();
                Debug.LogError("Real local save hash = " + realHash + ". Text = " + localPlainSaveText + "\nProtected text: " + protectedSaveText);

                // A download that cannot be parsed leaves Button2's label as it was; the player
                // can still choose either side.
                serverProgress = SessionPlayer.LoadProgressFromBytes(remoteSaveInfo.saveHash, responseData.www.ResponseBytes());
                if (serverProgress != null)
                {
                    string realHashServer;
                    string protectedSaveTextServer = serverProgress.GetSaveTextAndHash(out realHashServer);

                    string serverPlainSaveText = serverProgress.GetPlainSaceText();
                    Debug.LogError("Real server save hash = " + realHashServer + ". Plain Text = " + serverPlainSaveText + "\nProtected text: " + protectedSaveTextServer);

                    popup.FindChild("Button2").FindChild("Label").GetComponent<UILabel>().text = serverProgress.GetNiceDescription(SessionPlayer.GetDescriptionFromText(remoteSaveInfo.description));
                    // Equal plain texts mean the saves do not differ, so the local side is taken
                    // and UseLocalSave records the server hash.
                    if (localPlainSaveText == serverPlainSaveText)
                    {
                        Debug.LogError("Auto merge because of equal hash");
                        ResolveMergeDialogAsLocal(remoteSaveInfo, popup);
                    }
                }
            }));

        
        // Each choice resolves start-up and destroys the popup.
        UIEventListener.Get(popup.FindChild("Button1").gameObject).onClick = delegate(GameObject o)
        {
            ResolveMergeDialogAsLocal(remoteSaveInfo, popup);
        };
        UIEventListener.Get(popup.FindChild("Button2").gameObject).onClick = delegate(GameObject o)
        {
            ResolveMergeDialogAsServer(remoteSaveInfo, popup);
        };
        
    }

    private void ResolveMergeDialogAsServer(SaveLogInfo remoteSaveInfo, Transform popup)
    {
        LoadServerSave(remoteSaveInfo);
        ready = true;
        callback.OnAuthorizationSuccessSaveReady();
        NGUITools.DestroyImmediate(popup.gameObject);
    }

    private void ResolveMergeDialogAsLocal(SaveLogInfo remoteSaveInfo, Transform popup)
    {
        UseLocalSave(remoteSaveInfo);
        ready = true;
        callback.OnAuthorizationSuccessSaveReady();
        NGUITools.DestroyImmediate(popup.gameObject);
    }

    /// <summary>
    /// Adopts the server's current hash as the last known remote one before uploading, so the
    /// upload names the server's save as its base.
    /// </summary>
    private void UseLocalSave(SaveLogInfo remoteSaveInfo)
    {
        saveState.remoteSaveHash = remoteSaveInfo.saveHash;
        Session.LoadSave();
        Session.SaveToServer(true);
        ready = true;
    }

    /// <summary>
    /// Downloads the server save and makes it the session save. The server hash is recorded before
    /// the parse result is checked. A null parse goes to the backup when the local save is broken
    /// and otherwise deletes the local progress; a thrown exception goes to the backup or to
    /// uploading the local save; a failed download keeps the local save. Without auth nothing
    /// happens and no callback runs.
    /// </summary>
    private void LoadServerSave(SaveLogInfo remoteSaveInfo)
    {
        Request loadSaveRequest = LoadSaveRequest();
        if (loadSaveRequest == null)
        {
            Debug.Log("loadSaveRequest == null");
            return;
        }

        StartCoroutine(SendPostRequestBytes(loadSaveRequest, responseData =>
        {
            Debug.Log("we don't have local changes but server has new save - download a save");

            try
            {
                SessionPlayer save = SessionPlayer.LoadProgressFromBytes(remoteSaveInfo.saveHash, responseData.www.ResponseBytes());
                saveState.remoteSaveHash = remoteSaveInfo.saveHash;
                if (save != null)
                {
                    Session.Save = save;
                    Session.Log("Server -> Local");
                    save.SaveProgress(false, false, true, false);
                    callback.OnAuthorizationSuccessSaveReady();
                }
                else if (localSaveBroken)
                {
                    callback.OnLoadFromBackup();
                }
                else
                {
                    Session.Log("No Server and Local save");
                    SessionPlayer.DeleteLocalProgress();
                    callback.OnAuthorizationSuccessSaveReady();
                }
                ready = true;
            }
            catch (Exception e)
            {
                if (localSaveBroken)
                {
                    Debug.LogError("Loading from backup. Exception while reading save from server:" + e);
                    callback.OnLoadFromBackup();
                }
                else
                {
                    Debug.LogError("Loading local progress, since server progress is broken:" + e);
                    Session.LoadSave();
                    Session.SaveToServer(true);
                    callback.OnAuthorizationSuccessSaveReady();
                } 
            }
        }, failed =>
        {
            // A download that fails keeps the local save, as a failed save info check does.
            ready = true;
            callback.OnAuthorizationSuccessSaveReady();
        }));
    }

    /// <summary>
    /// True when the server hash differs from the last one this client knew, that is, the server
    /// save changed since the last sync.
    /// </summary>
    private bool HasRemoteProgress(SaveLogInfo remoteSaveInfo)
    {
        return remoteSaveInfo.saveHash != saveState.remoteSaveHash;
    }

    /// <summary>
    /// True when the local save's hash differs from the last known server hash, that is, local
    /// changes were made after the last sync.
    /// </summary>
    private bool HasLocalProgress
    {
        get { return saveState.localSaveHash != saveState.remoteSaveHash; }
    }

    public long QueueSize
    {
        get
        {
            return multiplayerState != null ? multiplayerState.queueSize : 0;
        }
    }

    /// <summary>
    /// Nothing is loaded here; the local save stays in place and start-up is only marked ready.
    /// </summary>
    private void LoadLocalSave()
    {
        ready = true;
    }
    private Request LoadSaveRequest()
    {
        if (currentAuth == null)
            return null;
        LoadSaveRequest request = new LoadSaveRequest();
        WrapRequest(request);
        return request;
    }
    /// <summary>
    /// Reads the client-specific key and falls back to the bare key when that is empty. Undecodable
    /// text, a null result, a failed check or a format error all give a new T instead of an
    /// exception.
    /// </summary>
    private T ReadPrefs<T>(string key) where T : new()
    {
        try
        {
            string secretKey = GetPrefsKeyFor(key);
            string save = PlayerPrefs.GetString(secretKey);
            if (string.IsNullOrEmpty(save))
            {
                // The bare key is the one SaveToPrefs writes when no client id is known, since
                // GetPrefsKeyFor then appends an empty string.
                save = PlayerPrefs.GetString(key, null);
            }

            string json = Encryption.AutoDecryptJson(save);
            if (json == null)
            {
                return new T();
            }

            JsonHelper.SaveRandom = GlobalSetup.WealthKey;
            // With CheckSave on, the result is rejected when JsonHelper.WasHacked turns true
            // during deserializing.
            JsonHelper.CheckSave = true;
            try
            {
                bool wasHacked = JsonHelper.WasHacked;

                T result = JsonReader.Deserialize<T>(json);
                if (result == null || JsonHelper.WasHacked)
                {
                    // A flag raised by this read is cleared again, so a bad entry only resets that
                    // entry to default; a flag already set before the read is left alone.
                    if (!wasHacked && JsonHelper.WasHacked)
                        JsonHelper.ClearHacking();
                    return new T();
                }
                else
                    return result;
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
                JsonHelper.ClearPath();
                return new T();
            }
        }
        catch (FormatException e)
        {
            Debug.Log("Wrong Prefs format " + e);
            return new T();
        }
    }

    /// <summary>
    /// Appends the current client id to the key: wealth with client id 42 becomes wealth42. With no
    /// payment service the id is empty and the bare key is used.
    /// </summary>
    private static string GetPrefsKeyFor(string key)
    {
        string secretKey = string.Format("{0}{1}", key, Session.IntegrationService.GetClientId());
        return secretKey;
    }

    /// <summary>
    /// Every 10 seconds, if the queue is not empty and the network is reachable, sends a snapshot
    /// of the queue in one request. On success only the sent items are removed, so transactions
    /// queued while the request was out stay for the next round; on failure all stay. The queue is
    /// then persisted.
    /// </summary>
    private IEnumerator ReportPaymentsCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(10);
            if (transactionContainer.transactionQueue.Count == 0)
                continue;

            if (Application.internetReachability == NetworkReachability.NotReachable)
                continue;

            List<Transaction> transactionsCopy = new List<Transaction>(transactionContainer.transactionQueue);
            ReportTransactionsRequest request = GetReportTransactionsRequest(transactionsCopy);
            WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPostArray(request, transactionsCopy);
            yield return StartCoroutine(www.www.WaitForResponse());

            if (www.www.exception != null)
            {
                Debug.Log("Request:" + request + " error: [" + www.www.exception + "]");
                continue;
            }
            foreach (Transaction tx in transactionsCopy)
            {
                Debug.Log("Transaction reported:" + tx.type + "=" + tx.delta);
                transactionContainer.transactionQueue.Remove(tx);
            }

            SaveCurrentState();
        }


    }

    private ReportTransactionsRequest GetReportTransactionsRequest(List<Transaction> transactionsCopy)
    {
        if (currentAuth == null)
            return null;
        ReportTransactionsRequest request = new ReportTransactionsRequest(transactionsCopy);
        WrapRequest(request);
        return request;
    }



    /// <summary>
    /// Reports one transaction at once when the network seems reachable; if that request fails, or
    /// the device is offline, the transaction joins the queue and is persisted for
    /// ReportPaymentsCoroutine. A successful send needs no further work.
    /// </summary>
    public void ReportConsume(WealthType resourceType, int value, int balance, TransactionType txType)
    {
        var transaction = new Transaction(resourceType, value, balance, txType);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            var transactions = new List<Transaction> { transaction };
            ReportTransactionsRequest request = GetReportTransactionsRequest(transactions);
            StartCoroutine(SendPostRequestArray(
                request,
                transactions,
                wwwRequest =>
                {
                },
                wwwRequest =>
                {
                    transactionContainer.transactionQueue.Add(transaction);
                    Session.IntegrationService.SaveCurrentState();
                }
            ));
        }
        else
        {
            transactionContainer.transactionQueue.Add(transaction);
            Session.IntegrationService.SaveCurrentState();
        }
    }

    /// <summary>
    /// Only asks playerWealth; nothing is reported or changed.
    /// </summary>
    public bool Fits(WealthType resourceType, int value)
    {
        if (playerWealth.Fits(resourceType, value))
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Zero and negative amounts are refused before playerWealth is touched. On success the payment
    /// service, the statistics and the transaction report all get a negative delta with the balance
    /// read after the change, so consuming 5 reports -5; listeners are told last.
    /// </summary>
    public bool Consume(WealthType resourceType, int value, TransactionType txType)
    {
        if (value <= 0)
            return false;

        if (playerWealth.Consume(resourceType, value, txType))
        {
            paymentService.OnWealthChanged(resourceType, playerWealth.Get(resourceType), -value, txType);
            StatisticCollector.ReportConsume(resourceType, -value, Get(resourceType), txType);
            ReportConsume(resourceType, -value, Get(resourceType), txType);
            OnRubiesChanged();
            return true;
        }
        else
        {
            return false;
        }
    }

    public DateTime LastHeartIncrease
    {
        get { return playerWealth.LastHeartIncrease; }
        set { playerWealth.LastHeartIncrease = value; }
    }

    public int Get(WealthType resourceType)
    {
        return playerWealth.Get(resourceType);
    }

    public void RemoveEnchant(WealthType itemType)
    {
        playerWealth.RemoveEnchant(itemType);
        OnRubiesChanged();
    }

    /// <summary>
    /// Gives the enchant and reports a transaction with delta 1, balance 1 and type PurchaseLives.
    /// </summary>
    public void GiveEnchant(WealthType itemType)
    {
        playerWealth.GiveEnchant(itemType);
        ReportConsume(itemType, 1, 1, TransactionType.PurchaseLives);
        OnRubiesChanged();
    }

    public bool HasEnchant(WealthType itemType)
    {
        return playerWealth.HasEnchant(itemType);
    }

    /// <summary>
    /// LIVES are capped at RubySetup.MaxLives, so with a cap of 5 a request for 8 stores 5.
    /// PREMIUM_ACCOUNT is kept as an enchant, on for any positive amount and off for zero or less;
    /// other types store the amount. Nothing is reported to the server.
    /// </summary>
    public void Set(WealthType resourceType, int amount)
    {
        if (resourceType == WealthType.LIVES)
        {
            amount = Math.Min(amount, RubySetup.MaxLives);
        }
        if (resourceType == WealthType.PREMIUM_ACCOUNT)
        {
            if (amount > 0)
                playerWealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
            else
                playerWealth.RemoveEnchant(WealthType.PREMIUM_ACCOUNT);
        }
        else
        {
            playerWealth.Set(resourceType, amount);
        }
        OnRubiesChanged();
    }

    /// <summary>
    /// Changes the local wealth and tells the payment service, but sends no statistics and no
    /// transaction report, unlike Add.
    /// </summary>
    public void AddLocally(WealthType resourceType, int amount, TransactionType txType)
    {
        playerWealth.AddLocally(resourceType, amount, txType);
        paymentService.OnWealthChanged(resourceType, Get(resourceType), amount, txType);
        OnRubiesChanged();
    }

    /// <summary>
    /// Adds locally, then reports the positive delta with the new balance to the statistics and the
    /// transaction report; the payment service is not told, unlike AddLocally.
    /// </summary>
    public void Add(WealthType resourceType, int amount, TransactionType txType)
    {
        playerWealth.AddLocally(resourceType, amount, txType);
        StatisticCollector.ReportConsume(resourceType, amount, Get(resourceType), txType);
        ReportConsume(resourceType, amount, Get(resourceType), txType);
        OnRubiesChanged();
    }

    public void SaveProgress(string saveText, string desc, string currentHash, bool overwrite, int format)
    {
        StartCoroutine(SaveProgressCoroutine(saveText, desc, currentHash, overwrite, format));
    }

    /// <summary>
    /// Uploads one save. It needs auth, waits for the previous upload's RealTimer(5) so uploads
    /// start at least that far apart, and Base64-encodes the text if it is still plain. With
    /// overwrite it first fetches the server's current hash and sends that as the base; otherwise
    /// the last known hash is sent. A successful reply records the new server hash and persists the
    /// save state.
    /// </summary>
    private IEnumerator SaveProgressCoroutine(string saveText, string desc, string currentHash, bool overwrite, int format)
    {
        if (currentAuth == null)
            yield break;
        while (saveTimer != null && !saveTimer.IsEnded())
            yield return null;
        saveTimer = new RealTimer(5);

        // For example the plain text ab goes out as YWI=.
        if (Encryption.IsDecrypted(saveText))
        {
            byte[] bytes = Encoding.ASCII.GetBytes(saveText);
            saveText = Convert.ToBase64String(bytes);
        }

        if (overwrite)
        {
            WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(SaveInfoRequest());
            yield return StartCoroutine(www.www.WaitForResponse());
            // A failed info request is only logged; the upload then goes ahead with the hash known
            // before.
            if (www.www.exception != null)
            {
                Debug.Log("Error while processing request:" + www.www.exception + " request:" + www.www.InfoString());
            }
            else
            {
                try
                {
                    SaveLogInfo info = WWWRequestEncoder.DecodeResponse<SaveLogInfo>(www);
                    if (info != null)
                        saveState.remoteSaveHash = info.saveHash;
                }
                catch (Error e)
                {
                    Debug.Log("Error while processing request:" + e + " request:" + www.www.InfoString());
                }
            }
        }

        Debug.Log("Start saving to server, currentHash:" + currentHash + " lastKnownRemoteSave:" + saveState.remoteSaveHash);
        StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, string.Empty, desc, "start_saving");
        StartCoroutine(SendPostRequest(
            SaveProgressRequest(saveText, desc, currentHash, saveState.remoteSaveHash, format),
            request =>
            {
                try
                {
                    SaveLogInfo info = WWWRequestEncoder.DecodeResponse<SaveLogInfo>(request);
                    if (info != null)
                    {
                        StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, info.saveHash, desc, "saved");
                        Debug.Log("Saved to server hash:" + info.saveHash);
                        saveState.remoteSaveHash = info.saveHash;
                        SaveCurrentState();
                    }
                    else
                        StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, string.Empty, desc, "not_saved_null_response");
                }
                catch (Error e)
                {
                    // On NewerSaveExists the current server info is fetched and only logged;
                    // nothing is retried and remoteSaveHash stays as it was.
                    if (e.error == "NewerSaveExists")
                    {
                        StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "newer_save_exist");
                        Debug.Log("Newer save exist");
                        StartCoroutine(SendPostRequest(
                            SaveInfoRequest(),
                            delegate(WWWRequest www)
                            {
                                SaveLogInfo info = WWWRequestEncoder.DecodeResponse<SaveLogInfo>(www);
                                Debug.Log("Remote save info:" + info.saveHash + " but expected " + saveState.remoteSaveHash + " TODO:offer to choose between local/remote");
                            }
                            ));
                    }
                    else
                    {
                        StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "unknown", e.ToString(), "unknown_error");
                        Debug.Log("Error: " + e);
                    }
                }
                catch (Exception e)
                {
                    Session.LogFatal(e.ToString());
                    StatisticCollector.SaveInfo(currentHash, saveState.remoteSaveHash, "unknown", e.ToString(), "fatal_error");
                }
            }));
    }

    private Request SaveProgressRequest(string aData, string aDesc, string currentHash, string lastSaveHash, int format)
    {
        if (currentAuth == null)
            return null;
        SaveProgressRequest request = new SaveProgressRequest();
        request.data = aData;
        request.desc = aDesc;
        request.currentSaveHash = currentHash;
        request.lastSaveHash = lastSaveHash;
        request.format = format;
        WrapRequest(request);
        return request;
    }

    public Request SaveInfoRequest()
    {
        if (currentAuth == null)
            return null;
        SaveInfoRequest request = new SaveInfoRequest();
        WrapRequest(request);
        return request;
    }

    public GetWealthRequest GetWealthRequest()
    {
        if (currentAuth == null)
            return null;
        GetWealthRequest request = new GetWealthRequest();
        WrapRequest(request);
        return request;
    }

    public SyncMyInfoRequest SyncMyInfoRequest(string name, string photo, string gender)
    {
        if (currentAuth == null)
            return null;
        SyncMyInfoRequest request = new SyncMyInfoRequest(name, photo, gender);
        WrapRequest(request);
        return request;
    }

    public LevelDoneRequest GetLevelDoneRequest(int level, Campaign campaign, bool win)
    {
        if (currentAuth == null)
            return null;
        LevelDoneRequest request = new LevelDoneRequest(level, campaign, win);
        WrapRequest(request);
        return request;
    }

    public PingRequest GetPingRequest()
    {
        if (currentAuth == null)
            return null;

        PingRequest request = new PingRequest();
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Pings the server in an endless loop with one request built from the auth at start; if there
    /// was no auth then, every round sends nothing. Replies bring bonuses and gifts, which are
    /// queued and offered, and a ServerOverloaded error switches light mode on.
    /// </summary>
    private IEnumerator PingCoroutine()
    {
        PingRequest pingRequest = GetPingRequest();
        Timer lightModetimer = null;
        while (true)
        {
            yield return new WaitForSeconds(1);
            yield return StartCoroutine(SendPostRequest(
                pingRequest,
                request =>
                {
                    try
                    {
                        P response = WWWRequestEncoder.DecodeResponse<P>(request);
                        if (response != null)
                        {
                            if (response.bonuses != null && response.bonuses.Count > 0)
                            {
                                LoginData.bonuses.AddRange(response.bonuses);
                                ShowGiftsAndBonusesPopup();
                            }
                            if (response.sl != 0)
                            {
                                GlobalSetup.LevelOfStatistic = response.sl;
                                if (response.sl == 10)
                                    HTTP.Request.LogAllRequests = true;
                            }
                            if (response.gifts != null && !response.gifts.IsEmpty())
                            {
                                AddGifts(response.gifts);
                            }
                        }
                    }
                    catch (Error e)
                    {
                        // Light mode lasts until the Timer(600) ends; a later ServerOverloaded
                        // restarts that timer. While it is on, GetChat does nothing.
                        if (e.error == "ServerOverloaded")
                        {
                            Debug.Log("LightMode active");
                            lightMode = true;
                            lightModetimer = new Timer(600);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            ));

            // Round spacing: one second before each ping plus 20 after it, or 120 while light mode
            // lasts; the round that finds the timer ended switches light mode off and waits 20.
            if (lightMode)
            {

                if (lightModetimer != null && lightModetimer.IsEnded())
                {
                    Debug.Log("LightMode inactive");
                    lightMode = false;
                    yield return new WaitForSeconds(20);
                }
                else
                {
                    yield return new WaitForSeconds(120);
                }
            }
            else
            {
                yield return new WaitForSeconds(20);
            }
        }
    }

    /// <summary>
    /// Creates the stored list if needed, because CurrentGifts would hand back a throwaway list,
    /// then offers the first gift if no game is running.
    /// </summary>
    internal void AddGifts(List<GiftResponse> gifts)
    {
        if (currentGifts == null)
            currentGifts = new List<GiftResponse>();
        currentGifts.AddRange(gifts);
        ShowGiftsAndBonusesPopup();


    }

    private bool lightMode = false;

    /// <summary>
    /// Shares the new level through the server with empty data; the reply is ignored.
    /// </summary>
    public void OnLevelUp(int newLevel)
    {
        StartCoroutine(SendPostRequest(ShareLevelRequest(newLevel, paymentService.GetPartnerName(), ""), request =>
        {

        }));
    }

    public ShareLevelRequest ShareLevelRequest(int level, string source, string data)
    {
        if (currentAuth == null)
            return null;
        ShareLevelRequest shareLevelRequest = new ShareLevelRequest(level, source, data);
        WrapRequest(shareLevelRequest);
        return shareLevelRequest;
    }

    /// <summary>
    /// The callback gets the decoded response; without auth the request is dropped and the callback
    /// never runs.
    /// </summary>
    public void ChangeUid(string uid, string data, Action<ChangeUidResponse> callback)
    {
        StartCoroutine(SendPostRequest(ChangeUidRequest(uid, data), www =>
        {
            ChangeUidResponse response = WWWRequestEncoder.DecodeResponse<ChangeUidResponse>(www);
            callback(response);
        }));
    }

    public void ReportRefererRequest(string uid)
    {
        StartCoroutine(SendPostRequest(ReportReferer(uid),
             request =>
             {
             }));
    }

    public ChangeUidRequest ChangeUidRequest(string uid, string data)
    {
        if (currentAuth == null)
            return null;
        ChangeUidRequest changeUidRequest = new ChangeUidRequest(uid, data);
        WrapRequest(changeUidRequest);
        Debug.Log("Uid: " + uid + ", data: " + data);
        return changeUidRequest;
    }

    public ReferralRequest ReportReferer(string uid)
    {
        if (currentAuth == null)
            return null;
        ReferralRequest referralRequest = new ReferralRequest(uid);
        WrapRequest(referralRequest);
        return referralRequest;
    }

    public SyncFriendsRequest SyncFriendsRequest(List<SyncFriend> friends)
    {
        if (currentAuth == null)
            return null;
        SyncFriendsRequest request = new SyncFriendsRequest(friends);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// PlayGame is started by name so that StopCoroutine by name can stop a running one; a new
    /// MultiplayerState replaces any old one.
    /// </summary>
    public void PlayMultiplayerGame(MultiplayerGameType type, MultiplayerCallback multiplayerCallback)
    {
        StopCoroutine("PlayGame");
        multiplayerState = new MultiplayerState(type, multiplayerCallback);
        multiplayerState.gameState = GameState.Waiting;
        StartCoroutine("PlayGame");
    }

    /// <summary>
    /// Restarts matchmaking with the existing state, so multiplayerState must still be set.
    /// </summary>
    public void FailedToConnectMultiplayerGame()
    {
        StopCoroutine("PlayGame");
        StartCoroutine("PlayGame");
    }

    /// <summary>
    /// Ignored when no game is tracked.
    /// </summary>
    public void FinishMultiplayerGame(bool winner)
    {
        if (multiplayerState != null)
        {
            multiplayerState.gameState = GameState.Stopping;
            StartCoroutine(StopGameCoroutine(winner));
        }
    }

    /// <summary>
    /// The request is built before multiplayerState is cleared because it needs the game id.
    /// </summary>
    private IEnumerator StopGameCoroutine(bool winner)
    {
        GameStatusUpdateRequest request = GetGameStatusUpdateRequest(multiplayerState.gameId, winner, "COMPLETE", "finished");
        multiplayerState = null;
        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request);
        yield return StartCoroutine(www.www.WaitForResponse());
    }

    private GameStatusUpdateRequest GetGameStatusUpdateRequest(string gameId, bool isWinner, string status, string urlStatus)
    {
        if (currentAuth == null)
            return null;
        GameStatusUpdateRequest gameStatusUpdateRequest = new GameStatusUpdateRequest(gameId, isWinner, status, urlStatus);
        WrapRequest(gameStatusUpdateRequest);
        return gameStatusUpdateRequest;
    }

    public void CancelGame()
    {
        StartCoroutine(CancelGameCoroutine());
    }

    /// <summary>
    /// Acts only while a game is tracked: stops matchmaking, sends a cancel with the player token
    /// when authorized and waits for the reply, then drops the state.
    /// </summary>
    private IEnumerator CancelGameCoroutine()
    {
        if (multiplayerState != null)
        {
            StopCoroutine("PlayGame");
            if (currentAuth != null)
            {
                CancelGameRequest cancel = new CancelGameRequest(multiplayerState.playerToken);
                WrapRequest(cancel);
                WWWRequest cancelRequest = WWWRequestEncoder.EncodeRequestWWWPost(cancel);
                yield return StartCoroutine(cancelRequest.www.WaitForResponse());
            }
            multiplayerState = null;
        }
    }

    /// <summary>
    /// Matchmaking: asks the server for a ranked game, stores the player token, then polls the
    /// lobby status every second until it reads MATCHED_READY, keeping queueSize current for
    /// QueueSize. The host then registers in server mode and the other player as a connected
    /// client, both with the game id. Missing auth or a null token cancels through the multiplayer
    /// callback.
    /// </summary>
    private IEnumerator PlayGame()
    {
        if (currentAuth == null)
        {
            multiplayerState.multiplayerCallback.OnMultiplayerCancel();
            yield break;
        }

        Debug.Log("AskForGame");
        StatisticCollector.NetworkEvent("AskForGame", "");
        
        AskForGameRequest askForGameRequest = new AskForGameRequest("RANKED", "player@mail.example", Network.player.ipAddress, GlobalSetup.NetworkProtocolVersion);
        WrapRequest(askForGameRequest);
        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(askForGameRequest);
        yield return StartCoroutine(www.www.WaitForResponse());
        PlayerToken playerToken = WWWRequestEncoder.DecodeResponse<PlayerToken>(www);
        if (playerToken == null)
        {
            multiplayerState.GameType = MultiplayerGameType.None;
            multiplayerState.multiplayerCallback.OnMultiplayerCancel();
            yield break;
        }

        Debug.Log("game player token:" + playerToken);
        multiplayerState.playerToken = playerToken.playerToken;

        CheckGame checkGame = GetCheckGameRequest(playerToken);
        LobbyStatus status = null;
        // A null status or any other state keeps polling; the loop ends only on MATCHED_READY or
        // when CancelGame or a restart stops the coroutine.
        while (status == null || status.state != "MATCHED_READY")
        {
            yield return new WaitForSeconds(1);
            WWWRequest wwwRequest = checkGame.EncodeRequestWWWPost();
            yield return StartCoroutine(wwwRequest.www.WaitForResponse());
            status = WWWRequestEncoder.DecodeResponse<LobbyStatus>(wwwRequest);
            if (status != null)
            {
                multiplayerState.queueSize = status.queueSize;
            }
        }

        if (status == null || status.state != "MATCHED_READY")
        {
            multiplayerState.GameType = MultiplayerGameType.None;
            multiplayerState.multiplayerCallback.OnMultiplayerCancel();
            Debug.Log("Failed to match");
            if (status != null)
                Debug.Log("Lobby status:" + status);
            yield break;
        }

        Debug.Log("Lobby status:" + status);
        multiplayerState.gameId = status.gameId;
        Debug.Log("lobbyStatus.opponentInfo = " + status.opponentInfo);
        Session.QuickPlayLobbyStatus = status;
        if (status.isHost)
        {
            multiplayerState.multiplayerCallback.OnRegisterGameServerMode(status.gameId);
        }
        else
        {
            multiplayerState.multiplayerCallback.OnRegisterConnectedClientMode(status.gameId);
        }
    }

    private CheckGame GetCheckGameRequest(PlayerToken playerToken)
    {
        if (currentAuth == null)
            return null;
        CheckGame checkGame = new CheckGame();
        checkGame.playerToken = playerToken.playerToken;
        WrapRequest(checkGame);
        return checkGame;
    }

    public void PlayerConnected()
    {
        if (multiplayerState != null)
        {
            StartCoroutine(SendPostRequest(GetGameStatusUpdateRequest(multiplayerState.gameId, false, "STARTED", "started"), a => { }));
        }
    }

    public void ConnectedToServer()
    {
        if (multiplayerState != null)
        {
            StartCoroutine(SendPostRequest(GetGameStatusUpdateRequest(multiplayerState.gameId, false, "STARTED", "started"), a => { }));
        }
    }

    public void Register(string username, string password, Action onRegister, Action<string> onFail)
    {
        StartCoroutine(RegisterCoroutine(username, password, onRegister, onFail));
    }

    /// <summary>
    /// The password is hashed and Base64-encoded before it is sent, and that encoded form is what
    /// the password prefs key stores. A login token becomes the new auth. A null token with a
    /// transport error is only logged, without onFail; a null token otherwise, or a thrown
    /// exception, goes to onFail.
    /// </summary>
    private IEnumerator RegisterCoroutine(string username, string password, Action onRegister, Action<string> onFail)
    {
        byte[] passBytes = Encryption.Hash(password);
        string base64pass = Convert.ToBase64String(passBytes);

        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(GetRegisterRequest(username, base64pass));
        yield return StartCoroutine(www.www.WaitForResponse());
        try
        {
            LoginToken loginToken = WWWRequestEncoder.DecodeResponse<LoginToken>(www);
            if (loginToken != null)
            {
                CurrentAuth = new AuthData(loginToken.loginToken);

                PlayerPrefs.SetString("login", username);
                PlayerPrefs.SetString("password", base64pass);
                onRegister();
            }
            else if (www.www.exception != null)
            {
                Session.LogError("Cannot register: " + www.www.exception);
            }
            else
            {
                onFail(www.www.ResponseText());
            }
        }
        catch (Exception e)
        {
            Session.LogWarning(e.ToString());
            onFail(e.ToString());
        }
    }

    /// <summary>
    /// Registration also needs existing auth, since this getter returns null without it.
    /// </summary>
    private Request GetRegisterRequest(string username, string passBytes)
    {
        if (currentAuth == null)
            return null;
        RegisterRequest request = new RegisterRequest(username, passBytes);
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Saves progress if needed and clears the session save before the account changes, stores the
    /// new credentials in hashed form, then runs LoginCoroutine.
    /// </summary>
    public void Login(string playerName, string password, Action onSuccess, Action<string> onFail)
    {
        Session.SaveProgressToServerIfNeeded();
        Session.sessionPlayer = null;
        Session.Save = null;

        byte[] bytes = Encryption.Hash(password);
        string base64password = Convert.ToBase64String(bytes);
        PlayerPrefs.SetString("login", playerName);
        PlayerPrefs.SetString("password", base64password);
        StartCoroutine(LoginCoroutine(onSuccess, onFail, false));
    }

    /// <summary>
    /// Authorizes through the payment service, then fetches the save info and, unless ignoreSave is
    /// set, downloads the server save. When the service builds no auth request, onSuccess runs at
    /// once; when auth is still missing afterwards the coroutine ends without calling either
    /// callback.
    /// </summary>
    private IEnumerator LoginCoroutine(Action onSuccess, Action<string> onFail, bool ignoreNoSaveError, bool ignoreSave = false)
    {
        AuthRequest request = PaymentService.GetAuthRequest();
        if (request == null)
        {
            onSuccess();
            yield break;
        }

        yield return StartCoroutine(PaymentService.RequestAuthCoroutine(request));
        Request saveInfoRequest = SaveInfoRequest();
        if (saveInfoRequest == null)
            yield break;

        StartCoroutine(SendPostRequest(
            saveInfoRequest,
            www =>
            {
                try
                {
                    SaveLogInfo info = WWWRequestEncoder.DecodeResponse<SaveLogInfo>(www);
                    string reason;
                    // A save format this client cannot read becomes null info before
                    // LoadServerSave.
                    if (!SessionPlayer.IsValidSaveVersion(info.format, out reason))
                    {
                        info = null;
                    }


                    Debug.Log("Log info: " + info);
                    if (!ignoreSave)
                        LoadServerSave(info);
                    onSuccess();
                }
                catch (Error e)
                {
                    // A missing server save is silent only when ignoreNoSaveError is set, and then
                    // goes on as a success. Every other server error is shown.
                    if (e.error != "NoSavesFound" || !ignoreNoSaveError)
                    {
                        Debug.Log("No saves on server: " + e);
                        Session.ShowMessageBox(e.ToString());
                    }
                    else onSuccess();
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to access account, error: " + e);
                    Session.ShowMessageBox("Failed to access account, error: " + e);
                    onFail(e.ToString());
                }
            }));
    }

    public bool IsAuthorized()
    {
        return currentAuth != null;
    }

    /// <summary>
    /// True whenever a login name is stored, even while not authorized.
    /// </summary>
    public bool HasCredintials()
    {
        return !String.IsNullOrEmpty(PlayerPrefs.GetString("login"));
    }

    public bool IsLoggedIn()
    {
        return currentAuth != null && !String.IsNullOrEmpty(PlayerPrefs.GetString("login"));
    }

    /// <summary>
    /// Saves and clears the current session, forgets the credentials and the sync state, then runs
    /// LoginCoroutine with ignoreNoSaveError and ignoreSave set; on success a default save is
    /// created for the first campaign unlocked by default.
    /// </summary>
    public void Logout()
    {
        Session.SaveProgressToServerIfNeeded();
        Session.sessionPlayer = null;
        Session.Save = null;

        PlayerPrefs.DeleteKey("login");
        PlayerPrefs.DeleteKey("password");
        saveState = new SaveProgressState();

        StartCoroutine(LoginCoroutine(() =>
        {
            SessionPlayer newPlayer = SessionPlayer.CreateDefaultSave(CampaignSetup.GetUnlockedBydefaultCampaigns().First().Campaign);
            newPlayer.SaveProgress(true, true, true);
        }, s => { }, true, true));
    }

    public int GetUnreportedTransactionsCount()
    {
        return transactionContainer.GetUnreportedTransactionsCount();
    }

    /// <summary>
    /// Gold equals rubies times RubiesToGoldRatio: with a ratio of 10, converting 3 rubies adds 30
    /// gold. Nothing changes when the count is not positive or Consume refuses.
    /// </summary>
    public bool ConvertRubies(int rubyCount)
    {
        if (rubyCount > 0 && Consume(WealthType.RUBIES, rubyCount, TransactionType.ConvertRubies))
        {
            Session.Save.AddGold(rubyCount * RubySetup.RubiesToGoldRatio);
            Session.SaveToServer();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// goldKey is both the table key and the gold amount added; the ruby price is the table value.
    /// A key not in the table changes nothing.
    /// </summary>
    public bool ConvertRubiesToGold(int goldKey)
    {
        if (RubySetup.goldExchangeRates.ContainsKey(goldKey) && Consume(WealthType.RUBIES, RubySetup.goldExchangeRates[goldKey], TransactionType.ConvertRubiesWithBonus))
        {
            Session.Save.AddGold(goldKey);
            Session.SaveToServer();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Like ConvertRubiesToGold, but for stars: the key is the star count and the value its ruby
    /// price.
    /// </summary>
    public bool ConvertRubiestoStarsWithBonus(int starKey)
    {
        if (RubySetup.starsExchangeRates.ContainsKey(starKey))
        {
            int rubies = RubySetup.starsExchangeRates[starKey];
            if (Consume(WealthType.RUBIES, rubies, TransactionType.PurchaseStars))
            {
                Session.Save.BuyStars(starKey);
                Session.SaveToServer();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stars are rubyCount divided by StarToRubyRatio with integer division, while all rubyCount
    /// rubies are consumed: with a ratio of 3, 7 rubies give 2 stars.
    /// </summary>
    public bool ConvertRubiesToStars(int rubyCount)
    {
        if (rubyCount > 0 && Consume(WealthType.RUBIES, rubyCount, TransactionType.PurchaseStars))
        {
            Session.Save.BuyStars(rubyCount / RubySetup.StarToRubyRatio);
            Session.SaveToServer();
            return true;
        }
        else
        {
            return false;
        }
    }

    public string GetClientId()
    {
        if (paymentService == null)
            return "";
        return paymentService.GetClientId();
    }

    /// <summary>
    /// An empty nick in the reply is replaced, before the callback sees it, by a PrefsString built
    /// from the key PlayerName and the localized unknown nick plus a number from 0 to 998.
    /// </summary>
    public void RequestPlayerInfo(Action<PlayerInfoResponse> responseCallback)
    {
        StartCoroutine(SendPostRequest(GetPlayerInfoRequest(), www =>
        {
            PlayerInfoResponse result = WWWRequestEncoder.DecodeResponse<PlayerInfoResponse>(www);
            if (String.IsNullOrEmpty(result.nick))
                result.nick = new PrefsString("PlayerName", Localization.Localize("UnknownNick") + UnityEngine.Random.Range(0, 999)).ToString();
            
            responseCallback(result);
        }));
    }

    private Request GetPlayerInfoRequest()
    {
        if (currentAuth == null)
            return null;
        PlayerInfoRequest request = new PlayerInfoRequest();
        WrapRequest(request);
        return request;
    }

    /// <summary>
    /// Rounds up: with RubiesToGoldRatio 10, 25 gold costs 3 rubies, since 2.5 is rounded up.
    /// </summary>
    public static int GetGoldCostInRubies(int upgradeCost)
    {
        return (int)Mathf.Ceil((upgradeCost * 1.0f) / RubySetup.RubiesToGoldRatio);
    }

    public void OpenPaymentWindow()
    {
        Debug.Log("Message from JS: OpenPaymentWindow");
        GuiBase.OpenPaymentWindow();
    }

    /// <summary>
    /// Chat messages get an NGUI colour-tagged time stamp and the sender's nickname; other message
    /// types go out unchanged.
    /// </summary>
    public void SendChat(string text, MsgType type, Action<List<ChatMsg>> action, string roomName)
    {

        string txt;
        if (type == MsgType.Msg)
        {
            txt = "[666666][" + System.DateTime.Now.ToString("HH:mm:ss tt") + "][-] " + Multiplayer.nickname + ": " + text;
        }
        else
        {
            txt = text;
        }

        StartChat(txt, type, action, roomName);
    }

    /// <summary>
    /// Sends the message with lastChatPos, advances lastChatPos to the id of the last returned
    /// message, and passes the whole list to the action.
    /// </summary>
    public void StartChat(string msg, MsgType type, Action<List<ChatMsg>> action, string roomName)
    {

        StartCoroutine(SendPostRequest(GetChatMessage(lastChatPos, msg, roomName, type), www =>
        {
            List<ChatMsg> list = WWWRequestEncoder.DecodeResponseArray<ChatMsg>(www);
            if (list.Count > 0)
            {
                ChatMsg last = list[list.Count - 1];
                lastChatPos = last.id;
            }
            action(list);
        }));
    }

    /// <summary>
    /// Asks for messages after lastChatPos in the room of the current language; in light mode it
    /// returns without calling the action.
    /// </summary>
    public void GetChat(Action<IEnumerable<ChatMsg>> action)
    {
        if (lightMode)
            return;

        StartCoroutine(SendPostRequest(GetChatRequest(lastChatPos, Localization.instance.currentLanguage), www =>
        {
            List<ChatMsg> list = WWWRequestEncoder.DecodeResponseArray<ChatMsg>(www);
            if (list.Count > 0)
            {
                ChatMsg last = list[list.Count - 1];
                lastChatPos = last.id;
            }

            action(list);
        }));
    }

    private Request GetChatRequest(int lastPos, string room)
    {
        if (currentAuth == null)
            return null;

        Request request = new GetChatRequest(lastPos, room);
        WrapRequest(request);

        return request;
    }
    private Request GetChatMessage(int pos, String msg, string rmNm, MsgType type)
    {
        if (currentAuth == null)
            return null;

        Request request = new SendMessageRequest(pos, msg, rmNm, type);
        WrapRequest(request);

        return request;
    }

    public void ReceiveResult(string receiveResult)
    {

        Debug.Log("ReceiveResult");
        Debug.Log(receiveResult);
    }

    /// <summary>
    /// Grants one unit for each wealth type whose income timer has ended and drops that timer, so
    /// each timer pays once until SetSecondsTilNextIncome sets another. The grant goes through
    /// AddLocally, so it is not reported as a transaction.
    /// </summary>
    void Update()
    {
        List<WealthType> toRemove = new List<WealthType>();
        foreach (var pair in incomeMap.ToArray())
        {
            if (!pair.Value.IsEnded())
                continue;

            toRemove.Add(pair.Key);
            AddLocally(pair.Key, 1, TransactionType.LifeIncomeByTimer);
        }

        foreach (WealthType wealthType in toRemove)
        {
            incomeMap.Remove(wealthType);
        }
    }

    /// <summary>
    /// Time left on the type's income timer, or 0 when none is set.
    /// </summary>
    public float GetNextWealthUpdateDelay(WealthType type)
    {
        Timer timer;
        if (incomeMap.TryGetValue(type, out timer))
        {
            return timer.Left();
        }

        return 0;
    }

    /// <summary>
    /// Lives are rubyCount divided by LifeToRubyRatio with integer division and are added locally
    /// only; the ruby consumption is the part that gets reported.
    /// </summary>
    public bool ConvertRubiesToLives(int rubyCount)
    {
        if (rubyCount > 0 && Consume(WealthType.RUBIES, rubyCount, TransactionType.PurchaseLives))
        {
            AddLocally(WealthType.LIVES, rubyCount / RubySetup.LifeToRubyRatio, TransactionType.PurchaseLives);
            return true;
        }
        else
        {
            return false;
        }


    }

    /// <summary>
    /// Zero clears the type's timer; any other value replaces it with a new one.
    /// </summary>
    public void SetSecondsTilNextIncome(WealthType resourceType, long secondsTillNext)
    {
        if (secondsTillNext != 0)
            incomeMap[resourceType] = new Timer(secondsTillNext);
        else
            incomeMap.Remove(resourceType);
    }

    public void ReturnLife()
    {
        Add(WealthType.LIVES, 1, TransactionType.ReturnLife);
    }

    public void OnLoginFailed(string message)
    {
        callback.OnLoginFailed(message);
    }

    public void OnConnectionFailed(string errorMessage)
    {
        callback.OnConnectionFailed(errorMessage);
    }

    /// <summary>
    /// Each call starts another ping loop; nothing here stops an earlier one.
    /// </summary>
    public void OnAuthorizationSuccessSaveReady()
    {
        StartCoroutine(PingCoroutine());
    }

    /// <summary>
    /// True means the bonus was applied and may be dropped from the queue. An unparsable artifact
    /// name is logged and still returns true, so that bonus is discarded. A LIFE reward is credited
    /// by the server, as rubies are, and only leaves the queue.
    /// </summary>
    private static bool ApplyBonusOnStartup(BonusResponse bonus)
    {
        switch (bonus.rewardType)
        {
            // Rubies fall through to return false, so OnCollectBonusResponse keeps such a bonus
            // queued.
            case RewardType.RUBIES:
                break;
            case RewardType.LIFE:
                return true;
            // Stars and gold need a loaded save; without one the bonus is kept for a later try.
            case RewardType.STARS:
                SessionPlayer player = Session.LoadSave();
                if (player != null)
                {
                    player.BuyStars(bonus.amount);
                    return true;
                }
                return false;
            case RewardType.GOLD:
                SessionPlayer player2 = Session.LoadSave();
                if (player2 != null)
                {
                    player2.AddBonusGold(bonus.amount);
                    Session.SoftSave();
                    return true;
                }
                return false;
            case RewardType.ITEM:
                try
                {
                    SessionPlayer player3 = Session.LoadSave();
                    if (player3 != null)
                    {
                        ArtifactKind artifactKind = (ArtifactKind)Enum.Parse(typeof(ArtifactKind), bonus.name);
                        // At least one artifact is created even when the amount is zero or
                        // negative.
                        Artifact artifact = player3.CreateArtifact(artifactKind, Mathf.Max(1, bonus.amount));
                        player3.CollectArtifact(artifact);
                        Session.SoftSave();
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Wrong artifact name in bonus:" + bonus.name +" exception:"+e);
                }
                return true;
            // Reward types not listed throw, which reaches the caller of OnCollectBonusResponse.
            default:
                throw new ArgumentOutOfRangeException();
        }

        return false;
    }

    public void OnRubiesChanged()
    {
        if (callback != null)
            callback.OnRubiesChanged();
    }

    public void OnLoadFromBackup()
    {
        callback.OnLoadFromBackup();
    }

    public void OnFriendsReceived()
    {
        callback.OnFriendsReceived();
    }

    public void OnPaymentSystemInit()
    {
        callback.OnPaymentSystemInit();
    }

    /// <summary>
    /// Returns a new list on each call, empty before the first UpdateFriends.
    /// </summary>
    public List<FriendInfo> GetFriends()
    {
        if (ourFriends == null)
            return new List<FriendInfo>();
        return ourFriends.Values.ToList();
    }

    /// <summary>
    /// Makes the map match the given list by uid: entries missing from the list are removed, new
    /// uids are added, and entries already present keep their old data. A uid repeated in the list
    /// is added once. Listeners are then told through OnFriendsReceived.
    /// </summary>
    public void UpdateFriends(List<FriendInfo> friends)
    {
        if (ourFriends == null)
            ourFriends = new Dictionary<string, FriendInfo>();

        List<FriendInfo> toRemove = new List<FriendInfo>();
        foreach (KeyValuePair<string, FriendInfo> pair in ourFriends)
        {
            bool foundFriend = false;
            foreach (FriendInfo friend in friends)
            {
                if (friend.uid == pair.Key)
                {
                    foundFriend = true;
                    break;
                }
            }

            if (!foundFriend)
                toRemove.Add(pair.Value);
        }

        foreach (FriendInfo friend in toRemove)
        {
            Debug.LogWarning("Removing friend:" + friend.name);
            ourFriends.Remove(friend.uid);
        }

        Debug.LogWarning("Adding new friends:" + friends.Count);
        foreach (FriendInfo friend in friends)
        {
            if (!ourFriends.ContainsKey(friend.uid))
            {
                Debug.LogWarning("Adding toi our friend:" + friend.name);
                ourFriends.Add(friend.uid, friend);
            }
        }

        OnFriendsReceived();
    }

    /// <summary>
    /// Converts synced friends, copying uid, name, last name and photo, and applies them with the
    /// same matching.
    /// </summary>
    public void UpdateFriends(List<SyncFriend> syncFriends)
    {
        List<FriendInfo> friends = new List<FriendInfo>();

        foreach (SyncFriend friend in syncFriends)
        {
            friends.Add(new FriendInfo {uid = friend.uid, name = friend.name, lastName = friend.lastName, photo = friend.photo});
        }

        UpdateFriends(friends);
    }

    public void InviteFriends()
    {
        paymentService.InviteFriends();
    }

    /// <summary>
    /// Reports the artifact kind name and expiry date; the reply is ignored.
    /// </summary>
    public void InventoryGive(Artifact artifact)
    {
        StartCoroutine(SendPostRequest(GetInventoryGiveRequest(artifact.ArtifactKind.ToString(), artifact.expireDate), www =>
        {
        }));
    }

    private Request GetInventoryGiveRequest(string itemName, DateTime? duration)
    {
        if (currentAuth == null)
            return null;
        InventoryGiveRequest request = new InventoryGiveRequest(itemName, duration);
        WrapRequest(request);
        return request;
    }

    public bool CanShare()
    {
        return paymentService.CanShare();
    }

    public void StartSystem(IntegrationCallback aCallback)
    {
        StartCoroutine(StartSystemCoroutine(aCallback));
    }

    /// <summary>
    /// Picks a lobby server before Init. Init is called directly when auth is disabled, with the
    /// addresses already set when the lobby list cannot be fetched, and after choosing an address
    /// otherwise.
    /// </summary>
    public IEnumerator StartSystemCoroutine(IntegrationCallback aCallback)
    {
        if (PartnerSetup.CurrentPartnerConfig.AuthDisabled)
        {
            Session.IntegrationService.Init(aCallback);
            yield break;
        }

        // A random number is appended as a query string so each fetch uses a distinct URL.
        String url = GlobalSetup.LobbyServersUrl + "?" + UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
        WWW lobbies = new WWW(url);
        yield return lobbies;

        if (!String.IsNullOrEmpty(lobbies.error))
        {
            Session.IntegrationService.Init(aCallback);
            yield break;
        }

        // The list is parsed with unquoted keys allowed and _t as the type hint field.
        JsonReaderSettings rsettings = new JsonReaderSettings();
        rsettings.AllowUnquotedObjectKeys = true;
        rsettings.TypeHintName = "_t";
        JsonReader jsonReader = new JsonReader(lobbies.text, rsettings);
        Debug.Log(lobbies.text);
        LInfo responseObject = (LInfo)jsonReader.Deserialize(typeof(LInfo));
        if (responseObject != null)
        {
            // The index is the absolute hash of the device id modulo the entry count, so a device
            // keeps the same entry while the list is unchanged: a hash of -7 with 3 entries gives
            // index 1. Payments use the same address.
            GlobalSetup.LobbyServerAddress = responseObject.s[Mathf.Abs(Encryption.HashInt(GlobalSetup.DeviceID)) % responseObject.s.Count].url + "/rest/";
            GlobalSetup.LobbyServerAddressPayments = GlobalSetup.LobbyServerAddress;
            Debug.LogWarning("Choosed lobby:" + GlobalSetup.LobbyServerAddress);
        }
        else
        {
            Debug.LogError("Failed to fetch list of lobbies at " + GlobalSetup.LobbyServersUrl);
        }
		Session.IntegrationService.Init(aCallback);
    }

    /// <summary>
    /// The share methods pass straight to the payment service, which must already exist.
    /// </summary>
    public void ShareLevelUp(int level)
    {
        paymentService.ShareLevelUp(level);
    }

    public void ShareUnlock(MonsterKind kind)
    {
        paymentService.ShareUnlock(kind);
    }

    public void ShareUpgrade(MonsterKind kind, int level)
    {
        paymentService.ShareUpgrade(kind, level);
    }

    public void ShareUnlock(SpellKind kind)
    {
        paymentService.ShareUnlock(kind);
    }

    public void ShareUpgrade(SpellKind kind, int level)
    {
        paymentService.ShareUpgrade(kind, level);
    }

    public void ShareUnlock(BuildingKind kind)
    {
        paymentService.ShareUnlock(kind);
    }

    public void ShareUpgrade(BuildingKind kind, int level)
    {
        paymentService.ShareUpgrade(kind, level);
    }

    public void ShareWin(int starsCount, DifficultyLevel difficultyLevel)
    {
        paymentService.ShareWin(starsCount, difficultyLevel);
    }

    public void ShareCollectArtifact(Artifact artifact)
    {
        paymentService.ShareCollectArtifact(artifact);
    }

    /// <summary>
    /// Reports the finished level and its result; the reply is ignored, and without auth nothing is
    /// sent.
    /// </summary>
    public void UpdateLastLevel(int index, Campaign currentCampaign, bool win)
    {
        StartCoroutine(SendPostRequest(GetLevelDoneRequest(index, currentCampaign, win),
            request =>
            {
            }));
    }
}
