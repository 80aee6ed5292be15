using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The comic scenes, UpgradeScreen and FinalScreen, with the prefabs they load. A script's inspector
    /// references not given here are wired by Wire to the child named after the field, as the prefab holds it.
    /// </summary>
    public static class ScreenScenes
    {
        /// <summary>
        /// Created once in Register and shared by every scene's CommonScript, so Register must run
        /// before any scene builder does.
        /// </summary>
        static GameObject localization;

        public static void Register()
        {
            // Built here rather than in Common, so the scenes reuse this one prefab instead of
            // each making its own.
            localization = Prefab("Localization", "Localization");
            // Per comic, the page of each frame and of each bubble (by index).
            Scenes.Register("level01comix", () => Comic("Level01Comixx", "0000011112", "0111111221"));
            Scenes.Register("level04comix", () => Comic("Level04Comix", "0000", "000000"));
            Scenes.Register("level05comix", () => Comic("Level05Comix", "0000", "00000000000"));
            Scenes.Register("HumanFinishComix", () => Comic("HumanFinishComixScript", "0000111", "0000001111"));
            Scenes.Register("UpgradeScreen", UpgradeScreen);
            Scenes.Register("FinalScreen", FinalScreen);
        }

        /// <summary>
        /// Each scene gets a fresh CommonScript object whose Localization field is set to the
        /// shared prefab.
        /// </summary>
        static void Common() => Add(Obj("CommonScript"), "CommonScript", ("Localization", localization));

        /// <summary>
        /// A label-only button: a UILabel showing its own name and a BoxCollider to be hit, with no
        /// UIButton or background.
        /// </summary>
        static GameObject Button(string name, Transform parent = null)
        {
            var go = Obj(name, parent, "UILabel", "BoxCollider");
            Set(go.GetComponent<UILabel>(), "text", name);
            return go;
        }

        /// <summary>
        /// Character i of framePages is the page index of frame i, and character i of bubblePages
        /// is the page index of bubble i. For "0000011112", the highest digit is 2, so pages Page0
        /// to Page2 are made: frames 0 to 4 go on Page0, frames 5 to 8 on Page1 and frame 9 on
        /// Page2.
        /// </summary>
        static void Comic(string script, string framePages, string bubblePages)
        {
            var comix = Prefab(script);
            var pages = Enumerable.Range(0, framePages.Max() - '0' + 1).Select(i => Tree(comix, "Page" + i + ":UIPanel")).ToList();
            var frames = framePages.Select((p, i) => Tree(pages[p - '0'], "Frame" + i + ":UITexture")).ToList();
            // Tree returns the Label, its last path, so the parent is taken to get the Bubble
            // object itself. The first path has already made that Bubble object, and the second
            // path reuses it.
            var bubbles = bubblePages.Select((p, i) => Tree(pages[p - '0'], "Bubble" + i + ":UIPanel", "Bubble" + i + "/Label:UILabel").transform.parent.gameObject).ToList();
            // comixFramesPanels is given as empty, so it converts to an empty collection and not
            // null.
            Add(comix, script, ("comixPages", pages), ("comixFrames", frames), ("comixFramesPanels", new object[0]), ("dialogBaloons", bubbles));
            Common();
            // Skip and Next are built inactive and handed to ComixRunner, which holds them as
            // references.
            var skip = Button("Skip");
            skip.SetActive(false);
            var next = Button("Next");
            next.SetActive(false);
            Add(Obj("ComixRunner", null, "ScreenManager"), "ComixRunner", ("comixPrefab", comix), ("SkipButton", skip), ("NextButton", next));
        }

        static void FinalScreen()
        {
            var win = Prefab("WinScreen");
            Tree(win, "Logo/Text:UILabel", "StatsWindow/Label:UILabel");
            Button("MainMenu", win.transform);
            Common();
            Add(Obj("FinalScreen"), "FinalScreen", ("winScreenPrefab", win));
        }

        static void UpgradeScreen()
        {
            // A single PrefabConfig holds the popups; every other category is set empty. The
            // config is passed to UpgradeScreen as a one-element array.
            var config = Prefab("UpgradeScreenPrefabs");
            Add(config, "PrefabConfig", ("Spells", new object[0]), ("Buildings", new object[0]), ("Monsters", new object[0]), ("DamageEffects", new object[0]),
                ("DialogFaces", new object[0]), ("MusicTracks", new object[0]), ("Popups", Popups()));
            Common();
            var go = Obj("UpgradeScreen", null, "ScreenManager", "Multiplayer");
            // Multiplayer is added but switched off by setting its enabled property by name.
            Set(go.GetComponent(Type("Multiplayer")), "enabled", false);
            Add(go, "UpgradeScreen", ("prefabConfig", new[] { config }), ("WorldMapPrefab", WorldMapPrefab()), ("WindowPanelUnlockPrefab", WindowPanelUnlockPrefab()));
        }

        static GameObject WorldMapPrefab()
        {
            var map = Prefab("WorldMap");
            // The campaigns' maps are prefabs of their own, which WorldMap copies into its draggable panel.
            GameObject human = Prefab("HumanMap"), nature = Prefab("NatureMap");
            // Both campaign maps get the same layout: a Texture, then under LevelButtons one
            // button per campaign level named by its index, for example "Level3", each carrying a
            // LevelButtonNew that holds that index.
            foreach (var (campaignMap, campaign) in new[] { (human, Campaign.HumanCampaign), (nature, Campaign.NatureCampaign) })
            {
                Tree(campaignMap, "Texture:UITexture");
                foreach (var level in CampaignSetup.Campaigns[campaign].Levels)
                {
                    var b = Tree(campaignMap, "LevelButtons/Level" + level.Index + ":BoxCollider,UIButton");
                    // Tree with no component suffix makes a bare child, as with Dots here.
                    Tree(b, "Icon:UISprite", "Dialog/Label:UILabel", "Dialog/DialogWindow:UISprite", "Stars/StarsDone:UISprite", "Stars/StarsUndone:UISprite", "Dots");
                    Add(b, "LevelButtonNew", ("levelIndex", level.Index));
                }
            }
            // These children are built before WorldMap is wired, so fields named after them pick
            // up these objects with their components.
            Tree(map, "draggablePanel:UIPanel", "fullScreenButton/Background:UISprite", "soundButton/Background:UISprite");
            Wire(Tree(map, "friendList"), "FriendList", ("chatWindowPrefab", MenuScenes.ChatWindow()));
            // The campaign maps are given explicitly because they are separate prefabs, not
            // children of the map.
            Wire(map, "WorldMap", ("HumanMap", human), ("NatureMap", nature));
            return map;
        }

        static GameObject WindowPanelUnlockPrefab()
        {
            var panel = Prefab("WindowPanelUnlock");
            Tree(panel, "WindowBg", "WindowPanelBackgroundAnchors", "MoneyPanel/Bank:BoxCollider");
            // Each tab button is only a child holding a Background sprite.
            foreach (var tab in new[] { "heroButton", "buildButton", "levelsButton", "unlocksButton", "equipmentButton" }) Tree(panel, tab + "/Background:UISprite");
            // This child layout is shared by the storage slot template and every equipment slot.
            var slotPaths = new[] { "icon:UISprite", "durabilityPanel", "durabilityProgress:UISprite", "durabilityLabel:UILabel", "lvlPanel", "lvlLabel:UILabel", "expirePanel", "expireLabel:UILabel,CountDown" };
            var storage = Prefab("StorageSlot");
            Tree(storage, slotPaths);
            // The string "Backpack" is parsed into the slot enum. backpack is given as null, so
            // Wire leaves it unset.
            Wire(storage, "StorageSlot", ("slot", "Backpack"), ("backpack", null));
            var equipment = Prefab("EquipmentScreen");
            Tree(equipment, "smallMenu:UIPanel");
            // The loop condition ends at once for None, Backpack and _LastDoNotUse, before
            // SlotCount is indexed for them. Every other slot gets SlotCount[slot] children, named
            // for example "HeadSlot0", "HeadSlot1".
            foreach (ArtifactSlot slot in System.Enum.GetValues(typeof(ArtifactSlot)))
                for (var i = 0; slot != ArtifactSlot.None && slot != ArtifactSlot.Backpack && slot != ArtifactSlot._LastDoNotUse && i < ArtifactsSetup.SlotCount[slot]; i++)
                {
                    var s = Tree(equipment, slot + "Slot" + i);
                    Tree(s, slotPaths);
                    Wire(s, "EquipmentSlot", ("slot", slot), ("slotNumber", i));
                }
            // EquipButton is wired onto a child that already has UIButton and BoxCollider, so Wire
            // adds no second button setup there.
            Wire(Tree(equipment, "smallMenu/EquipButton:UIButton,BoxCollider"), "EquipButton");
            // The backpack's template is the StorageSlot prefab. background is given as null, so
            // it stays unset.
            Wire(Tree(equipment, "backpack"), "Backpack", ("template", storage), ("background", null));
            // This runs after the slots, the backpack and the equip button exist, so its
            // references can resolve to them.
            Wire(equipment, "EquipmentScreen");
            Wire(panel, "WindowPanelUnlock", ("UnlockScreenMenuPrefab", Popup("UnlockScreenMenu")), ("EquipScreenPrefab", equipment),
                ("UnitUnlockButtonPrefab", UnlockButton("UnitUnlockButton")), ("SpellUnlockButtonPrefab", UnlockButton("SpellUnlockButton")),
                ("BuildingUnlockButtonPrefab", UnlockButton("BuildingUnlockButton")));
            return panel;
        }

        static GameObject UnlockButton(string script)
        {
            // The script itself is added by Wire after the button components and the children are
            // in place.
            var b = Prefab(script, "UIButton", "BoxCollider", "UIButtonScale");
            Tree(b, "TextureGameObject/Texture:UISprite", "OtherIcons/LabelHealth:UILabel", "OtherIcons/LabelTime:UILabel", "SpellDescr:UILabel");
            Wire(b, script);
            return b;
        }

        /// <summary>The popups the upgrade and equipment screens open through PrefabLibrary.GetPopup.</summary>
        static GameObject[] Popups()
        {
            // The shared path list for the three small popups comes as one space-separated string.
            var small = LevelPrefabs.SmallPopup.Split(' ');
            var artifact = Popup("ArtifactPopup");
            var buttons = new[] { "repairButton", "sharpenButton", "sellButton", "equipButton" }.Select(b => b + ":UIButton,BoxCollider").ToArray();
            var smalls = new[] { "SmallUnitPopup", "SmallSpellPopup", "SmallBuildingPopup" }.Select(s => Popup(s, small)).ToArray();
            // Each small popup opens the same ArtifactPopup prefab.
            foreach (var s in smalls) Set(s.GetComponent(Type("DefaultSmallPopup")), "ingamePopupPrefab", artifact);
            // An upgrade short of gold converts the missing gold from rubies.
            smalls = smalls.Append(Popup("BuyGoldScreenNew")).ToArray();
            // The new-items popup is the level's one (its item tiles, share button and panels).
            var items = LevelPrefabs.UI(Prefab("WinScreenNewItemsAvailable"), "WinScreenNewItemsAvailable").gameObject;
            // The returned order is the three small popups, BuyGoldScreenNew, ArtifactPopup, the
            // difficulty selector, ArtifactMenuPopup, the new-items popup, then the sell, sharpen
            // and repair popups.
            return smalls.Concat(new[] { artifact, MenuScenes.DifficultySelector(), Popup("ArtifactMenuPopup", buttons), items,
                Popup("SellPopup", "successIcon:TweenAlpha,TweenScale"), Popup("SharpenPopup", "successIcon:TweenAlpha,TweenScale"), Popup("RepairPopup", "successIcon:TweenAlpha,TweenScale", "durability:UISprite,UISlider") }).ToArray();
        }

        /// <summary>
        /// The children come first and the script second, so Wire finds them by field name.
        /// </summary>
        static GameObject Popup(string script, params string[] paths)
        {
            var p = Prefab(script);
            Tree(p, paths);
            Wire(p, script);
            return p;
        }

        /// <summary>Builds nested children by path ("A/B:UILabel,BoxCollider"), reusing those that exist; returns the last.</summary>
        static GameObject Tree(GameObject parent, params string[] paths)
        {
            // With no paths the loop never runs and the parent itself is returned.
            var go = parent;
            foreach (var p in paths)
            {
                var parts = p.Split(':');
                // Each path starts again from parent, so paths are siblings of one another and not
                // nested under the previous path.
                go = parent;
                // An existing child of that name is reused, so a later path can add beneath an
                // object that an earlier path made.
                foreach (var name in parts[0].Split('/')) go = go.transform.Find(name)?.gameObject ?? Obj(name, go.transform);
                // The components after the colon are comma-separated. Add reuses a component
                // already present instead of adding a second.
                if (parts.Length > 1) foreach (var c in parts[1].Split(',')) Add(go, c);
            }
            return go;
        }

        /// <summary>
        /// Adds the script with the given fields, and wires every other unset GameObject, Transform or component
        /// reference to the script of that type above it, else to the child named after the field (blank if the prefab has none; a new game script is wired
        /// the same way two levels down, a button, a UIButton with collider and Background sprite). Fields ending in "Prefab" name assets and are left to the caller.
        /// </summary>
        static Component Wire(GameObject go, string script, params (string field, object value)[] fields) => Wire(Add(go, script, fields), fields.Select(f => f.field));

        static Component Wire(Component c, IEnumerable<string> given, int depth = 0)
        {
            // Walks the script's own type and then its base types for as long as they are in the
            // game's assembly. DeclaredOnly makes each level list only its own fields, so no field
            // is visited twice.
            for (var t = c.GetType(); t.Assembly == typeof(Script).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    // A field is skipped when it was given, names an asset, already holds a value,
                    // has an abstract type, or is neither a GameObject nor a component.
                    if (given.Contains(f.Name) || f.Name.EndsWith("Prefab") || f.GetValue(c) != null || ft.IsAbstract
                        || (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))) continue;
                    // The search starts at the script's own object and climbs. For GameObject and
                    // Transform fields the loop always climbs to null, so those fields always get
                    // a child.
                    var up = c.transform;
                    while (up != null && (ft == typeof(GameObject) || ft == typeof(Transform) || up.GetComponent(ft) == null)) up = up.parent;
                    // Tree reuses a child with the field's name or makes an empty one.
                    var child = up != null ? up.gameObject : Tree(c.gameObject, f.Name);
                    // Both a UIButton field and a GameObject field whose name contains "button" in
                    // any case get a button: a collider, plus a UIButton that tweens a new
                    // Background sprite.
                    if ((ft == typeof(UIButton) || (ft == typeof(GameObject) && f.Name.ToLower().Contains("button"))) && child.GetComponent<UIButton>() == null)
                    {
                        Add(child, "BoxCollider");
                        Add(child, "UIButton", ("tweenTarget", Tree(child, "Background:UISprite")));
                    }
                    object value = child;
                    if (typeof(Component).IsAssignableFrom(ft))
                    {
                        // An existing component on the child is used. Only a newly added one is
                        // wired in turn.
                        var comp = child.GetComponent(ft);
                        if (comp == null)
                        {
                            comp = child.AddComponent(ft);
                            // depth starts at 0 and recursion stops when it reaches 2, so nested
                            // game scripts are wired at most two levels below the first script.
                            if (ft.Assembly == typeof(Script).Assembly && depth < 2) Wire(comp, new string[0], depth + 1);
                        }
                        value = comp;
                    }
                    f.SetValue(c, value);
                }
            return c;
        }
    }
}
