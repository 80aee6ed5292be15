/*
 * Holds process-wide settings and feature switches as static fields, along with the project
 * configuration that the version properties and language checks read. The configuration is set
 * once through SetProjectConfig or CheckProjectSettings, and the device identity data and iv are
 * derived at that moment. The version properties and IsLanguageAllowed dereference ProjectConfig,
 * so one of those calls must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GlobalSetup
{
    internal const string GameType = "Steam Defense";

    internal const int CurrentSaveFormatVersion = 15;

    public static int LevelOfStatistic = 3;
    internal static int NetworkProtocolVersion = 11;
    internal static string DeviceID;
    internal static bool AllowAutoBuildUnits = true;
    internal static bool AllowAutoResearchUnits = true;
    internal static bool CheckMemoryHacking = true;
    internal static byte[] DeviceIdHash;
    internal static string LobbyVersion = "1";
    internal static bool ForceComix = false;
    internal static bool MultiplayerProgressFromCampaign = false;
    public static bool CheckSpeedHack = true;

    internal static string StatisticsPath = "http://game.example/stats/stats.php";
    public static string BenchmartPath = "http://game.example/benchmark/benchmark.php";

    internal static bool ShowLog = false;
    internal static bool Developer = false;

    /// <summary>
    /// Built once during type initialization, which works because LobbyVersion is declared above
    /// it. Later changes to LobbyVersion do not update it.
    /// </summary>
    public static readonly string LobbyServersUrl = "http://dir.game.example/lobby" + LobbyVersion + ".json";

    public static bool StatisticEnabled = true;

    internal static string LobbyServerAddress = "http://studio.example:8080/adlobby1/rest/";
    internal static string MasterServerAddress = "master.game.example";
    /// <summary>
    /// Copies LobbyServerAddress's value at initialization, so a later reassignment of
    /// LobbyServerAddress leaves this field unchanged.
    /// </summary>
    internal static string LobbyServerAddressPayments = LobbyServerAddress;

    internal static System.Func<byte[]> AiRandom = SimpleMobAI.GetAiRandom;

    internal static byte[] iv;

    public static int pintRandom1 = 3373 ;
    public static int pintRandom2 = 1244667 ;
    public static int pintRandom3 = 193939 ;
    public static int pintRandom4 = 158320743 ;

    public static int WealthKey = 2074121925;

    public static Race[] RandomRaces = new[] { Race.Human, Race.Nature };
    public static MultiplayerKind[] MultiplayerTypes = new[] { MultiplayerKind.Deathmatch };

    public static HashSet<Language> AllowedLaunguages = new HashSet<Language>()
        {
            Language.English,
            Language.Russian,
            Language.Chinese
        };
    internal static bool ArtifactsEnabled = true;
    public static bool Cheats = false;
    internal static bool NetworkCheats = false;
    internal static bool EncryptSave = true;
    internal static bool EncryptWealth = true;
    internal static bool CheckHash = true;
    internal static HashSet<Campaign> AllowedCampaigns = new HashSet<Campaign>()
        {
            Campaign.HumanCampaign,
            Campaign.NatureCampaign,
            Campaign.AliensCampaign
        };
    internal static HashSet<Race> AllowedRaces = new HashSet<Race>()
        {
            Race.Human,
            Race.Nature
        };

    public static bool MoveWithTouch = false;
    public static bool KeyboardPresent = true;

    public static ProjectConfig ProjectConfig { get; private set; }

    public static int BuildVersion
    {
        get { return ProjectConfig.LastBuildVersion; }
    }

    internal static string GameVersion
    {
        // Joins the version and the build number with a dot; for example, Version 2 and
        // LastBuildVersion 140 give 2.140.
        get { return string.Format("{0}.{1}", ProjectConfig.Version, ProjectConfig.LastBuildVersion); }
    }

    internal static int AssetBundleVersion
    {
        get { return BuildVersion; }
    }

    internal static void CheckProjectSettings()
    {
        // Loads from Resources only while no config is set and resource loading is allowed. The
        // resource is expected to be a Transform carrying a ProjectConfig component.
        if (ProjectConfig == null && Utils.AllowResourceLoad())
        {
            SetProjectConfigRaw((Resources.Load("ProjectConfig", typeof(Transform)) as Transform).GetComponent<ProjectConfig>());
        }
    }

    public static void EnableDeveloper()
    {
        ShowLog = true;
        Developer = true;
        PartnerSetup.CurrentPartnerConfig.ProfilesEnabled = true;
        PartnerSetup.CurrentPartnerConfig.KeyOptionsEnabled = true;
        PartnerSetup.CurrentPartnerConfig.FullMultiplayer = true;
        PartnerSetup.CurrentPartnerConfig.MultiplayerDisabled = false;
    }

    public static bool IsLanguageAllowed(Language parsed)
    {
        // The language must be in both the fixed set and the project's list, so a language listed
        // only in ProjectConfig is rejected.
        return AllowedLaunguages.Contains(parsed) && ProjectConfig.Languages.Contains(parsed);
    }

    /// <summary>
    /// The first non-null config sticks. Passing null leaves the config unset, so
    /// CheckProjectSettings then tries the Resources copy.
    /// </summary>
    public static void SetProjectConfig(ProjectConfig config)
    {
        if (ProjectConfig == null)
            SetProjectConfigRaw(config);

        CheckProjectSettings();
    }

    /// <summary>
    /// The device ID, its hash and the iv are computed only while the config is unset. One iv byte
    /// comes from the device hash, so the hash must be at least nine bytes long. Platform is
    /// refreshed on every call.
    /// </summary>
    private static void SetProjectConfigRaw(ProjectConfig config)
    {
        if (ProjectConfig == null)
        {
            ProjectConfig = config;
            DeviceID = SystemInfo.deviceUniqueIdentifier;
            DeviceIdHash = Encryption.Hash(DeviceID);
            iv = new byte[]
                {
                    100, 221, 56, 37, 249, 255, 60, 199, 57, DeviceIdHash[8], 233, 122, 123, 95, 95, 5
                };
        }

        Platform = GetPlatform();
    }

    public static BuildTargetGroupDaldeRio Platform;

    private static BuildTargetGroupDaldeRio GetPlatform()
    {
        return BuildTargetGroupDaldeRio.WebPlayer;
    }
}
