/*
 * Shows a row of build buttons above one building spawn slot, one for each allowed building role
 * except Main, and keeps them in step with the local player's vision, the building on the slot and
 * the UI status. SetBuildingSpawn supplies the spawn that every other method reads: it stores it,
 * creates and lays out the buttons, resets the scale and applies vision. Update then re-checks
 * vision every frame and, while a building stands on the slot, refreshes the upgrade progress bar
 * and the cheat info label. The progressShown, enabledButtons, enabledPanel and biggerPanel flags
 * remember the last applied state, so each toggle touches NGUI only when that state changes.
 * NotifyBuildingStatusChange grows the panel 1.5 times in building mode and shows the destroy
 * button for the local player's own non-main building.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SmallBuildPanel : MonoBehaviour
{
	/// <summary>
	/// Cloned once for each added role by AddSmallBuildButton, with the clone parented to this
	/// panel.
	/// </summary>
	public SmallBuildButton				smallBuildButtonPrefab;
	public UIButton						destroyButton;
	public GameObject					progressObject;
	public UISprite						progressSprite;
	public UILabel						infoLabel;
	
	/// <summary>
	/// Kept in creation order; ChangeButtonPositions renumbers the buttons 0..n-1 in this order,
	/// and the lookups below return the first match.
	/// </summary>
	internal List<SmallBuildButton>		smallBuildButtons = new List<SmallBuildButton>();
	
	BuildingSpawn				buildingSpawn;
	
	bool						biggerPanel = false;			// switching this panel to bigger size (e.g. when some building has been selected)
	
	/// <summary>
	/// These flags start true, so the first call that wants a hide actually performs it; the
	/// toggles below compare against them and skip redundant calls.
	/// </summary>
	bool						progressShown = true;
	bool						enabledButtons = true;
	bool						enabledPanel = true;

	void Start()
	{
		// The info label is switched on only with cheats enabled, and UpdateCheatInfoText writes
		// to it only under the same condition.
		if(GlobalSetup.Cheats) NGUITools.SetActive(infoLabel.gameObject, true);
		ShoiwHideDestroyButton();
	}

	/// <summary>
	/// Returns false for an empty list.
	/// </summary>
	public bool IsAnythingInQueue()
	{
		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			if(smallBuildButton.enqued) return true;
		}
		return false;
	}

	public BuildingSpawn BuildingSpawn { get { return buildingSpawn; } }

	/// <summary>
	/// Linear search that returns null when no button exists for the role, as for
	/// BuildingRole.Main, which DrawButtons never adds.
	/// </summary>
	public SmallBuildButton GetSmallBuildButton(BuildingRole role)
	{
		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			if(smallBuildButton.buildingRole == role) return smallBuildButton;
		}
		return null;
	}

	/// <summary>
	/// The value goes straight to the sprite's fillAmount, so it is expected in the 0..1 range NGUI
	/// uses for fills.
	/// </summary>
	internal void SetProgress(float progress)
	{
		progressSprite.fillAmount = progress;
	}

	/// <summary>
	/// The spawn is stored before DrawButtons, which reads its allowed roles and its building; the
	/// scale reset and the vision pass then run so the first frame already shows the right enabled
	/// state.
	/// </summary>
	public void SetBuildingSpawn(BuildingSpawn spawn)
	{
		gameObject.layer = 10;
		buildingSpawn = spawn;
		DrawButtons();
		
		SetPanelPositionAndSize();
		
		UpdatedVision();
	}

	void Update()
	{
		// Vision is evaluated every frame, so the buttons follow fog of war and changes in who
		// occupies the slot.
		UpdatedVision();
		
		if(buildingSpawn != null)
		{
			UpdateCheatInfoText();
			UpdateSpawnProgress();
		}
	}

	void UpdateCheatInfoText()
	{
		if (GlobalSetup.Cheats)
		{
			Building building = buildingSpawn.building;
			if (building != null)
			{
				// While a popup is open or the game GUI is removed, the label keeps its last text
				// rather than being cleared.
				if (The.ui.uiStatus != UIStatus.RemovedGameGui && The.ui.uiStatus != UIStatus.Popup)
				{
					int level = building.level;
					// The shown maximum is never below the current level: level 5 with a mission
					// cap of 3 prints 5/5.
					int maxLevel = Math.Max(level, GameLogic.GetBuildingMaxLevelForMission(building.buildingKind, building.attackable.player));
					StringBuilder sb = new StringBuilder(128);
					sb.AppendLine("Lvl: " + level + "/" + maxLevel + " [star]");
					// The {0:0} format rounds HP and max HP to whole numbers.
					sb.AppendLine("HP: " + String.Format("{0:0}", building.healthBar.attackable.HP) + "/" + String.Format("{0:0}", building.healthBar.attackable.MaxHP) + "  [hp]");

					BuildingLevelConfig buildingLevelConfig = BuildingsSetup.GetBuildingLevelConfig(building.buildingKind, level);
					if (buildingLevelConfig != null)
					{
						// Adds one line for each generated resource: its speed at this level and,
						// in brackets, how much is left at the spawn, tagged with the lowercased
						// resource name.
						foreach(KeyValuePair<ResourceType, int> kvp in buildingLevelConfig.ResourceGenerationSpeed)
							sb.AppendLine("+" + buildingLevelConfig.ResourceGenerationSpeed[kvp.Key] + " (" + String.Format("{0:0}", building.Spawn.ResourceLeft(kvp.Key)) + ") [" + kvp.Key.ToString().ToLower() + "]");
					}
					// Trim drops the newline that AppendLine leaves after the last line.
					infoLabel.text = sb.ToString().Trim();
				}
			}
			else
			{
				infoLabel.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// The bar shows only when the panel is enabled, the building is in the local player's vision,
	/// its child renderer (if any) is on screen, it is being built or upgraded, no popup or
	/// removed-GUI state is active, and it belongs to the local player; failing any check hides it.
	/// </summary>
	void UpdateSpawnProgress()
	{
		bool upgradeProgressVisible = false;
		
		Building building = buildingSpawn.building;
		if(enabledPanel && building != null && The.Players.Local.Vision.IsVisible(building.transform.position))
		{
			if(building.childRenderer == null || building.childRenderer.isVisible)
			{
				if(building.state == Building.State.Construction || building.state == Building.State.Upgrading)
				{
					if(The.ui.uiStatus != UIStatus.Popup && The.ui.uiStatus != UIStatus.RemovedGameGui && building.attackable.player == The.Players.Local)
					{
						upgradeProgressVisible = true;
						SetProgress(building.upgradeProcess.GetCompletePercent());
					}
				}
			}
		}

		if(upgradeProgressVisible)
		{
			// The object is toggled only on a change, so the warning is logged once each time the
			// bar appears rather than every frame.
			if(!progressShown)
			{
				NGUITools.SetActive(progressObject, true);
				Debug.LogWarning("Showing progress:" + progressObject.name);
				progressShown = true;
			}
		}
		else
		{
			if(progressShown)
			{
				NGUITools.SetActive(progressObject, false);
				progressShown = false;
			}
		}
	}

	public void SetPanelPositionAndSize()
	{
		// Fixed offset above the slot; the scale is reset to the base size, which also drops any
		// building-mode enlargement.
		transform.localPosition = new Vector3(0, 4.5f, 1);
		Vector3 origSize = GetOriginalSize();
		transform.localScale = origSize;
	}

	/// <summary>
	/// Visibility is forced false whenever the cinematic is absent or enabled, which keeps the
	/// buttons disabled during cinematics.
	/// </summary>
	bool IsSpawnVisible()
	{
		bool vis = The.Players.Local.Vision.IsVisible(buildingSpawn.slot.transform.position);
		if(The.gameLogic.gui.cinematic == null || The.gameLogic.gui.cinematic.cinematicEnabled == true)
		{
			vis = false;
		}
		return vis;
	}
	
	void UpdatedVision()
	{
		if(The.Players == null) return;
		
		if(enabledPanel)
		{
			// The two conditions are exact opposites, so each pass runs one of disable or enable;
			// with the panel disabled nothing changes.
			if(!IsSpawnVisible() || buildingSpawn.building != null)
				DisableBuildButtons();

			if(IsSpawnVisible() && buildingSpawn.building == null)
				EnableBuildButtons();
		}
	}
	
	/// <summary>
	/// Only acts on a change of state, so repeated calls are harmless.
	/// </summary>
	internal void EnablePanel()
	{
		if(!enabledPanel)
		{
			NGUITools.SetActiveSelf(gameObject, true);
			enabledPanel = true;
		}
	}
	
	internal void EnableBuildButtons()
	{
		if(!enabledButtons)
		{
			foreach(SmallBuildButton smallBuildButton in smallBuildButtons) smallBuildButton.EnableButton();
			enabledButtons = true;
		}
	}
	
	internal void DisablePanel()
	{
		if(enabledPanel)
		{
			NGUITools.SetActiveSelf(gameObject, false);
			
			// Queued flags on all buttons are cleared only when a building already occupies the
			// slot.
			if(buildingSpawn.building != null)
			{
				DisableEnques();
			}
			
			enabledPanel = false;
		}
	}
	
	internal void DisableBuildButtons()
	{
		if(enabledButtons)
		{
			foreach(SmallBuildButton smallBuildButton in smallBuildButtons) smallBuildButton.DisableButton();
			enabledButtons = false;
		}
	}
	
	internal void DrawButtons()
	{
		// i counts only the buttons actually added, so skipping Main leaves no gap in the indices.
		int i = 0;
		IEnumerable<BuildingRole> allowedBuildings = buildingSpawn.GetAllowedBuildings();
		foreach(BuildingRole buildingRole in allowedBuildings)
		{
			if(buildingRole != BuildingRole.Main)
			{
				AddSmallBuildButton(buildingRole, i);
				i++;
			}
		}
		
		// Enabling and then conditionally disabling leaves the new buttons in the same state
		// UpdatedVision would choose.
		EnableBuildButtons();
		
		if(!IsSpawnVisible() || buildingSpawn.building != null) DisableBuildButtons();
		
		ChangeButtonPositions(true);
	}

	void AddSmallBuildButton(BuildingRole buildingRole, int i)
	{
		SmallBuildButton smallBuildButton = NGUITools.AddChild(gameObject, smallBuildButtonPrefab.gameObject).GetComponent<SmallBuildButton>();
		smallBuildButtons.Add(smallBuildButton);
		smallBuildButton.SetPanel(this);
		smallBuildButton.SetBuildingSpawn(buildingSpawn, buildingRole);
		smallBuildButton.SetPositionIndex(i);
	}

	public void ChangeButtonPositions(bool startBounce = false)
	{
		int n = smallBuildButtons.Count;
		int k = 0;
		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			smallBuildButton.SetPositionIndex(k);
			k++;
		}
		
		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			// Centres the row on x = 0 with 55-unit spacing: for n = 3 the offset is 110/2 = 55,
			// giving -55, 0 and 55. The offset uses integer division, so for n = 2 it is 27 and
			// the buttons sit at -27 and 28.
			smallBuildButton.transform.localPosition = new Vector3(55 * smallBuildButton.buttonIndex - (n - 1) * 55 / 2, 0, 0);
			if(startBounce) smallBuildButton.StartBounce();
		}
	}
	
	public void NotifyResourcesGathered()
	{
		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			smallBuildButton.NotifyResourcesGathered();
		}
	}

	// disable all buttons in queue except the current one
	public void DisableEnques(SmallBuildButton currentSmallBuildButton = null)
	{
		// With the default null argument, every button's flag is cleared.
		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			if(currentSmallBuildButton != smallBuildButton)
			{
				smallBuildButton.enqued = false;
			}
		}
	}

	/// <summary>
	/// Only the first button with the matching role is destroyed.
	/// </summary>
	public void DepletedResources(BuildingRole buildingRole)
	{
		foreach (SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			if (buildingRole == smallBuildButton.buildingRole)
			{
				smallBuildButton.DestroyButton();
				break;
			}
		}
	}

	public Vector3 GetBuildingKindPosition(BuildingKind buildingKind)
	{
		// Vector3.zero stands for both a hidden panel and a kind with no button.
		if(!enabledPanel) return Vector3.zero;

		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			if(buildingKind == smallBuildButton.buildingKind)
			{
				Vector3 screenPosition = The.gameLogic.gui.WorldToScreenPoint(smallBuildButton.transform.position);
				
				// Shifts the screen point so x is measured from the horizontal centre and y from
				// the screen height.
				screenPosition.x = screenPosition.x - GuiBase.ScreenWidthDiv2;
				screenPosition.y = screenPosition.y - GuiBase.screenHeight;
				return screenPosition;
			}
		}

		return Vector3.zero;
	}

	/// <summary>
	/// The layout is redone first; the button for the destroyed kind then animates from
	/// fromPosition while the others bounce.
	/// </summary>
	public void OnDestroyBuilding(BuildingKind buildingKind, Vector3 fromPosition)
	{
		Debug.Log("Build Panel: OnDestroyBuilding=" + buildingKind);
		SetPanelPositionAndSize();
		ChangeButtonPositions();

		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			if(buildingKind == smallBuildButton.buildingKind)
			{
				biggerPanel = false;
				// The scale has just been reset, so clearing biggerPanel keeps the flag in step
				// and the call below tweens up again only if the UI is still in building mode.
				NotifyBuildingStatusChange(The.ui.uiStatus);
				smallBuildButton.AnimateFrom(fromPosition);
			}
			else
			{
				smallBuildButton.StartBounce();
			}
		}
	}

	/// <summary>
	/// Targets are recomputed from GetOriginalSize on each call, so the current GuiBase.resizeKoef
	/// is always used.
	/// </summary>
	public void NotifyBuildingStatusChange(UIStatus uiStatus)
	{
		Vector3 originalSize = GetOriginalSize();
		if(uiStatus == UIStatus.BuildingMode)
		{
			if(!biggerPanel)
			{
				TweenScale tweenScale = TweenScale.Begin(gameObject, 0.3f, originalSize * 1.5f);
				tweenScale.method = UITweener.Method.EaseIn;
				biggerPanel = true;
			}
		}
		else
		{
			if(biggerPanel)
			{
				TweenScale tweenScale = TweenScale.Begin(gameObject, 0.3f, originalSize);
				tweenScale.method = UITweener.Method.EaseIn;
				biggerPanel = false;
			}
		}

		ShoiwHideDestroyButton();

		foreach(SmallBuildButton smallBuildButton in smallBuildButtons)
		{
			smallBuildButton.NotifyBuildingStatusChange(uiStatus);
		}
	}

	void ShoiwHideDestroyButton()
	{
		Building building = buildingSpawn.building;
		// Needs an enabled, enlarged panel and a non-main building owned by the local player that
		// is working, upgrading or under construction.
		if(enabledPanel && biggerPanel && building != null && building.buildingRole != BuildingRole.Main && (building.state == Building.State.Working || building.state == Building.State.Upgrading || building.state == Building.State.Construction) && building.attackable.player == The.Players.Local)
		{
			// The handler is reassigned each time the button is shown, so it captures the building
			// currently on the slot.
			UIEventListener.Get(destroyButton.gameObject).onClick = delegate(GameObject go) 
			{
				GuiBase.DestroyConfirmPopup(null, building); 
			};
			NGUITools.SetActive(destroyButton.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(destroyButton.gameObject, false);
		}
	}
	
	Vector3 GetOriginalSize()
	{
		// The base scale 0.018 is multiplied by the GUI resize factor; building mode tweens to 1.5
		// times this.
		return Vector3.one * 0.018f * GuiBase.resizeKoef;
	}

	#region CameraHub Event
	/// <summary>
	/// Placing any building disables all build buttons, whatever its kind.
	/// </summary>
	public void AddBuilding(BuildingKind buildingKind)
	{
		DisableBuildButtons();
	}
	#endregion
}
