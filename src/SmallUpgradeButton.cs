/*
 * A HUD button for one building. It shows the building's level out of its maximum, the wood and
 * crystal cost of the next upgrade, cooldown and health fills, and an "enqueued" marker.
 * SetBuildingSpawn binds the button to a building and then calls UpdateButtonLevel, which works
 * out the level configs and the cost and then refreshes the price. The building's callbacks move
 * buttonState between Building, Idle, NoMoney, Upgrading and MaxLevel. Resource changes reach
 * UpdatePrice through NotifyResourcesGathered. If the button is enqueued and the player can now
 * afford the upgrade, UpdatePrice starts it through Activate with automatic set to true.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmallUpgradeButton : MonoBehaviour, IBuildingStateListener {
    public UILabel           PriceLabel;
	internal UIFilledSprite    UIprogress;
	internal UIFilledSprite	 Life;
	internal GameObject		 Enqued;
	public GameObject		 EnquedIndicator;
	internal UISprite			 Texture;
	internal UISprite			 border;
	internal UISprite          borderBG;
	internal GameObject		 Price;
	public GameObject		 Crystal;
	public GameObject		 Wood;
	public UILabel			 PriceCrystal;
	public UILabel			 PriceWood;
	public UILabel			 Resleft;
	public GameObject		 Upgrade;
    public UILabel           UpgradeLabel;
	   
    internal BuildingSpawn      buildingSpawn;
    internal BuildingKind       buildingKind;
    internal BuildingRole       buildingRole;
    internal Building           building;
    internal ButtonState        buttonState;
    internal BuildingLevelConfig buildingLevelConfig;
    internal BuildingLevelConfig buildingCurrentLevelConfig;
    internal GameResources      upgradeCost;
    internal int                buildingLevel;
    internal int                maxLevel;
    internal int                nextLevel;
    internal int                buttonIndex;

    /// <summary>
    /// Stays false until SetBuildingEnque runs. While it is false, the enqued setter forces the
    /// flag back to false and leaves the visuals alone.
    /// </summary>
    private bool allowEnque = false;
    private bool enqued_ = false;
    /// <summary>
    /// When enqueuing is allowed, the setter shows or hides the two queue markers and sets Life's
    /// alpha to 0.65 while enqueued (1 otherwise). For buildings that are not Main, it also shrinks
    /// the progress fill from 48 to 44.
    /// </summary>
    internal bool enqued {
        get { return enqued_; }
        set {
            enqued_ = value;
            if (!allowEnque) {
                enqued_ = false;
                return;
            }
            if (enqued_) {
                NGUITools.SetActive(Enqued, true);
                NGUITools.SetActive(EnquedIndicator, true);
                Life.color = new Color(1f, 1f, 1f, 0.65f);
                if (buildingRole != BuildingRole.Main) {
                    UIprogress.transform.localScale = new Vector2(44, 44);
                }
            } 
            if (!enqued_) {
                NGUITools.SetActive(Enqued, false);
                NGUITools.SetActive(EnquedIndicator, false);
                Life.color = new Color(1f, 1f, 1f, 1f);
                if (buildingRole != BuildingRole.Main) {
                    UIprogress.transform.localScale = new Vector2(48, 48);
                }
            }
        }
    }
    
	/// <summary>
	/// Caches child widgets by name: LoadingFill, Life, Image, Border, Enqued and Price must exist,
	/// and BorderBG is optional. The button starts in the Building state, with the queue markers,
	/// the price and Resleft hidden.
	/// </summary>
	void Awake() {
        buttonState = ButtonState.Building;
		UIprogress = transform.FindChild("LoadingFill").GetComponent<UIFilledSprite>();
		Life = transform.FindChild("Life").GetComponent<UIFilledSprite>();
		Texture = transform.FindChild("Image").GetComponent<UISprite>();
		border = transform.FindChild("Border").GetComponent<UISprite>();
        if (transform.FindChild("BorderBG") != null) {
		    borderBG = transform.FindChild("BorderBG").GetComponent<UISprite>();
        }
		Enqued = transform.FindChild("Enqued").gameObject;
		NGUITools.SetActive(Enqued, false);
		NGUITools.SetActive(EnquedIndicator, false);
		Price = transform.FindChild("Price").gameObject;
        // The same choice appears throughout the class: if PriceLabel is assigned, only that label
        // is toggled; otherwise the whole Price object is.
        if (PriceLabel != null) {
            NGUITools.SetActive(PriceLabel.gameObject, false);
        } else {
            NGUITools.SetActive(Price, false);
        }
		NGUITools.SetActive(Resleft.gameObject, false);
	}

    void Update() {
        // The Main building's button polls the ResearchTier key every frame and treats a press as
        // a manual click.
        if (buildingRole == BuildingRole.Main && cInput.GetKeyDown("ResearchTier")) {
            Activate(gameObject);
        }
    }

    /// <summary>
    /// Registration in the GUI's button list and permission to enqueue happen only when
    /// The.gameLogic exists. The level refresh runs either way.
    /// </summary>
    internal void SetBuildingSpawn(BuildingSpawn buildingSpawn, Building building) {
        this.buildingSpawn = buildingSpawn;
        this.buildingKind = building.buildingKind;
        this.buildingRole = building.buildingRole;
        this.building = building;
        if (The.gameLogic!=null) {
            The.gameLogic.gui.smallUpgradeButtons.Add(this);
            SetBuildingEnque();
        }
        UpdateButtonLevel();
    }

    //------------------------------- UPGRADES -------------------------------
    internal void UpdateButtonLevel() {
        // The max level is recalculated first so that the scene maximum read two lines below
        // reflects the player's current state.
        building.RecalculateMaxLevel(The.Players.Local);
        buildingLevel = building.level;
        buildingCurrentLevelConfig = BuildingsSetup.GetBuildingLevelConfig(buildingKind, buildingLevel);
        nextLevel = buildingLevel + 1;
        // Taking the larger of the two values keeps the label from showing a level above its
        // maximum. For example, level 3 with a scene maximum of 2 shows "3/3", and nextLevel 4 is
        // greater than 3, so the button enters MaxLevel.
        maxLevel = System.Math.Max(buildingLevel, building.Spawn.GetBuildingMaxLevelForScene(buildingKind, The.Players.Local));
		
        UpgradeLabel.text = buildingLevel + "/" + maxLevel;
        if (nextLevel > maxLevel || building.IsMaxLevel()) {
            SetMaxStateLevel();
        } 
        else {
			UnSetMaxStateLevel();

			// The next level's config supplies the upgrade cost. The current level's config, set
			// above, is used only for the resources-left text.
			buildingLevelConfig = BuildingsSetup.GetBuildingLevelConfig(buildingKind, nextLevel);
			upgradeCost = buildingLevelConfig.UpgradeIngameCost;
			UpdatePrice();
		}
    }

    /// <summary>
    /// Clears any queued upgrade, shows the Level badge with the current level, switches the
    /// localized caption if an UpgradeLabel child exists, and hides the upgrade arrow and the
    /// price.
    /// </summary>
    private void SetMaxStateLevel() {
        buttonState = ButtonState.MaxLevel;
        enqued = false;
        NGUITools.SetActive(transform.FindChild("Level").gameObject, true);
        transform.FindChild("Level").FindChild("InfoLabel").GetComponent<UILabel>().text = buildingLevel.ToString();
        if(transform.FindChild("UpgradeLabel") != null)
        {
            transform.FindChild("UpgradeLabel").GetComponent<UILocalize>().key = "UpgradeTierMax";
            transform.FindChild("UpgradeLabel").GetComponent<UILocalize>().Localize();
			
        }
        VisuallyDisableButton();
		NGUITools.SetActive(Upgrade, false);
		
        if (PriceLabel != null) {
            NGUITools.SetActive(PriceLabel.gameObject, false);
        } else {
		    NGUITools.SetActive(Price, false);
        }
    }

    private void UnSetMaxStateLevel() {
        // Resets to Idle so that the UpdatePrice call that follows in UpdateButtonLevel evaluates
        // affordability; UpdatePrice does nothing in any other state.
        buttonState = ButtonState.Idle;
		NGUITools.SetActive(transform.FindChild("Level").gameObject, false);
		
        if(transform.FindChild("UpgradeLabel") != null)
        {
            transform.FindChild("UpgradeLabel").GetComponent<UILocalize>().key = "UpgradeTier";
            transform.FindChild("UpgradeLabel").GetComponent<UILocalize>().Localize();
        }
        VisuallyEnableButton();
		NGUITools.SetActive(Upgrade, true);
        if (PriceLabel != null) {
            NGUITools.SetActive(PriceLabel.gameObject, true);
        } else {
		    NGUITools.SetActive(Price, true);
        }
    }

    public void NotifyResearchTier() {
    }

    public void Activate(GameObject go) {
        Activate(go, false);
    }

    /// <summary>
    /// automatic is true only when UpdatePrice starts a queued upgrade. Manual clicks come through
    /// the one-argument overload.
    /// </summary>
    public void Activate(GameObject go, bool automatic) {
        switch (buttonState) {
            // Upgrade
            case ButtonState.Idle:
                // The Main building's button never stays enqueued once it tries to start an
                // upgrade.
                if (buildingRole == BuildingRole.Main)
                    enqued = false;
                // StartUpgrade reports success. After a manual click on a button that is not Main,
                // the button also enqueues, so when the upgrade finishes, UpdatePrice can start
                // the next level on its own once it is affordable.
                if (building.StartUpgrade()) {
                    if (!automatic && buildingRole != BuildingRole.Main)
                        enqued = true;
                    The.gameLogic.gui.AnimatePrice(buildingLevelConfig.UpgradeIngameCost, -200, transform.position);
                }
                else {
                    SmallPopup.CallSmallPopup(transform, "Building " + buildingKind + " upgrade failed",
                        Utils.GetSpriteName(buildingKind, "icon90"), string.Empty,
                        "Building " + buildingKind + " upgrade failed", null, null, false);
                    Debug.Log("Building " + buildingKind + " upgrade failed");
                }
                // Only manual clicks reset the UI status. An automatic start leaves whatever mode
                // the player is in.
                if (!automatic)
                    The.ui.uiStatus = UIStatus.Normal;
                break;
            // While the building is constructing, unaffordable or already upgrading, a click
            // toggles the queue. The queue is then cleared if nothing would follow. For example,
            // upgrading from 2 with maxLevel 3 has nextLevel 3, which equals maxLevel, so no
            // further upgrade can follow.
            case ButtonState.Building:
            case ButtonState.NoMoney:
            case ButtonState.Upgrading:
                if (!automatic) {
                    enqued = !enqued;
                    if (buttonState == ButtonState.Upgrading) {
                        if (maxLevel == nextLevel) {
                            Debug.Log("Disable upgrade enque - next level is MAX!:" + nextLevel + "/" + maxLevel);
                            enqued = false;
                        }
                    }
                    else if (buttonState == ButtonState.Building && maxLevel == buildingLevel) {
                        Debug.Log("Disable enque - current is MAX!:" + buildingLevel + "/" + maxLevel);
                        enqued = false;
                    }
                }
                break;
            // A building at max level cannot be upgraded, so a click just moves the camera to it.
            case ButtonState.MaxLevel:
                The.ui.CameraFollow(building.transform, 1f, 2f);
                break;
        }
    }

    //------------------------------- UPDATE -------------------------------
    public void OnUpgradeStart() {
        if (PriceLabel != null) {
            NGUITools.SetActive(PriceLabel.gameObject, false);
        } else {
            NGUITools.SetActive(Price, false);
        }
        buttonState = ButtonState.Upgrading;
    }

    public void UpdateHealthPercent(float fillPercent) {
        Life.fillAmount = fillPercent;
    }

    #region Events
    /// <summary>
    /// Runs after building built or is ready
    /// </summary>
    public void OnBuildingReady(bool manually) {
        // Setting Idle before UpdateButtonLevel lets the price logic run. The completion sound
        // plays only when the building was finished manually.
        buttonState = ButtonState.Idle;
        UpdateButtonLevel();
        if (manually)
            The.gameLogic.soundQueue.Add(The.gameLogic.raceSoundsMap[building.attackable.player.Race].ConstructionComplete, null, 10);
    }
    
    public void OnBuildingStateChanged(Building.State state) {
        // Re-applies Resleft visibility for the current UI mode and clears the cooldown fill.
        // Entering Construction puts the button back in the Building state.
        NotifyBuildingStatusChange(The.ui.uiStatus);
        ResetCooldown();
        if (state == Building.State.Construction) {
            buttonState = ButtonState.Building;
        }
    }

    public void OnDestroyBuilding(bool sold) {
        // Leaves the GUI's button list first, so the reorder at the end no longer counts this
        // button.
        The.gameLogic.gui.smallUpgradeButtons.Remove(this);

        // If the spawn can still host this role, the button's local position is turned into screen
        // coordinates by adding half the screen width and the full screen height. That point is
        // converted to a world point and passed to the spawn's listener, and the button is
        // destroyed at once.
        if (buildingSpawn.listener != null && buildingSpawn.IsAllowedToBuidSometimes(buildingRole, The.Players.Local)) {
            Vector3 pos = transform.localPosition;
            pos.x = GuiBase.ScreenWidthDiv2 + pos.x;
            pos.y = GuiBase.screenHeight + pos.y;
            Vector3 worldPos = The.gameLogic.gui.ScreenToWorldPoint(pos);
            buildingSpawn.listener.OnDestroyBuilding(buildingKind, worldPos);
            Destroy(gameObject);
        } else {
            // Otherwise the button plays a 0.5 s death effect: it drops 100 units, turns red,
            // fades out, doubles in scale, and is destroyed when the tween ends.
            float delay = 0.5f;
            TweenPosition.Begin(gameObject, delay, transform.localPosition + new Vector3(0, -100, 0));
            TweenColor.Begin(Texture.gameObject, delay, new Color(1, 0, 0));
            TweenColor.Begin(Life.gameObject, delay, new Color(1, 0, 0));
            if (borderBG) { TweenColor.Begin(borderBG.gameObject, delay, new Color(1, 0, 0));}
            TweenColor.Begin(gameObject, delay, new Color(1, 0, 0));
            TweenAlpha.Begin(gameObject, delay, 0);
            TweenScale.Begin(gameObject, delay, new Vector3(2, 2, 2));

            NGUITools.SetActive(Upgrade, false);
            if (PriceLabel != null) {
                NGUITools.SetActive(PriceLabel.gameObject, false);
            } else {
                NGUITools.SetActive(Price, false);
            }

            Destroy(gameObject, delay);
        }
        // A sold building gets no destruction sound.
        if (!sold) {
            The.gameLogic.soundQueue.Add(The.gameLogic.raceSoundsMap[building.attackable.player.Race].BuildingDestroyed, null, 20);
        }
        The.gameLogic.gui.ReorderUpgradebuttons();
    }

    public void OnUpgradeFinish() {
        // Idle plus UpdateButtonLevel recomputes the next cost. If the button is still enqueued
        // and the player can afford that cost, UpdatePrice starts the next upgrade immediately.
        buttonState = ButtonState.Idle;
        ResetCooldown();
        UpdateButtonLevel();
        The.gameLogic.soundQueue.Add(The.gameLogic.raceSoundsMap[building.attackable.player.Race].UpgradeComplete, null, 10);
    }

    /// <summary>
    /// Receives the upgrade cooldown progress as a fill fraction for the LoadingFill sprite.
    /// </summary>
    public void UpdateCooldownPercent(float fillPercent) {
        UIprogress.fillAmount = fillPercent;
    }

    public void ResetCooldown() {
        UIprogress.fillAmount = 0;
    }
    #endregion
    
    #region Visual button enable/disable
    private void VisuallyEnableButton() {
    }
    
    private void VisuallyDisableButton() {
    }
    
    #endregion

    #region Resource Methods
    /// <summary>
    /// Turns the border red while resources are lacking and white otherwise. Each listed resource's
    /// price label turns red, and the price is shown only while something is lacking.
    /// </summary>
    void SetLackOfResources(bool resourceLacking, HashSet<ResourceType> lackingRes = null) {
        if (resourceLacking) {
            border.color = new Color(1, 0, 0);
        } else {
            border.color = new Color(1, 1, 1);
        }
        if (lackingRes != null) {
            foreach (ResourceType type in lackingRes) {
                switch (type) {
                    case ResourceType.Crystal:
                        PriceCrystal.color = new Color(1, 0, 0);
                        break;
                    case ResourceType.Wood:
                        PriceWood.color = new Color(1, 0, 0);
                        break;
                }
            }
        }
        if (PriceLabel != null) {
            NGUITools.SetActive(PriceLabel.gameObject, resourceLacking);
        } else {
            NGUITools.SetActive(Price, resourceLacking);
        }
    }

    /// <summary>
    /// Buttons that are not Main sit in a row 60 units apart, so index 3 lands at x = 120, y = -85.
    /// The Main button has a fixed spot.
    /// </summary>
    Vector3 getButtonPosition() {
        if (buildingRole != BuildingRole.Main) {
            return new Vector3((buttonIndex - 1) * 60, -85, 0);
        } else {
            return new Vector3(0, 180, 0);
        }
    }

    internal void SetPosition(bool immidiate = true) {
        // A button still at the world origin has no meaningful start point for a tween, so it
        // snaps into place.
        if(transform.position == Vector3.zero) {
            immidiate = true;
        }
        if (immidiate) {
            transform.localPosition = getButtonPosition();
        } else {
            TweenPosition.Begin(gameObject, 0.5f, getButtonPosition()).method = UITweener.Method.EaseInOut;
        }
    }

    internal void SetIcon(string iconName) {
        Texture.spriteName = iconName;
    }

    /// <summary>
    /// The resources-left text is refreshed on every call. Price and state logic run only in Idle
    /// or NoMoney.
    /// </summary>
    void UpdatePrice() {
        updateResleft();

        if (buttonState == ButtonState.Idle || buttonState == ButtonState.NoMoney) {
            if (PriceLabel != null) {
                NGUITools.SetActive(PriceLabel.gameObject, true);
            } else {
                NGUITools.SetActive(Price, true);
            }

            // If the player cannot afford the full cost, the button enters NoMoney and each
            // resource is colored separately: red for the ones the player cannot cover, white for
            // the rest.
            if (!The.Players.Local.Fits(upgradeCost)) {
                buttonState = ButtonState.NoMoney;
                VisuallyDisableButton();

                UpgradeLabel.color = new Color(1, 0, 0);

                if (!The.Players.Local.Fits(upgradeCost, ResourceType.Wood)) {
                    PriceWood.color = new Color(1, 0, 0);
                } else {
                    PriceWood.color = Color.white;
                }
                if (!The.Players.Local.Fits(upgradeCost, ResourceType.Crystal)) {
                    PriceCrystal.color = new Color(1, 0, 0);
                } else {
                    PriceCrystal.color = Color.white;
                }
            } else if (buttonState != ButtonState.Idle) {
                buttonState = ButtonState.Idle;
                VisuallyEnableButton();

                UpgradeLabel.color = new Color(0, 1, 0);

                PriceWood.color = new Color(0, 1, 0);
                PriceCrystal.color = new Color(0, 1, 0);
            }
			PriceWood.text = upgradeCost[ResourceType.Wood].ToString();
			PriceCrystal.text = upgradeCost[ResourceType.Crystal].ToString();
			
			
			// With no crystal cost, the crystal row is hidden and the wood row moves up to the
			// origin. Otherwise wood sits 25 units below. The wood row is hidden when wood costs
			// nothing.
			if(PriceCrystal.text == "0")
			{
				NGUITools.SetActive(Crystal, false);
				Wood.transform.localPosition = new Vector2(0, 0);
			} else {
				NGUITools.SetActive(Crystal, true);
				Wood.transform.localPosition = new Vector2(0, -25);
			}
			NGUITools.SetActive(Wood, PriceWood.text != "0");
			
			// Builds one NGUI-formatted string: each nonzero amount is wrapped in its label's
			// color code and ends with a [wood] or [crystal] tag and a [-] reset. For example, 50
			// wood and no crystal gives just the wood part.
			if (PriceLabel != null) {
			    PriceLabel.text = string.Empty;
			    if (int.Parse(PriceWood.text) > 0) {
			        PriceLabel.text += "[" + NGUITools.EncodeColor(PriceWood.color) + "]" + PriceWood.text+ "[wood][-]";
				}
				if (int.Parse(PriceCrystal.text) > 0) {
			        PriceLabel.text += " [" + NGUITools.EncodeColor(PriceCrystal.color) + "]" + PriceCrystal.text + "[crystal][-]";
				}
			}
            // This is where a queued upgrade starts automatically: the cost check above has just
            // left the button in Idle.
            if (enqued && buttonState == ButtonState.Idle) {
                Activate(gameObject, true);
            }

        }
    }

    /// <summary>
    /// Writes one line per resource that the current level generates, as the lower-cased resource
    /// name in brackets followed by the amount left at the spawn with no decimals. Nothing changes
    /// when there is no current level config.
    /// </summary>
    private void updateResleft() {
        if(buildingCurrentLevelConfig != null)
        {
            var sb = new System.Text.StringBuilder();
            foreach(KeyValuePair<ResourceType, int> pair in buildingCurrentLevelConfig.ResourceGenerationSpeed)
            {
                sb.AppendLine(string.Format("[{0}] {1:0}",
                              pair.Key.ToString().ToLower(),
                              building.Spawn.ResourceLeft(pair.Key)));
            }
            Resleft.text = sb.ToString();
        }
    }

    #endregion
    
    internal void NotifyResourcesGathered() {
        UpdatePrice();
    }

    #region Damage and texture
    public void OnHit(BuildingKind kind, float damage) {
        
    }
    #endregion

    /// <summary>
    /// Called from SetBuildingSpawn when game logic exists. Until then, enqueue requests are
    /// ignored.
    /// </summary>
    internal void SetBuildingEnque() {
        allowEnque = true;
    }

    public void SetInitialPosition() {
        // A stored, nonzero position from the listener places non-Main buttons there, while the
        // Main button goes to (0, 25). Without one, the button starts at the local origin.
        if (buildingSpawn.listener != null && buildingSpawn.listener.GetBuildingKindPosition(buildingKind) != Vector3.zero) {
            if (buildingRole != BuildingRole.Main) {
                transform.localPosition = buildingSpawn.listener.GetBuildingKindPosition(buildingKind);
            } else {
                transform.localPosition = new Vector3(0, 25, 0);
            }
        } else {
            transform.localPosition = Vector3.zero;
        }

    }

    public void NotifyBuildingStatusChange(UIStatus uiStatus) {
        // The resources-left text is visible only in building mode.
        if (uiStatus == UIStatus.BuildingMode) {
            NGUITools.SetActive(Resleft.gameObject, true);
        } else {
            NGUITools.SetActive(Resleft.gameObject, false);
        }
    }

    /// <summary>
    /// Plays a one-shot, one-second bounce: the scale drops from 1.2 to 1 and the border fades from
    /// pale green to white.
    /// </summary>
    public void Bounce() {
        TweenScale bounce = TweenScale.Begin(gameObject, 1f, Vector3.one);
        bounce.from = new Vector3(1.2f, 1.2f, 1.2f);
        bounce.method = UITweener.Method.BounceIn;
        bounce.style = UITweener.Style.Once;

        TweenColor bounceColor = TweenColor.Begin(border.gameObject, 1f, Color.white);
        bounceColor.from = new Color(0.5f, 1, 0.5f, 1);
        bounceColor.method = UITweener.Method.BounceIn;
        bounceColor.style = UITweener.Style.Once;
    }

    public enum ButtonState {
        Building,
        Idle,
        NoMoney,
        Upgrading,
        MaxLevel,
    }
}
