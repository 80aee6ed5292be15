/*
 * Builds the lists of Unity scene names and asset paths used for bundle building, and records URLs
 * reported as broken. Each ScenesPack is a name-to-path map tagged with a Pack value and a useFast
 * flag. When BuildSetup is first used, its static field initializers run before the static
 * constructor body. The constructor therefore sees UseCache and InstantScenesSet already filled
 * in. It picks one bundle kind from UseCache, copies that kind's instant scenes into
 * InstantScenes, and adds every pack yielded by GetCachedLevels to OtherPacks. SetBrokenUrl is a
 * separate path that only logs a URL and collects it in a set.
 */
using System.Collections.Generic;

/// <summary>
/// A map from scene name to scene asset path. Callers fill it through the Add method inherited from
/// Map, either directly or with a collection initializer.
/// </summary>
public class ScenesPack : Map<string, string> {
 /// <summary>
 /// Identifies the pack, for example Pack.Instant or Pack.level01. It is not a scene name, despite
 /// the field's name.
 /// </summary>
 public Pack name;
 /// <summary>
 /// In GetCachedLevels, this is true for the menu packs, the ResourceLoadStub pack and the level01
 /// and level04 packs with their comix. It is false for level02, UpgradeScreen, level03 and all the
 /// campaign and network packs.
 /// </summary>
 public bool useFast;

 public ScenesPack(Pack name, bool isFast) {
  this.name = name;
  useFast = isFast;
 }
}
/// <summary>
/// Static configuration. Its public lists are built once by the static constructor and are not
/// rebuilt if UseCache is changed afterwards.
/// </summary>
public static class BuildSetup
{
    /// <summary>
    /// Read only in the static constructor. Because its initializer runs before that constructor,
    /// the value true always selects BundlesEnabled unless the initializer itself is edited.
    /// </summary>
    public static bool        UseCache               = true;
    /// <summary>
    /// Holds one integer per bundle kind: 9 for enabled and 2 for disabled. This file never reads
    /// it.
    /// </summary>
    public static Dictionary<BundlesKind, int> FirstStreamedLevel = new Dictionary<BundlesKind, int>{{BundlesKind.BundlesEnabled,9},{BundlesKind.BundlesDisabled,2}};
    public static List<ScenesPack>       OtherPacks;
    public static  List<KeyValuePair<string, string>>   InstantScenes;
    static BuildSetup() 
    {
        // Every later lookup and the ResourceLoadStub branch in GetCachedLevels depend on this
        // single choice.
        BundlesKind cacheLevel                      = UseCache ? BundlesKind.BundlesEnabled : BundlesKind.BundlesDisabled;
        OtherPacks = new List<ScenesPack>();
        // Because this is fixed at false, the DemoCampaign pack is never added to OtherPacks.
        bool demo = false;
        InstantScenes = new List<KeyValuePair<string, string>>();
        // The lookup works even though InstantScenesSet is declared further down, because all
        // static field initializers finish before this body runs. With BundlesEnabled this copies
        // nine entries: Loader and InitialComix1 to InitialComix8.
        foreach (KeyValuePair<string, string> entry in InstantScenesSet[cacheLevel])
        {
            InstantScenes.Add(entry);
        }
        // GetCachedLevels is an iterator, so its packs are built lazily as this loop pulls them.
        // With BundlesEnabled and demo false, twelve packs are added in yield order.
        foreach (ScenesPack pack in GetCachedLevels(cacheLevel, demo))
        {
            OtherPacks.Add(pack);
        }
    }

    /// <summary>
    /// Holds a long value for each of the ten scene names in the BundlesDisabled instant set. This
    /// file does not read it.
    /// </summary>
    public static Dictionary<string, long> InstantScenesSize = new Dictionary<string, long> {
{"Loader", 3565158},
{"InitialComix1", 943718},
{"InitialComix2", 524288},
{"InitialComix3", 629145},
{"InitialComix4", 1572864},
{"InitialComix5", 524288},
{"InitialComix6", 734003},
{"InitialComix7", 1153433},
{"InitialComix8", 419430},
{"ResourceLoadStub", 1572864  },
};

    /// <summary>
    /// The two sets differ only in ResourceLoadStub, which appears just under BundlesDisabled.
    /// Under BundlesEnabled that scene is in no instant set and no pack produced in this file.
    /// </summary>
    public static Dictionary<BundlesKind, ScenesPack> InstantScenesSet = new Dictionary<BundlesKind, ScenesPack>{
	{BundlesKind.BundlesDisabled,
		new ScenesPack(Pack.Instant, true) {
	 {"Loader","Assets/Scenes/System/Loader/Loader.unity"},
	 {"InitialComix1","Assets/Scenes/System/Loader/InitialComix1.unity"},
	 {"InitialComix2","Assets/Scenes/System/Loader/InitialComix2.unity"},
	 {"InitialComix3","Assets/Scenes/System/Loader/InitialComix3.unity"},
	 {"InitialComix4","Assets/Scenes/System/Loader/InitialComix4.unity"},
	 {"InitialComix5","Assets/Scenes/System/Loader/InitialComix5.unity"},
	 {"InitialComix6","Assets/Scenes/System/Loader/InitialComix6.unity"},
	 {"InitialComix7","Assets/Scenes/System/Loader/InitialComix7.unity"},
	 {"InitialComix8","Assets/Scenes/System/Loader/InitialComix8.unity"},
	 {"ResourceLoadStub", "Assets/Scenes/System/MainMenu/ResourceLoadStub.unity"}
		}
	},
	{BundlesKind.BundlesEnabled,
		new ScenesPack(Pack.Instant, true) {
	 {"Loader","Assets/Scenes/System/Loader/Loader.unity"},
	 {"InitialComix1","Assets/Scenes/System/Loader/InitialComix1.unity"},
	 {"InitialComix2","Assets/Scenes/System/Loader/InitialComix2.unity"},
	 {"InitialComix3","Assets/Scenes/System/Loader/InitialComix3.unity"},
	 {"InitialComix4","Assets/Scenes/System/Loader/InitialComix4.unity"},
	 {"InitialComix5","Assets/Scenes/System/Loader/InitialComix5.unity"},
	 {"InitialComix6","Assets/Scenes/System/Loader/InitialComix6.unity"},
	 {"InitialComix7","Assets/Scenes/System/Loader/InitialComix7.unity"},
	 {"InitialComix8","Assets/Scenes/System/Loader/InitialComix8.unity"}
	}
	}
	};

	/// <summary>
	/// Yields packs in a fixed order: main menu, ResourceLoadStub (disabled only), additive menu,
	/// then the level packs, the human campaign, network, demo (if requested) and nature. Each
	/// enumeration builds new ScenesPack objects, so packs are never shared between calls.
	/// </summary>
	public static IEnumerable<ScenesPack> GetCachedLevels(BundlesKind cache,bool demo)
	{
		ScenesPack mainMenuPack = new ScenesPack(Pack.MainMenu,true);
		mainMenuPack.Add("MainMenu", "Assets/Scenes/System/MainMenu/MainMenu.unity");
		mainMenuPack.Add("Loading", "Assets/Scenes/System/MainMenu/Loading.unity");
		yield return mainMenuPack;
		// Only when bundles are disabled does ResourceLoadStub get its own pack. In that case it
		// is also in the instant set, so the scene appears in both InstantScenes and OtherPacks.
		if(cache==BundlesKind.BundlesDisabled)
		{
			ScenesPack pack = new ScenesPack(Pack.ResourceLoadStub,true);
			pack.Add("ResourceLoadStub", "Assets/Scenes/System/MainMenu/ResourceLoadStub.unity");
			yield return pack;
		}
		ScenesPack mainMenuAdditive = new ScenesPack(Pack.MainMenuAdditive,true);
		mainMenuAdditive.Add("MainMenuAdditive", "Assets/Scenes/System/MainMenu/MainMenuAdditive.unity");
		yield return mainMenuAdditive;

		ScenesPack level01comix = new ScenesPack(Pack.level01comix,true);
		level01comix.Add("level01comix", "Assets/Scenes/Human Campaign/level01/Comix/level01comix.unity");

		yield return level01comix;

		ScenesPack level01 = new ScenesPack(Pack.level01,true);
		level01.Add("level01", "Assets/Scenes/Human Campaign/level01/level01.unity");
		yield return level01;

		// From here on, most packs are created with useFast false. The exceptions are the level04
		// comix and level04 packs, which switch back to true.
		ScenesPack level02 = new ScenesPack(Pack.level02,false);
		level02.Add("level02", "Assets/Scenes/Human Campaign/level02/level02.unity");
		yield return level02;

		ScenesPack UpgradeScreen = new ScenesPack(Pack.UpgradeScreen,false);
		UpgradeScreen.Add("UpgradeScreen", "Assets/Scenes/System/UpgradeScreen/UpgradeScreen.unity");
		yield return UpgradeScreen;

		ScenesPack level03 = new ScenesPack(Pack.level03,false);
		level03.Add("level03", "Assets/Scenes/Human Campaign/level03/level03.unity");
		yield return level03;

		ScenesPack level04comix = new ScenesPack(Pack.level04comix,true);
		level04comix.Add("level04comix", "Assets/Scenes/Human Campaign/level04/Comix/level04comix.unity");
		yield return level04comix;
		ScenesPack level04 = new ScenesPack(Pack.level04,true);
		level04.Add("level04", "Assets/Scenes/Human Campaign/level04/level04.unity");
		yield return level04;

		// Unlike the earlier one-scene packs, this single pack holds the rest of the human
		// campaign. It runs from level05comix through level24, then the finish comix and
		// FinalScreen, which sits under the System folder rather than the campaign folder.
		ScenesPack HumanCampaign = new ScenesPack(Pack.HumanCampaign,false);
HumanCampaign.Add("level05comix", "Assets/Scenes/Human Campaign/level05/Comix/level05comix.unity");
HumanCampaign.Add("level05_temp", "Assets/Scenes/Human Campaign/level05/level05_temp.unity");
HumanCampaign.Add("level06", "Assets/Scenes/Human Campaign/level06/level06.unity");
HumanCampaign.Add("level07", "Assets/Scenes/Human Campaign/level07/level07.unity");
HumanCampaign.Add("level08", "Assets/Scenes/Human Campaign/level08/level08.unity");
HumanCampaign.Add("level09", "Assets/Scenes/Human Campaign/level09/level09.unity");
HumanCampaign.Add("level10", "Assets/Scenes/Human Campaign/level10/level10.unity");

HumanCampaign.Add("level11", "Assets/Scenes/Human Campaign/level11/level11.unity");
HumanCampaign.Add("level12", "Assets/Scenes/Human Campaign/level12/level12.unity");
HumanCampaign.Add("level13", "Assets/Scenes/Human Campaign/level13/level13.unity");
HumanCampaign.Add("level14", "Assets/Scenes/Human Campaign/level14/level14.unity");
HumanCampaign.Add("level15", "Assets/Scenes/Human Campaign/level15/level15.unity");
HumanCampaign.Add("level16", "Assets/Scenes/Human Campaign/level16/level16.unity");
HumanCampaign.Add("level17", "Assets/Scenes/Human Campaign/level17/level17.unity");
HumanCampaign.Add("level18", "Assets/Scenes/Human Campaign/level18/level18.unity");
HumanCampaign.Add("level19", "Assets/Scenes/Human Campaign/level19/level19.unity");
HumanCampaign.Add("level20", "Assets/Scenes/Human Campaign/level20/level20.unity");
HumanCampaign.Add("level21", "Assets/Scenes/Human Campaign/level21/level21.unity");
HumanCampaign.Add("level22", "Assets/Scenes/Human Campaign/level22/level22.unity");

HumanCampaign.Add("level23", "Assets/Scenes/Human Campaign/level23/level23.unity");
HumanCampaign.Add("level24", "Assets/Scenes/Human Campaign/level24/level24.unity");
HumanCampaign.Add("HumanFinishComix", "Assets/Scenes/Human Campaign/level24/Comix/HumanFinishComix.unity");
HumanCampaign.Add("FinalScreen", "Assets/Scenes/System/FinalScreen/FinalScreen.unity");

		yield return HumanCampaign;

		// Mixes the network maps with test scenes from Assets/Scenes/Test under one Pack.Network
		// entry.
		ScenesPack neworkPack = new ScenesPack(Pack.Network, false);
		neworkPack.Add("AllYouNeed", "Assets/Scenes/Network/AllYouNeed.unity");
		neworkPack.Add("AllYouNeedGreen", "Assets/Scenes/Network/AllYouNeedGreen.unity");
		neworkPack.Add("AlternativeWays", "Assets/Scenes/Network/AlternativeWays.unity");
		neworkPack.Add("AppleOfDiscord", "Assets/Scenes/Network/AppleOfDiscord.unity");
		neworkPack.Add("Small", "Assets/Scenes/Network/Small.unity");
		neworkPack.Add("Large", "Assets/Scenes/Network/Large.unity");
		neworkPack.Add("Benchmark2", "Assets/Scenes/Test/Benchmark/Benchmark2.unity");
		neworkPack.Add("AllUnits", "Assets/Scenes/Test/AllUnits/AllUnits.unity");
		neworkPack.Add("BotWars2", "Assets/Scenes/Test/BotWars2/BotWars2.unity");
		neworkPack.Add("StabilityTest", "Assets/Scenes/Test/StabilityTest/StabilityTest.unity");
		yield return neworkPack;
		// Only a caller passing demo true gets this pack. It is yielded between the network and
		// nature packs.
		if(demo)
		{
			ScenesPack DemoCampaign = new ScenesPack(Pack.DemoCampaign,false);
			DemoCampaign.Add("demo01", "Assets/Scenes/DemoCampaign/demo01/demo01.unity");
			DemoCampaign.Add("demo02", "Assets/Scenes/DemoCampaign/demo02/demo02.unity");
			DemoCampaign.Add("demo03", "Assets/Scenes/DemoCampaign/demo03/demo03.unity");
			yield return DemoCampaign;
		}
// The last pack yielded, with twenty-four scenes, nature01 through nature24.
ScenesPack NatureCampaign = new ScenesPack(Pack.NatureCampaign,false);
NatureCampaign.Add("nature01", "Assets/Scenes/NatureCampaign/nature01/nature01.unity");
NatureCampaign.Add("nature02", "Assets/Scenes/NatureCampaign/nature02/nature02.unity");
NatureCampaign.Add("nature03", "Assets/Scenes/NatureCampaign/nature03/nature03.unity");
NatureCampaign.Add("nature04", "Assets/Scenes/NatureCampaign/nature04/nature04.unity");
NatureCampaign.Add("nature05", "Assets/Scenes/NatureCampaign/nature05/nature05.unity");
NatureCampaign.Add("nature06", "Assets/Scenes/NatureCampaign/nature06/nature06.unity");
NatureCampaign.Add("nature07", "Assets/Scenes/NatureCampaign/nature07/nature07.unity");
NatureCampaign.Add("nature08", "Assets/Scenes/NatureCampaign/nature08/nature08.unity");
NatureCampaign.Add("nature09", "Assets/Scenes/NatureCampaign/nature09/nature09.unity");
NatureCampaign.Add("nature10", "Assets/Scenes/NatureCampaign/nature10/nature10.unity");

NatureCampaign.Add("nature11", "Assets/Scenes/NatureCampaign/nature11/nature11.unity");
NatureCampaign.Add("nature12", "Assets/Scenes/NatureCampaign/nature12/nature12.unity");
NatureCampaign.Add("nature13", "Assets/Scenes/NatureCampaign/nature13/nature13.unity");
NatureCampaign.Add("nature14", "Assets/Scenes/NatureCampaign/nature14/nature14.unity");
NatureCampaign.Add("nature15", "Assets/Scenes/NatureCampaign/nature15/nature15.unity");
NatureCampaign.Add("nature16", "Assets/Scenes/NatureCampaign/nature16/nature16.unity");
NatureCampaign.Add("nature17", "Assets/Scenes/NatureCampaign/nature17/nature17.unity");
NatureCampaign.Add("nature18", "Assets/Scenes/NatureCampaign/nature18/nature18.unity");
NatureCampaign.Add("nature19", "Assets/Scenes/NatureCampaign/nature19/nature19.unity");
NatureCampaign.Add("nature20", "Assets/Scenes/NatureCampaign/nature20/nature20.unity");
NatureCampaign.Add("nature21", "Assets/Scenes/NatureCampaign/nature21/nature21.unity");
NatureCampaign.Add("nature22", "Assets/Scenes/NatureCampaign/nature22/nature22.unity");
NatureCampaign.Add("nature23", "Assets/Scenes/NatureCampaign/nature23/nature23.unity");
NatureCampaign.Add("nature24", "Assets/Scenes/NatureCampaign/nature24/nature24.unity");
		yield return NatureCampaign;
	}

    /// <summary>
    /// A set, so reporting the same URL again adds no new entry.
    /// </summary>
    public static HashSet<string> brokenUrls = new HashSet<string> { };
    /// <summary>
    /// Logs on every call, including repeats, before adding the URL to brokenUrls.
    /// </summary>
    public static void SetBrokenUrl(string url)
    {
        UnityEngine.Debug.Log("Broken " + url);
        brokenUrls.Add(url);
    }

}
