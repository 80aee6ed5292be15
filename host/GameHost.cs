using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Hosting;

namespace Host
{
    /// <summary>
    /// The Unity player's part: registers the scenes and resources, passes the launch arguments
    /// to the game, boots the first scene and runs frames. Screen and input stand in as text.
    /// </summary>
    public static class GameHost
    {
        /// <summary>Set by the console program: waits then pass in real time, as a player waits.</summary>
        public static bool RealTime;

        public static void Start(string[] args)
        {
            Engine.Reset();
            Scenes.Clear();
            Utils.LaunchArguments = new List<string>(args);
            Application.dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data");
            // A portal's partner runs inside its web page, whose address carries the player's uid and data.
            var partner = Utils.GetArgument("partner");
            if (Portal.Page.Partners.Contains(partner)) Application.srcValue = Application.absoluteURL = Portal.Page.Open(partner).Url;
            GameScenes.Register();
            Application.LoadLevel(0);
            Engine.RunFrame();
        }

        /// <summary>Runs one typed command; returns false on quit.</summary>
        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) { Engine.RunFrame(); return true; }
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "click": Click(arg); break;
                case "key": Key(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                case "hold": Hold(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                case "type": var eq = arg.IndexOf('='); TypeText(arg.Substring(0, Math.Max(eq, 0)), arg.Substring(eq + 1)); break;
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "page": Page(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                case "screen": Console.Write(ScreenText()); break;
                case "quit": Application.Quit(); return false;
                default: Console.WriteLine("Host: commands are click <label|object>, type <label|input>=<text>, key <KeyCode> [KeyCode...], hold <KeyCode> [KeyCode...] <seconds>, wait <seconds>, screen, quit"); break;
            }
            return !Engine.QuitRequested;
        }

        /// <summary>Hands the portal's page an action of its user (`page signin|invite|pay|bonus|result [args]`).</summary>
        static void Page(string[] words)
        {
            if (WebPage.Handler == null) Console.WriteLine("Host: page <action> [args] needs a portal's page (partner=vk, kongregate, mm, ...)");
            else Portal.Page.Current.Act(words.FirstOrDefault(), words.Skip(1).ToArray());
            Engine.RunFrame();
        }

        static void Wait(float seconds)
        {
            if (!RealTime) { Engine.RunSeconds(seconds); return; }
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end && !Engine.QuitRequested;) RealFrame();
        }

        /// <summary>Runs one frame and sleeps only the rest of its time, so game time keeps up with real time.</summary>
        public static void RealFrame()
        {
            var start = DateTime.Now;
            Engine.RunFrame();
            var rest = Engine.FrameDeltaTime * 1000 - (DateTime.Now - start).TotalMilliseconds;
            if (rest > 0) System.Threading.Thread.Sleep((int)rest);
        }

        /// <summary>
        /// Clicks an IMGUI button by its label, else a GameObject by name, else the object of an NGUI label with that text;
        /// "target#n" clicks the n-th of equal ones.
        /// </summary>
        public static void Click(string target)
        {
            Engine.RunFrame();
            int hash = target.LastIndexOf('#'), n = 1;
            var name = hash > 0 && int.TryParse(target.Substring(hash + 1), out n) && n > 0 ? target.Substring(0, hash) : target;
            if (name == target) n = 1;
            if (ImGui.Drawn.Count(d => d == "[" + name + "]") >= n)
            {
                ImGui.QueueClick(target);
                Engine.RunFrame();
                return;
            }
            var go = Engine.SceneObjects.Where(o => o.activeInHierarchy && o.name == name).Skip(n - 1).FirstOrDefault()
                     ?? Labels().Where(l => l.text == name).Select(l => Clickable(l.go)).Where(o => o != null).Skip(n - 1).FirstOrDefault();
            if (go == null) { Console.WriteLine("Host: nothing to click named '" + target + "'"); return; }
            UICamera.Click(go);
            Engine.RunFrame();
        }

        /// <summary>Types text into the NGUI input of that name and submits it (Return), else into the IMGUI field drawn after that label.</summary>
        static void TypeText(string target, string text)
        {
            var input = Engine.SceneObjects.Where(o => o.activeInHierarchy && o.name == target).Select(o => o.GetComponent<UIInput>()).FirstOrDefault(i => i != null);
            if (input == null) ImGui.QueueText(target, text);
            else
            {
                input.selected = true;
                input.text = text;
                input.Submit();
            }
            Engine.RunFrame();
        }

        /// <summary>Presses the last key while the ones before it (modifiers) are held.</summary>
        public static void Key(string[] keys)
        {
            var codes = Codes(keys);
            foreach (var k in codes.Take(codes.Count - 1)) Input.SetKey(k, true);
            Input.PressKey(codes.Last());
            Engine.RunFrame();
            foreach (var k in codes.Take(codes.Count - 1)) Input.SetKey(k, false);
            Engine.RunFrame();
        }

        /// <summary>Holds keys down for that many seconds (e.g. `hold RightArrow 3` walks the hero right).</summary>
        static void Hold(string[] args)
        {
            var codes = Codes(args.Take(args.Length - 1));
            foreach (var k in codes) Input.SetKey(k, true);
            Wait(float.Parse(args.Last(), CultureInfo.InvariantCulture));
            foreach (var k in codes) Input.SetKey(k, false);
            Engine.RunFrame();
        }

        static List<KeyCode> Codes(IEnumerable<string> keys) => keys.Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToList();

        /// <summary>What the screen shows: the scene, IMGUI controls drawn last frame, visible NGUI labels.</summary>
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("== screen: " + Application.loadedLevelName + " ==");
            foreach (var d in ImGui.Drawn) sb.AppendLine("  " + d);
            foreach (var l in Labels().Where(l => !string.IsNullOrEmpty(l.text)))
                sb.AppendLine("  " + (Clickable(l.go) != null ? "[" + l.text + "]" : l.text) + "   (" + l.go.name + ")");
            foreach (var s in Engine.SceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<UISprite>()).Where(s => s.enabled && !string.IsNullOrEmpty(s.spriteName)))
                sb.AppendLine("  <" + s.spriteName + ">   (" + s.transform.parent?.name + ")");
            return sb.ToString();
        }

        static IEnumerable<(GameObject go, string text)> Labels() =>
            Engine.SceneObjects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.GetComponents<UILabel>())
                .Where(l => l.enabled)
                .Select(l => (l.gameObject, l.text));

        /// <summary>The nearest object up from a label that reacts to a click.</summary>
        static GameObject Clickable(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<Collider>() != null || t.GetComponent<UIEventListener>() != null) return t.gameObject;
            return null;
        }
    }
}
