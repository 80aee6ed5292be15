/*
 * Drives one bottom-panel button that stands for either a hero spell or a unit entry, which can be
 * researched and then built. SetPanel runs ManualStart to show the Locked state, and the
 * buttonType setter picks the shortcut key offset and shows the research cost. UpdateButton then
 * looks for a matching Spell in the hero's SpellContainer or the player's UnitBuildContainer.
 * AssignSpell makes this button the spell's listener, so state changes and cooldown progress come
 * back through SpellStateChanged and Update. Clicks, shortcut keys and held presses all end in
 * Activate. SetState and NotifyResourcesGathered redraw the icon, lock, shortcut and price colours
 * from the state and the player's resources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class AbilityButton : MonoBehaviour , ISpellListener {
	private const bool AutoDropQueueonLacking = false;
	/// <summary>
	/// Special buttons share the spell handling for cost, shortcut key and MatchSpell, but
	/// UpdateButton does nothing for them.
	/// </summary>
	public enum ButtonType {

        Spell,
        Monster,
		Special,
	}

	public UIFilledSprite UIprogress;
	public UILabel loadingLabel;
	public UISprite Texture;
	public UISprite Lock;
	public UISlicedSprite border;

	public GameObject QueueIcon;
	public GameObject SpellProcessIndicator;
	public GameObject Price;
	public GameObject ShortCutPanel;

	internal BottomPanel bottomPanel;
	/// <summary>
	/// Set in Awake from children of Price; Energy points to the "Bullets" child when the local
	/// hero is SteamHero.
	/// </summary>
	internal GameObject Crystal    , Wood    , Energy    , Gold;
	internal UILabel PriceCrystal, PriceWood, PriceEnergy, PriceGold;

	public SpellKind spellKind;
	public MonsterKind monsterKind;

	internal UILabel ShortCut;

	/// <summary>
	/// Null until AssignSpell runs. While it is null, Activate and NotifyResourcesGathered treat
	/// the button as a research or unlock entry.
	/// </summary>
	internal Spell spell;
	/// <summary>
	/// The state last passed to SetState, which is not always the spell's own spellState.
	/// </summary>
	private SpellState spellState;

	private UIButton uiButton;
    private UIButtonScale uiButtonScale;

	private ButtonType _buttonType;

	private int abilityIndex;
	/// <summary>
	/// cInput action name built by SetShortcutLabel and polled every frame by ProcessInput.
	/// </summary>
	private string keyName;

    /// <summary>
    /// Set by the buttonType setter, so buttonType must be assigned before SetAbilityIndex builds
    /// the label.
    /// </summary>
    private int keyoffset;
		
	private bool resourceLacking;
	/// <summary>
	/// Set only for spells whose RequiredTouchPhase is Stationary. While it is true and the spell
	/// is not cooling down, Update calls Activate every frame.
	/// </summary>
	private bool pressed;

	private GameResources _Cost;

	/// <summary>
	/// The setter hides all four price rows, then shows each non-zero entry, stacked 19 units apart
	/// in enumeration order. For Wood 5, Gold 0, Crystal 3, Gold stays hidden, Wood sits at y 0 and
	/// Crystal at y 19.
	/// </summary>
	private GameResources Cost {
		get {
			return _Cost;
		}
		set {
			_Cost = value;
			NGUITools.SetActive(Gold, false);
			NGUITools.SetActive(Wood, false);
			NGUITools.SetActive(Crystal, false);
			NGUITools.SetActive(Energy, false);

			var i = 0;
			foreach (var key in value) {
				if (key.Value != 0) {
					UILabel label;
					GameObject element;
					switch (key.Key) {
					case ResourceType.Wood:
						label = PriceWood;
						element = Wood;
						break;
					case ResourceType.Crystal:
						label = PriceCrystal;
						element = Crystal;
						break;
					case ResourceType.Gold:
						label = PriceGold;
						element = Gold;
						break;
					// Energy and any other resource type both fall here.
					default:
						label = PriceEnergy;
						element = Energy;
						break;
					}
				
					label.text = value[key.Key].ToString();

					element.transform.localPosition = new Vector2(0, i * 19);
					NGUITools.SetActive(element.gameObject, true);

					i++;
				}
			}
		}
	}

	/// <summary>
	/// keyName depends on spellKind rather than buttonType, so a button with no spell kind gets a
	/// "UnitN" action. The panel stays hidden until SetState calls EnableShortcut.
	/// </summary>
	private void SetShortcutLabel() {
		if(spellKind != SpellKind.NONE) {
			keyName = string.Format("Spell{0}", abilityIndex + 1);
		} else {
			keyName = string.Format("Unit{0}", abilityIndex + 1);
		}
        var shortCutCode = (KeyCode)(keyoffset + abilityIndex);
        var shortCutText = shortCutCode.ToString();
		// Only codes strictly between Alpha0 and Alpha9 become a bare digit, for example Alpha3 -
		// Alpha0 = 3 gives "3". Every other code keeps its enum name.
		if(shortCutCode < KeyCode.Alpha9 && shortCutCode > KeyCode.Alpha0) {
			shortCutText = (shortCutCode - KeyCode.Alpha0).ToString();
		}
		ShortCut.text = shortCutText;
		NGUITools.SetActive(ShortCutPanel, false);
	}

    void OnTooltip(bool show)
    {
        if (show)
            UITooltip.ShowText(spellKind.ToString() + " " + monsterKind.ToString());
        else
            UITooltip.ShowText(null);
    }

    private void EnableShortcut() {
		// The panel appears only when the GUI shortcut option is on. If gameLogic is null, it
		// stays hidden.
		if(The.gameLogic != null && The.gameLogic.gui.ShowShortcuts) {
			NGUITools.SetActive(ShortCutPanel, true);
		}
	}

	private void DisableShortcut() {
		NGUITools.SetActive(ShortCutPanel, false);
	}

	private void ManualStart() {
		ResetCooldown();
		SetState(SpellState.Locked);
	}

	/// <summary>
	/// Needs the local session player to exist already, because it reads the hero type to choose
	/// between the Bullets and Energy price rows. Every FindChild name must exist in the prefab, or
	/// a later dereference throws.
	/// </summary>
	private void Awake(){
		uiButton = GetComponent<UIButton>();
        uiButtonScale = GetComponent<UIButtonScale>();

		ShortCut = ShortCutPanel.transform.FindChild("KeycodeLabel").GetComponent<UILabel>();
		
		Crystal = Price.transform.FindChild("Crystal").gameObject;
		Wood = Price.transform.FindChild("Wood").gameObject;

		if(The.Players.Local.sessionPlayer.HeroMonster == MonsterKind.SteamHero) {
			Energy = Price.transform.FindChild("Bullets").gameObject;
			NGUITools.SetActive(Price.transform.FindChild("Energy").gameObject,false);
		} else {
			Energy = Price.transform.FindChild("Energy").gameObject; 
			NGUITools.SetActive(Price.transform.FindChild("Bullets").gameObject,false);
		}

		Gold = Price.transform.FindChild("Gold").gameObject;

		PriceCrystal = Crystal.transform.FindChild("Label").GetComponent<UILabel>();
		PriceWood = Wood.transform.FindChild("Label").GetComponent<UILabel>();
		PriceEnergy = Energy.transform.FindChild("Label").GetComponent<UILabel>();

		PriceGold = Gold.transform.FindChild("Label").GetComponent<UILabel>();

		// The price panel stays hidden until SetLackOfResources first runs.
		Price.SetActive(false);
		NGUITools.SetActive(Lock.gameObject, false);

        // HACK Отключаем анимацию кнопки. Очень плохо работает.
        if (QualityDetection.IsAtmost(Quality.Mobile) && uiButtonScale != null)
            Destroy(uiButtonScale);
	}

	/// <summary>
	/// monsterKind or spellKind must be set before this property, because the setter reads that
	/// kind's research cost to fill Cost.
	/// </summary>
	public ButtonType buttonType {
		get {
			return _buttonType;
		}
		set {
			_buttonType = value;
			switch(_buttonType){
			case ButtonType.Monster:
				keyoffset = 282;
				Cost = MonstersSetup.GetMonsterConfig(monsterKind).ResearchCost;
				break;
			case ButtonType.Spell:
			case ButtonType.Special:
				Cost = SpellsSetup.GetSpellConfig(spellKind).ResearchCost;
				keyoffset = 49;
				break;
			}
		}
	}

	void OnClick() {
		Activate(gameObject);
	}

	/// <summary>
	/// Steps run in order: if the spell is queued, try to dequeue it; otherwise cast it. With no
	/// spell, try to research a unit or spell, or prompt for unlocking or tier research.
	/// </summary>
	public void Activate( GameObject go ) {
		if (The.ui.GuiElementIsBlocked(go))
			return;

		if (spell != null) {
			// Clicking a queued spell cancels it only when the spell's OnManualDequeue returns
			// true. Otherwise control falls through to the cast attempt.
			if(spell.IsInQueue && spell.OnManualDequeue()) {
				The.ui.CancelSpell(spell);
				HideQueue();
			} else if (spell.caster == null || spell.caster.ai.enabled) {
				if(The.ui.TryCastSpell(spell)) {
					if(spell.IsInQueue) {
						ShowQueue();
					} else if(spell.IsCasting()) {
						ShowSpellInProcess();
					}
				}

			}
		} else if ((monsterKind != MonsterKind.NONE) && The.Players.Local.IsCanUnlock(monsterKind)) {
			if (The.Players.Local.IsUnlocked(monsterKind) && The.Players.Local.IsInResearchedTier(monsterKind)) {
				if (The.Players.Local.ResearchMonster(monsterKind, true)) {
					var monsterConfig = MonstersSetup.GetMonsterConfig(monsterKind);
					AnimatePrice(monsterConfig.ResearchCost);
					StatisticCollector.Researched(monsterKind.ToString(),Player.Human);
				}
			} else if ( !The.Players.Local.IsUnlocked(monsterKind) ) {
				The.ui.SetGoalTemp(Localization.Localize("MustUnlockUnit"), true);
				GuiBase.ShowSmallUnitPopup( null, monsterKind, The.Players.Local.sessionPlayer, OnUnlockUnitOrSpell );
			} else if ( !The.Players.Local.IsInResearchedTier(monsterKind) ) {
				The.ui.SetGoalTemp(Localization.Localize("MustResearchUnit"), true);
				bottomPanel.TierButtonBounce();
			}
		} else if ((spellKind != SpellKind.NONE) && The.Players.Local.IsCanUnlock(spellKind)) {
			if (The.Players.Local.IsAvailableForResearch(spellKind)) {
				if (The.Players.Local.ResearchSpell(spellKind, true)) {
					var spellConfig = PrefabLibrary.GetSpellConfig(spellKind);
					AnimatePrice(spellConfig.ResearchCost);
					StatisticCollector.Researched(spellKind.ToString(),Player.Human);
				}
			} else if ( !The.Players.Local.IsUnlocked(spellKind) ) {
				The.ui.SetGoalTemp(Localization.Localize("MustUnlockSpell"), true);
				GuiBase.ShowSmallSpellPopup( null, spellKind, The.Players.Local.sessionPlayer, OnUnlockUnitOrSpell );
			} else if ( !The.Players.Local.IsSpellResearched(spellKind) ) {
				The.ui.SetGoalTemp(Localization.Localize("MustResearchSpell"), true);
				bottomPanel.TierButtonBounce();
			}
		}
	}

	public void AnimatePrice(GameResources cost) {
		The.gameLogic.gui.AnimatePrice(cost, 200, transform.position);
	}

	/// <summary>
	/// Needs a non-null spell. Default attacks update only the fill bar and never show a seconds
	/// count.
	/// </summary>
	public void UpdateCooldownPercent ( float fillPercent,int secondsLeft ) {
		if ( UIprogress != null ){
			UIprogress.fillAmount = fillPercent;
		}

		if (!spell.config.DefaultAttack) {
            loadingLabel.text = secondsLeft.ToString();
		}
	}

	
	public void ShowSpellInProcess () {
		NGUITools.SetActive(SpellProcessIndicator, true);
	}
	
	public void HideSpellInProcess () {
		NGUITools.SetActive(SpellProcessIndicator, false);
	}

	
	public void HideQueue () {
		NGUITools.SetActive(QueueIcon, false);
	}
	
	public void ResetCooldown () {
		if ( UIprogress != null ){
			UIprogress.fillAmount = 0;
		}
		loadingLabel.text = string.Empty;
	}

    public void ShowQueue()
    {
        NGUITools.SetActive(QueueIcon, true);
        // HACK Отключаем анимацию кручения
        if (QualityDetection.IsAtmost(Quality.Mobile) && QueueIcon.GetComponent<TweenRotation>() != null)
        {
            Debug.Log("Destroy tween rotation");
            Destroy(QueueIcon.GetComponent<TweenRotation>());
        }
     }

	/// <summary>
	/// EnableButton also re-enables the collider, while DisableButton turns off only the button
	/// components.
	/// </summary>
	private void EnableButton() {
		collider.enabled = true;
		uiButton.enabled = true;
        if (uiButtonScale != null)
            uiButtonScale.enabled = true;
	}

	private void DisableButton() {
		uiButton.enabled = false;
        if (uiButtonScale != null)
            uiButtonScale.enabled = false;
	}

	/// <summary>
	/// Clears the in-process and queue icons and re-enables the button before applying the new
	/// state. A unit with no prefab config is redrawn as Locked through a recursive call, and that
	/// inner call runs NotifyResourcesGathered. Researched shows the disabled icon without the
	/// lock, and Researching or later states show the full icon.
	/// </summary>
	public void SetState( SpellState spellState ) {
		this.spellState = spellState;

		HideSpellInProcess();
		HideQueue();
		EnableButton();
		
		switch (spellState) {
		case SpellState.Locked:
			Texture.spriteName = "locked-unit";
			NGUITools.SetActive(QueueIcon, false);
			NGUITools.SetActive(ShortCutPanel, false);
			DisableButton();
			DisableShortcut();
			break;
		case SpellState.Unlocked:
			if (monsterKind != MonsterKind.NONE) {
				Texture.spriteName = monsterKind.ToString().ToLower()+"-disabled-monster-icon90";
				if (PrefabLibrary.GetMonsterPrefabConfig(monsterKind) == null) {
					SetState(SpellState.Locked);
					return;
				}
			} else if (spellKind != SpellKind.NONE) {
				Texture.spriteName = spellKind.ToString().ToLower() + "-disabled-spell-icon90";
			}
			NGUITools.SetActive(Lock.gameObject, true);
			DisableShortcut();
			break;
		case SpellState.Researched:
			NGUITools.SetActive(Lock.gameObject, false);
			EnableShortcut();
			if (monsterKind != MonsterKind.NONE) {
				Texture.spriteName = monsterKind.ToString().ToLower()+"-disabled-monster-icon90";
				if (PrefabLibrary.GetMonsterPrefabConfig(monsterKind) == null) {
					SetState(SpellState.Locked);
					return;
				}
			} else if (spellKind != SpellKind.NONE) {
				Texture.spriteName = spellKind.ToString().ToLower() + "-disabled-spell-icon90";
			}
			break;
		case SpellState.Researching:
			NGUITools.SetActive(Lock.gameObject, false);
			EnableShortcut();
			if (monsterKind != MonsterKind.NONE) {
				Texture.spriteName = Utils.GetSpriteName(monsterKind, "icon90");
			} else if (spellKind != SpellKind.NONE) {
				Texture.spriteName = Utils.GetSpriteName(spellKind, "icon90");
			}
			break;
		default:
			NGUITools.SetActive(Lock.gameObject, false);
			EnableShortcut();
			if (monsterKind != MonsterKind.NONE) {
				Texture.spriteName = Utils.GetSpriteName(monsterKind, "icon90");
			} else if (spell != null) {
				// The default case takes the icon from the assigned spell rather than the
				// spellKind field.
				Texture.spriteName = Utils.GetSpriteName(spell.spellKind, "icon90");
			}
			break;
		}
		NotifyResourcesGathered();
	}
	
	/// <summary>
	/// Called through the spell's listener. Idle keeps the in-process marker while the UI waits for
	/// a target, resets the cooldown display and rechecks resources. Every change then syncs the
	/// queue icon, so spell must be non-null.
	/// </summary>
	public void SpellStateChanged(SpellState oldState, SpellState newState) {
		switch (newState) {
		case SpellState.Idle:
			if (The.ui.uiStatus == UIStatus.WaitForSpellTarget) {
				ShowSpellInProcess();
			} else {
				HideSpellInProcess();
			}
		
			ResetCooldown();
			NotifyResourcesGathered();
			break;
		case SpellState.Casting:
			ShowSpellInProcess();
			break;
		case SpellState.Cooldown:
			HideSpellInProcess();
			break;
		}
		if (spell.IsInQueue) {
			ShowQueue();
		} else {
			HideQueue();
		}
	}
	
	public void SetSpellStage ( int stage ) {
	
	}

	/// <summary>
	/// Passed as the callback of the unlock popups. It refreshes unlock data and the tier button
	/// before redrawing this button.
	/// </summary>
	public void OnUnlockUnitOrSpell() {
		The.Players.Local.UpdateUnlocked();
		bottomPanel.tierButton.UpdateButtonLevel();
		UpdateButton();
	}
	
	public void UpdateButton() {
		switch (buttonType) {
		case ButtonType.Monster:
			UpdateUnitButton(monsterKind);
			break;
		case ButtonType.Spell:
			UpdateSpellButton(spellKind);
			break;
		case ButtonType.Special:

			break;
		}
	}

	/// <summary>
	/// A hero spell of this kind gets assigned first. Without one, the order is: available for
	/// research, then the existing spell's state, then Unlocked, then Locked. Inside the first
	/// block, spell names the local variable, not the field.
	/// </summary>
	private void UpdateSpellButton( SpellKind aSpellkind) {
		if(spell == null && The.Players.Local.Hero != null) {
			var spell = The.Players.Local.Hero.SpellContainer.Get(aSpellkind);
			if(spell != null) {
				AssignSpell(spell);
				return;
			}
		}
		if (The.Players.Local.IsAvailableForResearch(aSpellkind)) {
			SetState(SpellState.Researched);
		} else if (spell != null) {
			SetState(spell.spellState);
		}else if(The.Players.Local.IsUnlocked(aSpellkind)) {
			SetState(SpellState.Unlocked);
		} else {
			SetState(SpellState.Locked);
		}
	}
	
	/// <summary>
	/// Every entry in allSpells is cast to UnitBuildSpell, so any other type throws. An already
	/// assigned spell that has left the container turns the button back to Unlocked; otherwise
	/// nothing changes.
	/// </summary>
	private void UpdateUnitButton(MonsterKind aMonsterKind) {
		if (spell == null) {
			foreach (var unitSpell in The.Players.Local.UnitBuildContainer.allSpells) {
				var unitBuildSpell = (UnitBuildSpell) unitSpell;
				if (unitBuildSpell.monsterKind == aMonsterKind) {
					AssignSpell(unitSpell);
					return;
				}
			}
			if (The.Players.Local.IsUnlocked(monsterKind) && The.Players.Local.IsInResearchedTier(aMonsterKind)) {
				SetState(SpellState.Researched);
			} else if ( The.Players.Local.IsUnlocked(monsterKind) ) {
				SetState(SpellState.Unlocked);
			} else {
				SetState(SpellState.Locked);
			}
		} else {
			if (!The.Players.Local.UnitBuildContainer.allSpells.Contains(spell)) {
				SetState(SpellState.Unlocked);
				return;
			}		
		}
	}

	/// <summary>
	/// Unit buttons match only UnitBuildSpell of the same monsterKind. Spell and Special buttons
	/// compare spellKind.
	/// </summary>
	internal bool MatchSpell(Spell spell) {
		switch (buttonType) {
		case ButtonType.Monster:
			var unitBuildSpell = spell as UnitBuildSpell;
			if (unitBuildSpell != null) {
				return unitBuildSpell.monsterKind == monsterKind;
			}
			break;
		case ButtonType.Spell:
		case ButtonType.Special:
			return spell.spellKind == spellKind;
		}	
		return false;
	}

	/// <summary>
	/// After this call, Cost shows the cast cost instead of the research cost, and the spell's
	/// state changes are routed to this button.
	/// </summary>
	public void AssignSpell ( Spell theSpell ) {
		spell = theSpell;
		spell.listener = this;
		Cost = spell.CastCost;
		SetState(theSpell.spellState);
	}

	/// <summary>
	/// With a spell, the cast cost is checked against its caster unless the button is Locked.
	/// Without one, only a Researched unit or Spell button checks its research cost. Special
	/// buttons and other states are left as drawn.
	/// </summary>
	public void NotifyResourcesGathered ()
	{
		if (spell != null) {
			if(spellState != SpellState.Locked) {
				var lackingRes = new HashSet<ResourceType>();
				if (!The.Players.Local.Fits(spell.CastCost, spell.caster, lackingRes)) {
					SetLackOfResources(true, lackingRes, spell.CastCost);
				} else {
					SetLackOfResources(false, lackingRes, spell.CastCost);
				}
			}
			return;
		}

		if (spellState == SpellState.Researched) {
			switch (_buttonType) {
			case ButtonType.Monster :
				var lackingRes = new HashSet<ResourceType>();
				if (!The.Players.Local.Fits(MonstersSetup.GetMonsterConfig(monsterKind).ResearchCost, null, lackingRes)) {
					SetLackOfResources(true, lackingRes, MonstersSetup.GetMonsterConfig(monsterKind).ResearchCost);
				} else {
					SetLackOfResources(false, lackingRes, MonstersSetup.GetMonsterConfig(monsterKind).ResearchCost);
				}
				break;
			case ButtonType.Spell:
				lackingRes = new HashSet<ResourceType>();
				if (!The.Players.Local.Fits(SpellsSetup.GetSpellConfig(spellKind).ResearchCost, null, lackingRes)) {
					SetLackOfResources(true, lackingRes, SpellsSetup.GetSpellConfig(spellKind).ResearchCost);
				} else {
					SetLackOfResources(false, lackingRes, SpellsSetup.GetSpellConfig(spellKind).ResearchCost);
				}
				break;
			}
		}
	}
		
	
	/// <summary>
	/// The border turns red when anything is lacking. Every price label is reset to green, then
	/// each type in lackingRes turns red.
	/// </summary>
	private void SetLackOfResources(bool resourceLacking, HashSet<ResourceType> lackingRes, GameResources cost, bool alwaysShow = true) {
		this.resourceLacking = resourceLacking;
		if (this.resourceLacking) {
			border.color = new Color(1, 0, 0);
		} else {
			border.color = new Color(1, 1, 1);
		}

		var okColor = new Color(0, 1, 0);
		PriceCrystal.color = okColor;
		PriceWood.color = okColor;
		PriceEnergy.color = okColor;
		PriceGold.color = okColor;

		foreach (var nerkiFirmGabenLox in lackingRes) {
			switch (nerkiFirmGabenLox) {
			case ResourceType.Crystal:
				PriceCrystal.color = new Color( 1, 0, 0 );
				break;
			case ResourceType.Wood:
				PriceWood.color = new Color( 1, 0, 0 );
				break;
			case ResourceType.Energy:
				PriceEnergy.color = new Color( 1, 0, 0 );
				break;
			case ResourceType.Gold:
				PriceGold.color = new Color( 1, 0, 0 );
				break;
			}
		}

		// && binds tighter than ||. Because alwaysShow defaults to true and every call in this
		// file omits it, the price panel is activated on each call.
		if (cost.ContainsKey(ResourceType.Gold) && cost[ResourceType.Gold] > 0 || alwaysShow) {
			resourceLacking = true;
		}

        // HACK Отключаем надпись с прайсом, просто кешируем 
        Price.SetActive(resourceLacking);
    }

	public void SetAbilityIndex(int index) {
		abilityIndex = index;
		SetShortcutLabel();
	}

	public bool MatchSpellKind(SpellKind spellKind) {
		return this.spellKind == spellKind;
	}

	public bool MatchMonsterKind( MonsterKind monster ){
		return monster == monsterKind;
	}

	/// <summary>
	/// Clears the spell and locks the button. The spell's listener field is left as it was.
	/// </summary>
	public void RemovedSpell( Spell theSpell ){
		spell = null;
		SetState(SpellState.Locked);
	}
	
	/// <summary>
	/// Shortcut input is ignored while a cinematic runs. The cooldown display updates every frame
	/// until the spell leaves Cooldown.
	/// </summary>
	private void Update () {
		if (!The.gameLogic.gui.cinematic.cinematicEnabled) {
			ProcessInput();
		}

		if (spell != null) {
			if (spell.spellState == SpellState.Cooldown) {
				UpdateCooldownPercent(spell.GetCooldownPercent(), spell.GetCooldownSeconds());
			} else if (pressed) {
				Activate(gameObject);
			}
		}
	}

	
	/// <summary>
	/// Spells with no RequiredTouchPhase of Stationary, and buttons with no spell, fire once on key
	/// down. Stationary spells fire every frame while the key is held.
	/// </summary>
	void ProcessInput() {
		if ((cInput.GetKeyDown(keyName) &&((spell == null) || (spell.config.RequiredTouchPhase == TouchPhase.Began || spell.config.RequiredTouchPhase == TouchPhase.Ended))) || 
            (cInput.GetKey(keyName) && (spell != null) && (spell.config.RequiredTouchPhase == TouchPhase.Stationary))) {
			Activate(gameObject);
		}
	}

	/// <summary>
	/// The same press rule as ProcessInput, applied to Unity's Input buttons.
	/// </summary>
	bool IsSpellButtonDown(string buttonName) {
		if( (spell == null) ||(spell.config.RequiredTouchPhase != TouchPhase.Stationary)) {
			return Input.GetButtonDown(buttonName);
		} else {
			return Input.GetButton(buttonName);
        }
	}

	/// <summary>
	/// Only Stationary spells latch pressed, and SpellButtonRelease clears it.
	/// </summary>
	public void SpellButtonClick() {
		if (spell != null && spell.config.RequiredTouchPhase == TouchPhase.Stationary) {
			pressed = true;
		}
	}
	
	public void SpellButtonRelease() {
		pressed = false;
	}

	public override string ToString() {
		return string.Format("{0}, Spell: {1}, SpellState: {2}, ButtonType: {3}, SpellKind: {4}, MonsterKind: {5}, AbilityIndex: {6} off{7}", base.ToString(), spell, spellState, buttonType, spellKind, monsterKind, abilityIndex, keyoffset);
	}

	public bool IsInQueue() {
		if(spell == null) {
			return false;
		}
		else{
			return spell.IsInQueue;
		}
	}

	/// <summary>
	/// Must run before Activate can reach TierButtonBounce. It also resets the cooldown display and
	/// shows the Locked state.
	/// </summary>
	public void SetPanel(BottomPanel bottomPanel1) {
		this.bottomPanel = bottomPanel1;
		ManualStart();
	}
}
