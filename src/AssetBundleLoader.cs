using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Downloads the scene packs of BuildSetup.OtherPacks one after another and keeps them loaded.
/// With bundles off (BuildSetup.UseCache false) it owns no scene, and every scene is streamed.
/// </summary>
public class AssetBundleLoader : SingletonScript
{
    public static AssetBundleLoader master;

    /// <summary>
    /// Bundle sizes are known only on the servers, so each bundle scene counts this much.
    /// </summary>
    private const long SceneSize = 1 << 20;

    private static readonly List<ScenesPack> queue = new List<ScenesPack>();
    private static readonly Dictionary<Pack, WWW> loaded = new Dictionary<Pack, WWW>();
    private static ScenesPack currentPack;
    private static WWW current;

    private void Awake()
    {
        if (RegisterSingleton())
        {
            master = this;
            if (BuildSetup.UseCache)
            {
                queue.AddRange(BuildSetup.OtherPacks);
            }
            StartCoroutine(Download());
        }
    }

    /// <summary>
    /// A failed server is marked broken and the pack retried, so the next path picks another one.
    /// </summary>
    private IEnumerator Download()
    {
        while (queue.Count > 0)
        {
            ScenesPack pack = currentPack = queue[0];
            string url = PartnerSetup.GetAssetBundlePath(pack.name, pack.useFast, pack.name + ".unity3d");
            current = new WWW(url);
            yield return current;
            if (current.error != null)
            {
                BuildSetup.SetBrokenUrl(url);
                yield return new WaitForSeconds(1);
                continue;
            }
            loaded[pack.name] = current;
            queue.Remove(pack);
        }
    }

    private static ScenesPack PackOf(string scene)
    {
        return BuildSetup.OtherPacks.FirstOrDefault(x => x.ContainsKey(scene));
    }

    private static ScenesPack PackOf(Pack pack)
    {
        return BuildSetup.OtherPacks.First(x => x.name == pack);
    }

    private static float PackProgress(ScenesPack pack)
    {
        return IsPackLoaded(pack.name) ? 1 : pack == currentPack ? current.progress : 0;
    }

    private static long PackSize(ScenesPack pack)
    {
        return pack.Count * SceneSize;
    }

    /// <summary>
    /// The packs that must be in before the scene's own: those loaded and those queued up to it.
    /// </summary>
    private static IEnumerable<ScenesPack> Needed(string scene)
    {
        int last = queue.IndexOf(PackOf(scene));
        return BuildSetup.OtherPacks.Where(x => IsPackLoaded(x.name) || (queue.IndexOf(x) >= 0 && queue.IndexOf(x) <= last));
    }

    public static bool Owns(string scene)
    {
        return BuildSetup.UseCache && PackOf(scene) != null;
    }

    public static bool IsLoaded(string scene)
    {
        return Owns(scene) ? IsPackLoaded(PackOf(scene).name) : Application.CanStreamedLevelBeLoaded(scene);
    }

    public static float GetProgress(string scene)
    {
        return Owns(scene) ? PackProgress(PackOf(scene)) : Application.GetStreamProgressForLevel(scene);
    }

    public static long GetSceneSize(string scene)
    {
        long size;
        return BuildSetup.InstantScenesSize.TryGetValue(scene, out size) ? size : SceneSize;
    }

    /// <summary>
    /// Bytes downloaded of the packs the scene waits for.
    /// </summary>
    public static long GetDownloadedProgressPercent(string scene)
    {
        return Needed(scene).Sum(x => (long)(PackProgress(x) * PackSize(x)));
    }

    public static long GetTotalProgressBytes(string scene)
    {
        return Needed(scene).Sum(x => PackSize(x));
    }

    public static void SetHighPriority(Pack pack)
    {
        ScenesPack scenes = PackOf(pack);
        if (queue.Remove(scenes))
        {
            queue.Insert(0, scenes);
        }
    }

    /// <summary>
    /// With bundles off every pack counts as loaded: its scenes are streamed.
    /// </summary>
    public static bool IsPackLoaded(Pack pack)
    {
        return !BuildSetup.UseCache || loaded.ContainsKey(pack);
    }

    public static long GetPackProgressBytes(Pack pack)
    {
        ScenesPack scenes = PackOf(pack);
        return (long)(PackProgress(scenes) * PackSize(scenes));
    }

    public static long GetPackTotalSizeBytes(Pack pack)
    {
        return PackSize(PackOf(pack));
    }
}
