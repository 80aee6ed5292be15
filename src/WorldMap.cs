/*
 * Drives the campaign world map screen. Awake places the map prefab for the current campaign under
 * the draggable panel and wires the next, previous, full-screen and sound buttons. ManualStart
 * brings the screen up to date: it resizes and resets the scroll, then sets the mission text and
 * scrolls to the highest unlocked level. Resizing must come first, because it puts the panel back
 * at the top. The star counter refreshes each time the object is enabled, and FadeOut and FadeIn
 * dim or restore the map.
 */
using System;
using UnityEngine;

public class WorldMap : MonoBehaviour
{
	public FriendList friendList;
		
	public UIDraggablePanel draggablePanel;
   	public UIDragPanelContents draggableCollider;
  	
  	internal UpgradeScreen upgradeScreen;
  	
  	public GameObject HumanMap;
	public GameObject NatureMap;
  	public Transform MapOver;
  	
 	public Transform PrevButtonBack;
	public UILabel starsCount;
	public UISprite starsProgress;
	
	public Transform fullScreenButton;
	public Transform soundButton;

	public UIScrollBar uiScrollBar;
	
	public Transform AnchorBottomRight;
	public Transform AnchorBottomLeft;

	public UILabel missionName;
	public UILabel missionDescr;
	
	public GameObject PrevButton;
	public GameObject NextButton;
	
	UITexture currentMapTexture;
	
  	Transform levelButtons;
  	Transform CurrentMap;
  	
  	/// <summary>
  	/// The button shows "minimize" while in full screen and "maximize" otherwise.
  	/// </summary>
  	private void SyncFullScreen()
  	{
  		if (fullScreenButton != null)
		{
			if (Screen.fullScreen) 
				fullScreenButton.FindChild("Background").GetComponent<UISprite>().spriteName = "minimize";
			else
				fullScreenButton.FindChild("Background").GetComponent<UISprite>().spriteName = "maximize";
		}
  	}
  	
	private void Awake()
	{
        // The nature campaign gets the nature map; every other campaign gets the human map.
        if (Session.CurrentCampaignConfig.Campaign == Campaign.NatureCampaign)
            CurrentMap = NGUITools.AddChild(draggablePanel.gameObject, NatureMap).transform;
        else
            CurrentMap = NGUITools.AddChild(draggablePanel.gameObject, HumanMap).transform;

        levelButtons = CurrentMap.FindChild("LevelButtons");
  		currentMapTexture = CurrentMap.FindChild("Texture").GetComponent<UITexture>();

        UIEventListener.Get(NextButton).onClick =
			a => Session.LoadNextUnlockedLevel();

        UIEventListener.Get(PrevButton).onClick =
			a => upgradeScreen.windowPanelUnlock.UpdateHeroScreenButtons();

		// Sound counts as on when the saved music volume is above zero, with 0.5 used when none is
		// saved.
		if (PlayerPrefs.GetFloat("MusicVolume", 0.5f) > 0)
			soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-on";
		else
			soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-off";

		UIEventListener.Get(fullScreenButton.gameObject).onClick =
			a => Utils.ToggleScreen();
		SyncFullScreen();

		UIEventListener.Get(soundButton.gameObject).onClick =
			a =>
		{
			// Toggles between silent (music 0, generic 0) and audible (music 0.5, generic 1),
			// saving both volumes and updating the icon.
			if (PlayerPrefs.GetFloat("MusicVolume", 0.5f) > 0)
			{
				Music.SetVolume(0);
				PlayerPrefs.SetFloat("MusicVolume", 0);
                PlayerPrefs.SetFloat("GenericVolume", 0);
				soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-off";
			}
			else
			{
				Music.SetVolume(0.5f);
				PlayerPrefs.SetFloat("MusicVolume", 0.5f);
                PlayerPrefs.SetFloat("GenericVolume", 1);
				soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-on";
			}							
		};

	}
	internal void updateStarsCount()
	{
		int totalStars = Session.sessionPlayer.GetTotalStars(Session.sessionPlayer.CurrentCampaign);
		int starsEarned = Session.sessionPlayer.GetTotalStarsEarnedAndBought(Session.sessionPlayer.CurrentCampaign);

		starsCount.text = starsEarned + "/" + totalStars;
		// Fill ratio of stars earned or bought over total, e.g. 30 of 75 gives 0.4.
		starsProgress.fillAmount = (float)starsEarned / totalStars;
	}
	void OnEnable()
	{
		updateStarsCount();
	}
	
	public void ScrollToLevel(int levelIndex)
	{
        // With every level done and endless mode enabled, the target becomes index 25.
        if (Session.sessionPlayer.AllLevelsCompleted() && Session.CurrentCampaignConfig.IsEndlessEnabled())
			levelIndex = 25;

		foreach (LevelButtonNew b in levelButtons.GetComponentsInChildren<LevelButtonNew>())
			if (b.levelIndex == levelIndex)
			{
				// Button depth as a fraction of the map height: y = -1000 gives 0.651; past 0.75
				// it snaps to the bottom, under 0.25 to the top.
				float d = -b.transform.localPosition.y/1536; //MAP_HEIGHT
				if (d > 0.75f)
					d = 1f;
				if (d < 0.25f)
					d = 0f;
				draggablePanel.transform.localPosition = new Vector2(0, d * GuiBase.screenHeight);
				// The clip window is moved by the panel offset so the visible area stays on
				// screen.
				draggablePanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -draggablePanel.transform.localPosition.y - GuiBase.ScreenHeightDiv2, GuiBase.screenWidth, GuiBase.screenHeight);		
 				uiScrollBar.scrollValue = d;
				break;
			}
	}
	
	internal void ResizeWorldMap()
	{
		if(friendList != null)
			friendList.Resize();
		SyncFullScreen();

		// Resets scroll to the top and sizes the panel, collider and textures to the current
		// screen.
		transform.localPosition = new Vector3(0, 0, 150);
		draggablePanel.transform.localPosition =(Vector2) Vector2.zero;
		draggablePanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -GuiBase.ScreenHeightDiv2, GuiBase.screenWidth, GuiBase.screenHeight);
		uiScrollBar.scrollValue = 0;
		draggableCollider.transform.localPosition = new Vector3(0, -GuiBase.ScreenHeightDiv2, 10);
		draggableCollider.transform.localScale = new Vector2(GuiBase.screenWidth, GuiBase.screenHeight);
		draggablePanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -GuiBase.ScreenHeightDiv2, GuiBase.screenWidth, GuiBase.screenHeight);


		PrevButtonBack.localScale = new Vector2(GuiBase.screenWidth, PrevButtonBack.localScale.y);
		// Buttons scale with width against a 1024 base: a 2048-wide screen gives scale 2.
		levelButtons.localScale = new Vector2(GuiBase.screenWidth * 1 / 1024f, GuiBase.screenWidth * 1 / 1024f);
        // The map texture is 1.5 times as tall as it is wide.
        currentMapTexture.transform.localScale = new Vector2(GuiBase.screenWidth, GuiBase.screenWidth * 1.5f);

		AnchorBottomRight.localScale = new Vector3(GuiBase.resizeKoef, GuiBase.resizeKoef, 1);
		AnchorBottomLeft.localScale = new Vector3(GuiBase.resizeKoef, GuiBase.resizeKoef, 1);
	}

	internal void SetWorldMapDescription(int levelIndex = 0)
	{
        // Index zero means the next unlocked level; a positive index names a level even after all
        // are completed.
        if (!Session.sessionPlayer.AllLevelsCompleted() || levelIndex > 0)
        {
            LevelConfig lc;
            if (levelIndex == 0)
                lc = Session.sessionPlayer.DetectNextUnlockedLevel();
		    else
                lc = Session.CurrentCampaignConfig.GetLevelByIndex(levelIndex);

            string mapInfo = Session.CurrentCampaignConfig.GetLevelName(lc.Index);
            
            // Localization keys are the level name followed by "Name" or "Descr".
            Utils.Localize(missionName, mapInfo + "Name");
            Utils.Localize(missionDescr, mapInfo + "Descr");
		}
		else if(Session.CurrentCampaignConfig.IsEndlessEnabled())
		{
			missionName.text = string.Format(Localization.Localize("EndlessLevelIndex"), Session.sessionPlayer.GetNextEndlessLevel());
			Utils.Localize(missionDescr, "EndlessDescription");
		}
		else
		{
			missionName.text = "No next level";
			missionDescr.text = "Lets play multilayer!";
		}
	}
	
	public void FadeOut()
	{
		NGUITools.SetActive(MapOver.gameObject, false);
		NGUITools.SetActive(levelButtons.gameObject, false);
		// Fading dims the map to 35 percent grey and hides the overlay and level buttons; FadeIn
		// restores full colour.
		currentMapTexture.color = new Color(0.35f, 0.35f, 0.35f, 1);
		friendList.Minimize(true);
	}
	
	public void FadeIn()
	{
		NGUITools.SetActive(MapOver.gameObject, true);
		NGUITools.SetActive(levelButtons.gameObject, true);
		currentMapTexture.color = new Color(1, 1, 1, 1);
		friendList.Minimize(true);
	}
	
	public void ManualStart()
	{
		// Falls back to the next unlocked level when none is set yet.
		if (Session.CurrentLevel == null)
			Session.CurrentLevel = Session.sessionPlayer.DetectNextUnlockedLevel();
		
		int maxIndex = Session.sessionPlayer.GetMaxUnlockedLevel();
		
		ResizeWorldMap();
		SetWorldMapDescription(maxIndex);
		ScrollToLevel(maxIndex);
	}
	
}
