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
        public static void Register()
        {
            // Loads the game's and the plug-ins' assemblies, so scripts resolve by type name.
            _ = new[] { typeof(Script).Assembly, typeof(UIRoot).Assembly };
            Scenes.Register("Logo", Logo);
            RegisterResources();
            MenuScenes.Register();
            LevelScenes.Register();
            ScreenScenes.Register();
        }

        static void Logo()
        {
            var root = Obj("Logo", null, "LogoScene", "ScreenManager");
            Obj("AssetBundleLoader", null, "AssetBundleLoader");
            var texture = Obj("LogoTexture", root.transform, "UITexture");
            Set(root.GetComponent(Type("LogoScene")), "Logo", texture);
        }

        static void RegisterResources()
        {
            Resources.Register("ui/UIRoot", Prefab("UIRoot", "UIRoot"));
            Resources.Register("InvisibleRegion", Prefab("InvisibleRegion", "Assets.game.InvisibleRegion"));
        }
    }
}
