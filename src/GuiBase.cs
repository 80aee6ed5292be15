/*
 * Static hub that builds NGUI popups and scales the anchored UI panels. Most Show or Open methods
 * follow one path. They look up the popup prefab by type in PrefabLibrary and instantiate it under
 * PopupPanel or PopupPanelNoResize with NGUITools.AddChild. Then they pass it its data and an
 * onClose callback, and start it with StartAnimation or ShowPopup from an originating transform.
 * Every panel accessor reads GuiPrefabs, so GuiPrefabs must be assigned before any popup is shown
 * or UpdateResizeKoef runs. Shared static state includes the resource listener list, two cached
 * popup instances and a queue that shows queued popups one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuiBase {
	public static Camera GuiCamera;
	/// <summary>
	/// Created on the first ShowArtifactMenuPopup call and reused after that; Unity's overloaded
	/// null check also treats a destroyed instance as null, so it is rebuilt then.
	/// </summary>
	private static ArtifactMenuPopup artifactMenuPopup;
	/// <summary>
	/// Set to the window each OpenPaymentWindow call creates, replacing any earlier one.
	/// </summary>
	internal static BuyScreenNew paymentWindow;
	/// <summary>
	/// Reused across ShowDifficultySelector calls in the same way as artifactMenuPopup.
	/// </summary>
	private static DifficultySelector difficultySelector;
	/// <summary>
	/// Half of the clamped logical screen width and height, written by UpdateResizeKoef.
	/// </summary>
	internal static float screenCenterX;
	internal static float screenCenterY;
	internal static GuiBasePrefabs GuiPrefabs;
	internal bool pauseOnNGui = true;

	/// <summary>
	/// Shared by every caller; Add does not check for duplicates, so a listener added twice is
	/// updated twice and needs two removals.
	/// </summary>
	public static List<IResourcesListener> ResourceListeners = new List<IResourcesListener>();
	/// <summary>
	/// Uniform scale applied to the anchored panels; it stays 1 until UpdateResizeKoef runs.
	/// </summary>
	public static float resizeKoef = 1f;
	internal static float mainCameraHeight = 1f;
	/// <summary>
	/// These start from the raw screen size at class initialization. UpdateResizeKoef replaces them
	/// with the height clamped to the UI root's limits and a width scaled to match.
	/// </summary>
	internal static float screenWidth = Screen.width;
	internal static float screenHeight = Screen.height;

	/// <summary>
	/// Like every accessor below, this reads GuiPrefabs on each call, so it throws
	/// NullReferenceException while GuiPrefabs is unset.
	/// </summary>
	protected internal static GameObject PanelCenter
	{
		get { return GuiPrefabs.PanelCenter; }
	}

	protected internal static GameObject PanelCenterNoResize {
		get { return GuiPrefabs.PanelCenterNoResize; }
	}

	protected internal static GameObject PanelCenter3D {
		get { return GuiPrefabs.PanelCenter3D; }
	}

	protected internal static GameObject PopupPanel {
		get { return GuiPrefabs.PopupPanel; }
	}
	
	protected internal static GameObject PopupPanelNoResize
	{
		get { return GuiPrefabs.PopupPanelNoResize; }		
	}

	protected internal static GameObject PanelBottomLeft {
		get { return GuiPrefabs.PanelBottomLeft; }
	}

	protected internal static GameObject PanelBottomRight {
		get { return GuiPrefabs.PanelBottomRight; }
	}

	protected internal static GameObject PanelBottom {
		get { return GuiPrefabs.PanelBottom; }
	}
	
	protected internal static GameObject AnchorBottom
	{
		get { return GuiPrefabs.AnchorBottom; }
	}

	protected internal static GameObject PanelTopLeft {
		get { return GuiPrefabs.PanelTopLeft; }
	}

	protected internal static GameObject PanelTopRight {
		get { return GuiPrefabs.PanelTopRight; }
	}

	protected internal static GameObject PanelTop {
		get { return GuiPrefabs.PanelTop; }
	}

	protected internal static UIRoot uiRoot2D {
		get { return GuiPrefabs.uiRoot2D; }
	}

	protected internal static UIRoot uiRoot3D {
		get { return GuiPrefabs.uiRoot3D; }
	}
	
	/// <summary>
	/// Rounds half of the raw, unclamped screen width up: a width of 1025 gives 513 and 1024 gives
	/// 512.
	/// </summary>
	internal static int ScreenWidthDiv2
	{
		get { return (int)Mathf.Ceil((Screen.width * 1f) / 2); }
	}

	/// <summary>
	/// Same rounding for the raw, unclamped screen height.
	/// </summary>
	internal static int ScreenHeightDiv2
	{
		get { return (int)Mathf.Ceil((Screen.height * 1f) / 2); }
	}

	public static void UpdateLanguage() {
		GuiPrefabs.UpdateLanguage();
	}

	/// <summary>
	/// FindObjectsOfType finds only active objects, so with only an inactive UIRoot present a new
	/// one is still loaded from Resources at ui/UIRoot, added at the scene root and named !UIRoot.
	/// </summary>
	public static void CheckOrAddUIRoot() {
		var childrenListUIRoot = UnityEngine.Object.FindObjectsOfType(typeof(UIRoot)).Cast<UIRoot>().ToList();
			
		if (childrenListUIRoot.Count == 0) {
			Transform transform = NGUITools.AddChild(null, Resources.Load("ui/UIRoot") as GameObject).transform;
			transform.name = "!UIRoot";
		}
	}

	/// <summary>
	/// Recomputes the logical screen size and the panel scale, then applies the scale to the
	/// panels. The results depend on Screen and UI.IsHiDef at call time and are not updated until
	/// the method is called again.
	/// </summary>
	internal static void UpdateResizeKoef(bool hasBottomPanel=false) {
		// Clamps the height to the UI root's limits. Say the minimum were 600 and the screen
		// 800x400: the height becomes 600, and the next line scales the width to (int)(800 * 1.5)
		// = 1200, keeping the aspect ratio.
		screenHeight = Math.Min(Math.Max(Screen.height, uiRoot2D.minimumHeight), uiRoot2D.maximumHeight);
		screenWidth = (int)(Screen.width * (screenHeight * 1f / (Screen.height * 1f)));

		screenCenterX = screenWidth / 2f;
		screenCenterY = screenHeight / 2f;

		resizeKoef = 1f;
		// Fits a 1024x768 reference layout by the tighter axis: at 1280x720 the ratios are 1.25
		// and 0.9375, so the scale is 0.9375.
		resizeKoef = Math.Min(screenWidth / 1024f, screenHeight / 768f);

        
		// With a bottom panel the scale follows width only. It is 1 from 1024 to 1500 wide,
		// shrinks below 1024 (800 gives 0.78) and grows above 1500 (1800 gives 1.2). It is then
		// multiplied by 1.5 when UI.IsHiDef is true.
		if (hasBottomPanel) {
			resizeKoef = 1f;
			if (screenWidth < 1024f) {
				resizeKoef = screenWidth * 1f / 1024f;
			} else if (screenWidth > 1500f) {
				resizeKoef = screenWidth * 1f / 1500f;
			}
            if (UI.IsHiDef)
            {
                resizeKoef *= 1.5f;
            }

			// Caps the scale so the screen height holds at least three 207-unit heights. This runs
			// after the 1.5 factor and can undo it. At a height of 540 and a scale of 1, 540 / 207
			// is about 2.6, so the scale becomes 180 / 207, about 0.87.
			if (screenHeight / (207 * resizeKoef) < 3) {
				resizeKoef = (screenHeight / 3) / 207;
			}
		}
		
		// Only the corner, edge, bottom anchor and center panels are scaled here; the popup
		// panels, PanelCenterNoResize and PanelCenter3D keep their scale.
		PanelTopLeft.transform.localScale = new Vector3(resizeKoef, resizeKoef, 1f);
		PanelTopRight.transform.localScale = new Vector3(resizeKoef, resizeKoef, 1f);
		PanelTop.transform.localScale = new Vector3(resizeKoef, resizeKoef, 1);

		PanelBottomLeft.transform.localScale = new Vector3(resizeKoef, resizeKoef, 1f);
		PanelBottomRight.transform.localScale = new Vector3(resizeKoef, resizeKoef, 1f);
		AnchorBottom.transform.localScale = new Vector3(resizeKoef, resizeKoef, 1f);

		PanelCenter.transform.localScale = new Vector3(resizeKoef, resizeKoef, 1);
		
		// The no-resize panel stays unscaled and instead clips to the full logical screen with
		// zero offset, for example a 1280x720 clip at 1280x720.
		PanelCenterNoResize.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, screenWidth, screenHeight);

		// Any FriendList in the scene is resized last, after the new screen values and panel
		// scales are in place.
		var friendList = UnityEngine.Object.FindObjectOfType(typeof(FriendList)) as FriendList;
		if (friendList != null)
		{
			friendList.Resize();
		}		
	}

	public static void AddResourceListener(IResourcesListener resourcesListener) {
		ResourceListeners.Add(resourcesListener);
	}

	public static void RemoveResourceListener(IResourcesListener resourcesListener) {
		ResourceListeners.Remove(resourcesListener);
	}

	/// <summary>
	/// Each listener is called in the order it was added. A listener must not add or remove
	/// listeners inside UpdateResources, because changing a List during foreach throws
	/// InvalidOperationException.
	/// </summary>
	public static void UpdateResourceListeners() {
		foreach (var resourcesListener in ResourceListeners) {
			resourcesListener.UpdateResources();
		}
	}

	/// <summary>
	/// The head is the action whose popup is showing; only RunPopupQueue removes it, and later
	/// actions wait behind it.
	/// </summary>
	private static List<Action> PopupQueue = new List<Action>();

	/// <summary>
	/// Shows the mass-gift popup when gifts can be sent now. Otherwise it shows the timer popup,
	/// which closes when the gift timer ends, if gifting is possible in general, or the invite
	/// popup if not. In each case action becomes the popup's onClose.
	/// </summary>
	public static void SendMassGift(Transform transform1 = null, Action action = null) {
		if (Session.IntegrationService.LoginData.CanGiftsBeSentNow) {
			IngamePopup prefab = PrefabLibrary.GetPopup(typeof(SendMassGiftPopup));
			SendMassGiftPopup massGift = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<SendMassGiftPopup>();
			massGift.ReloadFriends();
			massGift.onClose = action;
			massGift.StartAnimation(transform1);
		}
		else {
            ShowDefaultIngamePopup(transform1, action,
                Session.IntegrationService.LoginData.CanGiftsBeSentInGeneral
                    ? typeof(GiftNotSentTimerPopup)
                    : typeof(GiftNotSentInvitePopup));
		}
	}

	/// <summary>
	/// This method and each bonus or gift method down to ShowReceivedGiftPopup follow the same
	/// order: data first, then onClose, then StartAnimation. The popup has its content and callback
	/// set before its animation starts.
	/// </summary>
	public static void ShowDailyPopup(Transform transform1, BonusResponse bonusResponse, Action updateDailyBonus) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(DailyBonusPopup));
		DailyBonusPopup dailyBonusPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<DailyBonusPopup>();
		dailyBonusPopup.SetBonus(bonusResponse);
		dailyBonusPopup.onClose = updateDailyBonus;
		dailyBonusPopup.StartAnimation(transform1);
	}

	public static void ShowBonusRubyPopup(Transform transform1, BonusResponse bonusResponse, Action updateDailyBonus) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(BonusPopupRuby));
		BonusPopupRuby bonusPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BonusPopupRuby>();
		bonusPopup.SetBonus(bonusResponse);
		bonusPopup.onClose = updateDailyBonus;
		bonusPopup.StartAnimation(transform1);
	}

	public static void ShowBonusGoldPopup(Transform transform1, BonusResponse bonusResponse, Action updateDailyBonus) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(BonusPopupGold));
		BonusPopupGold bonusPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BonusPopupGold>();
		bonusPopup.SetBonus(bonusResponse);
		bonusPopup.onClose = updateDailyBonus;
		bonusPopup.StartAnimation(transform1);
	}

	public static void ShowBonusStarsPopup(Transform transform1, BonusResponse bonusResponse, Action updateDailyBonus) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(BonusPopupStars));
		BonusPopupStars bonusPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BonusPopupStars>();
		bonusPopup.SetBonus(bonusResponse);
		bonusPopup.onClose = updateDailyBonus;
		bonusPopup.StartAnimation(transform1);
	}

	public static void ShowBonusArtifactPopup(Transform transform1, BonusResponse bonusResponse, Action updateDailyBonus) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(BonusPopupArtifact));
		BonusPopupArtifact bonusPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BonusPopupArtifact>();
		bonusPopup.SetBonus(bonusResponse);
		bonusPopup.onClose = updateDailyBonus;
		bonusPopup.StartAnimation(transform1);
	}

	public static void ShowBonusLifePopup(Transform transform1, BonusResponse bonusResponse, Action updateDailyBonus) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(BonusPopupLife));
		BonusPopupLife bonusPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BonusPopupLife>();
		bonusPopup.SetBonus(bonusResponse);
		bonusPopup.onClose = updateDailyBonus;
		bonusPopup.StartAnimation(transform1);
	}

	/// <summary>
	/// The received gift's data goes in through SetGift; the parameter named updateDailyBonus is
	/// simply the close callback here.
	/// </summary>
	public static void ShowReceivedGiftPopup(Transform transform1, GiftResponse giftResponse, Action updateDailyBonus) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(ReceivedGiftPopup));
		ReceivedGiftPopup receivedGiftPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<ReceivedGiftPopup>();
		receivedGiftPopup.SetGift(giftResponse);
		receivedGiftPopup.onClose = updateDailyBonus;
		receivedGiftPopup.StartAnimation(transform1);
	}

    /// <summary>
    /// Builds any popup by type with no data of its own. GetComponent&lt;IngamePopup&gt; also finds
    /// a subclass component, so the type only needs a prefab from PrefabLibrary.GetPopup whose
    /// component derives from IngamePopup.
    /// </summary>
    public static void ShowDefaultIngamePopup(Transform transform1, Action close, Type type)
    {
        IngamePopup prefab = PrefabLibrary.GetPopup(type);
        IngamePopup popup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<IngamePopup>();
        popup.onClose = close;
        popup.StartAnimation(transform1);
    }

	/// <summary>
	/// Uses the same gift gate and fallback popups as SendMassGift, with friendInfo set on the
	/// single-friend popup.
	/// </summary>
	public static void SendGiftPopup(Transform transform1, Action onClose, FriendInfo friendInfo) {
		if (Session.IntegrationService.LoginData.CanGiftsBeSentNow) {
			IngamePopup prefab = PrefabLibrary.GetPopup(typeof(SendGiftPopup));
			SendGiftPopup sendGiftPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<SendGiftPopup>();
			sendGiftPopup.SetFriendInfo(friendInfo);
			sendGiftPopup.onClose = onClose;
			sendGiftPopup.StartAnimation(transform1);
        } else {
            ShowDefaultIngamePopup(transform1, onClose,
                Session.IntegrationService.LoginData.CanGiftsBeSentInGeneral
                    ? typeof(GiftNotSentTimerPopup)
                    : typeof(GiftNotSentInvitePopup));
        }
	}

	public static void ShowProfilePanelPopup(Transform transform1, Action close = null) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(ProfilePanel));
		ProfilePanel profilePanelPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<ProfilePanel>();
		profilePanelPopup.UpdateData();
		profilePanelPopup.onClose = close;
		profilePanelPopup.StartAnimation(transform1);
	}

	/// <summary>
	/// Sets onConvert, the gold amount and the description key, then starts the animation, and sets
	/// onClose last. Called with no arguments it passes a gold amount of 1 and a null description
	/// key.
	/// </summary>
	public static void OpenGoldPaymentWindow(Transform prevPopup = null, int gold = 1, String descrKey = null, Action onClose = null, Action onConvert = null) {
		var prefab = PrefabLibrary.GetPopup(typeof(BuyGoldScreenNew));
		var buyGoldScreen = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BuyGoldScreenNew>();
		buyGoldScreen.onConvert = onConvert;
		buyGoldScreen.SetGold(gold);
		buyGoldScreen.SetDescrKey(descrKey);
		buyGoldScreen.StartAnimation(prevPopup);
		buyGoldScreen.onClose = onClose;
	}

	/// <summary>
	/// Takes no amount or description key, unlike OpenGoldPaymentWindow; both callbacks are set
	/// after StartAnimation.
	/// </summary>
	public static void OpenGoldBigPaymentWindow(Transform prevPopup = null, Action onClose = null, Action onConvert = null) {
        var prefab = PrefabLibrary.GetPopup(typeof(BuyGoldBigScreenNew));
        var buyGoldScreen = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BuyGoldBigScreenNew>();
        buyGoldScreen.StartAnimation(prevPopup);
        buyGoldScreen.onClose = onClose;
        buyGoldScreen.onConvert = onConvert;
    }

	public static void OpenBuyStarsPopup(Transform prevPopup = null, Action onClose = null, Action onConvert = null) {
		var prefab = PrefabLibrary.GetPopup(typeof(BuyStarsScreenPopup));
		var buyStarsScreen = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BuyStarsScreenPopup>();
		buyStarsScreen.StartAnimation(prevPopup);
		buyStarsScreen.onClose = onClose;
		buyStarsScreen.onConvert = onConvert;
	}

	/// <summary>
	/// The created window is stored in the static paymentWindow as well as shown.
	/// </summary>
	public static void OpenPaymentWindow(Transform prevPopup = null, Action onClose = null) {
		var prefab = PrefabLibrary.GetPopup(typeof(BuyScreenNew));
		paymentWindow = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<BuyScreenNew>();
		paymentWindow.StartAnimation(prevPopup);
		paymentWindow.onClose = onClose;
	}

    /// <summary>
    /// Missing lives decide which popup opens: with MaxLives 5 and 3 lives, 2 are missing and
    /// LifePopup opens; at 5 or more lives VipPopup opens instead.
    /// </summary>
    public static void ShowLifeAndVipPopup(Transform transform1 = null, Action onClose = null)
    {
        if (RubySetup.MaxLives - Session.IntegrationService.Get(WealthType.LIVES) > 0)
        {
            IngamePopup prefab = PrefabLibrary.GetPopup(typeof(LifePopup));
            LifePopup popup =
                NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<LifePopup>();
            popup.SetMissingLives();
            popup.onClose = onClose;
            popup.StartAnimation(transform1);
        }
        else
        {
            IngamePopup prefab1 = PrefabLibrary.GetPopup(typeof(VipPopup));
            VipPopup popup1 = NGUITools.AddChild(PopupPanel, prefab1.gameObject).GetComponent<VipPopup>();
            popup1.onClose = onClose;
            popup1.SetText();
            popup1.StartAnimation(transform1);
        }

    }

	/// <summary>
	/// The campaign comes from the level config if one is given, otherwise from the current session
	/// campaign. With no level config (no level left to play) the campaign goes on as
	/// Session.LoadNextUnlockedLevel decides.
	/// </summary>
	public static void ShowDifficultySelector(Transform prevPopup, LevelConfig currentLevelConfig, bool loadUnlockScreen=false) {
		// A level config's campaign wins over the session's; with neither, Campaign.None is the
		// campaign checked for availability.
		Campaign campaign = Campaign.None;
		if (Session.CurrentCampaignConfig != null) {
			campaign = Session.CurrentCampaignConfig.Campaign;
		}
		if (currentLevelConfig != null) {
			campaign = currentLevelConfig.Campaign;
		}

		if (Session.sessionPlayer.IsCampaignAvailable(campaign))
		{
		    // The upgrade screen takes priority only when the caller asks for it and
		    // CanShowUpgradeScreen allows it; this branch opens no popup and calls nothing back.
		    if (loadUnlockScreen && Session.sessionPlayer.CanShowUpgradeScreen())
		    {
		        Session.LoadScene("UpgradeScreen", false);
		    }   
            else if (Session.IntegrationService.Get(WealthType.LIVES) > 0 || Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT)) {
				if (currentLevelConfig == null) {
					Session.LoadNextUnlockedLevel();
				} else if (currentLevelConfig.DefaultDifficulty == DifficultyLevel.None) {
					if (difficultySelector == null) {
						IngamePopup prefab = PrefabLibrary.GetPopup(typeof(DifficultySelector));
						difficultySelector = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<DifficultySelector>();
					}
					difficultySelector.localPlayer = Session.sessionPlayer;
					difficultySelector.SetLevel(currentLevelConfig);
					difficultySelector.StartAnimation();
				}else{
					Session.sessionPlayer.DifficultyLevel = currentLevelConfig.DefaultDifficulty;
                    Session.SaveProgressToServerIfNeeded();
					Session.LoadLevel(currentLevelConfig);
				}
			} else {
			    // Without lives, the life or VIP popup opens. On close the method is retried only
			    // if lives are now above zero, so a premium account alone does not retry it. The
			    // retry passes loadUnlockScreen as false.
			    ShowLifeAndVipPopup(null, () =>
			    {
                        if (Session.IntegrationService.Get(WealthType.LIVES) > 0)
                        {
                            ShowDifficultySelector(prevPopup, currentLevelConfig);
                        }
			        });
			}
		} else {
			// A locked campaign opens the unlock popup. On close the method runs again only if the
			// campaign became available, again with loadUnlockScreen false.
			ShowCampaignUnlockPopup(null, campaign, delegate {
				if (Session.sessionPlayer.IsCampaignAvailable(campaign)) {
					ShowDifficultySelector(prevPopup, currentLevelConfig);
				}
			});
        }
	}

	public static void ShowCampaignUnlockPopup(Transform transform1, Campaign campaign, Action action = null) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(CampaignUnlockPopup));
		CampaignUnlockPopup campaignUnlockPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<CampaignUnlockPopup>();
		campaignUnlockPopup.SetCampaign(campaign);
		campaignUnlockPopup.onClose = action;
		campaignUnlockPopup.StartAnimation(transform1);
	}

	/// <summary>
	/// StartAnimation runs before the artifact, callbacks and texts are set, unlike most popups
	/// here, which set their data first.
	/// </summary>
	public static void ShowArtifactPopup(Transform parentTransform, Artifact artifact, Action close,
	    ArtifactPopup.PopupType popupType, String header, String descr, String iconName, Boolean showRepair=false, Boolean showShare=false, Action onRepairSuccess = null) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(ArtifactPopup));
		ArtifactPopup artifactPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<ArtifactPopup>();
		artifactPopup.StartAnimation(parentTransform);
		artifactPopup.SetArtifact(artifact);
		artifactPopup.onClose = close;
		artifactPopup.onRepairSuccess = onRepairSuccess;
		artifactPopup.SetText(popupType, header, descr, iconName, showRepair, showShare);
	}

	public static void ShowWinScreenNewItemsAvailable(Transform parentTransform, WinScreenNewItemsAvailable.EventType eventType, List<BuildingKind> buildingList = null, List<SpellKind> spellList = null, List<MonsterKind> unitList = null, Action close = null) {
		// Nothing is shown, and close is never called, when all three lists are null or empty; the
		// popup queue then goes on at once.
		if ((buildingList != null && buildingList.Count > 0) || (spellList != null && spellList.Count > 0) || (unitList != null && unitList.Count > 0)) {
			IngamePopup prefab = PrefabLibrary.GetPopup(typeof(WinScreenNewItemsAvailable));
			WinScreenNewItemsAvailable newItemsAvailablePopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<WinScreenNewItemsAvailable>();
			// The three lists are stored as references to the caller's lists, along with the event
			// type, before the animation starts.
			newItemsAvailablePopup.SetType(eventType);
			newItemsAvailablePopup.buildingList = buildingList;
			newItemsAvailablePopup.spellList = spellList;
			newItemsAvailablePopup.unitList = unitList;
			newItemsAvailablePopup.StartAnimation(parentTransform);
			newItemsAvailablePopup.onClose = close;
		} else {
			RunPopupQueue();
		}
	}

	/// <summary>
	/// The prefab is looked up on every call, even when the cached instance is reused; each call
	/// sets the new artifact and restarts the animation.
	/// </summary>
	public static void ShowArtifactMenuPopup(Transform trans, Artifact art) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof (ArtifactMenuPopup));
		if (artifactMenuPopup == null) {
			artifactMenuPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<ArtifactMenuPopup>();
		}
        artifactMenuPopup.SetArtifact(art);
        artifactMenuPopup.StartAnimation(trans);
    }

	/// <summary>
	/// This unit popup and the building and spell popups below parent under PopupPanelNoResize;
	/// ShowSmallItemPopup uses PopupPanel instead.
	/// </summary>
	public static void ShowSmallUnitPopup(Transform transform1, MonsterKind monsterKind, SessionPlayer player, Action action = null) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(SmallUnitPopup));
		SmallUnitPopup popup = NGUITools.AddChild(PopupPanelNoResize, prefab.gameObject).GetComponent<SmallUnitPopup>();
		popup.SetPlayer(player);
		popup.SetMonsterKind(monsterKind);
		popup.onClose = action;
		popup.StartAnimation(transform1);
	}

	public static void ShowSmallBuildingPopup(Transform transform1, BuildingKind buildingKind, SessionPlayer player, Action action = null) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(SmallBuildingPopup));
		SmallBuildingPopup popup = NGUITools.AddChild(PopupPanelNoResize, prefab.gameObject).GetComponent<SmallBuildingPopup>();
		popup.SetPlayer(player);
		popup.SetBuildingKind(buildingKind);
		popup.onClose = action;
		popup.StartAnimation(transform1);
	}

	public static void ShowSmallSpellPopup(Transform transform1, SpellKind spellKind, SessionPlayer player, Action action = null) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(SmallSpellPopup));
		SmallSpellPopup popup = NGUITools.AddChild(PopupPanelNoResize, prefab.gameObject).GetComponent<SmallSpellPopup>();
		popup.SetPlayer(player);
		popup.SetSpellKind(spellKind);
		popup.onClose = action;
		popup.StartAnimation(transform1);
	}

	public static void ShowSmallItemPopup(Transform transform1, String spriteName, String text, Action action = null) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(SmallItemPopup));
		SmallItemPopup popup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<SmallItemPopup>();
		popup.SetItem(spriteName, text);
		popup.onClose = action;
		popup.StartAnimation(transform1);
	}

	/// <summary>
	/// The game info and stats string are set as fields before StartAnimation, after onClose.
	/// </summary>
	public static void ShowStatisticsPopup(Transform transform1, GameInfo gameInfo, String stats, Action action = null) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(StatisticsPopup));
		StatisticsPopup popup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<StatisticsPopup>();
		popup.onClose = action;
		popup.gameInfo = gameInfo;
		popup.stats = stats;
		popup.StartAnimation(transform1);
	}

	/// <summary>
	/// The ruby count is read once, when the popup opens; this popup gets no onClose callback.
	/// </summary>
	public static void ShowWaitingRubyPopup(Transform transform1) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(WaitingRubyPopup));
		WaitingRubyPopup popup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<WaitingRubyPopup>();
		popup.SetRubies(Session.IntegrationService.Get(WealthType.RUBIES));
		popup.StartAnimation(transform1);
	}

	/// <summary>
	/// No close callback is set, so nothing in this class runs when the popup closes.
	/// </summary>
	public static void ShowCollectArtifactPopup(Transform transform1, Artifact artifact) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(CollectArtifactPopup));
		CollectArtifactPopup popup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<CollectArtifactPopup>();
		popup.SetArtifact(artifact);
		popup.StartAnimation(transform1);
	}

	public static void ShowEquipmentScreenPopup(Transform transform1) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(EquipmentScreenPopup));
		EquipmentScreenPopup popup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<EquipmentScreenPopup>();
		popup.StartAnimation(transform1);
	}

	/// <summary>
	/// The cursor update runs before the popup is created. onClose is passed on as given, and the
	/// popup is started with ShowPopup rather than StartAnimation.
	/// </summary>
	public static void ShowSharpenPopup(Transform transform1, Artifact item, Action onClose) {
		var prefab = PrefabLibrary.GetPopup(typeof(SharpenPopup));
		StandartItemSlot.UpdateCursor(true);
		
		var sharpenPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<SharpenPopup>();
		sharpenPopup.SetArtifact(item);
		sharpenPopup.onClose = onClose;
		sharpenPopup.ShowPopup(transform1);
	}

	/// <summary>
	/// A null item opens nothing and calls neither callback.
	/// </summary>
	public static void OpenRepairPopup(Transform transform1, Artifact item, Action onCloseAction = null, Action onRepairSuccess = null) {
		if (item == null) {
			return;
		}

		var prefab = PrefabLibrary.GetPopup(typeof(RepairPopup));
        Debug.Log("Removing cursor");
        StandartItemSlot.UpdateCursor(true);

		RepairPopup repairPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<RepairPopup>();
		repairPopup.setArtifact(item);
	    repairPopup.onRepairSuccess = onRepairSuccess;
		// Wraps the caller's close action so that UpdateCursor(false) runs after it. This undoes
		// the UpdateCursor(true) above even when no action is given.
		repairPopup.onClose = () => {
			if (onCloseAction != null) {
				onCloseAction();
			}
            StandartItemSlot.UpdateCursor(false);
		};
		repairPopup.ShowPopup(transform1);
	}

	/// <summary>
	/// Has the same null guard as OpenRepairPopup; the cursor is updated before the popup is built,
	/// and action becomes the close callback as given.
	/// </summary>
	public static void OpenSellPopup(Transform transform1, Artifact item, Action action) {
		if (item == null) {
			return;
		}
        StandartItemSlot.UpdateCursor(true);
        var prefab = PrefabLibrary.GetPopup(typeof(SellPopup));
		var sellPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<SellPopup>();
		sellPopup.SetArtifact(item);
		sellPopup.onClose = action;
		sellPopup.ShowPopup(transform1);
	}

	/// <summary>
	/// onClose and the player are set before StartAnimation, matching the data-first order used by
	/// most popups here.
	/// </summary>
	public static void OpenSkillInfoPopup(Transform transform1, SessionPlayer sessionPlayer, Action action=null) {
		var prefab = PrefabLibrary.GetPopup(typeof(SkillInfoPopup));
		var skillInfoPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<SkillInfoPopup>();
		skillInfoPopup.onClose = action;
		skillInfoPopup.SetSessionPlayer(sessionPlayer);
		skillInfoPopup.StartAnimation(transform1);
	}

	/// <summary>
	/// If the prefab is missing, the error is logged and the building is destroyed at once, with no
	/// confirmation.
	/// </summary>
	public static void DestroyConfirmPopup(Transform transform1, Building building) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(DestroyConfirmPopup));
		if (prefab != null) {
			DestroyConfirmPopup destroyConfirmPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<DestroyConfirmPopup>();
			destroyConfirmPopup.SetBuilding(building);
			destroyConfirmPopup.StartAnimation(transform1);
		}else{
			Debug.LogError("Destroy popup not found!");
			Debug.Log("Destroy building:"+building.buildingKind);
			building.DestroyOwnBuilding();
		}
	}

	/// <summary>
	/// The confirm action goes to Init together with the texts; no close callback is set here.
	/// </summary>
	public static void ConfirmPopup(Transform transform1, string headerText, string buttonText, Action confirmAction) {
		IngamePopup prefab = PrefabLibrary.GetPopup(typeof(ConfirmPopup));
		ConfirmPopup confirmPopup = NGUITools.AddChild(PopupPanel, prefab.gameObject).GetComponent<ConfirmPopup>();
		confirmPopup.Init(headerText, buttonText, confirmAction);
		confirmPopup.StartAnimation(transform1);
	}
    
	/// <summary>
	/// Enqueues the action and runs it at once only when it is now the sole entry. With an empty
	/// queue, A runs immediately. B added while A's popup is open makes the count 2, so B waits for
	/// RunPopupQueue. A null action is not enqueued.
	/// </summary>
	public static void AddPopupQueue(Action showPopupAction) {
		if (showPopupAction != null) {
			PopupQueue.Add(showPopupAction);
		}
		if (PopupQueue != null && PopupQueue.Count == 1) {
			PopupQueue[0]();
		}
	}

	/// <summary>
	/// Removes the head of the queue, whose popup has closed, and runs the next one. Each popup's
	/// close path must call this to advance the queue, because a new action added while one runs
	/// never starts on its own.
	/// </summary>
	public static void RunPopupQueue() {
		if (PopupQueue != null && PopupQueue.Count > 0) {
			// The head stays queued while its popup is open, so an AddPopupQueue call made
			// meanwhile sees a count of at least 2 and waits.
			PopupQueue.RemoveAt(0);
			// When this empties the queue nothing runs now, and the next AddPopupQueue call starts
			// its action at once because the count becomes 1.
			if (PopupQueue.Count > 0) {
				PopupQueue[0]();
			}
		}
	}
}
