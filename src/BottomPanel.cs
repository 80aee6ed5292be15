/*
 * Drives the bottom game panel. It creates one ability button per spell and monster in the local
 * player's race tier maps, routes spell and resource events to those buttons, and manages the goal
 * banner. The buttons live in abilityButtons, which ManualStart fills, so the notify and lookup
 * methods find nothing before it runs. Goal text comes in two layers: SetGoal sets the lasting
 * goal, while SetGoalTemp shows a message for five seconds and then restores the saved goal.
 * Hide/Show and the cinematic-line methods move the panels with position tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BottomPanel : MonoBehaviour, ISpellContainerListener
{
	private const int SpellButtonWidth = 88;
	private const int SpellButtonHeight = 91;
	private const int SpellButtonOffsetX = 30;
	private const int SpellButtonOffsetY = 25;
	private const int SpellButtonCameraClipOffset = 0;

	public AbilityButton AbilityButtonPrefab;
	public SmallUpgradeButton tierButton;
	public ExpProgressListener ExpBar;

	public Transform bottomButtonPanel;
	public Transform bottomButtonPanelLeft;
	public Transform bottomButtonPanelRight;
	public Transform goalPanel;
	public UILabel goalPanelLabel;
	public Transform GuiBottomBackground;
	public Transform GuiBottomSprite;

	internal List<AbilityButton> abilityButtons = new List<AbilityButton>();

	internal string backupGoalText = string.Empty;

	/// <summary>
	/// A fixed 26-unit drop that AddCinematicLines uses to slide the button panels down.
	/// </summary>
	internal int SpellButtonCameraOverflow
	{
		get
		{
			return 26;
		}
	}

	internal void ManualStart()
	{
		The.ui.ClearGoal();
		var fullResearchMap = TiersSetup.Spells[The.Players.Local.Race];
		var fullMonsterMap = TiersSetup.Monsters[The.Players.Local.Race];
		
		int tier = 0;
		foreach (var researchEntry in fullResearchMap)
		{
			int spellInTier = 0;
			foreach (SpellKind spellKind in researchEntry.Value)
			{
				// Tier and slot counters follow the iteration order of the race's tier map and
				// drive both the button index and its position.
				AddButtonBySpellKind(tier, spellInTier, spellKind, AbilityButtonPrefab);
				spellInTier++;
			}
			
			tier++;
		}
		
		// Healing gets a fixed extra button at tier 3, slot 1, which gives index 3*2+1 = 7 beside
		// the researched spells.
		AddButtonBySpellKind(3, 1, SpellKind.Healing, AbilityButtonPrefab);
		
		tier = 0;
		foreach (var researchEntry in fullMonsterMap)
		{		
			int monsterInTier = 0;
			foreach (MonsterKind monsterKind in researchEntry.Value)
			{
				AddButtonByMonsterKind(tier, monsterInTier, monsterKind, AbilityButtonPrefab);
				monsterInTier++;
			}
			
			tier++;
		}
						
		NotifyResearchedTier();
		
		The.Players.Local.sessionPlayer.expListener = ExpBar;
		The.Players.Local.sessionPlayer.UpdateExpirience();
	}

	internal void NotifyResearchedTier()
	{
		UpdateSpellButtons();
	}

	public void UpdateSpellButtons()
	{
		foreach (var button in abilityButtons)
		{
			button.UpdateButton();
		}
	}

	#region Monster and spell functions
	private void AddButtonByMonsterKind(int tierNumber, int monsterInTier, MonsterKind monsterKind, AbilityButton spellButtonStaticPrefab)
	{
		GameObject newSpell = NGUITools.AddChild(bottomButtonPanelRight.gameObject, spellButtonStaticPrefab.gameObject);
		AbilityButton newSpellButton = newSpell.GetComponent<AbilityButton>();
		newSpellButton.monsterKind = monsterKind;
		newSpellButton.buttonType = AbilityButton.ButtonType.Monster;
		
		// The index assumes two slots per tier: tier 2, slot 1 gives 5.
		newSpellButton.SetAbilityIndex(tierNumber * 2 + monsterInTier);
		newSpellButton.SetPanel(this);
		
		AddAbilityButton(newSpellButton);
		
		// Monster buttons mirror the spell layout to the left: tier 0 sits at x = -74 and tier 1
		// at -162; slot 0 sits at y = 161 and slot 1 at y = 70.
		newSpellButton.transform.localPosition = new Vector3(-tierNumber * SpellButtonWidth - 44 - SpellButtonOffsetX, SpellButtonOffsetY + (1 - monsterInTier) * SpellButtonHeight + 45, 0);
	}

	private void AddButtonBySpellKind(int tierNumber, int spellNumber, SpellKind spellKind, AbilityButton spellButtonStaticPrefab)
	{
		GameObject newSpell = NGUITools.AddChild(bottomButtonPanelLeft.gameObject, spellButtonStaticPrefab.gameObject);
		AbilityButton newSpellButton = newSpell.GetComponent<AbilityButton>();
		newSpellButton.spellKind = spellKind;
		newSpellButton.buttonType = AbilityButton.ButtonType.Spell;

		newSpellButton.SetAbilityIndex(tierNumber * 2 + spellNumber);
		newSpellButton.SetPanel(this);
		AddAbilityButton(newSpellButton);
		// Spell buttons grow rightward from x = 74 in steps of 88 per tier, and slot 0 sits one
		// row (91) above slot 1.
		newSpellButton.transform.localPosition = new Vector3(tierNumber * SpellButtonWidth + 44 + SpellButtonOffsetX, SpellButtonOffsetY + (1 - spellNumber) * SpellButtonHeight + 45, 0);
	}
	#endregion
	
	#region GUI functions
	/// <summary>
	/// Prefers the text held by an attached TypewriterEffect over the label's own text.
	/// </summary>
	private string GetCurrentGoalText()
	{
		if (goalPanelLabel.gameObject.GetComponent<TypewriterEffect>() != null)
		{
			return goalPanelLabel.gameObject.GetComponent<TypewriterEffect>().mText;
		}

		return goalPanelLabel.text;
	}

	/// <summary>
	/// Shows a temporary goal and schedules its removal; an empty message instead restores the
	/// saved goal and clears the backup. Only the first temp message saves the real goal, so
	/// chained temp messages still return to it. Repeating the current text only restarts the
	/// five-second timer.
	/// </summary>
	public void SetGoalTemp(string tmpMessage, bool bounce = true)
	{
		string currentGoalText = GetCurrentGoalText();

		if (tmpMessage != string.Empty)
		{
			if (tmpMessage != currentGoalText)
			{
				if (backupGoalText == string.Empty)
				{
					backupGoalText = currentGoalText;
				}

				The.ui.SetGoalUntranslated(tmpMessage, true);

				if (bounce)
				{
					// The bounce starts the label at scale 50 and eases it to the normal 32 over
					// one second.
					goalPanelLabel.transform.localScale = new Vector2(50, 50);

					TweenScale bounceTween = TweenScale.Begin(goalPanelLabel.gameObject, 1.0f, new Vector2(32, 32));
					bounceTween.method = UITweener.Method.BounceIn;
				}
				else
				{
					goalPanelLabel.transform.localScale = new Vector2(32, 32);
				}
			}

			// Stopping by name first restarts the five-second countdown on each call instead of
			// stacking timers; Unity stops by name only coroutines that were started by name.
			StopCoroutine("RemoveGoalTemp");
			StartCoroutine("RemoveGoalTemp");
		}
		else
		{
			The.ui.SetGoalUntranslated(backupGoalText, false);
			backupGoalText = string.Empty;
		}
	}

	private IEnumerator RemoveGoalTemp()
	{
		yield return new WaitForSeconds(5f);
		SetGoalTemp(string.Empty);
	}

	public void SetGoal(string message, bool instant = false, bool dropTmpGoal = false)
	{
		// Dropping the temp goal cancels the pending restore and forgets the backup, so this
		// message stays.
		if (dropTmpGoal)
		{
			StopCoroutine("RemoveGoalTemp");
			backupGoalText = string.Empty;
		}

		// Empty or null hides the panel and stores the message as the label text, which
		// ShowGameGUI checks before showing the panel again.
		if ((message != string.Empty) && (message != null))
		{
			if (!instant)
			{
				goalPanelLabel.enabled = false;
			}

			NGUITools.SetActive(goalPanel.gameObject, true);

			// New text discards the old typewriter, and a fresh one is added only for animated
			// changes; unchanged text keeps whatever effect is running.
			if (goalPanelLabel.text != message && goalPanelLabel.gameObject.GetComponent<TypewriterEffect>() != null)
			{
				Destroy(goalPanelLabel.gameObject.GetComponent<TypewriterEffect>());
			}

			if (!instant && goalPanelLabel.text != message)
			{
				goalPanelLabel.gameObject.AddComponent<TypewriterEffect>();
			}

			goalPanelLabel.text = message;
			goalPanelLabel.enabled = true;
			
			Transform goalPanelBackground = goalPanel.FindChild("Background");
			Transform goalPanelTop = goalPanel.FindChild("Top");

			float animationTime = 0.3f;
			// Panel height grows 32 per unit of relative label height plus 58: a two-line goal
			// gives 2*32+58 = 122. Width follows the same rule as x*32+250.
			float panelHeight = goalPanelLabel.relativeSize.y * 32 + 58;
			if (!instant)
			{
				if (goalPanelLabel.gameObject.GetComponent<TweenScale>() != null)
				{
					// Disables the label's scale tween, such as a bounce from SetGoalTemp, before
					// the background animates.
					goalPanelLabel.gameObject.GetComponent<TweenScale>().enabled = false;
				}

				TweenScale.Begin(goalPanelBackground.gameObject, animationTime, new Vector3(goalPanelLabel.relativeSize.x * 32 + 250, panelHeight, 1)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin(goalPanelTop.gameObject, animationTime, new Vector3(0, panelHeight, 0)).method = UITweener.Method.EaseInOut;
			}
			else
			{
				goalPanelBackground.localScale = new Vector3(goalPanelLabel.relativeSize.x * 32 + 250, panelHeight, 1);
				goalPanelTop.localPosition = new Vector3(0, panelHeight, 0);
			}
		}
		else
		{
			goalPanelLabel.text = message;
			goalPanel.gameObject.SetActive(false);
		}
	}
	#endregion
	
	#region GUI resize functions
	public void ResizeScreen()
	{
		// Background width is the screen width in UI units; height is fixed at 228.
		GuiBottomBackground.localScale = new Vector3(GuiBase.screenWidth / GuiBase.resizeKoef, 228);
		goalPanel.localPosition = new Vector3(0, 212, -39.6f);

		// The camera viewport starts above the 207-unit panel: with resizeKoef 1 and a 768-pixel
		// screen, 207/768 is about 0.27, so the main camera covers the top 73%.
		GuiBase.mainCameraHeight = 207.0f * GuiBase.resizeKoef / GuiBase.screenHeight;
		Camera.main.rect = new Rect(0.0f, GuiBase.mainCameraHeight, 1.0f, 1.0f - GuiBase.mainCameraHeight);
	}
	#endregion
	
	public void HideGameGUI()
	{
		if (ExpBar != null)
		{
			NGUITools.SetActiveSelf(ExpBar.gameObject, false);
		}
		
		if (tierButton != null)
		{
			NGUITools.SetActiveSelf(tierButton.gameObject, false);
		}
		
		if (goalPanel != null)
		{
			NGUITools.SetActiveSelf(goalPanel.gameObject, false);
		}

		// Slides off screen over 0.2 s: the sprite moves 200 down, and the button panels move 485
		// outward and 30 down.
		float slideTime = 0.2f;

		TweenPosition.Begin(GuiBottomSprite.gameObject, slideTime, new Vector3(0, -200, 0));

		TweenPosition.Begin(bottomButtonPanelLeft.gameObject, slideTime, new Vector3(-485, -30, 0));
		TweenPosition.Begin(bottomButtonPanelRight.gameObject, slideTime, new Vector3(485, -30, 0));
	}

	public void ShowGameGUI()
	{
		if (ExpBar != null)
		{
			NGUITools.SetActiveSelf(ExpBar.gameObject, true);
		}
		
		if (tierButton != null)
		{
			NGUITools.SetActiveSelf(tierButton.gameObject, true);
		}
		
		if (goalPanel != null && goalPanelLabel.text != string.Empty)
		{
			NGUITools.SetActiveSelf(goalPanel.gameObject, true);
		}

		TweenPosition.Begin(GuiBottomSprite.gameObject, 0.1f, new Vector3(0, 0, 0));

		TweenPosition.Begin(bottomButtonPanelLeft.gameObject, 0.1f, new Vector3(0, 0, 0));
		TweenPosition.Begin(bottomButtonPanelRight.gameObject, 0.1f, new Vector3(0, 0, 0));
	}

	#region Spells and monster functions
	public void NotifyResourcesGathered()
	{
		foreach (var abilityButton in abilityButtons)
		{
			abilityButton.NotifyResourcesGathered();
		}
	}

	public void SpellAdded(Spell spell)
	{
		// Spell events are ignored until the game starts, and only the first matching button
		// receives an added spell.
		if (The.gameLogic.GameStarted)
		{
			foreach (var abilityButton in abilityButtons)
			{
				if (abilityButton.MatchSpell(spell))
				{
					abilityButton.AssignSpell(spell);
					return;
				}
			}
		}
	}

	public void SpellRemoved(Spell spell)
	{
		if (The.gameLogic.GameStarted)
		{
			foreach (var abilityButton in abilityButtons)
			{
				if (abilityButton.MatchSpell(spell))
				{
					abilityButton.RemovedSpell(spell);
				}
			}
		}
	}

	public void ActivateSpellButton(Spell spell)
	{
		if (The.gameLogic.GameStarted)
		{
			foreach (var abilityButton in abilityButtons)
			{
				if (abilityButton.MatchSpell(spell))
				{
					abilityButton.Activate(abilityButton.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// The first button matching the monster decides; false when none matches.
	/// </summary>
	public bool IsUnitInQueue(MonsterKind monster)
	{
		foreach (var abilityButton in abilityButtons)
		{
			if (abilityButton.MatchMonsterKind(monster))
			{
				return abilityButton.IsInQueue();
			}
		}

		return false;
	}
	#endregion

	public float GetBottomPanelHeight()
	{
		// The same 207-unit height that ResizeScreen uses for the camera offset, scaled by
		// resizeKoef.
		return 207 * GuiBase.resizeKoef;
	}

	#region AbilityButtons
	public AbilityButton GetMatchSpellKindButton(SpellKind spell)
	{
		foreach (var abilityButton in abilityButtons)
		{
			if (abilityButton.MatchSpellKind(spell))
			{
				return abilityButton;
			}
		}

		return null;
	}

	public AbilityButton GetMatchMonsterKindButton(MonsterKind monster)
	{
		foreach(var abilityButton in abilityButtons)
		{
			if (abilityButton.MatchMonsterKind(monster))
			{
				return abilityButton;
			}
		}

		return null;
	}

	public void AddAbilityButton(AbilityButton abilityButton)
	{
		abilityButtons.Add(abilityButton);
	}
	#endregion

	public void TierButtonBounce()
	{
		tierButton.Bounce();
	}

	public void RemoveCinematicLines()
	{
		// Positions snap back only while the game is running, so after the game ends the tier
		// button also stays hidden.
		if (!The.gameLogic.GameEnded)
		{
			bottomButtonPanelLeft.localPosition = new Vector3(0, 0, -40);
			bottomButtonPanelRight.localPosition = new Vector3(0, 0, -40);
			bottomButtonPanel.localPosition = new Vector3(0, 0, 40);

			if (tierButton != null)
			{
				NGUITools.SetActiveSelf(tierButton.gameObject, true);
			}
		}

		// Disables any position tweens still running, which would otherwise keep moving the panels
		// away from the snapped positions.
		TweenPosition spellPanelTweenLeft = bottomButtonPanelLeft.GetComponent<TweenPosition>();
		if (spellPanelTweenLeft != null)
		{
			spellPanelTweenLeft.enabled = false;
		}

		TweenPosition spellPanelTweenRight = bottomButtonPanelRight.GetComponent<TweenPosition>();
		if (spellPanelTweenRight != null)
		{
			spellPanelTweenRight.enabled = false;
		}

		TweenPosition spellPanelTweenParent = bottomButtonPanel.GetComponent<TweenPosition>();
		if (spellPanelTweenParent != null)
		{
			spellPanelTweenParent.enabled = false;
		}
	}

	/// <summary>
	/// Slides the three panels down by SpellButtonCameraOverflow with easing and moves the parent
	/// to z = 33; RemoveCinematicLines puts them back.
	/// </summary>
	public void AddCinematicLines(float slideTime)
	{
		TweenPosition tween = TweenPosition.Begin(bottomButtonPanelLeft.gameObject, slideTime, new Vector3(0, -SpellButtonCameraOverflow, 0));
		tween.method = UITweener.Method.EaseInOut;
		tween = TweenPosition.Begin(bottomButtonPanelRight.gameObject, slideTime, new Vector3(0, -SpellButtonCameraOverflow, 0));
		tween.method = UITweener.Method.EaseInOut;
		tween = TweenPosition.Begin(bottomButtonPanel.gameObject, slideTime, new Vector3(0, -SpellButtonCameraOverflow, 33));
		tween.method = UITweener.Method.EaseInOut;

		if (tierButton != null)
		{
			NGUITools.SetActiveSelf(tierButton.gameObject, false);
		}
	}
}
