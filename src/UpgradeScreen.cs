/*
 * Sets up the upgrade and world map screen: Start registers prefabs, starts music, hooks screen
 * resizing, and then leaves for the main menu if there is no session player or integration
 * service. Otherwise it registers itself as the integration callback, creates the world map and
 * unlock panel once, and refreshes the resource displays. Resource changes reported through the
 * callback flow back into both child views, and a cheat handler is polled each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UpgradeScreen : Script, IntegrationCallback
{
    public List<PrefabConfig> prefabConfig;

    public Transform WorldMapPrefab;
    internal WorldMap worldMap;
    public WindowPanelUnlock WindowPanelUnlockPrefab;
    internal WindowPanelUnlock windowPanelUnlock;

    private void Start()
    {
        PrefabLibrary.Add(prefabConfig);
        Music.Play(MusicTrackKind.UpgradeScreen);
        Utils.ResetTimeScale();

        ScreenManager sManager = GetComponent<ScreenManager>();
        sManager.onScreenSizeChanged = new OnScreenSizeChange(ResizeScreen);

        GuiBase.CheckOrAddUIRoot();
        sManager.ResizeScreen();
      
        // Both checks return right after loading the main menu, so nothing below runs without a
        // session player and an integration service.
        if (Session.sessionPlayer == null)
        {
            Debug.LogError("Unlock screen sessionplayer = null");
            Application.LoadLevel("MainMenu");
            return;
        }
        
        if (Session.IntegrationService != null)
        {
            Session.IntegrationService.Init(this);
        }
        else
        {
            Debug.LogError("Unlock screen IntegrationService = null");
            Application.LoadLevel("MainMenu");
            return;
        }


        // The world map is wired to this screen and its friend list before ManualStart runs.
        if (worldMap == null)
        {            
            worldMap = NGUITools.AddChild(GuiBase.PanelCenterNoResize, WorldMapPrefab.gameObject).GetComponent<WorldMap>();
            worldMap.upgradeScreen = this;
            worldMap.friendList.SetMultiplayer(GetComponent<Multiplayer>());
            worldMap.friendList.SetPreChat();
            worldMap.friendList.worldMap = worldMap;
            worldMap.friendList.upgradeScreen = this;
            worldMap.ManualStart();
            worldMap.FadeOut();
        }

        if (windowPanelUnlock == null)
        {
            windowPanelUnlock = NGUITools.AddChild(GuiBase.PanelTop, WindowPanelUnlockPrefab.gameObject).GetComponent<WindowPanelUnlock>();
        }
        windowPanelUnlock.upgradeScreen = this;
        windowPanelUnlock.UpdateUnlockUnitsScreenButtons();
        GuiBase.UpdateResourceListeners();

        UnlockScreenNotifyGoldChange();

    }

    private void Update()
    {
        Cheats();
    }

    /// <summary>
    /// Keys work only when GlobalSetup.Cheats is on: F8 adds 10000 gold, F9 adds 10 rubies, F11
    /// completes and saves every campaign level then shows the final comic, and F12 starts an
    /// endless level.
    /// </summary>
    private void Cheats()
    {
        if (!GlobalSetup.Cheats)
            return;
        
        if (Utils.GetKeyDown(KeyCode.F8))
        {
            Session.sessionPlayer.AddGold(10000);
            Session.sessionPlayer.NotifyGoldAndRubies();
        }

        if (Utils.GetKeyDown(KeyCode.F9))
        {
            Int32 rubies = Session.IntegrationService.Get(WealthType.RUBIES);
            Session.IntegrationService.Set(WealthType.RUBIES, rubies + 10);
        }

        if (Utils.GetKeyDown(KeyCode.F11))
        {
            foreach (LevelConfig level in Session.CurrentCampaignConfig.Levels)
            {
                Session.sessionPlayer.CompleteLevel(level);
            }
            Session.SaveToServer(false, true, true);
            Session.ShowFinalComix();
        }

        if (Utils.GetKeyDown(KeyCode.F12))
        {
            Session.ChooseEndlessLevel();
            Session.LoadGameLevel();
        }
    }

    /// <summary>
    /// The world map and unlock panel are null-checked because they do not exist until Start
    /// creates them.
    /// </summary>
    public void ResizeScreen(Vector2 newScreenSize, bool isFullscreen)
    {
        GuiBase.UpdateResizeKoef(false);
     
        if (worldMap != null)
        {
            worldMap.ResizeWorldMap();
        }

        if (windowPanelUnlock != null)
        {
            windowPanelUnlock.Resize();
        }
    }

    /// <summary>
    /// Requires windowPanelUnlock to exist; only the world map is checked.
    /// </summary>
    public void  UnlockScreenNotifyGoldChange()
    {
        windowPanelUnlock.NotifyResources();
        if (worldMap!=null)
            worldMap.updateStarsCount();
    }
   
    public void OnLoginFailed(String message)
    {
    }

    public void OnConnectionFailed(string errorMessage)
    {
        Debug.LogWarning(errorMessage);
    }

    public void OnAuthorizationSuccessSaveReady()
    {
    }

    /// <summary>
    /// Called by the integration service when rubies change; refreshes the resource listeners and
    /// both views.
    /// </summary>
    public void OnRubiesChanged()
    {
        GuiBase.UpdateResourceListeners();
        UnlockScreenNotifyGoldChange();
    }

    public void OnLoadFromBackup()
    {
    }

    public void OnFriendsReceived()
    {
    }

    public void OnPaymentSystemInit()
    {
        if (worldMap.friendList != null)
        {
            worldMap.friendList.UpdateFriendSupported();
        }
    }
}
