using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The scenes and resources that Unity's scene and prefab files would hold, art left blank.
    /// Build order as the game's build settings: the logo scene first.
    /// </summary>
    public static class GameScenes
    {
        /// <summary>The build stamp and the localization prefab that scenes point at.</summary>
        public static GameObject ProjectConfig, Localization;

        public static void Register()
        {
            // Loads the game's and the plug-ins' assemblies, so scripts resolve by type name.
            _ = new[] { typeof(Script).Assembly, typeof(UIRoot).Assembly };
            // This build is made with bundles off: every scene is streamed, BuildSetup's lists as built that way.
            BuildSetup.UseCache = false;
            BuildSetup.InstantScenes = BuildSetup.InstantScenesSet[BundlesKind.BundlesDisabled].ToList();
            BuildSetup.OtherPacks = BuildSetup.GetCachedLevels(BundlesKind.BundlesDisabled, false).ToList();
            Scenes.Register("Logo", Logo);
            RegisterResources();
            MenuScenes.Register();
            LevelScenes.Register();
            SkirmishScenes.Register();
            ScreenScenes.Register();
        }

        static void Logo()
        {
            var root = Obj("Logo", null, "LogoScene", "ScreenManager");
            Add(root, "CommonScript", ("Localization", Localization));
            Obj("AssetBundleLoader", null, "AssetBundleLoader");
            var texture = Obj("LogoTexture", root.transform, "UITexture");
            Set(root.GetComponent(Type("LogoScene")), "Logo", texture);
            // The logo's animation ends with an event that starts the loader.
            root.AddComponent<AnimationEvent>().Set("StartLoader", 3);
        }

        static void RegisterResources()
        {
            ProjectConfig = Prefab("ProjectConfig");
            Add(ProjectConfig, "ProjectConfig", ("LastBuildVersion", 1), ("Version", "1.0"), ("BuildDate", "host"), ("LastBuildMachine", "host"),
                ("LastBuildUser", "host"), ("Languages", new[] { Language.English, Language.Russian, Language.Chinese }));
            Resources.Register("ProjectConfig", ProjectConfig);
            Localization = Prefab("Localization");
            Add(Localization, "CustomLocalization", ("ProjectConfig", ProjectConfig),
                ("languages", new[] { "English", "Russian", "Chinese" }.Select(n => new TextAsset { name = n }).ToArray()));
            Resources.Register("InvisibleRegion", Prefab("InvisibleRegion", "Assets.game.InvisibleRegion"));
        }
    }

    /// <summary>An animation event of a scene object: sends its message after the clip's length.</summary>
    public class AnimationEvent : MonoBehaviour
    {
        string message;
        float time;

        public void Set(string message, float time) { this.message = message; this.time = time; }

        IEnumerator Start()
        {
            yield return new WaitForSeconds(time);
            SendMessage(message);
        }
    }
}
