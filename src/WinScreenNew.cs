/*
 * Runs the victory screen: it plays an intro animation, then shows a series of reward popups and
 * finally hands control back to the caller. The caller first supplies gold, stars, difficulty and
 * rewards through the Set methods, and the close callback through SetAction, then calls
 * StartAnimation. StartAnimation chains tween callbacks: the logo zooms in, the front panel slides
 * up, the stars fly in one by one, and gold and experience count up. The reward or share button
 * then starts the ShowPopups coroutine. It opens one WinScreenNewBuildings window per non-empty
 * reward category, waits on the shared next flag that each window sets when it closes, and ends by
 * invoking the close callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinScreenNew : MonoBehaviour
{
	private const float StarAnimTime = 0.4f;

	private const float PosTween = 20.0f;

	private const float SizeTween = 50.0f;

	/// <summary>
	/// Star target positions indexed by slot number. RefreshData fills it with a placeholder at
	/// index 0 so that slot 1 maps to star1.
	/// </summary>
	private List<Vector3> starPos = new List<Vector3>();

	/// <summary>
	/// Star transforms indexed like starPos, with null at index 0 so slot numbers can be used
	/// directly.
	/// </summary>
	private List<Transform> stars = new List<Transform>();

	public Transform newItemPrefab;

	public WinScreenNewBuildings newBuildingsWindowPrefab;

	public Transform goldRewardObject;

	public Transform starsRewardObject;

	public Transform starsObject;

	public UIPanel Logo;

	public UIPanel FrontPanel;

	public GameObject ButtonPanel;

	private Vector3 logoPos;

	public Transform star1;

	public Transform star2;

	public Transform star3;

	public Transform star4;

	public UILabel goldReward;

	public UILabel starsReward;

	public UISprite starsRewardStar2;

	public GameObject rewardButton;

	public GameObject rewardButtonSmall;

	public GameObject statsButton;

	public GameObject shareButton;

	public GameObject shareButtonBig;

	public Transform BottomPanel;

	/// <summary>
	/// Stars newly earned in this battle; AnimateStar stops its chain once this many have played.
	/// </summary>
	private int starsCount;

	public int goldCount;

	/// <summary>
	/// Stars already held before the battle; new stars start animating at the slot after these.
	/// </summary>
	private int starsCountOld;

	/// <summary>
	/// Running count of stars animated so far. AnimateStar increments it, and AddStar shows it in
	/// the star reward label.
	/// </summary>
	private int animatedStart;

	private string statistics;

	private Dictionary<BuildingKind, int> newBuildings = new Dictionary<BuildingKind, int>();

	private Dictionary<BuildingKind, int> upgradedBuildings = new Dictionary<BuildingKind, int>();

	private Dictionary<SpellKind, int> upgradedSpells = new Dictionary<SpellKind, int>();

	private Dictionary<MonsterKind, int> upgradedUnits = new Dictionary<MonsterKind, int>();

	private Dictionary<SpellKind, int> newSpells = new Dictionary<SpellKind, int>();

	private Dictionary<MonsterKind, int> newUnits = new Dictionary<MonsterKind, int>();

	private List<Artifact> collectedArtifacts = new List<Artifact>();

	private List<Artifact> brokenArtifacts = new List<Artifact>();

	public UILabel ExpCurrentLevel;

	public UILabel ExpNextLevel;

	public UILabel ExpCurrentExp;

	public UILabel ExpNextExp;

	public UISlider ExpSlider;

	private Action closeAction;

	/// <summary>
	/// Handshake between ShowPopups and the popup windows. Each Start*Animation method clears it,
	/// and the window's onClose sets it so the coroutine moves on.
	/// </summary>
	private bool next;

	private GameInfo gameInfo;

	private DifficultyLevel difficultyLevel;

	/// <summary>
	/// Shows the given count in the star label and, for a count above zero, pulses the reward star:
	/// over 0.4s it grows from 65x62 to 120x120 while fading from fully visible to invisible.
	/// </summary>
	private void AddStar(int currentStars)
	{
		this.starsReward.text = currentStars.ToString();
		if (currentStars > 0)
		{
			TweenScale tweenScale = TweenScale.Begin(this.starsRewardStar2.gameObject, 0.4f, new Vector3(120f, 120f, 0f));
			tweenScale.from = new Vector3(65f, 62f, 0f);
			TweenAlpha tweenAlpha = TweenAlpha.Begin(this.starsRewardStar2.gameObject, 0.4f, 0f);
			tweenAlpha.from = 1f;
		}
	}

	private void Start()
	{
		// The stats button opens ShowStats; its visibility is decided later by GenerateStats.
		UIEventListener.Get(this.statsButton.gameObject).onClick = ShowStats;
	}

	/// <summary>
	/// Shows the text built by GenerateStats in a small popup with one Close button. The text is
	/// empty when no game info was available.
	/// </summary>
	private void ShowStats(GameObject go)
	{
		Transform parent = base.transform;
		string popupLabel = Localization.Localize("BattleStatistics");
		string popupButton = string.Empty;
		string header = Localization.Localize("BattleStatistics");
		string description = this.statistics;
		List<SmallPopupButton> buttonList = new List<SmallPopupButton>();
		buttonList.Add(new SmallPopupButton(Localization.Localize("Close"), SmallPopupButton.ButtonType.Blue, null));
		SmallPopup.CallSmallPopup(parent, popupLabel, popupButton, header, description, null, buttonList, false);
	}

	/// <summary>
	/// Reads the session's game info. The stats button is shown only when that info exists, so
	/// ShowStats is reachable only with real statistics.
	/// </summary>
	private void GenerateStats()
	{
		this.gameInfo = Session.sessionPlayer.gameInfo;
		if (this.gameInfo != null)
		{
			this.statistics = this.gameInfo.GenerateStats();
			NGUITools.SetActive(this.statsButton, true);
		}
		else
		{
			this.statistics = string.Empty;
			NGUITools.SetActive(this.statsButton, false);
		}
	}

	/// <summary>
	/// Must run after the Set methods, because the star chain reads starsCount and starsCountOld.
	/// RefreshData runs first so it can capture the logo's scene position before the next line
	/// zeroes it.
	/// </summary>
	internal void StartAnimation()
	{
		this.RefreshData();
		this.Logo.transform.localPosition = new Vector3(0f, 0f, 0f);
		TweenAlpha.Begin(this.Logo.gameObject, 0.5f, 1f).from = 0f;
		// Logo shrinks from 30x to normal size over 0.5s, easing in, while fading in.
		TweenScale tweenScale = TweenScale.Begin(this.Logo.gameObject, 0.5f, new Vector3(1f, 1f, 1f));
		tweenScale.from = new Vector3(30f, 30f, 1f);
		tweenScale.method = UITweener.Method.EaseIn;
		// When the zoom ends, after a 0.3s delay the logo moves back to its captured position and
		// the front panel slides from below the screen to the centre while fading in. The stars
		// start only when the panel arrives.
		tweenScale.onFinished = delegate
		{
			TweenPosition tweenPosition = TweenPosition.Begin(this.Logo.gameObject, 0.3f, this.logoPos);
			tweenPosition.delay = 0.3f;
			TweenAlpha tweenAlpha = TweenAlpha.Begin(this.FrontPanel.gameObject, 0.3f, 1f);
			tweenAlpha.from = 0f;
			tweenAlpha.delay = 0.3f;
			TweenPosition tweenPosition2 = TweenPosition.Begin(this.FrontPanel.gameObject, 0.3f, new Vector3(0f, 0f, 0f));
			tweenPosition2.delay = 0.3f;
			tweenPosition2.onFinished = delegate
			{
				this.StartStarsAnimation();
			};
		};
	}

	/// <summary>
	/// Flies in the star for one slot and, on arrival, starts the next slot, so stars appear one
	/// after another. Scale starts at 50 times the current local scale and settles at 33x32.
	/// Position starts at 20 times the slot position, so a star at (10, 5) flies in from (200,
	/// 100). Trace with starsCountOld = 1 and starsCount = 2: slot 2 plays and the label shows 1;
	/// since 1 &lt; 2, slot 3 plays and the label shows 2; the chain then stops.
	/// </summary>
	private void AnimateStar(int starSlotNr)
	{
		Transform transform = this.stars[starSlotNr];
		this.animatedStart++;
		TweenScale tweenScale = TweenScale.Begin(transform.gameObject, 0.4f, new Vector3(33f, 32f, 0f));
		tweenScale.from = new Vector3(transform.localScale.x * 50f, transform.localScale.y * 50f, 0f);
		TweenAlpha tweenAlpha = TweenAlpha.Begin(transform.gameObject, 0.4f, 1f);
		tweenAlpha.from = 0f;
		TweenPosition tweenPosition = TweenPosition.Begin(transform.gameObject, 0.4f, this.starPos[starSlotNr]);
		tweenPosition.from = new Vector3(this.starPos[starSlotNr].x * 20f, this.starPos[starSlotNr].y * 20f, 0f);
		tweenPosition.onFinished = delegate
		{
			this.AddStar(this.animatedStart);
			if (this.animatedStart < this.starsCount)
			{
				this.AnimateStar(starSlotNr + 1);
			}
		};
	}

	internal void StartStarsAnimation()
	{
		// Puts the bottom panel at its on-screen offset below the centre.
		this.BottomPanel.localPosition = new Vector3(0f, -170f, 0f);
		NGUITools.SetActive(this.shareButton, false);
		// When the integration service can share, the big share button replaces the reward button.
		// Its icon shows the partner currency sprite, or is hidden when the service returns an
		// empty name.
		if (Session.IntegrationService != null && Session.IntegrationService.CanShare())
		{
			string partnerCurrencyIcon = Session.IntegrationService.GetPartnerCurrencyIcon();
			if (partnerCurrencyIcon != string.Empty)
			{
				this.shareButtonBig.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = partnerCurrencyIcon;
			}
			else
			{
				NGUITools.SetActive(this.shareButtonBig.transform.FindChild("Icon").gameObject, false);
			}
			NGUITools.SetActive(this.rewardButton, false);
			NGUITools.SetActive(this.shareButtonBig, true);
			Utils.SetEnabled(this.shareButtonBig.transform, true);
			// Sharing reports the total star count, old plus new, with the difficulty, then
			// continues to the reward popups just as the reward button would.
			UIEventListener.Get(this.shareButtonBig.gameObject).onClick = delegate(GameObject go)
			{
				Session.IntegrationService.ShareWin(this.starsCountOld + this.starsCount, this.difficultyLevel);
				base.StartCoroutine("ShowPopups");
			};
		}
		// Gold label counts up from its reset value to goldCount over one second.
		TweenLabelText.Begin(this.goldReward.gameObject, 1f, this.goldCount);
		this.UpdateExp();
		// Resets the star label to 0 without playing the pulse.
		this.AddStar(0);
		// Stars held before the battle appear at half alpha so the newly earned ones stand out
		// when they fly in.
		if (this.starsCountOld >= 1)
		{
			this.star1.GetComponent<UISprite>().alpha = 0.5f;
		}
		if (this.starsCountOld >= 2)
		{
			this.star2.GetComponent<UISprite>().alpha = 0.5f;
		}
		if (this.starsCountOld >= 3)
		{
			this.star3.GetComponent<UISprite>().alpha = 0.5f;
		}
		if (this.starsCountOld >= 4)
		{
			this.star4.GetComponent<UISprite>().alpha = 0.5f;
		}
		// With no new stars, no chain starts and the star label stays at 0.
		if (this.starsCount > 0)
		{
			this.AnimateStar(this.starsCountOld + 1);
		}
	}

	/// <summary>
	/// Fills the experience bar with progress inside the current level. With 100 for the previous
	/// level, 200 for the next and 150 current, the slider tweens from 0 to 0.5 and the label reads
	/// "/ 200". The Min keeps the fraction from going negative when current experience is below the
	/// previous-level threshold.
	/// </summary>
	private void UpdateExp()
	{
		float currentExperience = Session.sessionPlayer.CurrentExperience;
		float expForPrevLevel = Session.sessionPlayer.GetExpForPrevLevel();
		float expForNextLevel = Session.sessionPlayer.GetExpForNextLevel();
		float currentHeroLevel = Session.sessionPlayer.CurrentHeroLevel;
		expForPrevLevel = Mathf.Min(expForPrevLevel, currentExperience);
		float val = (currentExperience - expForPrevLevel) / (expForNextLevel - expForPrevLevel);
		TweenSliderValue.Begin(this.ExpSlider.gameObject, 1f, val).from = 0f;
		TweenLabelText.Begin(this.ExpCurrentExp.gameObject, 1f, (int)currentExperience);
		this.ExpNextExp.text = "/ " + expForNextLevel;
		this.ExpCurrentLevel.text = currentHeroLevel.ToString();
		this.ExpNextLevel.text = (currentHeroLevel + 1f).ToString();
	}

	/// <summary>
	/// Returns every animated element to its start state so the tweens can run from scratch. The
	/// front panel is placed one screen height below the centre, scaled by GuiBase.resizeKoef, and
	/// all star sprites are made invisible.
	/// </summary>
	private void RefreshData()
	{
		this.goldReward.text = "0";
		this.starsReward.text = "0";
		this.Logo.alpha = 0f;
		this.FrontPanel.transform.localPosition = new Vector3(0f, -Screen.height * GuiBase.resizeKoef, 0f);
		this.starsRewardStar2.GetComponent<UISprite>().alpha = 0f;
		this.star1.GetComponent<UISprite>().alpha = 0f;
		this.star2.GetComponent<UISprite>().alpha = 0f;
		this.star3.GetComponent<UISprite>().alpha = 0f;
		this.star4.GetComponent<UISprite>().alpha = 0f;
		this.starPos = new List<Vector3>
		{
			Vector3.zero,
			this.star1.localPosition,
			this.star2.localPosition,
			this.star3.localPosition,
			this.star4.localPosition
		};
		this.stars = new List<Transform>
		{
			null,
			this.star1,
			this.star2,
			this.star3,
			this.star4
		};
		// Captured here, before StartAnimation moves the logo to the origin, so the later tween
		// can return it to its scene position.
		this.logoPos = this.Logo.transform.localPosition;
		this.GenerateStats();
	}

	/// <summary>
	/// Shows the reward popups in a fixed order: new buildings, upgraded buildings, new units, new
	/// spells, upgraded units, upgraded spells, collected artifacts, then broken artifacts. Empty
	/// categories are skipped. Each wait polls next once per frame. The coroutine is started by its
	/// string name, so renaming this method would break the button handlers.
	/// </summary>
	protected IEnumerator ShowPopups()
	{
		if (this.newBuildings.Count > 0)
		{
			this.StartBuildingsAnimation();
			while (!this.next)
			{
				yield return null;
			}
		}
		if (this.upgradedBuildings.Count > 0)
		{
			this.StartUpgradeBuildingsAnimation();
			while (!this.next)
			{
				yield return null;
			}
		}
		if (this.newUnits.Count > 0)
		{
			this.StartNewUnitsAnimation();
			while (!this.next)
			{
				yield return null;
			}
		}
		if (this.newSpells.Count > 0)
		{
			this.StartNewSpellsAnimation();
			while (!this.next)
			{
				yield return null;
			}
		}
		if (this.upgradedUnits.Count > 0)
		{
			this.StartUpgradedUnitsAnimation();
			while (!this.next)
			{
				yield return null;
			}
		}
		if (this.upgradedSpells.Count > 0)
		{
			this.StartUpgradedSpellsAnimation();
			while (!this.next)
			{
				yield return null;
			}
		}
		if (this.collectedArtifacts.Count > 0)
		{
			this.StartNewArtifactsAnimation();
			while (!this.next)
			{
				yield return null;
			}
		}
		if (this.brokenArtifacts.Count > 0)
		{
			this.StartBrokenArtifactsAnimation();
			while (!this.next)
			{
				yield return null;
			}
		}
		// Requires SetAction to have been called; otherwise closeAction is null and invoking it
		// throws.
		this.closeAction();
		yield break;
	}

	/// <summary>
	/// Stores the callback that ShowPopups calls last, and makes both reward buttons start the
	/// popup sequence.
	/// </summary>
	internal void SetAction(Action action)
	{
		this.closeAction = action;
		UIEventListener.Get(this.rewardButton.gameObject).onClick = delegate(GameObject go)
		{
			base.StartCoroutine("ShowPopups");
		};
		UIEventListener.Get(this.rewardButtonSmall.gameObject).onClick = delegate(GameObject go)
		{
			base.StartCoroutine("ShowPopups");
		};
	}

	private void Awake()
	{
	}

	internal void SetGold(int totalGold)
	{
		// Read by StartStarsAnimation as the target of the gold count-up.
		this.goldCount = totalGold;
	}

	public void SetStars(int newStarCount, int oldStarsCount)
	{
		Debug.Log("New stars:" + newStarCount + "/" + oldStarsCount);
		this.starsCount = newStarCount;
		this.starsCountOld = oldStarsCount;
	}

	public void SetDifficulty(DifficultyLevel dlevel)
	{
		this.difficultyLevel = dlevel;
	}

	/// <summary>
	/// Creates a popup window under the centre panel, hands it the new buildings and plays it. next
	/// is cleared before onClose is attached so that ShowPopups waits for this window to close. The
	/// other Start*Animation methods follow the same pattern with their own list and event type.
	/// </summary>
	public void StartBuildingsAnimation()
	{
		WinScreenNewBuildings component = NGUITools.AddChild(GuiBase.PanelCenter, this.newBuildingsWindowPrefab.gameObject).GetComponent<WinScreenNewBuildings>();
		component.buildingList = this.newBuildings;
		component.SetType(WinScreenNewBuildings.EventType.NewBuildings);
		component.StartAnimation(base.transform);
		this.next = false;
		component.onClose = delegate()
		{
			this.next = true;
		};
	}

	public void StartUpgradeBuildingsAnimation()
	{
		WinScreenNewBuildings component = NGUITools.AddChild(GuiBase.PanelCenter, this.newBuildingsWindowPrefab.gameObject).GetComponent<WinScreenNewBuildings>();
		component.buildingList = this.upgradedBuildings;
		component.SetType(WinScreenNewBuildings.EventType.UpgradedBuildings);
		component.StartAnimation(base.transform);
		this.next = false;
		component.onClose = delegate()
		{
			this.next = true;
		};
	}

	public void StartNewArtifactsAnimation()
	{
		WinScreenNewBuildings component = NGUITools.AddChild(GuiBase.PanelCenter, this.newBuildingsWindowPrefab.gameObject).GetComponent<WinScreenNewBuildings>();
		component.artifactList = this.collectedArtifacts;
		component.SetType(WinScreenNewBuildings.EventType.NewArtifacts);
		component.StartAnimation(base.transform);
		this.next = false;
		component.onClose = delegate()
		{
			this.next = true;
		};
	}

	public void StartNewUnitsAnimation()
	{
		WinScreenNewBuildings component = NGUITools.AddChild(GuiBase.PanelCenter, this.newBuildingsWindowPrefab.gameObject).GetComponent<WinScreenNewBuildings>();
		component.unitList = this.newUnits;
		component.SetType(WinScreenNewBuildings.EventType.NewUnits);
		component.StartAnimation(base.transform);
		this.next = false;
		component.onClose = delegate()
		{
			this.next = true;
		};
	}

	public void StartNewSpellsAnimation()
	{
		WinScreenNewBuildings component = NGUITools.AddChild(GuiBase.PanelCenter, this.newBuildingsWindowPrefab.gameObject).GetComponent<WinScreenNewBuildings>();
		component.spellList = this.newSpells;
		component.SetType(WinScreenNewBuildings.EventType.NewSpells);
		component.StartAnimation(base.transform);
		this.next = false;
		component.onClose = delegate()
		{
			this.next = true;
		};
	}

	public void StartUpgradedUnitsAnimation()
	{
		WinScreenNewBuildings component = NGUITools.AddChild(GuiBase.PanelCenter, this.newBuildingsWindowPrefab.gameObject).GetComponent<WinScreenNewBuildings>();
		component.unitList = this.upgradedUnits;
		component.SetType(WinScreenNewBuildings.EventType.UpgradedUnits);
		component.StartAnimation(base.transform);
		this.next = false;
		component.onClose = delegate()
		{
			this.next = true;
		};
	}

	public void StartUpgradedSpellsAnimation()
	{
		WinScreenNewBuildings component = NGUITools.AddChild(GuiBase.PanelCenter, this.newBuildingsWindowPrefab.gameObject).GetComponent<WinScreenNewBuildings>();
		component.spellList = this.upgradedSpells;
		component.SetType(WinScreenNewBuildings.EventType.UpgradedSpells);
		component.StartAnimation(base.transform);
		this.next = false;
		component.onClose = delegate()
		{
			this.next = true;
		};
	}

	public void StartBrokenArtifactsAnimation()
	{
		WinScreenNewBuildings component = NGUITools.AddChild(GuiBase.PanelCenter, this.newBuildingsWindowPrefab.gameObject).GetComponent<WinScreenNewBuildings>();
		component.artifactList = this.brokenArtifacts;
		component.SetType(WinScreenNewBuildings.EventType.BrokenArtifacts);
		component.StartAnimation(base.transform);
		this.next = false;
		component.onClose = delegate()
		{
			this.next = true;
		};
	}

	/// <summary>
	/// Splits buildings by their value: 1 or less counts as new, and above 1 counts as upgraded;
	/// for example, a value of 3 goes to upgradedBuildings. Entries add up across calls, so passing
	/// a key that an earlier call already stored makes Dictionary.Add throw ArgumentException.
	/// </summary>
	public void SetBuildings(Dictionary<BuildingKind, int> newBuildingsList)
	{
		foreach (KeyValuePair<BuildingKind, int> keyValuePair in newBuildingsList)
		{
			if (keyValuePair.Value > 1)
			{
				this.upgradedBuildings.Add(keyValuePair.Key, keyValuePair.Value);
			}
			else
			{
				this.newBuildings.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}
	}

	/// <summary>
	/// Stores the caller's list reference itself, so later changes the caller makes to that list
	/// show in the popup.
	/// </summary>
	public void SetArtifacts(List<Artifact> newCollectedArtifacts)
	{
		this.collectedArtifacts = newCollectedArtifacts;
	}

	public void SetBrokenArtifacts(List<Artifact> newBrokenArtifacts)
	{
		this.brokenArtifacts = newBrokenArtifacts;
	}

	/// <summary>
	/// Same split as SetBuildings: a value of 1 or less counts as a new unit, and above 1 as an
	/// upgraded unit.
	/// </summary>
	public void SetUnits(Dictionary<MonsterKind, int> newMonsters)
	{
		foreach (KeyValuePair<MonsterKind, int> keyValuePair in newMonsters)
		{
			if (keyValuePair.Value > 1)
			{
				this.upgradedUnits.Add(keyValuePair.Key, keyValuePair.Value);
			}
			else
			{
				this.newUnits.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}
	}

	/// <summary>
	/// Same split for spells: a value of 1 or less counts as new, and above 1 as upgraded.
	/// </summary>
	public void SetSpells(Dictionary<SpellKind, int> spells)
	{
		foreach (KeyValuePair<SpellKind, int> keyValuePair in spells)
		{
			if (keyValuePair.Value > 1)
			{
				this.upgradedSpells.Add(keyValuePair.Key, keyValuePair.Value);
			}
			else
			{
				this.newSpells.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}
	}
}
