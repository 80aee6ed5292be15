/*
 * Runs the in-game UI layer: the current UI mode, spell targeting, hero touch movement or
 * shooting, camera following and render scaling, shader swaps by quality level, floating damage
 * and experience numbers, goal text and the on-screen debug console. ManualAwake and then
 * ManualStart must run before ManualUpdate or OnGUI, because the cameras, text prefabs, gui and
 * messages objects are set up there. Each frame ManualUpdate rebuilds the console lines and reads
 * input, and OnGUI draws the messages and the extra buttons for the current mode. A spell goes
 * through TryCastSpell and TargetAndCast, and then either casts at once, picks a target
 * automatically, or starts the CastTouchSpell coroutine. That coroutine switches the mode to
 * WaitForSpellTarget and polls touches every frame until the spell's action is allowed. Every
 * write to uiStatus is passed on to the small build and upgrade panels.
 */
using System.Collections.Generic;
using System.Linq;

public class UI : Script
{
    internal GameGUI gui;
    internal Messages messages;
    /// <summary>
    /// Backing field for uiStatus. Assign through the property so the build and upgrade panels hear
    /// about the change.
    /// </summary>
    UIStatus _uiStatus = UIStatus.Normal;
    /// <summary>
    /// Spell being targeted while the mode is WaitForSpellTarget. CastTouchSpell sets it, and
    /// DrawUnitGroupIcons, ProcessTouchInput and CastCurrentSpellOnStack read it; it is not cleared
    /// when targeting ends.
    /// </summary>
    internal Spell currentSpell;

    /// <summary>
    /// Factor by which the main camera's render resolution is divided; 1 renders straight to the
    /// screen. SetCameraScale returns early when asked for the value already stored here.
    /// </summary>
    internal float CameraScale = 1;

    /// <summary>
    /// While true, InputIsBlocked reports input as blocked, so hero move and shoot touches are
    /// ignored; AllowHeroMove reads and writes the inverse of this flag.
    /// </summary>
    internal bool CinematicMode;

    internal Minimap minimap;

    internal UnityEngine.Transform FogOfWar;

    internal UnityEngine.Transform CurrentSelectedBuilding;
    internal UnityEngine.Transform closestBuildingOrSlotLeft;
    internal UnityEngine.Transform closestBuildingOrSlotRight;
    internal UnityEngine.Transform firstBuildingOrSlot;

    internal Building closestBuildingLeft;   // closest to hero
    internal Building closestBuildingRight;
    internal Building FirstBuilding;
    internal Slot ClosestSlotLeft;
    internal Slot ClosestSlotRight;
    internal Slot FirstSlot;

    /// <summary>
    /// Child camera whose culling mask includes the SpriteSheetFX layer, chosen in ManualAwake;
    /// null if no camera renders that layer. It follows the main camera onto the render texture in
    /// SetCameraScale.
    /// </summary>
    internal UnityEngine.Camera cameraFX;

    /// <summary>
    /// NGUI texture under the GUI camera that shows RenderTexture stretched to full screen while
    /// CameraScale is above 1.
    /// </summary>
    UITexture halfCameraTexture;
    internal UnityEngine.RenderTexture RenderTexture;

    /// <summary>
    /// Set in ManualStart from screen height divided by dpi; for example 1920 px at 441 dpi is
    /// about 4.35 inches.
    /// </summary>
    internal static float ScrrenHeightInInches;
    internal static bool IsPhone;
    internal static bool IsHiDef;

    /// <summary>
    /// Button height as a fraction of screen height; ButtonSizePixels is this times the height, so
    /// 0.13 × 1080 gives 140.4 pixels.
    /// </summary>
    internal static float ButtonSizeY;
    internal static float ButtonSizePixels;

    /// <summary>
    /// Cameras on the main camera's object and its children, filled in ManualAwake; the main
    /// camera's own object is included in the search.
    /// </summary>
    UnityEngine.Camera[] childCameras;

    /// <summary>
    /// Attackable picked by Attackable-kind touch input during CastTouchSpell. It is reset to null
    /// when each touch cast starts and is passed to AllowAction if the loop ends without the action
    /// allowed.
    /// </summary>
    Attackable currentSpellTarget;

    /// <summary>
    /// The setter notifies the panels on every assignment, even when the new value equals the old
    /// one.
    /// </summary>
    internal UIStatus uiStatus {
        get
        {
            return _uiStatus;
        }
        set
        {
            _uiStatus = value;
            NotifyBuildingStatusChange();
        }
    }

    public bool IsCameraLocked { get; private set; }

    /// <summary>
    /// Reads false until CreateMininamp has made the camera; setting it before then only logs the
    /// value.
    /// </summary>
    internal bool MinimapEnabled { 
    get 
        { 
        return MinimapCamera != null && MinimapCamera.enabled; 
        }
    set
    {
    if(MinimapCamera != null)
            MinimapCamera.enabled = value; 
        else
            {
                UnityEngine.Debug.Log("minimap camera not found for setting:"+value);
            }
    }
    }

    internal UnityEngine.Camera MinimapCamera;

    /// <summary>
    /// Needs UnityEngine.Camera.main to exist. fxLayer is a single-bit mask, so the test below
    /// holds only for cameras whose culling mask includes that layer; for layer 9 the bit is 512.
    /// </summary>
    public void ManualAwake()
    {
        childCameras = UnityEngine.Camera.main.GetComponentsInChildren<UnityEngine.Camera>();
        var fxLayer = 1 << UnityEngine.LayerMask.NameToLayer("SpriteSheetFX");
        cameraFX = childCameras.FirstOrDefault(x => (x.cullingMask & fxLayer) == fxLayer);
        floatingTextRedPrefab = UnityEngine.Resources.Load("FloatingTextRed", typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        floatingTextPurplePrefab = UnityEngine.Resources.Load("FloatingTextPurple", typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
    }

    /// <summary>
    /// gui and messages are assigned here first, because OnGUI, ManualUpdate and the goal and
    /// console methods all use them.
    /// </summary>
    public void ManualStart()
    {
        gui = The.gameLogic.gui;
        messages = new Messages(The.gameLogic.style);
        UpdateQualitySettings();

        ScrrenHeightInInches = UnityEngine.Screen.height / UnityEngine.Screen.dpi;
        // A phone needs a known dpi and a screen under 5 inches tall. Hi-def means over 200 dpi
        // and not a phone, so a 1536 px screen at 264 dpi (about 5.8 inches) is hi-def and not a
        // phone.
        IsPhone = UnityEngine.Screen.dpi != 0 && ScrrenHeightInInches < 5f;
        IsHiDef = UnityEngine.Screen.dpi > 200 && !IsPhone;

        ButtonSizeY = 0.13f;
        ButtonSizePixels = ButtonSizeY * UnityEngine.Screen.height;

        FogOfWar = InstantiatePrefab("FogOfWar");
    }

    /// <summary>
    /// When a popup is shown, messages are only marked as shown and nothing else is drawn this GUI
    /// pass.
    /// </summary>
    private void OnGUI()
    {
        if(IngamePopup.PopupsShown())
        {
            messages.SetShowed();
            return;
        }

        UnityEngine.GUI.skin = The.gameLogic.DefaultSkin;

        messages.Draw();

        if (The.ui.minimap != null)
            The.ui.minimap.minimapPanel.DrawMinimapSwitches();

        switch (uiStatus)
        {
            case UIStatus.BuildingMode:
                gui.DrawBuildingOrUpgradesSpinButtons();
                break;
            case UIStatus.WaitForSpellTarget:
                DrawUnitGroupIcons();
                break;
        }
    }

    /// <summary>
    /// For each player that passes the spell's friend or enemy filter, and for each of that
    /// player's groups, collects the monster kinds that have at least one member this spell can
    /// target within range and vision. It then draws one icon button per kind in a row over the
    /// group; clicking a button casts on that kind's stack.
    /// </summary>
    void DrawUnitGroupIcons()
    {
        if(currentSpell.WantsTarget)
        {
            foreach(var player in The.Players.players.Values)//PlayerClass
            {
                if(currentSpell.config.Kind == SpellTarget.OnFriend && !The.Players.Local.IsFriend(player)) // PlayerClass
                    continue;

                if(currentSpell.config.Kind == SpellTarget.OnEnemy && !The.Players.Local.IsEnemy(player)) // PlayerClass
                    continue;

                foreach(var group in player.Groups) // PlayerClass
                {
                    var index = 0;

                    var keys = group.Keys;
                    if(keys.Count == 0)
                        continue;

                    // Each kind is added at most once, because the inner loop breaks at the first
                    // qualifying monster.
                    var showIconsFor = new List<MonsterKind>();
                    foreach(var kind in keys)
                    {
                        if(group[kind].IsEmpty())
                            continue;

                        foreach(var monster in group[kind])
                        {
                            if(currentSpell.CanBeTargeted(monster.attackable) && currentSpell.IsInRangeAndVision(monster.attackable))
                            {
                                showIconsFor.Add(kind);
                                break;
                            }
                        }
                    }


                    foreach(var kind in showIconsFor)
                    {
                        index++;

                        var config = PrefabLibrary.GetMonsterPrefabConfig(kind, true);
                        var monsterConfig = MonstersSetup.GetMonsterConfig(kind);
                        var position = UnityEngine.Camera.main.WorldToScreenPoint(group.GetGraphPosition() + monsterConfig.UnitConfig.HealthBarOffset);
                        // WorldToScreenPoint measures y from the bottom while GUI rects measure
                        // from the top, so y is flipped.
                        position.y = UnityEngine.Screen.height - position.y;

                        var icon = config.Icon;
                        var stack = group[kind];

                        // The row is centred on position.x: with 3 kinds and 32-px icons the left
                        // edges sit at x-48, x-16 and x+16. Each icon is vertically centred 40 px
                        // above the projected point.
                        if(UnityEngine.GUI.Button(new UnityEngine.Rect(position.x - (showIconsFor.Count * icon.width)/2f + icon.width * (index-1), position.y - 40 - icon.height/2, icon.width, icon.height), icon))
                        {
                            // The cast runs inside OnGUI, in the same event as the button click.
                            CastCurrentSpellOnStack(stack);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Among stack members that pass the spell's target check, their own CanBeTargeted and the
    /// range and vision check, keeps the first one and replaces it whenever IsBetterTarget prefers
    /// a later one. With no candidate it shows a warning instead. The mode returns to Normal in
    /// both cases.
    /// </summary>
    void CastCurrentSpellOnStack(MonsterStack monsterStack)
    {
        Attackable bestTarget = null;
        foreach(var monster in monsterStack)
        {
            if(currentSpell.CanBeTargeted(monster.attackable) && monster.attackable.CanBeTargeted() && currentSpell.IsInRangeAndVision(monster.attackable))
            {
                if(bestTarget == null || currentSpell.IsBetterTarget(monster.attackable, bestTarget))
                {
                    bestTarget = monster.attackable;
                }
            }
        }

        if(bestTarget != null)
        {
            currentSpell.AllowAction(bestTarget);
        }
        else
        {
            Warning("Spell Target Not Found");
        }

        uiStatus = UIStatus.Normal;
    }

    /// <summary>
    /// A spell already casting is toggled. Otherwise the method tries to target and cast now, and
    /// if the spell cannot be cast or TargetAndCast returns false, the result of enqueueing it on
    /// its container is returned. ProcessInput later dequeues queued spells once the hero's
    /// container is no longer casting.
    /// </summary>
    public bool TryCastSpell(Spell spell)
    {
        if(spell.IsCasting())
        {
            spell.ToggleCast();
            return true;
        }

        if(spell.CanCast())
        {
            if(TargetAndCast(spell))
                return true;
        }

        return spell.spellContainer.Enqueue(spell);
    }

    public void CancelSpell(Spell spell)
    {
        spell.spellContainer.Cancel(spell);
    }

    public void Warning(string channel)
    {
        // The warning text is passed both as the message and as its channel argument.
        messages.Add(channel, MessageKind.SubCentred, channel, 2, null);
    }

    /// <summary>
    /// Returns true when the spell was handled, and false to make TryCastSpell enqueue it. A touch
    /// spell starts the targeting coroutine unless one is already waiting. A spell that wants a
    /// target uses the hero's AI search: it casts if the target is in angle, otherwise it turns the
    /// hero (unless walking) and queues the spell. That branch returns true whenever a hero exists,
    /// even when no target is found. Any other spell is cast with a null target.
    /// </summary>
    bool TargetAndCast(Spell spell)
    {
        var monster = The.Players.Local.Hero;
        if(spell.RequiresTouchInput != TouchInputKind.None)
        {
            if(uiStatus != UIStatus.WaitForSpellTarget)
            {
                StartCoroutine(CastTouchSpell(spell));
                return true;
            }

            return false;
        }
        else if(spell.WantsTarget)
        {
            if(monster != null)
            {
                var targetAttackable = monster.attackable.ai.SearchTarget(spell, false);
                if(targetAttackable != null)
                {
                    if(spell.IsInAngle(targetAttackable.transform))
                    {
                        spell.Cast(targetAttackable, controlCooldown: true);
                    }
                    else
                    {
                        if(monster.state != MonsterState.Walk)
                            monster.StartLookAt(targetAttackable.transform.position);

                        monster.SpellContainer.Enqueue(spell);
                    }
                }
                return true;
            }
            return false;
        }
        else
        {
            return spell.Cast(null, controlCooldown: true);
        }
    }

    /// <summary>
    /// Coroutine that first starts the cast with no target and stops if that fails. It then holds
    /// the WaitForSpellTarget mode and polls input once per frame until the spell's action is
    /// allowed or CheckCaster fails.
    /// </summary>
    System.Collections.IEnumerator CastTouchSpell(Spell spell)
    {
        if(!spell.Cast(null, controlCooldown: true))
        {
            UnityEngine.Debug.Log("!spell.Cast(null)");
            yield break;
        }

        uiStatus = UIStatus.WaitForSpellTarget;
        currentSpell = spell;
        currentSpell.Activated();
        currentSpellTarget = null;

        // For spells that want a target on touch devices, the loop is normally left through
        // ActionIsAllowed, for example after CastCurrentSpellOnStack calls AllowAction from an
        // icon click.
        while (!currentSpell.ActionIsAllowed && currentSpell.CheckCaster())
        {
            var targetChosen = false;

            if(GlobalSetup.KeyboardPresent)
            {
                // With a keyboard the mouse position is fed every frame as a live preview. A
                // target counts as chosen once any unused touch lands in the target area, or a
                // touch already claimed for Spell exists.
                ProcessTouchInput(UnityEngine.Input.mousePosition);
                foreach(var touch in The.gameLogic.inputManager.Touches)
                {
                    if((touch.usage == TouchUsage.Nothing && IsSpellTargetArea(touch.position)) || touch.usage == TouchUsage.Spell)
                    {
                        touch.usage = TouchUsage.Spell;
                        targetChosen = true;
                        break;
                    }
                }
            }
            else
            {
                foreach(var touch in The.gameLogic.inputManager.Touches)
                {
                    // Held or moving touches inside the target area keep updating the spell's
                    // input and claim the touch, so later frames follow it even if it leaves the
                    // area.
                    if(touch.phase == UnityEngine.TouchPhase.Began || touch.phase == UnityEngine.TouchPhase.Moved || touch.phase == UnityEngine.TouchPhase.Stationary)
                    {
                        if(IsSpellTargetArea(touch.position) && ProcessTouchInput(touch.position))
                        {
                            touch.usage = TouchUsage.Spell;
                            break;
                        }
                    }

                    if(touch.phase == UnityEngine.TouchPhase.Ended)
                    {
                        if((touch.usage == TouchUsage.Nothing && IsSpellTargetArea(touch.position)) || touch.usage == TouchUsage.Spell)
                        {
                            // Lifting a finger confirms the choice only for spells that do not
                            // want a target.
                            if(!currentSpell.WantsTarget)
                            {
                                touch.usage = TouchUsage.Spell;
                                targetChosen = true;
                                break;
                            }
                        }
                    }
                }
            }

            if(targetChosen)
                break;

            yield return null;
        }

        // If the loop ended without the action allowed, the spell is released with whatever
        // Attackable touch input last picked, which may be null.
        uiStatus = UIStatus.Normal;
        if(!currentSpell.ActionIsAllowed)
        {
            spell.AllowAction(currentSpellTarget);
        }
    }

    /// <summary>
    /// Returns true for the three handled input kinds even if nothing usable was found, false for
    /// None, and throws on any other value.
    /// </summary>
    bool ProcessTouchInput(UnityEngine.Vector2 position)
    {
        switch (currentSpell.RequiresTouchInput) {
            case TouchInputKind.None :
                break;
            case TouchInputKind.AbsolutePosition :
                currentSpell.ProcessScreenTouchInput(position);
                return true;
            case TouchInputKind.GraphPosition:
                
                // Candidate graph positions are taken along the touch ray, limited by the caster's
                // position and the spell's attack range. Edges that disallow touch spells are
                // skipped, and the first position the spell accepts stops the search.
                var nearestPositions = The.AllGraph.GetNearesetPositionToRay(UnityEngine.Camera.main.ScreenPointToRay(position), currentSpell.caster.Position, currentSpell.config.AttackRange);

                foreach(var np in nearestPositions)
                {
                    if(!np.Key.Edge.AllowTouchSpells)
                        continue;

                    if(currentSpell.ProcessGraphTouchInput(np.Key))
                        break;
                }

                return true;

            case TouchInputKind.Attackable:
                currentSpellTarget = currentSpell.GetBestAttackableNearRay(UnityEngine.Camera.main.ScreenPointToRay(position));
                return true;

            default :
                throw new System.Exception("Unsupported RequiresTouchInput " + currentSpell.RequiresTouchInput);
        }

        return false;
    }

    /// <summary>
    /// The back key leaves building or upgrade mode and is ignored in popup mode. Otherwise, with
    /// no dialog open, it closes any skill pick panels, or else toggles the in-game menu while the
    /// game is still running and no popup is shown. With a dialog open it only resets the mode to
    /// Normal.
    /// </summary>
    void ProcessInput()
    {
        if (Utils.Back())
        {
            switch (uiStatus)
            {
                case UIStatus.BuildingMode: 
                    uiStatus = UIStatus.Normal; 
                    break;

                case UIStatus.UpgradeMode:
                    uiStatus = UIStatus.Normal; 
                    break;

                case UIStatus.Popup:
                    break;

                default:
                    if(!The.gameLogic.dialog.IsAny())
                    {
                        if (FindObjectsOfType(typeof(SkillPickPanel)).Length > 0)
                        {
                            foreach (SkillPickPanel skillPanel in FindObjectsOfType(typeof(SkillPickPanel))) 
                            {
                                skillPanel.Terminate();
                            }
                        }
                        else if (!The.gameLogic.GameEnded && !The.gameLogic.PreWinCalled && !The.gameLogic.ResurrectWindowCalled && !IngamePopup.PopupsShown())
                        {
                            gui.ToggleIngameMenu();
                        }
                    }
                    else
                    {
                        uiStatus = UIStatus.Normal;
                    }

                    break;
            }
        }

        if(!The.gameLogic.GameEnded && !The.gameLogic.PreWinCalled && !The.gameLogic.ResurrectWindowCalled)
        {
            if(Utils.GetKeyDown(UnityEngine.KeyCode.Pause) || Utils.GetKeyDown(UnityEngine.KeyCode.Menu))
            {
                gui.ToggleIngameMenu();
            }
        }

        if(Utils.GetKeyDown(UnityEngine.KeyCode.B))
        {
            The.ui.toggleBuildingStatus();
        }

        if(Utils.GetKeyDown(UnityEngine.KeyCode.Insert))
        {
            GlobalSetup.ShowLog = !GlobalSetup.ShowLog;
            The.gameLogic.gui.logButton.UpdateVisibility();
        }

        The.gameLogic.Cheats();

        The.gameLogic.NetworkCheats();

        // Hero input is read only when a hero exists with its AI enabled and input is not blocked.
        // MoveWithTouch chooses between touch movement and touch shooting.
        if(The.Players.Local.Hero != null && The.Players.Local.Hero.ai.enabled)
        {
            if(!InputIsBlocked())
            {
                The.Players.Local.ProcessInput();

                if(GlobalSetup.MoveWithTouch)
                {
                    ProcessHeroMove();
                }
                else
                {
                    ProcessHeroShoot();
                }
            }

            // Queued spells are drained one per frame whenever the hero is not casting, even while
            // input is blocked.
            if(!The.Players.Local.Hero.SpellContainer.IsCasting())
            {
                var spell = The.Players.Local.Hero.SpellContainer.Dequeue();
                if(spell != null)
                {
                    TryCastSpell(spell);
                }
            }
        }
    }

    internal void toggleBuildingStatus()
    {
        if(uiStatus == UIStatus.BuildingMode)
        {
            uiStatus = UIStatus.Normal;
        }
        else
        {
            uiStatus = UIStatus.BuildingMode;
        }
    }

    /// <summary>
    /// Called from the uiStatus setter so every small upgrade button and build panel gets the new
    /// mode.
    /// </summary>
    internal void NotifyBuildingStatusChange()
    {
        foreach (var upgradeButton in The.gameLogic.gui.smallUpgradeButtons)
        {
            upgradeButton.NotifyBuildingStatusChange(uiStatus);
        }

        foreach (var buildPanel in The.gameLogic.gui.smallBuildPanels)
        {
            buildPanel.NotifyBuildingStatusChange(uiStatus);
        }
    }

    /// <summary>
    /// A touch qualifies when it is fresh or when it was already claimed for this usage in an
    /// earlier frame. Fresh means just began, unused, a finger or left mouse button, inside the
    /// hero move area, not over NGUI, and in Normal or building mode.
    /// </summary>
    bool CanUseTouch(InputManager.Touch touch, TouchUsage usage)
    {
        if(((uiStatus == UIStatus.Normal || uiStatus == UIStatus.BuildingMode) && 
                IsHeroMoveArea(touch.position) && !The.ui.IsOnGuiElement(touch.position) && 
                    (touch.type == TouchType.Touch || touch.type == TouchType.MouseLeft) && 
                        (touch.usage == TouchUsage.Nothing && touch.phase == UnityEngine.TouchPhase.Began))
                || touch.usage == usage)
        {
            var ray = UnityEngine.Camera.main.ScreenPointToRay(Utils.ScreenToCamera(touch.position));

            UnityEngine.RaycastHit hit;
            if (UnityEngine.Physics.Raycast(ray, out hit))
            {
                // A first hit tagged CustomTouch claims the touch for CustomTouch instead. Its
                // usage then no longer matches, so it is refused on later frames too.
                if (hit.collider.gameObject.tag == "CustomTouch")
                {
                    InputManager.SetTouchUsage(touch, TouchUsage.CustomTouch);
                    return false;
                }
            }


            InputManager.SetTouchUsage(touch, usage);
            return true;
        }
        return false;
    }

    void ProcessHeroMove()
    {
        foreach(var touch in The.gameLogic.inputManager.Touches)
        {
            if(CanUseTouch(touch, TouchUsage.HeroMove))
            {
                var target = Utils.ScreenToGame(touch.position, 0);
                // A horizontal dead zone of 0.3: with the hero at x=5, a target at x=5.2 causes no
                // move and one at x=5.4 does.
                if(UnityEngine.Mathf.Abs(The.Players.Local.Hero.transform.position.x - target.x) > 0.3)
                {
                    The.Players.Local.MoveHero(Graph.GetDirection(The.Players.Local.Hero.transform.position, target));
                }
            }
        }
    }

    void ProcessHeroShoot()
    {
        foreach(var touch in The.gameLogic.inputManager.Touches)
        {
            if(CanUseTouch(touch, TouchUsage.HeroShoot))
            {
                // Shoots once per qualifying touch each frame, so a held touch keeps shooting.
                The.Players.Local.ShootHero();
            }
        }
    }

    // checks if gui element lies behing ngui element
    public bool IsOnGuiElement(UnityEngine.Vector3 position)
    {
        // Any collider hit by the GUI camera ray counts, since no layer mask or distance is given.
        UnityEngine.Ray ray = GuiBase.GuiCamera.ScreenPointToRay(position);
        UnityEngine.RaycastHit hit;
        if (UnityEngine.Physics.Raycast(ray, out hit))
        {
            return true;
        }

        return false;
    }

    internal void CameraFollowHero(Monster target, float FlySpeed = 1, float velocityPower = 2)
    {
        // While the camera is locked, follow requests are dropped, not stored for later.
        if (!IsCameraLocked)
            The.gameLogic.cameraScroller.FollowHero(target, FlySpeed, velocityPower);
    }

    internal void CameraFollow(UnityEngine.Transform target, float scrollSpeed = 1, float power = 2)
    {
        if (!IsCameraLocked)
        {
            The.gameLogic.cameraScroller.Follow(target, scrollSpeed, power);
        }

    }

    public static bool IsSpellTargetArea(UnityEngine.Vector2 screenPosition)
    {
        // Camera.rect is a normalized viewport rectangle, so a point is a spell target if, after
        // PixelToScreen, it lies inside the main camera's rect and outside the minimap area.
        return !Minimap.MinimapArea.Contains(Utils.PixelToScreen(screenPosition)) && UnityEngine.Camera.main.rect.Contains(Utils.PixelToScreen(screenPosition));
    }

    public static bool IsHeroMoveArea(UnityEngine.Vector2 screenPosition)
    {
        // The hero move area is the same as the spell target area.
        return IsSpellTargetArea(screenPosition);
    }

    public bool Is2D()
    {
        return The.gameLogic.Dimension == GameDimenstion._2D;
    }

    public bool Is3D()
    {
        return The.gameLogic.Dimension == GameDimenstion._3D;
    }

    UnityEngine.Shader FindShader(string name)
    {
        // Logs and returns null when a shader is missing; UpdateQualitySettings skips any pair
        // with a null side.
        var result = UnityEngine.Shader.Find(name);
        if(result == null)
        {
            UnityEngine.Debug.LogError(string.Format("Cannnot find shader {0}", name));
        }
        return result;
    }

    /// <summary>
    /// Each entry maps a standard shader name (key) to its replacement (value); the three tables
    /// are resolved into shader objects by UpdateQualitySettings.
    /// </summary>
    readonly Dictionary<string, string> TransparentMonsterShaderNames = new Dictionary<string, string>()
    {
        {"Bumped Diffuse", "Monster/Bumped Diffuse"},
        {"Bumped Specular", "Monster/Bumped Specular"},
        {"Transparent/Diffuse", "Monster/Transparent Diffuse"},
    };

    readonly Dictionary<string, string> PlatformMonsterShaderNames = new Dictionary<string, string>()
    {
        {"Bumped Diffuse", "Mobile/Bumped Diffuse"},
        {"Bumped Specular", "Mobile/Bumped Specular"},
    };

    readonly Dictionary<string, string> PlatformTileShaderNames = new Dictionary<string, string>()
    {
        {"Transparent/Diffuse", "Transparent/Cutout/Diffuse"},
        {"Diffuse", "Unlit/Texture"},
    };

    /// <summary>
    /// Resolved shader pairs plus reversed copies, so a material can be switched to the replacement
    /// and back again.
    /// </summary>
    internal Dictionary<UnityEngine.Shader, UnityEngine.Shader> TransparentMonsterShaders = new Dictionary<UnityEngine.Shader, UnityEngine.Shader>();
    internal Dictionary<UnityEngine.Shader, UnityEngine.Shader> TransparentMonsterShadersInversed = new Dictionary<UnityEngine.Shader, UnityEngine.Shader>();
    internal Dictionary<UnityEngine.Shader, UnityEngine.Shader> PlatformMonsterShaders = new Dictionary<UnityEngine.Shader, UnityEngine.Shader>();
    internal Dictionary<UnityEngine.Shader, UnityEngine.Shader> PlatformMonsterShadersInversed = new Dictionary<UnityEngine.Shader, UnityEngine.Shader>();

    internal Dictionary<UnityEngine.Shader, UnityEngine.Shader> PlatformTileShaders = new Dictionary<UnityEngine.Shader, UnityEngine.Shader>();

    /// <summary>
    /// Rebuilds all shader maps each call, clearing them first so Dictionary.Add cannot meet a key
    /// left from an earlier call.
    /// </summary>
    public void UpdateQualitySettings()
    {
        TransparentMonsterShaders.Clear();
        TransparentMonsterShadersInversed.Clear();
        PlatformMonsterShaders.Clear();
        PlatformMonsterShadersInversed.Clear();

        foreach(var shaderName in TransparentMonsterShaderNames)
        {
            var shader1 = FindShader(shaderName.Key);
            var shader2 = FindShader(shaderName.Value);
            if(shader1 != null && shader2 != null)
            {
                TransparentMonsterShaders.Add(shader1, shader2);
                TransparentMonsterShadersInversed.Add(shader2, shader1);
            }
        }

        foreach(var shaderName in PlatformMonsterShaderNames)
        {
            var shader1 = FindShader(shaderName.Key);
            var shader2 = FindShader(shaderName.Value);
            if(shader1 != null && shader2 != null)
            {
                PlatformMonsterShaders.Add(shader1, shader2);
                PlatformMonsterShadersInversed.Add(shader2, shader1);
            }
        }

        PlatformTileShaders.Clear();
        foreach(var shaderName in PlatformTileShaderNames)
        {
            var shader1 = FindShader(shaderName.Key);
            var shader2 = FindShader(shaderName.Value);
            
            if(shader1 != null && shader2 != null)
            {
                // At mobile quality, tile pairs go forward into PlatformTileShaders. Otherwise
                // they are added reversed into PlatformMonsterShaders and PlatformTileShaders
                // stays empty, so the tile pass below changes nothing.
                if(UI.UseMobileShader)
                {
                    PlatformTileShaders.Add(shader1, shader2);
                }
                else
                {
                    PlatformMonsterShaders.Add(shader2, shader1);
                }
            }
        }

        foreach (var tile in UnityEngine.GameObject.FindGameObjectsWithTag("Tile"))
        {
            foreach(var rend in tile.GetComponentsInChildren<UnityEngine.Renderer>())
            {
                UnityEngine.Shader newShader;
                // sharedMaterial is the material asset, so changing its shader affects every
                // renderer that uses it.
                if(rend.sharedMaterial != null && PlatformTileShaders.TryGetValue(rend.sharedMaterial.shader, out newShader))
                    rend.sharedMaterial.shader = newShader;
            }
        }

        // With no pixel lights allowed, night lighting is removed.
        if (UnityEngine.QualitySettings.pixelLightCount == 0)
            The.gameLogic.RemoveNight();
    }

    public static bool UseMobileShader
    {
        get
        {
            // Mobile shaders are used at Fast quality or below.
            return QualityDetection.IsAtmost(Quality.Fast);
        }
    }

    public void OnResizeScreen()
    {
        QualityDetection.AutoChooseQualityLevel();
    }

    public void LockCamera()
    {
        IsCameraLocked = true;
    }

    public void UnlockCamera()
    {
        IsCameraLocked = false;
    }

    /// <summary>
    /// Returns null below Fast quality, so callers must allow for that. The viewport point becomes
    /// the GUIText object's position, and the "0." format rounds to a whole number, so 12.6 shows
    /// as "-13".
    /// </summary>
    public UnityEngine.GUIText SpawnDamageText(float totalDamage, UnityEngine.Vector3 position)
    {
        if(QualityDetection.IsAtleast(Quality.Fast))
        {
            var screenPos = UnityEngine.Camera.main.WorldToViewportPoint(position);
            var textObject = Instantiate(floatingTextRedPrefab, screenPos, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
            var text = textObject.GetComponent<UnityEngine.GUIText>();
            text.text = string.Format("-{0:0.}", totalDamage);
            return text;
        }
        return null;
    }

    UnityEngine.GameObject floatingTextRedPrefab;
    UnityEngine.GameObject floatingTextPurplePrefab;

    AccumulatedNumber experienceText;

    /// <summary>
    /// Adds to one floating number while it is still alive. When it has expired, a new one is made
    /// above the hero's health bar and destroyed after 2 seconds. Later additions also move it to
    /// the hero's current position.
    /// </summary>
    public void SpawnExperienceText(float totalDamage)
    {
        if(QualityDetection.IsAtleast(Quality.Fast))
        {
            if(experienceText == null || experienceText.IsExpired())
            {
                var screenPos = UnityEngine.Camera.main.WorldToViewportPoint(The.Players.Local.Hero.transform.position + The.Players.Local.Hero.config.UnitLevelConfig.HealthBarOffset + new UnityEngine.Vector3(0, 0.5f));
                experienceText = (Instantiate(floatingTextPurplePrefab, screenPos, UnityEngine.Quaternion.identity) as UnityEngine.GameObject).GetComponent<AccumulatedNumber>();

                experienceText.Add(totalDamage);

                Destroy(experienceText.gameObject, 2f);
            }
            else
            {
                experienceText.Add(totalDamage);
                experienceText.UpdatePosition(The.Players.Local.Hero.transform.position + The.Players.Local.Hero.config.UnitLevelConfig.HealthBarOffset + new UnityEngine.Vector3(0, 0.5f));
            }
        }
    }

    /// <summary>
    /// Turning it on adds the cinematic lines and hides the game GUI; turning it off removes the
    /// lines and shows the GUI again.
    /// </summary>
    public void SetCinematicMode(bool start, bool instant = false)
    {
        if(start)
        {
            The.ui.CinematicMode = true;
            gui.cinematic.AddCinematicLines(instant);
            gui.HideGameGUI();
        }
        else
        {
            The.ui.CinematicMode = false;
            gui.cinematic.RemoveCinematicLines();
            gui.ShowGameGUI();
        }

        SetCameraScale(CameraScale);
    }

    /// <summary>
    /// Toggles only the flag, without the GUI changes that SetCinematicMode makes.
    /// </summary>
    public bool AllowHeroMove
    {
        get
        {
            return !The.ui.CinematicMode;
        }

        set
        {
            The.ui.CinematicMode = !value;
        }
    }

    /// <summary>
    /// Messages are cleared first, so the console lines are re-added every frame before input is
    /// read.
    /// </summary>
    public void ManualUpdate()
    {
        messages.Clear();

        DrawConsole();

        ProcessInput();
    }

    private void DrawConsole()
    {
        // The current quality level index selects its name from QualitySettings.names.
        LogTool(string.Format("FPS {0} {1}", The.gameLogic.fps.stringFPS, UnityEngine.QualitySettings.names[QualityDetection.GetLevel()]));
        LogTool(Session.sessionPlayer.DifficultyLevel.ToString());
        // Time scale is shown only when it differs from 1 by more than 0.0001.
        if(System.Math.Abs(UnityEngine.Time.timeScale - 1) > 0.0001f)
            LogTool(string.Format("Time Scale {0}", UnityEngine.Time.timeScale));

        if(The.gameLogic.GameStarted)
            LogTool(string.Format("Time {0:0}", UnityEngine.Time.time - The.gameLogic.GameStartedTime));

        LogTool(string.Format("{0}", UnityEngine.Application.loadedLevelName));

        // Shows the ping to the other network player: Network2 if the local player is Network1,
        // otherwise Network1.
        if(NetworkLogic.IsNetworkGame())
            LogTool(string.Format("{0} {1}", UnityEngine.Network.isServer ? "Server" : "Client", UnityEngine.Network.GetAveragePing(The.Players.Network1 == The.Players.Local ? The.Players.Network2.NetworkPlayer : The.Players.Network1.NetworkPlayer)));

        if(GlobalSetup.Cheats && The.Players.Local.Enemy != null)//PlayerClass
            LogTool(The.Players.Local.Enemy.Name + ":\n" + The.Players.Local.Enemy.GetResourceGenerationString());//PlayerClass

    }

    /// <summary>
    /// Works before the UI exists, since it skips the message when The.ui or messages is null. An
    /// empty channel falls back to the message text, and debug also writes to the Unity log.
    /// </summary>
    internal static void Log(string message, string channel = "", bool debug = true)
    {
        if(The.ui != null && The.ui.messages != null)
            The.ui.messages.Add(message, MessageKind.Tool, channel != string.Empty ? channel : message, 30, null);

        if(debug)
            UnityEngine.Debug.Log(message);
    }

    /// <summary>
    /// Unlike Log, this needs The.ui and its messages to exist.
    /// </summary>
    internal static void LogTool(string message)
    {
        The.ui.messages.Add(message, MessageKind.Tool, string.Empty, 0, null);
    }

    /// <summary>
    /// Null or empty text clears the goal, which is not instant. Otherwise the localized text is
    /// formatted with args, so a placeholder index beyond args makes string.Format throw.
    /// </summary>
    public void SetInstantGoal(string message, params object[] args)
    {
        if(string.IsNullOrEmpty(message))
        {
            ClearGoal();
        }
        else
        {
            gui.bottomPanel.SetGoal(string.Format(Localization.Localize(message), args), instant:true);
        }
    }

    public void ClearGoal()
    {
        gui.bottomPanel.SetGoal(string.Empty, instant:false);
    }

    public void SetGoal(string message, params object[] args)
    {
        if(string.IsNullOrEmpty(message))
        {
            ClearGoal();
        }
        else
        {
            gui.bottomPanel.SetGoal(string.Format(Localization.Localize(message), args), instant:false);
        }
    }

    /// <summary>
    /// Passes the text through unchanged, with false as the third argument to SetGoal.
    /// </summary>
    public void SetGoalUntranslated(string message, bool instant = false)
    {
        gui.bottomPanel.SetGoal(message, instant, false);
    }

    public void SetGoalTemp(string tmpMessage, bool bounce = true)
    {
        gui.bottomPanel.SetGoalTemp(tmpMessage, bounce);
    }

    /// <summary>
    /// Any previous render texture and its NGUI display are released first. Above 1, the main
    /// camera (and the FX camera) render into a smaller texture shown stretched to full screen: at
    /// 1920×1080 and scale 2 that is 960×540 with a 24-bit depth buffer. A scale of 1 or less
    /// renders straight to the screen.
    /// </summary>
    public void SetCameraScale(float scale)
    {
        if(CameraScale == scale)
            return;

        CameraScale = scale;

        if(RenderTexture != null)
        {
            RenderTexture.Release();
            RenderTexture = null;
        }

        if(halfCameraTexture != null)
        {
            NGUITools.Destroy(halfCameraTexture.gameObject);
            halfCameraTexture = null;
        }

        if(scale > 1)
        {
            RenderTexture = new UnityEngine.RenderTexture((int)(UnityEngine.Screen.width/scale), (int)(UnityEngine.Screen.height/scale), 24);
            UnityEngine.Camera.main.targetTexture = RenderTexture;

            if(cameraFX != null)
                cameraFX.targetTexture = RenderTexture;

            halfCameraTexture = NGUITools.AddChild<UITexture>(GuiBase.GuiCamera.gameObject);
            halfCameraTexture.mainTexture = RenderTexture;
            halfCameraTexture.transform.localPosition = new UnityEngine.Vector2(0, 0);
            halfCameraTexture.transform.localScale = new UnityEngine.Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);

            // With cinematic lines enabled, the FX camera goes back to rendering directly to the
            // screen.
            if(The.gameLogic.gui.cinematic.cinematicEnabled && cameraFX != null)
                cameraFX.targetTexture = null;
        }
        else
        {
            UnityEngine.Camera.main.targetTexture = null;
            
            if(cameraFX != null)
                cameraFX.targetTexture = null;
        }
    }

    public UnityEngine.Ray MinimapPointToRay(UnityEngine.Vector2 position)
    {
        // Needs CreateMininamp to have run first, since MinimapCamera is null until then.
        return MinimapCamera.ScreenPointToRay(position);
    }

    /// <summary>
    /// Instantiates the minimap camera prefab, takes its Minimap component and starts it;
    /// MinimapEnabled and MinimapPointToRay work only after this.
    /// </summary>
    internal void CreateMininamp()
    {
        MinimapCamera = InstantiatePrefab("MinimapCamera").camera;
        minimap = MinimapCamera.GetComponent<Minimap>();
        minimap.ManualStart();
    }

    public static bool IsMinimapArea(UnityEngine.Vector2 screenPosition)
    {
        return Minimap.MinimapArea.Contains(Utils.PixelToScreen(screenPosition));
    }

    public bool GuiElementIsBlocked(UnityEngine.GameObject go)
    {
        // While gui input is blocked during an animation, every object except the one being
        // animated counts as blocked.
        return gui.inputBlocked && The.gameLogic.gui.currentAnimateObject != null && go != The.gameLogic.gui.currentAnimateObject;
    }

    bool InputIsBlocked()
    {
        // Input counts as blocked in cinematic mode, or while gui input is blocked and an animated
        // object exists.
        return The.ui.CinematicMode || (gui.inputBlocked && gui.currentAnimateObject != null);
    }
}
