/*
 * Collects gameplay, economy and diagnostic events as GameStat objects in a static queue and sends
 * them as one JSON datagram over UDP. Init resolves the collector endpoint and creates the
 * UdpClient; until that succeeds, client stays null and every reporting method does nothing. Each
 * reporting method compares GlobalSetup.LevelOfStatistic with its own threshold, appends a stat,
 * and calls Apply, which flushes once the queue is longer than maxCount. Flush and EarlyFlush wrap
 * the queue in a GameUpdate, serialize it with JsonWriter, send it and clear the queue. The
 * GameStat subclasses below are the payload records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class StatisticCollector
{
    /// <summary>
    /// Set once by Init. A null client acts as the not-initialized flag that every reporting and
    /// flushing method checks.
    /// </summary>
    private static IPEndPoint remoteEndPoint;
    private static UdpClient client;

    /// <summary>
    /// Apply flushes when the queue holds more than this many stats. At 0, one queued stat already
    /// makes Count 1 &gt; 0, so every report that reaches Apply is sent at once if Flush's own
    /// conditions hold.
    /// </summary>
    private static int maxCount = 0;
    /// <summary>
    /// Static field initializers run in textual order, so maxCount is already 0 when this capacity
    /// is read.
    /// </summary>
    private static List<GameStat> requests = new List<GameStat>(maxCount);
    /// <summary>
    /// Finished entries are removed on every flush attempt, before the empty-queue check.
    /// </summary>
    private static List<WWW> wwwRequests = new List<WWW>();
    /// <summary>
    /// Keys are the LogType name joined with the message, so each distinct error is queued at most
    /// once per run.
    /// </summary>
    private static HashSet<string> reportedErrors = new HashSet<string>();

    /// <summary>
    /// Must run before anything can be queued. Any exception during address lookup, policy prefetch
    /// or socket creation is logged and leaves client null, which turns all reporting into no-ops.
    /// </summary>
    public static void Init()
    {
        try
        {
            string ip = Network.player.ipAddress;
            // When the local address starts with this prefix, statistics are switched off and the
            // method returns before the endpoint and client are created.
            if (ip.StartsWith("203.0.113."))
            {
                GlobalSetup.StatisticEnabled = false;
                return;
            }
            Debug.Log("Statistic enabled");
            IPHostEntry host = Dns.GetHostEntry(UnityEngine.Hosting.HostMap.ResolveHost("logger.game-stats.example"));
            // Only the first resolved address is used, both for the socket policy prefetch and for
            // the endpoint.
            IPAddress address = host.AddressList[0];
            Security.PrefetchSocketPolicy(address.ToString(), 1843);
            remoteEndPoint = new IPEndPoint(address, UnityEngine.Hosting.HostMap.ResolvePort("logger.game-stats.example", 8044));
            client = new UdpClient();
        }
        catch (Exception e)
        {
            Debug.Log("Failed to init stat client:" + e);
            client = null;
        }
    }

    /// <summary>
    /// Thresholds work as a cumulative verbosity level: a report is queued only when
    /// LevelOfStatistic is at least its threshold. For example, at level 2 a unit build (threshold
    /// 3) is skipped while a building build (threshold 2) is kept. Units owned by Player.Computer
    /// are never recorded.
    /// </summary>
    public static void UnitBuilt(MonsterKind monster, Monster theMonster)
    {
        if (GlobalSetup.LevelOfStatistic < 3)
            return;
        if (GlobalSetup.StatisticEnabled && client != null && theMonster.attackable.player.player != Player.Computer)
        {
            requests.Add(new UnitBuiltStat(monster.ToString(), theMonster.attackable.player.player));
            Apply();
        }
    }

    /// <summary>
    /// Queued stats stay pending if Flush's conditions fail; they go out with a later flush.
    /// </summary>
    private static void Apply()
    {
        if (requests.Count > maxCount)
        {
            Flush();
        }
    }

    /// <summary>
    /// Like Flush, but it does not need Session.IntegrationService: the client is identified by
    /// Utils.GetArgument("uid") instead of the service's client id. GameStart relies on this to
    /// send before the integration service exists. If the internet is unreachable, the queue is
    /// kept.
    /// </summary>
    public static void EarlyFlush()
    {
        if (GlobalSetup.StatisticEnabled && client != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            string deviceId = string.Format("{0}", GlobalSetup.DeviceID);
            wwwRequests.RemoveAll(x => x.isDone);
            // Returning here leaves the queue intact, so nothing is sent for an empty queue.
            if (Utils.IsEmpty(requests))
                return;
            string json = JsonFx.Json.JsonWriter.Serialize(new GameUpdate(requests, deviceId, SystemInfo.processorType, SystemInfo.graphicsDeviceName, Utils.GetArgument("uid")));
            // The whole queue goes out as a single UTF-8 JSON datagram.
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToCharArray());
            try
            {
                // A send exception turns statistics off for the rest of the run, which blocks all
                // later reports. The queue is cleared whether or not the send succeeded, so stats
                // from a failed send are dropped.
                client.Send(bytes, bytes.Length, remoteEndPoint);
            }
            catch (Exception e)
            {
                Debug.Log("Failed to flush stats:" + e);
                GlobalSetup.StatisticEnabled = false;
            }
            requests.Clear();
        }
    }

    /// <summary>
    /// Sends only when statistics are enabled, the integration service exists, the internet is
    /// reachable and the client is initialized. If any check fails, the stats stay queued. For
    /// example, reports made while offline pile up and go out together in the first GameUpdate
    /// after reachability returns and another report calls Apply.
    /// </summary>
    public static void Flush()
    {
        if (GlobalSetup.StatisticEnabled && Session.IntegrationService != null && Application.internetReachability != NetworkReachability.NotReachable && client != null)
        {
            string deviceId = string.Format("{0}", GlobalSetup.DeviceID);
            wwwRequests.RemoveAll(x => x.isDone);
            if (Utils.IsEmpty(requests))
                return;
            // Here the client id comes from the integration service, unlike EarlyFlush.
            string json = JsonFx.Json.JsonWriter.Serialize(new GameUpdate(requests, deviceId, SystemInfo.processorType, SystemInfo.graphicsDeviceName, Session.IntegrationService.GetClientId()));
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToCharArray());
            try
            {
                client.Send(bytes, bytes.Length, remoteEndPoint);
            }
            catch (Exception e)
            {
                Debug.Log("Failed to flush stats:" + e);
                GlobalSetup.StatisticEnabled = false;
            }
            requests.Clear();
        }
    }

    /// <summary>
    /// Threshold 4. The four listed spell kinds are never recorded. The caster's player comes from
    /// theSpell, so theSpell must be non-null.
    /// </summary>
    public static void SpellCast(SpellKind spell, Spell theSpell)
    {
        if (GlobalSetup.LevelOfStatistic < 4)
            return;
        if (spell == SpellKind.BuildUnit || spell == SpellKind.SteamShot || spell == SpellKind.Lightning || spell == SpellKind.AlienShot)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new SpellCast(spell.ToString(), theSpell.player.player));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 2. Buildings owned by Player.Computer are skipped. x is stored as given next to
    /// the kind and level.
    /// </summary>
    public static void BuildingBuilt(BuildingKind kind, int level, float x, Building building)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null && building.attackable.player.player != Player.Computer)
        {
            requests.Add(new BuildingBuilt(kind.ToString(), level, x, building.attackable.player.player));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 4. No owner filter, so research by any player, including the computer, is
    /// recorded.
    /// </summary>
    public static void Researched(string name, Player player)
    {
        if (GlobalSetup.LevelOfStatistic < 4)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new Research(name, player));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 3. The panel type is stored by name.
    /// </summary>
    public static void PanelOpened(WindowPanelUnlock.PanelType panelType)
    {
        if (GlobalSetup.LevelOfStatistic < 3)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new PanelOpened(panelType.ToString()));
            Apply();
        }
    }

    public static void MainMenuLoading()
    {
        if (GlobalSetup.LevelOfStatistic < 3)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new MainMenuLoading());
            Apply();
        }
    }

    /// <summary>
    /// Threshold 2. It has its own event name, separate from HeroSkillUpgraded, which also carries
    /// the chosen skill and its level.
    /// </summary>
    public static void HeroLevelReceived(int newHeroLevel)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new HeroLevelReceived(newHeroLevel));
            Apply();
        }
    }

    public static void HeroSkillUpgraded(SkillKind skillSelected, int skillLevel, int newHeroLevel)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new HeroLevelUp(skillSelected, skillLevel, newHeroLevel));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 1. A null auth is recorded with the token "unauthorized". saveState must be
    /// non-null because both save hashes are read from it, and the language comes from
    /// Localization.instance.
    /// </summary>
    public static void PlayerAuthorized(AuthData currentAuth, SaveProgressState saveState, int diamonds, string platform)
    {
        if (GlobalSetup.LevelOfStatistic < 1)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new GameInit(currentAuth != null ? currentAuth.loginToken : "unauthorized", saveState.localSaveHash, saveState.remoteSaveHash, diamonds, Localization.instance.currentLanguage, platform));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 1. Uses the same "unauthorized" substitute as PlayerAuthorized when no auth is
    /// given.
    /// </summary>
    public static void ApplicationQuit(AuthData currentAuth)
    {
        if (GlobalSetup.LevelOfStatistic < 1)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new GameQuit(currentAuth != null ? currentAuth.loginToken : "unauthorized"));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 4. By default the event is flushed right away instead of waiting for Apply's
    /// threshold.
    /// </summary>
    public static void GenericEvent(string message, bool flush = true)
    {
        if (GlobalSetup.LevelOfStatistic < 4)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new GenericEvent(message));
            if (flush)
                Flush();
            else
                Apply();
        }
    }

    /// <summary>
    /// Threshold 2. Duplicates are dropped by the type-plus-message key before queuing, so the same
    /// message with another stack trace is still reported only once. The key is stored even if the
    /// later flush fails, so that error is not retried.
    /// </summary>
    public static void Error(LogType type, string logString, string stackTrace, bool flush)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            if (reportedErrors.Contains(type + logString))
                return;
            reportedErrors.Add(type + logString);
            requests.Add(new ErrorEvent(type.ToString(), logString, stackTrace));
            if (flush)
                Flush();
            else
                Apply();
        }
    }

    public static void MonsterUpgraded(MonsterKind kind, int newMonsterLevel)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new MonsterUpgrade(kind, newMonsterLevel));
            Apply();
        }
    }

    public static void SpellUpgraded(SpellKind spellKind, int newSpellLevel)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new SpellUpgrade(spellKind, newSpellLevel));
            Apply();
        }
    }

    public static void BuildingUpgraded(BuildingKind buildingKind, int newBuildingLevel)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new BuildingUpgrade(buildingKind, newBuildingLevel));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 1. The difficulty is read from Session.sessionPlayer at report time, so
    /// sessionPlayer must be set.
    /// </summary>
    public static void FinishLevel(FinishState finishState, float duration)
    {
        if (GlobalSetup.LevelOfStatistic < 1)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new LevelFinish(Session.sessionPlayer.DifficultyLevel, finishState, duration));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 1, the lowest, together with game start and quit, transactions and signature
    /// reports.
    /// </summary>
    public static void HackingAttempt(string hackedElement)
    {
        if (GlobalSetup.LevelOfStatistic < 1)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new HackingAttempt(hackedElement));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 1. Both delta and the resulting balance are recorded, and the transaction type is
    /// stored by name.
    /// </summary>
    public static void ReportConsume(WealthType resourceType, int delta, int balance, TransactionType txType)
    {
        if (GlobalSetup.LevelOfStatistic < 1)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new TransactionReport(resourceType, delta, balance, txType.ToString()));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 2. Successful upgrades, failed upgrades and sales of artifacts each use their own
    /// event name but the same kind and level pair.
    /// </summary>
    public static void ReportSuccessfulUpgrade(ArtifactKind artifactKind, int level)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new ArtifactUpgrade(artifactKind, level));
            Apply();
        }
    }

    public static void ReportFailedUpgrade(ArtifactKind artifactKind, int level)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new ArtifactFailedUpgrade(artifactKind, level));
            Apply();
        }
    }

    public static void ReportArtifactSell(ArtifactKind artifactKind, int level)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new ArtifactSell(artifactKind, level));
            Apply();
        }
    }

    /// <summary>
    /// Threshold 2. All three hashes are stored together with the free-text description and type.
    /// </summary>
    public static void SaveInfo(string localHash, string lastKnownServerHash, string serverHash, string description, string type)
    {
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            SaveInfo info = new SaveInfo(localHash, lastKnownServerHash, serverHash, description, type);
            requests.Add(info);
            Apply();
        }
    }

    /// <summary>
    /// Threshold 1. All five strings are stored as given.
    /// </summary>
    public static void SignatureWrong(string outsig, string url, string text, string byteArrayToHexString, string responseHeader)
    {
        if (GlobalSetup.LevelOfStatistic < 1)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            SignatureWrong stat = new SignatureWrong(outsig, url, text, byteArrayToHexString, responseHeader);
            requests.Add(stat);
            Apply();
        }
    }

    /// <summary>
    /// The only report without a level threshold, so it is queued whenever statistics are enabled.
    /// It is sent through EarlyFlush, which works before the integration service exists.
    /// </summary>
    public static void GameStart()
    {
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            GameStart stat = new GameStart();
            requests.Add(stat);
            EarlyFlush();
        }
    }

    public static void NetworkEvent(string eventType, string details)
    {
        // The Unity log line is written before the level check, so it appears at every statistic
        // level even when nothing is queued.
        Debug.Log(eventType + " " + details);
        if (GlobalSetup.LevelOfStatistic < 2)
            return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new NetworkEvent(eventType, details));
            Apply();
        }
    }
}

/// <summary>
/// Uses the string constructor, so it also carries the local crystal and wood counts.
/// </summary>
public class GameStart : GameStat
{
    public GameStart() : base("game_loading")
    {
    }
}

public class NetworkEvent : GameStat
{
    public string type;
    public string details;

    public NetworkEvent(string type, string details) : base("network")
    {
        this.type = type;
        this.details = details;
    }
}

public class SignatureWrong : GameStat
{
    public string outsig;
    public string requestUrl;
    public string text;
    public string byteArrayToHexString;
    public string responseHeader;

    public SignatureWrong(string outsig, string requestUrl, string text, string byteArrayToHexString, string responseHeader) : base("signature_wrong")
    {
        this.outsig = outsig;
        this.requestUrl = requestUrl;
        this.text = text;
        this.byteArrayToHexString = byteArrayToHexString;
        this.responseHeader = responseHeader;
    }
}

public class SaveInfo : GameStat
{
    public string localHash;
    public string lastKnownServerHash;
    public string serverHash;
    public string description;
    public string type;

    public SaveInfo(string localHash, string lastKnownServerHash, string serverHash, string description, string type) : base("save_info")
    {
        this.localHash = localHash;
        this.lastKnownServerHash = lastKnownServerHash;
        this.serverHash = serverHash;
        this.description = description;
        this.type = type;
    }

    /// <summary>
    /// Appends all save fields after base.ToString().
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}, LocalHash: {1}, LastKnownServerHash: {2}, ServerHash: {3}, Description: {4}, Type: {5}",
            base.ToString(), localHash, lastKnownServerHash, serverHash, description, type);
    }
}

public class ArtifactSell : GameStat
{
    public string art;
    public int level;

    public ArtifactSell(ArtifactKind artifactKind, int level) : base("artifact_sell")
    {
        art = artifactKind.ToString();
        this.level = level;
    }
}

public class ArtifactFailedUpgrade : GameStat
{
    public string art;
    public int artlevel;

    public ArtifactFailedUpgrade(ArtifactKind artifactKind, int artlevel) : base("artifact_failed")
    {
        art = artifactKind.ToString();
        this.artlevel = artlevel;
    }
}

public class ArtifactUpgrade : GameStat
{
    public string art;
    public int artlevel;

    public ArtifactUpgrade(ArtifactKind artifactKind, int artlevel) : base("artifact_upgrade")
    {
        art = artifactKind.ToString();
        this.artlevel = artlevel;
    }
}

public class TransactionReport : GameStat
{
    public string wealthType;
    public int delta;
    public int balance;
    public string txDesc;

    public TransactionReport(WealthType wType, int delta, int balance, string txDesc) : base("transaction")
    {
        wealthType = wType.ToString();
        this.delta = delta;
        this.balance = balance;
        this.txDesc = txDesc;
    }
}

public class HackingAttempt : GameStat
{
    public string hackedElement;

    public HackingAttempt(string hackedElement) : base("hacking_attempt")
    {
        this.hackedElement = hackedElement;
    }
}

public class BuildingUpgrade : GameStat
{
    public BuildingKind building;
    public int newBuildingLevel;

    public BuildingUpgrade(BuildingKind buildingKind, int newBuildingLevel) : base("building_upgrade")
    {
        building = buildingKind;
        this.newBuildingLevel = newBuildingLevel;
    }
}

public class SpellUpgrade : GameStat
{
    public SpellKind spellKind;
    public int newSpellLevel;

    public SpellUpgrade(SpellKind spellKind, int newSpellLevel) : base("spell_upgrade")
    {
        this.spellKind = spellKind;
        this.newSpellLevel = newSpellLevel;
    }
}

public class MonsterUpgrade : GameStat
{
    public MonsterKind kind;
    public int newMonsterLevel;

    public MonsterUpgrade(MonsterKind kind, int newMonsterLevel) : base("monster_upgrade")
    {
        this.kind = kind;
        this.newMonsterLevel = newMonsterLevel;
    }
}

/// <summary>
/// Uses the int constructor, so crystal and wood are not filled. The device id, hardware names and
/// game version are captured when the stat is created.
/// </summary>
public class GameInit : GameStat
{
    public string token;
    public string localSaveHash;
    public string remoteSaveHash;
    public int diamonds;
    public string id;
    public string processor;
    public string device;
    public string gpu;
    public string language;
    public string platform;
    public string version;

    public GameInit(string token, string localSaveHash, string remoteSaveHash, int diamonds, string language, string platform) : base(0)
    {
        evnt = "game_start";
        id = GlobalSetup.DeviceID;
        processor = SystemInfo.processorType;
        device = SystemInfo.deviceName;
        gpu = SystemInfo.graphicsDeviceName;
        this.language = language;
        this.platform = platform;
        this.token = token;
        this.localSaveHash = localSaveHash;
        this.remoteSaveHash = remoteSaveHash;
        this.diamonds = diamonds;
        version = GlobalSetup.GameVersion;
    }
}

public class GameQuit : GameStat
{
    public string token;
    public string localSaveHash;
    public string remoteSaveHash;
    public int diamonds;
    public string id;
    public string processor;
    public string device;
    public string gpu;

    /// <summary>
    /// Besides the base fields, only the event name and token are assigned.
    /// </summary>
    public GameQuit(string token) : base(0)
    {
        evnt = "game_quit";
        this.token = token;
    }
}

public class HeroLevelUp : GameStat
{
    public SkillKind skillSelected;
    public int skillLevel;
    public int newHeroLevel;

    public HeroLevelUp(SkillKind skill, int level, int heroLevel) : base("levelup")
    {
        skillSelected = skill;
        skillLevel = level;
        newHeroLevel = heroLevel;
    }
}

public class HeroLevelReceived : GameStat
{
    public int newHeroLevel;

    public HeroLevelReceived(int heroLevel) : base("hero_levelup")
    {
        newHeroLevel = heroLevel;
    }
}

public class ErrorEvent : GameStat
{
    public string errorType;
    public string logString;
    public string stackTrace;

    public ErrorEvent(string errorType, string logString, string stackTrace) : base("error")
    {
        this.errorType = errorType;
        this.logString = logString;
        this.stackTrace = stackTrace;
    }
}

public class GenericEvent : GameStat
{
    /// <summary>
    /// The message itself becomes the event name.
    /// </summary>
    public GenericEvent(string s) : base(0)
    {
        evnt = s;
    }
}

/// <summary>
/// Top-level payload sent by Flush and EarlyFlush.
/// </summary>
public class GameUpdate
{
    public string clientid;
    public GameStat[] stats;

    public GameUpdate(IEnumerable<GameStat> requests, string id, string processor, string device, string clientid)
    {
        this.clientid = clientid;
        // ToArray copies the queue, so the Clear that follows serialization does not change this
        // payload.
        stats = requests.ToArray();
    }
}

/// <summary>
/// Base record for every statistic. Both constructors fill partner, date, elapsed times, level and
/// gold. Only the string constructor also records the event name and the local crystal and wood
/// counts.
/// </summary>
public class GameStat : Request
{
    public int crystal;
    public int wood;
    public int gold;
    public string evnt;
    public string levelName;
    public int levelIndex;
    public float time;
    public string date;
    public float sceneTime;
    public string partner;

    /// <summary>
    /// The int argument only selects this overload. evnt, crystal and wood keep their defaults, so
    /// subclasses using it assign evnt themselves.
    /// </summary>
    public GameStat(int dummy)
    {
        if (Session.IntegrationService != null && Session.IntegrationService.PaymentService != null)
        {
            // The partner name is read only when both the integration service and its payment
            // service exist; otherwise partner stays null.
            partner = Session.IntegrationService.PaymentService.GetPartnerName();
        }
        // Local wall-clock time as day/month/year with a 12-hour clock and the current culture's
        // AM/PM designator.
        date = DateTime.Now.ToString("dd/MM/yyyy h:mm tt");
        // time is real seconds since startup. sceneTime is Unity's Time.time at the current frame.
        time = Time.realtimeSinceStartup;
        sceneTime = Time.time;
        if (Session.CurrentLevel != null)
        {
            levelName = Session.CurrentLevel.Name;
            levelIndex = Session.CurrentLevel.Index;
        }
        // Gold is recorded only when CurrentCampaign converts to a non-zero integer; otherwise it
        // stays 0.
        if (Session.Save != null && Convert.ToInt32(Session.Save.CurrentCampaign) != 0)
        {
            gold = Session.Save.CurrentGold;
        }
    }

    public GameStat(string evnt)
    {
        if (Session.IntegrationService != null && Session.IntegrationService.PaymentService != null)
        {
            partner = Session.IntegrationService.PaymentService.GetPartnerName();
        }
        date = DateTime.Now.ToString("dd/MM/yyyy h:mm tt");
        // On the UpgradeScreen scene, or when The.Players is null, crystal and wood are reported
        // as 0. A warning is logged only when The.Players is null outside that scene.
        bool isUpgradeScreen = Application.loadedLevelName == "UpgradeScreen";
        if (The.Players != null && !isUpgradeScreen)
        {
            // Counts come from the local player's ResourceType indexer at the moment the stat is
            // created, not when it is sent.
            crystal = The.Players.Local[ResourceType.Crystal];
            wood = The.Players.Local[ResourceType.Wood];
        }
        else
        {
            if (!isUpgradeScreen)
            {
                Debug.LogWarning("Netu The.Players! Mozhet nado kak-to inache dostavatj playera, esli mi v upgrade screen?!");
            }
            crystal = 0;
            wood = 0;
        }
        if (Session.Save != null && Convert.ToInt32(Session.Save.CurrentCampaign) != 0)
        {
            gold = Session.Save.CurrentGold;
        }
        this.evnt = evnt;
        if (Session.CurrentLevel != null)
        {
            levelName = Session.CurrentLevel.Name;
            levelIndex = Session.CurrentLevel.Index;
        }
        time = Time.realtimeSinceStartup;
        sceneTime = Time.time;
    }

    public override string url
    {
        get { return GlobalSetup.StatisticsPath; }
    }
}

internal class LevelFinish : GameStat
{
    public string finishState;
    public string difficulty;
    public float timeSpent;

    /// <summary>
    /// Difficulty and finish state are stored by enum name. timeSpent is the duration passed by the
    /// caller.
    /// </summary>
    public LevelFinish(DifficultyLevel difficultyLevel, FinishState isWinner, float timespent) : base("level_finish")
    {
        difficulty = difficultyLevel.ToString();
        finishState = isWinner.ToString();
        timeSpent = timespent;
    }
}

public class Research : GameStat
{
    public string whatResearched;
    public string player;

    /// <summary>
    /// The player is stored as its enum name.
    /// </summary>
    public Research(string whatResearched, Player player) : base("research")
    {
        this.whatResearched = whatResearched;
        this.player = player.ToString();
    }
}

public class BuildingBuilt : GameStat
{
    public string building;
    public int level;
    public float x;
    public string player;

    public BuildingBuilt(string building, int level, float x, Player player) : base("building_built")
    {
        this.building = building;
        this.level = level;
        this.x = x;
        this.player = player.ToString();
    }
}

public class SpellCast : GameStat
{
    public string spellName;
    public string player;

    public SpellCast(string spellName, Player player) : base("spell_cast")
    {
        this.spellName = spellName;
        this.player = player.ToString();
    }
}

public class UnitBuiltStat : GameStat
{
    public string unitName;
    public string player;

    public UnitBuiltStat(string unitName, Player player) : base("unit_build")
    {
        this.unitName = unitName;
        this.player = player.ToString();
    }
}

public class PanelOpened : GameStat
{
    public string panel;

    /// <summary>
    /// Uses the int constructor, so crystal and wood are not filled.
    /// </summary>
    public PanelOpened(string panel) : base(0)
    {
        evnt = "panel_opened";
        this.panel = panel;
    }

    public override string url
    {
        get { return GlobalSetup.StatisticsPath; }
    }
}

public class MainMenuLoading : GameStat
{
    /// <summary>
    /// Event name "loading", built with the string constructor.
    /// </summary>
    public MainMenuLoading() : base("loading")
    {
    }
}
