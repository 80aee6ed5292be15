/*
 * Picks the partner and publisher from Utils.GetArgument values, maps them to feature switches and
 * asset bundle hosting, and builds download paths. Static field initializers run in textual order,
 * so Partners, Publisher and Parther are all set before the static constructor looks up
 * CurrentPartnerConfig and CurrentPublisherConfig. Both lookups need the chosen kinds to be
 * dictionary keys. GetAssetBundlePath picks a server set for a pack. AssetBundleServers.GetPath
 * then spreads devices over weighted servers by hashing the device ID, skipping any full paths
 * listed in BuildSetup.brokenUrls.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class PartnerSetup
{
    /// <summary>
    /// Single-server sets of weight 1. Like every key in this file, each ends with the version
    /// folder and a slash, so GetPath can append a file name directly.
    /// </summary>
    static AssetBundleServers DefaultHostingFast = new AssetBundleServers {
        { "http://cdn-fast.example/fast/" + GlobalSetup.AssetBundleVersion + "/", 1 }
    };

    static AssetBundleServers DefaultHostingSlow = new AssetBundleServers {
        { "http://cdn-slow.example/slow/" + GlobalSetup.AssetBundleVersion + "/", 1 }
    };

    /// <summary>
    /// The static constructor indexes this with Parther, so every value Parther can take must have
    /// an entry. Only Nopay sets the disabling flags.
    /// </summary>
    internal static Dictionary<PartnerKind, PartnerConfig> Partners = new Dictionary<PartnerKind, PartnerConfig> {
        { PartnerKind.None, new PartnerConfig { ProfilesEnabled = true, KeyOptionsEnabled = true, FullMultiplayer = true } },
        { PartnerKind.Cheats, new PartnerConfig { ProfilesEnabled = true, KeyOptionsEnabled = true, FullMultiplayer = true } },
        { PartnerKind.Dalderio, new PartnerConfig { ProfilesEnabled = true, KeyOptionsEnabled = true, FullMultiplayer = true } },
        { PartnerKind.Inbox, new PartnerConfig { ProfilesEnabled = true, KeyOptionsEnabled = true, FullMultiplayer = true} },
        { PartnerKind.Facebook, new PartnerConfig { KeyOptionsEnabled = true, FullMultiplayer = true} },
        { PartnerKind.Soomla, new PartnerConfig { ProfilesEnabled = true, KeyOptionsEnabled = true, FullMultiplayer = true}},
        { PartnerKind.Ok, new PartnerConfig { KeyOptionsEnabled = true}},
        { PartnerKind.Vk, new PartnerConfig { KeyOptionsEnabled = true, FullMultiplayer = true}},
        { PartnerKind.Kongregate, new PartnerConfig { KeyOptionsEnabled = true } },
        { PartnerKind.Samsung, new PartnerConfig { ProfilesEnabled = true, KeyOptionsEnabled = true} },
        { PartnerKind.Nopay, new PartnerConfig { KeyOptionsEnabled = true, MultiplayerDisabled = true, ChatDisabled = true, RealMoneyPurchaseDisabled = true, AuthDisabled = true } },
        { PartnerKind.Fog, new PartnerConfig{ KeyOptionsEnabled = true, FullMultiplayer = true } },
        { PartnerKind.NotDoppler, new PartnerConfig{ ProfilesEnabled = true, KeyOptionsEnabled = true, FullMultiplayer = true } },
        { PartnerKind.Moimir, new PartnerConfig{ ProfilesEnabled = true, KeyOptionsEnabled = true, FullMultiplayer = true } },
    };

    /// <summary>
    /// Any unmatched or absent value gives Default. The value fog selects PublisherKind.Vk, whose
    /// config has only fast servers.
    /// </summary>
    public static PublisherKind Publisher = Utils.GetArgument("pub") == "eva" ? PublisherKind.Eva :
                                            Utils.GetArgument("pub") == "evaVk" ? PublisherKind.EvaVk :
                                            Utils.GetArgument("pub") == "fog" ? PublisherKind.Vk :
                                            PublisherKind.Default;

    /// <summary>
    /// Nine argument values are recognized, and anything else gives None. Kinds such as Cheats and
    /// Nopay have configs but are not produced by this mapping.
    /// </summary>
    public static PartnerKind Parther = Utils.GetArgument("partner") == "inbox" ? PartnerKind.Inbox :
                                        Utils.GetArgument("partner") == "ok" ? PartnerKind.Ok :
                                        Utils.GetArgument("partner") == "kongregate" ? PartnerKind.Kongregate :
                                        Utils.GetArgument("partner") == "vk" ? PartnerKind.Vk :
                                        Utils.GetArgument("partner") == "mda" ? PartnerKind.Soomla:
                                        Utils.GetArgument("partner") == "facebook" ? PartnerKind.Facebook:
                                        Utils.GetArgument("partner") == "fog" ? PartnerKind.Fog:
                                        Utils.GetArgument("partner") == "notd" ? PartnerKind.NotDoppler:
                                        Utils.GetArgument("partner") == "mm" ? PartnerKind.Moimir:
                                        PartnerKind.None;

    /// <summary>
    /// Assigned once by the static constructor; GetAssetBundlePath reads the publisher config.
    /// </summary>
    internal static PartnerConfig CurrentPartnerConfig;
    internal static PublisherConfig CurrentPublisherConfig;

    static PartnerSetup()
    {
        CurrentPartnerConfig = Partners[Parther];
        // Publishers is a property, so this builds its whole dictionary, including the
        // Application.absoluteURL read in GetAbsolutePath.
        CurrentPublisherConfig = Publishers[Publisher];
    }

    /// <summary>
    /// A per-pack override for the requested speed wins. Otherwise the fast set is used when
    /// useFast is true or no slow set exists, and the slow set is used in all other cases. For
    /// example, PublisherKind.Vk with useFast false has no overrides and no slow set, so it gets a
    /// fast path.
    /// </summary>
    internal static string GetAssetBundlePath(Pack pack, bool useFast, string file)
    {
        AssetBundleServers boundleServers;

        // The null checks are needed because none of the shown PublisherConfig entries set either
        // override dictionary.
        if (useFast && CurrentPublisherConfig.OverrideHostingFast != null && CurrentPublisherConfig.OverrideHostingFast.TryGetValue(pack, out boundleServers))
        {
            return boundleServers.GetPath(file);
        }
        if (!useFast && CurrentPublisherConfig.OverrideHostingSlow != null && CurrentPublisherConfig.OverrideHostingSlow.TryGetValue(pack, out boundleServers))
        {
            return boundleServers.GetPath(file);
        }
        if (useFast || CurrentPublisherConfig.SlowAssetBundleServers == null)
        {
            return CurrentPublisherConfig.FastAssetBundleServers.GetPath(file);
        }
        return CurrentPublisherConfig.SlowAssetBundleServers.GetPath(file);
    }

    /// <summary>
    /// Every get builds a fresh dictionary, re-reading AssetBundleVersion and calling
    /// GetAbsolutePath. The static constructor keeps the one entry it needs in
    /// CurrentPublisherConfig.
    /// </summary>
    internal static Dictionary<PublisherKind, PublisherConfig> Publishers
    {
        get
        {
            // Default and Eva have identical sets with weights 1 and 10, so only hash remainder 0
            // of 0 to 10 picks the first server. EvaVk uses weights 1 and 2. Vk and Ok have only a
            // relative version folder, and Fog prefixes the page's base path.
            return new Dictionary<PublisherKind, PublisherConfig>
            {
                { PublisherKind.Default , new PublisherConfig {
                        FastAssetBundleServers = new AssetBundleServers {
                          { "http://cdn-fast.example/fast/" + GlobalSetup.AssetBundleVersion + "/", 1 },
                          { "http://mirror-fast.example/content/" + GlobalSetup.AssetBundleVersion + "/", 10 },
                        },
                        SlowAssetBundleServers = new AssetBundleServers {
                          { "http://cdn-slow.example/slow/" + GlobalSetup.AssetBundleVersion + "/", 1 },
                          { "http://mirror-slow.example/content/" + GlobalSetup.AssetBundleVersion + "/", 10 },
                        },
                } },
                { PublisherKind.Eva , new PublisherConfig {
                        FastAssetBundleServers = new AssetBundleServers {
                          { "http://cdn-fast.example/fast/" + GlobalSetup.AssetBundleVersion + "/", 1 },
                          { "http://mirror-fast.example/content/" + GlobalSetup.AssetBundleVersion + "/", 10 },
                        },
                        SlowAssetBundleServers = new AssetBundleServers {
                          { "http://cdn-slow.example/slow/" + GlobalSetup.AssetBundleVersion + "/", 1 },
                          { "http://mirror-slow.example/content/" + GlobalSetup.AssetBundleVersion + "/", 10 },
                        },
                } },
                { PublisherKind.EvaVk , new PublisherConfig {
                        FastAssetBundleServers = new AssetBundleServers {
                          { "http://cdn-fast.example/fast/" + GlobalSetup.AssetBundleVersion + "/", 1 },
                          { "http://mirror2-fast.example/content/" + GlobalSetup.AssetBundleVersion + "/", 2 },
                        },
                        SlowAssetBundleServers = new AssetBundleServers {
                          { "http://cdn-slow.example/slow/" + GlobalSetup.AssetBundleVersion + "/", 1 },
                          { "http://mirror2-slow.example/content/" + GlobalSetup.AssetBundleVersion + "/", 2 },
                        },
                } },
                { PublisherKind.Vk , new PublisherConfig {
                        FastAssetBundleServers = new AssetBundleServers {
                          { GlobalSetup.AssetBundleVersion + "/", 1 },
                        },
                } },
                { PublisherKind.Ok , new PublisherConfig {
                        FastAssetBundleServers = new AssetBundleServers {
                          { GlobalSetup.AssetBundleVersion + "/", 1 },
                        },
                } },
                { PublisherKind.Fog , new PublisherConfig {
                        FastAssetBundleServers = new AssetBundleServers {
                          { GetAbsolutePath() + GlobalSetup.AssetBundleVersion + "/", 1 },
                        },
                } }
            };
        }
    }

    /// <summary>
    /// Rebuilds Application.absoluteURL without its last slash-separated part and keeps a trailing
    /// slash. For parts a, b and c the result is a/b/. A URL ending in a slash splits into a final
    /// empty part, so it comes back whole. With no slash at all, the result is empty.
    /// </summary>
    private static string GetAbsolutePath()
    {
        string absoluteUrl = Application.absoluteURL;
        string[] urlParts = absoluteUrl.Split('/');
        string baseUrl = string.Empty;
        // Stops one short of the end, which drops the last segment.
        for (int i = 0; i < urlParts.Length - 1; ++i)
        {
            var urlPart = urlParts[i];
            baseUrl += urlPart + '/';
        }

        return baseUrl;
    }
}
/// <summary>
/// Maps each server base path to an integer weight; GetPath picks one server per file.
/// </summary>
internal class AssetBundleServers : Dictionary<string, int>
{
    public string GetPath(string file)
    {
        // Only servers whose full path for this file is absent from brokenUrls count toward the
        // total, so a server can be excluded for one file and still serve others.
        int sum = this.Sum(x => BuildSetup.brokenUrls.Contains(x.Key + file) ? 0 : x.Value);
        if (sum > 0)
        {
            // The same device ID and server state always give the same point, in 0 to sum minus 1.
            // Example: weights 1 and 10 sum to 11, and point 5 fails 1 > 5, drops to 4, then lands
            // on the second server since 10 > 4.
            int point = Mathf.Abs(Encryption.HashInt(GlobalSetup.DeviceID)) % sum;
            foreach (var server in this)
            {
                var path = server.Key + file;
                // Broken servers are skipped without subtracting their weight, matching their
                // exclusion from sum.
                if (BuildSetup.brokenUrls.Contains(path))
                    continue;

                if (server.Value > point)
                {
                    return path;
                }
                point -= server.Value;
            }
        }

        // Reached when sum is not positive, for example when every server is broken for this file.
        // It still returns the first enumerated key, and First throws if the set is empty.
        Debug.LogError("No servers available");
        return this.First().Key + file;
    }
}

/// <summary>
/// Hosting choices for one publisher. The two override maps hold per-pack server sets that are
/// checked before the general ones.
/// </summary>
class PublisherConfig
{
    /// <summary>
    /// GetAssetBundlePath falls back to this set whenever the slow one is missing, so it must not
    /// be null.
    /// </summary>
    public AssetBundleServers FastAssetBundleServers;

    public AssetBundleServers SlowAssetBundleServers;

    public Dictionary<Pack, AssetBundleServers> OverrideHostingFast;

    public Dictionary<Pack, AssetBundleServers> OverrideHostingSlow;
}
