/*
 * Builds and drives the in-game interface: header panels, bottom panel, in-game menu, aim marker,
 * tutorial arrows, price popups, end-of-game screens and the per-slot build and upgrade widgets.
 * ManualStart runs first and creates the aim marker and the menu. OnGameStartGui later reads
 * GameLogic, builds the rest of the interface and registers ResizeScreen with the ScreenManager.
 * The lists smallUpgradeButtons and smallBuildPanels, and the resourceListeners map, are what the
 * resize, hide/show and resource-notification methods walk. The selection fields on The.ui are
 * filled by FindClosestBuildingAndSlot and then read by the IMGUI spin-button drawers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameGUI: Script
{
    public Cinematic cinematicPrefab;
    /// <summary>
    /// Created once, in AddInGameObjects, under the centre panel and kept inactive. Later calls
    /// reuse it instead of adding a second copy.
    /// </summary>
    internal Cinematic cinematic;

	public LoseScreen LoseScreenPrefab;
    public WinScreen WinScreenPrefab;
    public WinScreenNew WinScreenNewPrefab;
    public PreloseScreen PreloseScreenPrefab;
    public SkillPickPanel SkillPickPanelPrefab;
    public SmallUpgradeButton SmallUpgradeButtonPrefab;
    public SmallBuildPanel SmallBuildPanelPrefab;
    public IngameMenu IngameMenuPrefab;
    /// <summary>
    /// Set by OnGameStartGui from GetShowBuildingsAndUpgradesButton. AddInGameObjects reads it to
    /// decide whether to add the build header and move the resource header down.
    /// </summary>
    internal bool ShowBuildingsUpgradesButtons = false;
    internal Transform headerPanelLeft;
    public BottomPanel BottomPanelPrefab;
    internal BottomPanel bottomPanel;
    internal IngameMenu ingameMenu;
    protected Transform priceCostPrefab;
    private UILabel userCrystalResource;
    private UISprite userPauseSprite;
    private UILabel userWoodResource;
    private UILabel userGoldResource;
    internal LogButton logButton;
    private GameObject buttonBuild;

    /// <summary>
    /// Walked in NotifyResourcesGathered, AnimateUpgradeIcon and ReorderUpgradebuttons. A button's
    /// list position becomes its buttonIndex.
    /// </summary>
    internal List<SmallUpgradeButton> smallUpgradeButtons = new List<SmallUpgradeButton>();
    /// <summary>
    /// Filled by CreateBuildingSpawnListener. Resize, hide/show, redraw and resource notifications
    /// all reach the build panels through this list.
    /// </summary>
    internal List<SmallBuildPanel> smallBuildPanels = new List<SmallBuildPanel>();
    private GameLogic logic;

    internal bool ShowShortcuts
    {
        // Defaults to shown (1) when the preference has never been written. Any non-zero stored
        // value counts as on.
        get { return PlayerPrefs.GetInt("ShowShortcuts", 1) != 0; }
        set
        {
            PlayerPrefs.SetInt("ShowShortcuts", value ? 1 : 0);
            // Saved right away, so the choice persists even if the game exits before Unity's own
            // save.
            PlayerPrefs.Save();
        }
    }

    private Transform aimPoint;

    /// <summary>
    /// Must run before Update, which moves aimPoint every frame once the game has started. The aim
    /// marker begins inactive and Update switches it on.
    /// </summary>
    internal void ManualStart()
    {
        GuiBase.CheckOrAddUIRoot();
        priceCostPrefab = Resources.Load("PriceCost", typeof(Transform)) as Transform;
        aimPoint = Instantiate(Resources.Load("AimPoint/AimPoint", typeof (Transform))) as Transform;
        aimPoint.gameObject.SetActive(false);

        CreateMenuButton();
    }

    /// <summary>
    /// Returns true as soon as one of three things is found. First, a building spawn holds a
    /// building owned by the local player that allows an upgrade. Second, a spawn that already
    /// holds a building is open for the local player to build on. Third, GameLogic reports any
    /// allowed buildings from slots. Spawns with no building are skipped by both checks inside the
    /// loop.
    /// </summary>
    internal bool GetShowBuildingsAndUpgradesButton()
    {
        var showBuildingsUpgradesButtons = false;
        foreach (var buildingSpawn in The.gameLogic.buildingSpawns)
        {
            var building = buildingSpawn.building;
            if (building != null && building.attackable.player == The.Players.Local &&
                building.IsAllowedToUpgrade())
            {
                showBuildingsUpgradesButtons = true;
                break;
            }
            if (building == null || !buildingSpawn.IsAllowedToBuid(The.Players.Local))
                continue;
            showBuildingsUpgradesButtons = true;
            break;
        }
        if (The.gameLogic != null && The.gameLogic.GetAllowedBuildingsFromSlots().Any())
            showBuildingsUpgradesButtons = true;
        return showBuildingsUpgradesButtons;
    }

    /// <summary>
    /// Runs at game start. It stores GameLogic and builds the in-game widgets. It then hooks
    /// ResizeScreen into the ScreenManager and forces one resize, so every panel takes the current
    /// screen size before the first real change.
    /// </summary>
    public void OnGameStartGui()
    {
        logic = The.gameLogic;
        if (logic != null)
        {
            ShowBuildingsUpgradesButtons = GetShowBuildingsAndUpgradesButton();
            AddInGameObjects();
        }
        The.gameLogic.GetComponent<ScreenManager>().onScreenSizeChanged = ResizeScreen;
        The.gameLogic.GetComponent<ScreenManager>().ResizeScreen();
        The.ui.minimap.minimapPanel.UpdateSwitches();
    }

    internal void NotifyResearchedTier()
    {
        bottomPanel.NotifyResearchedTier();
    }

    public void SetLogText(string message)
    {
        if (logButton != null)
            logButton.SetLogText(message);
    }

    /// <summary>
    /// Relies on CreateMenu having built ingameMenu. Closes the menu when it is open, otherwise
    /// plays its opening animation.
    /// </summary>
    internal void ToggleIngameMenu()
    {
        if (ingameMenu.IsActive())
            ingameMenu.Close();
        else
            ingameMenu.StartAnimation();
    }

    private Transform fullscreenButton;
    private Transform SoundOnOffButton;

    /// <summary>
    /// Switches the header button's sprite so it shows the action the next click performs:
    /// "minimize" while fullscreen, "maximize" while windowed. Does nothing until AddInGameObjects
    /// has found the button.
    /// </summary>
    private void SyncFullScreen()
    {
        if (fullscreenButton != null)
        {
            if (Screen.fullScreen)
                fullscreenButton.FindChild("Background").GetComponent<UISprite>().spriteName = "minimize";
            else
                fullscreenButton.FindChild("Background").GetComponent<UISprite>().spriteName = "maximize";
        }
    }

    /// <summary>
    /// Adds the cinematic and bottom panel, then both resource headers with their fullscreen and
    /// sound buttons. When ShowBuildingsUpgradesButtons is set, it also adds the build header and
    /// top panel. bottomPanel.ManualStart runs straight after creation because ResizeScreen and the
    /// notify methods use the panel.
    /// </summary>
    private void AddInGameObjects()
    {
        if (cinematic == null)
        {
            cinematic = NGUITools.AddChild(GuiBase.PanelCenter, cinematicPrefab.gameObject).GetComponent<Cinematic>();
            cinematic.transform.localPosition = new Vector3(0f, 0f, -30f);
            NGUITools.SetActive(cinematic.gameObject, false);
        }
        this.bottomPanel = NGUITools.AddChild(GuiBase.PanelCenter, BottomPanelPrefab.gameObject).GetComponent<BottomPanel>();
        this.bottomPanel.ManualStart();

        // resources left part
        var prefabResourceLeft = Resources.Load("ui/HeaderPanelResourcesLeft", typeof(Transform)) as Transform;
        var left = NGUITools.AddChild(GuiBase.PanelTopLeft, prefabResourceLeft.gameObject).transform;
        left.localPosition = new Vector3(0f, -90f, 0f);

        // resources right part
        var prefabResourceRight = Resources.Load("ui/HeaderPanelResourcesRight", typeof (Transform)) as Transform;
        var right = NGUITools.AddChild(GuiBase.PanelTopRight, prefabResourceRight.gameObject).transform;
        right.localPosition = new Vector3(0f, -90f, 0f);

        if (ShowBuildingsUpgradesButtons)
        {
            // With build buttons shown, the right resource header moves from -90 to -167 to make
            // room for HeaderPanelRight, which is added to the same top-right panel below. Outside
            // the campaign the gold counter is hidden as well.
            right.localPosition = new Vector3(0f, -167f, 0f);
            if (Session.GameType != GameType.Campaign)
                NGUITools.SetActive(right.FindChild("ResourceListenerGold").gameObject, false);
        }


        fullscreenButton = right.FindChild("MaximizeMinimizeButton");
        SoundOnOffButton = right.FindChild("SoundOnOffButton");

        UIEventListener.Get(fullscreenButton.gameObject).onClick = delegate(GameObject go)
        {
            Utils.ToggleScreen();
        };

        UIEventListener.Get(SoundOnOffButton.gameObject).onClick = delegate(GameObject go)
        {
            // A music volume that was never stored counts as 0.5, so the first click mutes. Muting
            // sets both music and generic volume to 0. Unmuting restores music to 0.5 and generic
            // volume to 1.
            if (PlayerPrefs.GetFloat("MusicVolume", .5f) > 0)
            {
                Music.SetVolume(0);
                PlayerPrefs.SetFloat("MusicVolume", 0);
                PlayerPrefs.SetFloat("GenericVolume", 0);
                SoundOnOffButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-off";
            }
            else
            {
                Music.SetVolume(.5f);
                PlayerPrefs.SetFloat("MusicVolume", .5f);
                PlayerPrefs.SetFloat("GenericVolume", 1);
                SoundOnOffButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-on";
            }
        };

        SyncFullScreen();

        if (ShowBuildingsUpgradesButtons)
        {
            var prefabRight = Resources.Load("ui/HeaderPanelRight", typeof(Transform)) as Transform;
            // This local variable shadows the bottomPanel field. It holds the HeaderPanelRight
            // instance, whose ButtonBuild child toggles building mode.
            var bottomPanel = NGUITools.AddChild(GuiBase.PanelTopRight, prefabRight.gameObject).transform;
            // prefabResourceLeft is reused here to hold the HeaderPanelTop prefab.
            prefabResourceLeft = Resources.Load("ui/HeaderPanelTop", typeof(Transform)) as Transform;
            var headerPanelTop = NGUITools.AddChild(GuiBase.PanelTop, prefabResourceLeft.gameObject).transform;
            headerPanelTop.localPosition = new Vector3(0f, -42f, 0f);
            buttonBuild = bottomPanel.FindChild("ButtonBuild").gameObject;

            UIEventListener.Get(buttonBuild).onClick = delegate (GameObject go)
            {
                The.ui.toggleBuildingStatus();
            };
        }
    }

    private void CreateMenuButton()
    {
        var prefabLeft = Resources.Load("ui/HeaderPanelLeft", typeof(Transform)) as Transform;
        headerPanelLeft = NGUITools.AddChild(GuiBase.PanelTopLeft, prefabLeft.gameObject).transform;
        headerPanelLeft.localPosition = new Vector3(0f, 0f, 0f);

        CreateMenu();
    }

    /// <summary>
    /// The menu is instantiated inactive on the popup panel. The ConfigButton in the left header
    /// toggles it, so CreateMenuButton must add headerPanelLeft before this runs.
    /// </summary>
    private void CreateMenu()
    {
        ingameMenu = NGUITools.AddChild(GuiBase.PopupPanel, IngameMenuPrefab.gameObject).GetComponent<IngameMenu>();
        ingameMenu.gameObject.SetActive(false);

        UIEventListener.Get(headerPanelLeft.FindChild("ConfigButton").gameObject).onClick = delegate (GameObject go)
        {
            ToggleIngameMenu();
        };
    }

    /// <summary>
    /// Resets Session.RessurectMode to None and shows the pre-lose screen at z -40, in front of the
    /// centre panel content.
    /// </summary>
    internal void ShowRessurectScreen()
    {
        Session.RessurectMode = DefeatMode.None;
        var ressurectScreen = NGUITools.AddChild(GuiBase.PanelCenter, PreloseScreenPrefab.gameObject).GetComponent<PreloseScreen>();
        ressurectScreen.transform.localPosition = new Vector3(0f, 0f, -40f);
        ressurectScreen.StartAnimation();
    }
    /// <summary>
    /// Pauses the game, turns off camera effects and removes cinematic lines before choosing a
    /// result screen. In the campaign and network modes, a win returns a life unless the account
    /// has the premium enchant. A campaign win gets the detailed WinScreenNew, filled from the
    /// session's game info. Any other Win, and every Disconnected, gets WinScreen. Every remaining
    /// state gets LoseScreen, limited to the prepare/quit/restart actions passed in.
    /// </summary>
    internal void ShowVictoryOrDefeat(FinishState finishState, bool prepare, bool quit, bool restart)
    {
        The.gameLogic.PushPause(true, true);
        The.ui.cameraFX.enabled = false;
        if (cinematic != null) cinematic.RemoveCinematicLines();

        if (Session.GameType == GameType.Campaign || Session.GameType == GameType.Network)
        {
            if (Session.IntegrationService != null)
            {
                if (finishState == FinishState.Win)
                    if (!Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
                        Session.IntegrationService.ReturnLife();
            }
            else
                Debug.LogWarning("Integration service is null");
        }

        if (finishState == FinishState.Win && Session.GameType == GameType.Campaign)
        {
            var gameInfo = Session.sessionPlayer.gameInfo;
            var winScreenNew = NGUITools.AddChild(GuiBase.PanelCenter, WinScreenNewPrefab.gameObject).GetComponent<WinScreenNew>();
            winScreenNew.transform.localPosition = new Vector3(0,0,-40);
            winScreenNew.SetDifficulty(Session.sessionPlayer.DifficultyLevel);
            winScreenNew.SetStars(gameInfo.RewardStars, gameInfo.RewardStarsOld);
            winScreenNew.SetBuildings(gameInfo.NewBuildings);
            winScreenNew.SetUnits(gameInfo.NewMonsters);
            winScreenNew.SetSpells(gameInfo.NewSpells);
            winScreenNew.SetArtifacts(gameInfo.CollectedArtifacts);
            winScreenNew.SetBrokenArtifacts(gameInfo.BrokenArtifacts);
            winScreenNew.SetGold(gameInfo.TotalGold);
            // On continue, GameLogic quits first, then the session loads either the upgrade screen
            // or the next level.
            winScreenNew.SetAction(delegate
                                       {
                                           The.gameLogic.OnQuit();
                                           Session.sessionPlayer.LoadUpgradeScreenOrNextLevel();
                                       });
            winScreenNew.StartAnimation();
        }
        else
        {
			switch (finishState)
			{
				case FinishState.Win:
				case FinishState.Disconnected:
					var winScreen = NGUITools.AddChild(GuiBase.PanelCenter, WinScreenPrefab.gameObject).GetComponent<WinScreen>();
					// Non-campaign wins go to UpgradeScreen when the session allows it, and to
					// MainMenu otherwise.
					if (Session.sessionPlayer.CanShowUpgradeScreen())
						winScreen.SetNextScene("UpgradeScreen");
					else
						winScreen.SetNextScene("MainMenu");

					winScreen.SetFinishState(finishState);
					break;
				case FinishState.Lose:
				default:
					var loseScreen = NGUITools.AddChild(GuiBase.PanelCenter, LoseScreenPrefab.gameObject).GetComponent<LoseScreen>();
					loseScreen.SetAllowedActions(prepare, quit, restart);
					break;
			}
        }
    }

    /// <summary>
    /// Registered as the ScreenManager's resize callback in OnGameStartGui. It refreshes the GUI
    /// scale factor before the dependent widgets lay themselves out again. bottomPanel is used
    /// without a null check, so AddInGameObjects must already have run.
    /// </summary>
    public void ResizeScreen(Vector2 newScreenSize, bool isFullscreen)
    {
        GuiBase.UpdateResizeKoef();
        if (ingameMenu != null)
            ingameMenu.SyncFullScreen();
        if (cinematic != null)
            cinematic.ResizeLines();
        bottomPanel.ResizeScreen();
        if (The.ui.minimap != null)
            The.ui.minimap.ResizeScreen();
        if (logic != null)
            The.ui.OnResizeScreen();

        if(hpListener != null) hpListener.Resize();

        foreach (SmallBuildPanel panel in smallBuildPanels)
        {
            panel.SetPanelPositionAndSize();
        }

        SyncFullScreen();
    }

    /// <summary>
    /// Slides the three top panels off screen over 0.2 s, disables build panels and the minimap,
    /// and switches uiStatus to RemovedGameGui. The previous status is saved in prevStatus so
    /// ShowGameGUI can restore it.
    /// </summary>
    public void HideGameGUI()
    {
        bottomPanel.HideGameGUI();
        float time = 0.2f;
        TweenPosition.Begin(GuiBase.PanelTopLeft, time, new Vector3(-200, 0, 0));
        TweenPosition.Begin(GuiBase.PanelTopRight, time, new Vector3(200, 0, 0));
        TweenPosition.Begin(GuiBase.PanelTop, time, new Vector3(0, 200, 0));
        foreach (SmallBuildPanel panel in smallBuildPanels)
        {
            panel.DisablePanel();
        }
        The.ui.MinimapEnabled = false;

        prevStatus = The.ui.uiStatus;
        The.ui.uiStatus = UIStatus.RemovedGameGui;

        GUI.enabled = false;
    }

    /// <summary>
    /// Does nothing while a cinematic is running. Otherwise it tweens the panels back over 0.1 s
    /// and re-enables the build panels and minimap. The saved status is restored once and
    /// prevStatus is reset to Null, so a second call cannot overwrite uiStatus with a stale value.
    /// </summary>
    public void ShowGameGUI()
    {
        if (cinematic != null && cinematic.cinematicEnabled) return;
        bottomPanel.ShowGameGUI();
        TweenPosition.Begin(GuiBase.PanelTopLeft, 0.1f, new Vector3(0, 0, 0));
        TweenPosition.Begin(GuiBase.PanelTopRight, 0.1f, new Vector3(0, 0, 0));
        TweenPosition.Begin(GuiBase.PanelTop, 0.1f, new Vector3(0, 0, 0));
        foreach (SmallBuildPanel panel in smallBuildPanels)
        {
            panel.EnablePanel();
        }

        The.ui.MinimapEnabled = true;

        if (prevStatus != UIStatus.Null)
        {
            The.ui.uiStatus = prevStatus;
            prevStatus = UIStatus.Null;
        }
    }

    public void ResearchWindowTiers()
    {
    }

    /// <summary>
    /// Checks every spawn and returns the last one in buildingSpawns order that is enabled, open to
    /// the local player, allows this role right now and is visible to the local player. Returns
    /// null when none qualifies.
    /// </summary>
    internal Slot GetBuildingSlotForBuildingKind(BuildingRole buildingRole)
    {
        Slot selectSlot = null;
        foreach (BuildingSpawn buildingSpawn in The.gameLogic.buildingSpawns)
        {
            if (!buildingSpawn.slot.Enabled)continue;
            if (!buildingSpawn.IsAllowedToBuid(The.Players.Local)) continue;
            if (!buildingSpawn.IsAllowedToBuidNow(buildingRole, The.Players.Local)) continue;
            if (!The.Players.Local.Vision.IsVisible(buildingSpawn.transform.position)) continue;
            selectSlot = buildingSpawn.slot;
        }
        return selectSlot;
    }

    /// <summary>
    /// While the local hero is alive and has a target, the aim marker sits at the target's hit
    /// point plus its damage-zone offset. The start animation plays once, only on the frame the
    /// marker is switched on, and the looping animation is queued after it.
    /// </summary>
    void Update()
    {
        if (!The.gameLogic.GameStarted) return;
        if (Monster.IsAlive(The.Players.Local.Hero) && The.Players.Local.Hero.CurrentTarget != null)
        {
            aimPoint.transform.position = The.Players.Local.Hero.CurrentTarget.hitTarget.transform.position + The.Players.Local.Hero.CurrentTarget.damageZoneOffset;
            if (!aimPoint.gameObject.activeInHierarchy)
            {
                aimPoint.gameObject.SetActive(true);
                aimPoint.animation.Play("AimPointStartAnimation");
                aimPoint.animation.PlayQueued("AimPointAnimation");
            }
        }
        else
        {
            aimPoint.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keyed by resource type. AnimateResource takes the first listener registered for a type as
    /// the tutorial arrow's target, so that list must not be empty.
    /// </summary>
    internal Map<ResourceType, Vector2> resourcePositions = new Map<ResourceType, Vector2>();
    internal Map<ResourceType, List<IResourcesListener>> resourceListeners = new Map<ResourceType, List<IResourcesListener>>();

    /// <summary>
    /// Asks every registered resource listener, of every type, to redraw its value.
    /// </summary>
    public void DrawResources()
    {
        foreach (KeyValuePair<ResourceType, List<IResourcesListener>> pair in resourceListeners)
        {
            foreach (IResourcesListener listener in pair.Value)
                listener.UpdateResources();
        }
    }

    /// <summary>
    /// The camera's screen point is scaled by CameraScale, z included, so results are in the GUI's
    /// scaled coordinates and not raw pixels.
    /// </summary>
    internal Vector3 WorldToScreenPoint(Vector3 vector3)
    {
        return Camera.main.WorldToScreenPoint(vector3) * The.ui.CameraScale;
    }

    internal Vector3 ScreenToWorldPoint(Vector3 vector3)
    {
        return Camera.main.ScreenToWorldPoint(vector3);
    }

    /// <summary>
    /// A null transform is ignored. Otherwise the camera follows the transform and it becomes the
    /// current selection.
    /// </summary>
    internal void GoToClosestAny(Transform closestBuilding = null)
    {
        if (closestBuilding != null)
        {
            The.ui.CameraFollow(closestBuilding, 1f, 2f);
            The.ui.CurrentSelectedBuilding = closestBuilding;
        }
    }

    /// <summary>
    /// Works only in BuildingMode, and first clears the left, right and first targets. Candidates
    /// are the local player's non-main buildings whose slot is visible, plus empty slots that can
    /// be built on. Each candidate's screen x against the screen centre decides its side. On a
    /// side, the candidate nearest in world x wins. Example: centre 640, A at screen x 900 and
    /// world x 12, B at screen x 1000 and world x 20; right becomes A. A candidate exactly at the
    /// centre goes to neither side.
    /// </summary>
    internal void FindClosestBuildingAndSlot()
    {
        if (The.ui.uiStatus == UIStatus.BuildingMode)
        {
            The.ui.closestBuildingOrSlotLeft = null;
            The.ui.closestBuildingOrSlotRight = null;
            The.ui.firstBuildingOrSlot = null;
            foreach (BuildingSpawn i in The.gameLogic.buildingSpawns)
            {
                Building j = i.building;
                if (j != null && j.buildingRole != BuildingRole.Main && j.attackable.player == The.Players.Local)
                {
                    if (!The.Players.Local.Vision.IsVisible(i.slot.transform.position))
                    {
                        continue;
                    }

                    // Projects the health bar's position, not the building's base, and flips y
                    // into a top-left origin. Only x is then compared with the centre.
                    Vector3 pos = WorldToScreenPoint(j.transform.position + j.healthBar.attackable.config.HealthBarOffset);
                    pos.y = GuiBase.screenHeight - pos.y;
                    if (The.ui.CurrentSelectedBuilding != j.transform && pos.x > GuiBase.screenCenterX)
                    {
                        if (The.ui.closestBuildingOrSlotRight == null) The.ui.closestBuildingOrSlotRight = j.transform;
                        else if (The.ui.closestBuildingOrSlotRight.position.x > j.transform.position.x)
                            The.ui.closestBuildingOrSlotRight = j.transform;
                    }
                    if (The.ui.CurrentSelectedBuilding != j.transform && pos.x < GuiBase.screenCenterX)
                    {
                        if (The.ui.closestBuildingOrSlotLeft == null) The.ui.closestBuildingOrSlotLeft = j.transform;
                        else if (The.ui.closestBuildingOrSlotLeft.position.x < j.transform.position.x)
                            The.ui.closestBuildingOrSlotLeft = j.transform;
                    }

                    // firstBuildingOrSlot is the leftmost candidate in world x when the local
                    // player's default direction is Right, and the rightmost when it is Left.
                    switch (The.Players.Local.DefaultDirection)
                    {
                        case GraphDirection.Right:
                            if (The.ui.firstBuildingOrSlot == null || The.ui.firstBuildingOrSlot.position.x > j.transform.position.x)
                                The.ui.firstBuildingOrSlot = j.transform;
                            break;
                        case GraphDirection.Left:
                            if (The.ui.firstBuildingOrSlot == null || The.ui.firstBuildingOrSlot.position.x < j.transform.position.x)
                                The.ui.firstBuildingOrSlot = j.transform;
                            break;
                    }
                }
                // if there is nothing on slot and slot is not blocked and available for building, add it
                else if (j == null && i.slot.CanBuildOnSlotAny())
                {
                    // For empty slots, the guards and comparisons use the spawn's transform, but
                    // the stored value is the slot's transform.
                    Vector3 pos = WorldToScreenPoint(i.transform.position);
                    pos.y = GuiBase.screenHeight - pos.y;
                    if (The.ui.CurrentSelectedBuilding != i.transform)
                    {
                        if (pos.x > GuiBase.screenCenterX)
                        {
                            if (The.ui.closestBuildingOrSlotRight == null || The.ui.closestBuildingOrSlotRight.position.x > i.transform.position.x)
                                The.ui.closestBuildingOrSlotRight = i.slot.transform;
                        }
                        if (pos.x < GuiBase.screenCenterX)
                        {
                            if (The.ui.closestBuildingOrSlotLeft == null || The.ui.closestBuildingOrSlotLeft.position.x < i.transform.position.x)
                                The.ui.closestBuildingOrSlotLeft = i.slot.transform;
                        }

                        switch (The.Players.Local.DefaultDirection)
                        {
                            case GraphDirection.Right:
                                if (The.ui.firstBuildingOrSlot == null || The.ui.firstBuildingOrSlot.position.x > i.transform.position.x)
                                    The.ui.firstBuildingOrSlot = i.slot.transform;
                                break;
                            case GraphDirection.Left:
                                if (The.ui.firstBuildingOrSlot == null || The.ui.firstBuildingOrSlot.position.x < i.transform.position.x)
                                    The.ui.firstBuildingOrSlot = i.slot.transform;
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses IMGUI, so it must be called from OnGUI. The selection is recomputed before drawing.
    /// Each button is 70x220, 80 px in from its screen edge and centred vertically. At width 1280,
    /// the right button's x is 1280 - 70 - 80 = 1130. A click moves the camera to that side's
    /// target.
    /// </summary>
    internal void DrawBuildingOrUpgradesSpinButtons()
    {

        FindClosestBuildingAndSlot();

        GUIStyle fadebutton = GUI.skin.GetStyle("transparentbutton");

        if (The.ui.closestBuildingOrSlotLeft != null && GUI.Button(new Rect(80, GuiBase.screenCenterY - 110, 70, 220), PrefabLibrary.GetFace("left"), fadebutton))
            GoToClosestAny(The.ui.closestBuildingOrSlotLeft.transform);
        if (The.ui.closestBuildingOrSlotRight != null && GUI.Button(new Rect(GuiBase.screenWidth - 70 - 80, GuiBase.screenCenterY - 110, 70, 220), PrefabLibrary.GetFace("right"), fadebutton))
            GoToClosestAny(The.ui.closestBuildingOrSlotRight.transform);
    }

    /// <summary>
    /// Same layout as DrawBuildingOrUpgradesSpinButtons, but it reads ClosestSlotLeft and
    /// ClosestSlotRight from The.ui.
    /// </summary>
    internal void DrawUpgradeSpinButtons()
    {
        FindClosestBuildingAndSlot();

        GUIStyle fadebutton = GUI.skin.GetStyle("transparentbutton");

        if (The.ui.ClosestSlotLeft != null)
            if (GUI.Button(new Rect(80, GuiBase.screenCenterY - 110, 70, 220), PrefabLibrary.GetFace("left"), fadebutton))
                GoToClosestAny(The.ui.ClosestSlotLeft.transform);
        if (The.ui.ClosestSlotRight != null)
            if (GUI.Button(new Rect(GuiBase.screenWidth - 70 - 80, GuiBase.screenCenterY - 110, 70, 220), PrefabLibrary.GetFace("right"), fadebutton))
                GoToClosestAny(The.ui.ClosestSlotRight.transform);
    }

    /// <summary>
    /// Same layout again, reading closestBuildingLeft and closestBuildingRight from The.ui.
    /// </summary>
    internal void DrawBuildingSpinButtons()
    {
        FindClosestBuildingAndSlot();

        GUIStyle fadebutton = GUI.skin.GetStyle("transparentbutton");

        if (The.ui.closestBuildingLeft != null)
            if (GUI.Button(new Rect(80, GuiBase.screenCenterY - 110, 70, 220), PrefabLibrary.GetFace("left"), fadebutton))
                GoToClosestAny(The.ui.closestBuildingLeft.transform);
        if (The.ui.closestBuildingRight != null)
            if (GUI.Button(new Rect(GuiBase.screenWidth - 70 - 80, GuiBase.screenCenterY - 110, 70, 220), PrefabLibrary.GetFace("right"), fadebutton))
                GoToClosestAny(The.ui.closestBuildingRight.transform);
    }

    public void OnPause()
    {
        if (userPauseSprite != null)
            userPauseSprite.color = new Color(255f, 0f, 0f);
    }

    public void OnUnpause()
    {
        if (userPauseSprite != null)
            userPauseSprite.color = new Color(255f, 255f, 255f);
    }

    /// <summary>
    /// Fans a resource change out to the bottom panel, every upgrade button and every build panel,
    /// then redraws the resource counters.
    /// </summary>
    public void NotifyResourcesGathered()
    {
        bottomPanel.NotifyResourcesGathered();
        foreach (SmallUpgradeButton listener in smallUpgradeButtons)
            listener.NotifyResourcesGathered();
        foreach (SmallBuildPanel listener in smallBuildPanels)
            listener.NotifyResourcesGathered();
        DrawResources();
    }

    public void AnimateTierUI(bool start, bool blocker = false)
    {
        TutorialAnimateObject(start, new Vector3(0f, 0f, 0f), bottomPanel.tierButton.gameObject, Vector2.zero, blocker);
    }

    public void AnimateMonsterUI(MonsterKind monster, bool start, bool blocker = false)
    {
        AbilityButton abilityButton = bottomPanel.GetMatchMonsterKindButton(monster);
        if (abilityButton)
        {
            AnimateAbilityButton(start, abilityButton, blocker);
        }
    }

    public void AnimateSpellUI(SpellKind spell, bool start, bool blocker = false)
    {
        AbilityButton abilityButton = bottomPanel.GetMatchSpellKindButton(spell);
        if (abilityButton)
        {
            AnimateAbilityButton(start, abilityButton, blocker);
        }
    }

    private void AnimateAbilityButton(bool start, AbilityButton abilityButton, bool blocker)
    {
        GameObject go = abilityButton.gameObject;
        TutorialAnimateObject(start, new Vector3(0f, 0f, 0f), go, Vector2.zero, blocker);
    }

    public void AnimateBuildIcon(bool show, bool blocker = false)
    {
    }

    /// <summary>
    /// Wood and Crystal keep a zero offset and a 270-degree arrow. Gold moves the arrow 280 units
    /// left and turns it to 90 degrees.
    /// </summary>
    public void AnimateResource(ResourceType resourceType, bool show, bool blocker)
    {
        Vector2 pos = Vector2.zero;
        Vector3 arrowAngle = new Vector3(0f, 0f, 270f);
        switch (resourceType)
        {
            case ResourceType.Wood:
                break;
            case ResourceType.Crystal:
                break;
            case ResourceType.Gold:
                pos = new Vector2(-280f, 0f);
                arrowAngle = new Vector3(0f, 0f, 90f);
                break;
        }
        IResourcesListener listener = resourceListeners[resourceType][0];

        TutorialAnimateObject(show, arrowAngle, listener.GetGameObject(), pos, blocker);
    }

    /// <summary>
    /// Points at the role's button on the first build panel bound to this spawn. When no panel
    /// matches, it logs a warning instead.
    /// </summary>
    public void AnimateSpawnButton(BuildingSpawn buildingSpawn, BuildingRole role, bool show, bool blocker)
    {
        foreach (var smallBuildPanel in smallBuildPanels)
        {
            if (smallBuildPanel.BuildingSpawn == buildingSpawn)
            {
                TutorialAnimateObject(show, new Vector3(0f, 0f, 180f), smallBuildPanel.GetSmallBuildButton(role).gameObject, Vector3.zero, blocker);
                return;
            }
        }
        Debug.LogWarning("No button found " + role);
    }

    /// <summary>
    /// When showing, only the first button bound to this spawn gets an arrow. When hiding, the loop
    /// goes on, so every matching button has its arrow cleared.
    /// </summary>
    public void AnimateUpgradeIcon(BuildingSpawn spawn, bool start, bool blocker = false)
    {
        foreach (SmallUpgradeButton upgradeButton in smallUpgradeButtons)
        {
            if (upgradeButton.buildingSpawn == spawn)
            {
                TutorialAnimateObject(start, new Vector3(0f, 0f, 180f), upgradeButton.gameObject, Vector2.zero, blocker);
                if(start) return;
            }
        }
    }

    /// <summary>
    /// The last object given a tutorial arrow. Hiding with a null object falls back to it.
    /// </summary>
    internal GameObject currentAnimateObject;
    internal bool inputBlocked;

    internal HPListener hpListener;
    internal EnergyListener energyListener;
    /// <summary>
    /// Starts as Normal. It is set to Null only after ShowGameGUI restores it, which marks that
    /// nothing is left to restore.
    /// </summary>
    private UIStatus prevStatus = UIStatus.Normal;

    /// <summary>
    /// Showing adds one arrow to the object, and a fade blocker too when asked, or moves an arrow
    /// that is already there. Instances are found by Unity's "(Clone)" name suffix, so a second
    /// show reuses the arrow rather than adding another. Hiding always clears inputBlocked. It then
    /// removes the arrow and, only when an arrow was found, the fade as well.
    /// </summary>
    public void TutorialAnimateObject(bool show, Vector3 arrowAngle, GameObject animateObject, Vector2 offset, bool blocker = true)
    {
        if (show)
        {
            if (animateObject != null)
            {
                var currentGo = animateObject.transform.FindChild("TutorialArrowAbilities(Clone)");
                Transform goTransform;
                if (currentGo == null)
                {
                    GameObject go = Resources.Load("ui/TutorialArrowAbilities") as GameObject;
                    if (blocker)
                    {
                        GameObject fadeOut = Resources.Load("ui/BackFade") as GameObject;

                        inputBlocked = true;
                        // The layer is set on the loaded prefab before instantiation so the new
                        // copy is drawn by the same UI camera as its target.
                        fadeOut.gameObject.layer = animateObject.gameObject.layer;
                        Transform backPanel = NGUITools.AddChild(animateObject.gameObject, fadeOut).transform;
                        backPanel.gameObject.layer = animateObject.gameObject.layer;
                        // Scaled to 5000 with an enabled collider so it covers the screen and
                        // catches clicks. Depth -10 and z 1 keep it behind the target and the
                        // arrow.
                        backPanel.localScale = new Vector2(5000f, 5000f);
                        backPanel.localPosition = new Vector3(0f, 0f, 1f);
                        backPanel.collider.enabled = true;
                        backPanel.GetComponent<UISprite>().depth = -10;
                        TweenAlpha.Begin(backPanel.gameObject, 1f, .5f).from = 0f;
                    }
                    go.layer = animateObject.gameObject.layer;
                    goTransform = NGUITools.AddChild(animateObject.gameObject, go).transform;
                    goTransform.transform.localEulerAngles = arrowAngle;
                }
                else
                {
                    goTransform = currentGo;
                }
                goTransform.transform.localPosition = offset;
                // z -50 keeps the arrow in front of its target, whether it is new or reused.
                goTransform.transform.localPosition += new Vector3(0f, 0f, -50f);
                currentAnimateObject = animateObject;
            }
        }
        else
        {
            inputBlocked = false;
            if (animateObject == null)
                animateObject = currentAnimateObject;
            if (animateObject != null)
            {
                Transform go = animateObject.transform.FindChild("TutorialArrowAbilities(Clone)");
                if (go != null)
                {
                    Destroy(go.gameObject);
                    Transform back = animateObject.transform.FindChild("BackFade(Clone)");
                    if (back != null)
                    {
                        Destroy(back.gameObject);
                    }
                }
            }
            currentAnimateObject = null;
        }
    }

    /// <summary>
    /// Skipped below Simple quality. It lists each non-zero, non-energy cost on its own line. For
    /// example, 50 gold gives "-50 [gold]". The label drifts to y = directionY and fades from
    /// opaque to clear over 3 s, when the object is destroyed. A zero position is the same as
    /// leaving it out: the popup stays where the prefab places it.
    /// </summary>
    public void AnimatePrice(GameResources cost, int directionY, Vector3 position = new Vector3())
    {
        if (!QualityDetection.IsAtleast(Quality.Simple))
        {
            return;
        }
        Transform price = NGUITools.AddChild(GuiBase.PanelCenterNoResize, priceCostPrefab.gameObject).transform;
        price.FindChild("Label").GetComponent<TweenPosition>().to = new Vector3(24f, directionY, -20f);

        var sb = new System.Text.StringBuilder(128);

        int height = 0;
        foreach (var i in cost)
        {
            if (i.Value != 0 && i.Key != ResourceType.Energy)
            {
                sb.AppendLine("-" + i.Value + " [" + i.Key.ToString().ToLower() + "]");
                ++height;
            }
        }
        price.FindChild("Label").GetComponent<UILabel>().text = sb.ToString();
        var tween = TweenAlpha.Begin(price.gameObject, 3f, 0f);
        tween.from = 1f;
        if (position != new Vector3()) {
            price.position = position;
        }
        Destroy(price.gameObject, 3f);
    }

    /// <summary>
    /// Non-main buildings get a new upgrade button on the minimap panel. The main building reuses
    /// the bottom panel's tier button. The icon name is the building kind in lower case plus
    /// "-building-icon16".
    /// </summary>
    public IBuildingStateListener CreateBuildingButtonListener(BuildingKind buildingKind, BuildingSpawn buildingSpawn, Building building)
    {
        string icon = buildingKind.ToString().ToLower() + "-building-icon16";

        SmallUpgradeButton button = null;
        if (building.buildingRole != BuildingRole.Main)
        {
            button = NGUITools.AddChild(The.ui.minimap.minimapPanel.gameObject, SmallUpgradeButtonPrefab.gameObject).GetComponent<SmallUpgradeButton>();
        }
        else
        {
            button = bottomPanel.tierButton;
        }
        button.SetIcon(icon);
        button.ResetCooldown();
        button.SetBuildingSpawn(buildingSpawn, building);
        smallUpgradeButtons.Sort((x, y) =>
                                     {
                                         // Compares world x scaled by 10 and cut to int. For
                                         // example, x 1.25 against 1.2 gives (int)0.5 = 0, so
                                         // spawns under 0.1 units apart count as equal.
                                         var t = (int) (x.buildingSpawn.transform.position.x*10 - y.buildingSpawn.transform.position.x*10);
                                         return t;
                                     });
        button.SetInitialPosition();
        ReorderUpgradebuttons(false);
        return button;
    }

    /// <summary>
    /// Gives each upgrade button its list position as buttonIndex and repositions it. The default
    /// is immediate; passing false lets the button animate.
    /// </summary>
    internal void ReorderUpgradebuttons(bool immidiate = true)
    {
        for (int i = 0; i < smallUpgradeButtons.Count; i++)
        {
            var button = smallUpgradeButtons[i];
            button.buttonIndex = i;
            button.SetPosition(immidiate);
        }
    }

    /// <summary>
    /// Pauses outside network games and centres the camera on the hero. Any skill pick panels
    /// already open are terminated before a new one is shown, so only one is open, at 0.8 scale.
    /// </summary>
    public void ShowLevelupWindow(bool withParticles)
    {
        if (Session.GameType != GameType.Network && The.gameLogic != null)
            The.gameLogic.PushPause(false);

        The.ui.CameraFollowHero(The.Players.Local.Hero, 1f, 2f);
        foreach (SkillPickPanel skillPickPanel in FindObjectsOfType(typeof(SkillPickPanel)))
        {
            skillPickPanel.Terminate();
        }
        SkillPickPanel skillPickPanelGO = NGUITools.AddChild(GuiBase.PanelCenter, SkillPickPanelPrefab.gameObject).GetComponent<SkillPickPanel>();
        skillPickPanelGO.transform.localScale = Vector3.one * 0.8f;
        skillPickPanelGO.SetSessionPlayer(The.Players.Local.sessionPlayer);
        skillPickPanelGO.ManualStart(withParticles);
    }

    /// <summary>
    /// The panel is parented to the spawn and starts at the spawn's origin. Registering it in
    /// smallBuildPanels is what connects it to resize, hide/show and resource updates.
    /// </summary>
    public SmallBuildPanel CreateBuildingSpawnListener(BuildingSpawn buildingSpawn)
    {
        var smallBuildPanel = NGUITools.AddChild(buildingSpawn.gameObject, SmallBuildPanelPrefab.gameObject).GetComponent<SmallBuildPanel>();
        smallBuildPanels.Add(smallBuildPanel);
        smallBuildPanel.transform.localPosition = Vector3.zero;
        smallBuildPanel.SetBuildingSpawn(buildingSpawn);
        return smallBuildPanel;
    }

    public void UpdateSmallBuildPanels()
    {
        foreach (SmallBuildPanel smallBuildPanel in smallBuildPanels)
        {
            smallBuildPanel.DrawButtons();
        }
    }
    /// <summary>
    /// Requires AddInGameObjects to have found the fullscreen button. The arrow is turned 90
    /// degrees and shown without an input blocker.
    /// </summary>
    public void AnimateFullScreen(bool enable)
    {
        TutorialAnimateObject(enable, new Vector3(0f, 0f, 90f), fullscreenButton.gameObject, new Vector2(0, 0), false);
    }
}
