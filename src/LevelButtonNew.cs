/*
 * World-map button for one level that, at runtime, reads the session player's progress to show one
 * of four looks: completed with earned stars, unlocked with a pulsing icon, an endless entry once
 * all levels are done, or locked and hidden. Awake caches child objects by name and applies
 * levelIndex. Because the class runs in edit mode, Update keeps re-applying it in the editor,
 * where a fixed preview is drawn and the object's name and collider are set from its kind. Hover
 * forwards the level to the world map description, and click opens the difficulty selector for the
 * button's level.
 */
using UnityEngine;
using System;

[ExecuteInEditMode()]
public class LevelButtonNew : MonoBehaviour
{
    public int levelIndex;
    public bool bossLevel;
    public bool endlessLevel;
    private String levelName;
    private UISprite icon;
    private UISprite dialogWindow;
    private UILabel label;
    private UISprite starsUndone;
    private UISprite starsDone;

    private Transform dialog;
    private Transform stars;
    private Transform dots;
    private LevelConfig currentLevel;

    /// <summary>
    /// Requires children Icon, Dialog (with Label and DialogWindow), Stars (with StarsDone and
    /// StarsUndone) and Dots; a missing one fails here.
    /// </summary>
    private void Awake()
    {
        icon = transform.FindChild("Icon").GetComponent<UISprite>();
        dialog = transform.FindChild("Dialog");
        stars = transform.FindChild("Stars");
        dots = transform.FindChild("Dots");
        label = dialog.FindChild("Label").GetComponent<UILabel>();
        dialogWindow = dialog.FindChild("DialogWindow").GetComponent<UISprite>();
        starsDone = stars.FindChild("StarsDone").GetComponent<UISprite>();
        starsUndone = stars.FindChild("StarsUndone").GetComponent<UISprite>();
        SetLevelIndex(levelIndex);
    }

    void Update()
    {
        // Runs only in the editor outside play mode, so the preview follows levelIndex edits every
        // frame.
        if (Application.isEditor && !Application.isPlaying)
        {
            Debug.Log("Setting level index!");
            SetLevelIndex(levelIndex);
        }
    }


    internal void SetPosition(int j, int i)
    {
    }

    /// <summary>
    /// Looks up the upgrade screen on each hover; endless buttons and hover-out both pass 0 to the
    /// map description.
    /// </summary>
    public void OnHover(bool isOver)
    {
        UpgradeScreen upscreen = (UpgradeScreen)FindObjectOfType(typeof(UpgradeScreen));
        if (isOver)
        {
			if (endlessLevel)
			{
				upscreen.worldMap.SetWorldMapDescription(0);
				return;
			}
			else
				upscreen.worldMap.SetWorldMapDescription(levelIndex);
		}
		else
		{
			upscreen.worldMap.SetWorldMapDescription(0);
        }
    }

	/// <summary>
	/// Endless buttons pick their level through Session at click time; the others use the level
	/// cached by SetLevelIndex.
	/// </summary>
	public void OnClick()
	{
		if (endlessLevel)
		{
			Session.ChooseEndlessLevel();
			currentLevel = Session.CurrentLevel;
		}
		GuiBase.ShowDifficultySelector(null, currentLevel, false);
	}

    public void ResetLevelIndex()
    {
        SetLevelIndex(levelIndex);
    }

    /// <summary>
    /// The runtime branch reads progress from the current campaign; the else branch draws the
    /// edit-mode preview.
    /// </summary>
    internal void SetLevelIndex(Int32 index)
    {
        if (!Application.isEditor || Application.isPlaying)
        {
            levelName = Session.CurrentCampaignConfig.GetLevelName(index);
            currentLevel = Session.CurrentCampaignConfig.GetLevelByIndex(index);
            levelIndex = index;
            label.text = String.Format(Localization.Localize("MapLevel"), index);

            // Completed levels convert their stored result to stars through Session.ToStars;
            // levels not completed, or with no session player, show 0.
            Int32 starsCount = 0;

            if (Session.sessionPlayer != null && Session.sessionPlayer.IsLevelCompleted(levelName))
            {
                starsCount = Session.ToStars(Session.sessionPlayer.CompletedLevels[levelName]);
            } 

            // Stars are drawn as two strips of 20 units per star across 4 slots, e.g. 3 stars give
            // a done strip of 60 and an undone strip of 20; a strip with no stars is hidden.
            if (starsCount > 0)
            {
                starsDone.transform.localScale = new Vector2(20 * starsCount, 20);
                NGUITools.SetActive(starsDone.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(starsDone.gameObject, false);
            }

            if (starsCount < 4)
            {
                starsUndone.transform.localScale = new Vector2(20 * (4 - starsCount), 20);
                NGUITools.SetActive(starsUndone.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(starsUndone.gameObject, false);
            }

            label.enabled = true;

            // Completed levels get the done icon, a blue dialog and blue dots, and blue hover and
            // pressed tints.
            if (Session.sessionPlayer != null && Session.sessionPlayer.IsLevelCompleted(levelName))
            {
                // done level
                NGUITools.SetActive(stars.gameObject, true);
                NGUITools.SetActive(dialog.gameObject, true);
                icon.spriteName = "level-map-done";              
                GetComponent<UIButton>().hover = new Color(0, 0.8f, 1);
                GetComponent<UIButton>().pressed = new Color(0, 0.2f, 0.5f);
                dialogWindow.spriteName = "blue-map-dialog";

                foreach (UISprite dot in dots.GetComponentsInChildren<UISprite>())
                {
                    dot.spriteName = "blue-map-dot";
                }

                NGUITools.SetActive(gameObject, true);
              
            }
            else if (Session.sessionPlayer != null && Session.sessionPlayer.IsLevelUnlocked(levelName))
            {
                // unlocked level
                if (bossLevel)
                {
                    // Unlocked but not completed: boss levels use the boss icon, and
                    // MakePixelPerfect resizes the sprite to its art.
                    icon.spriteName = "level-map-boss-current";
                    icon.MakePixelPerfect();
                }
                else
                {
                    icon.spriteName = "level-map-current";
                    icon.MakePixelPerfect();
                }
                
                NGUITools.SetActive(stars.gameObject, false);
                NGUITools.SetActive(dialog.gameObject, true);
                dialogWindow.spriteName = "red-map-dialog";
                
                // The dialog bobs toward 20 units up and the icon swells toward 90 by 72 over one
                // second, ping-ponging back and forth.
                TweenPosition pos = TweenPosition.Begin(dialog.gameObject, 1, new Vector2(0, 20));
                pos.style = UITweener.Style.PingPong;
                pos.method = UITweener.Method.EaseOut;
                TweenScale scale = TweenScale.Begin(icon.gameObject, 1, new Vector2(90, 72));
                scale.style = UITweener.Style.PingPong;
                scale.method = UITweener.Method.EaseOut;

				foreach (UISprite dot in dots.GetComponentsInChildren<UISprite>())
				{
					dot.spriteName = "red-map-dot";
				}

				NGUITools.SetActive(gameObject, true);
			}
			else if (Session.sessionPlayer.AllLevelsCompleted() && endlessLevel && Session.CurrentCampaignConfig.IsEndlessEnabled())
			{
				// unlocked
				label.text = String.Format(Localization.Localize("EndlessLevelIndexSmall"), Session.sessionPlayer.GetNextEndlessLevel());
				// The endless entry appears only after all levels are done and the campaign has
				// endless enabled; its label gives the next endless level number.
				icon.spriteName = "level-map-boss-current";

				NGUITools.SetActive(stars.gameObject, false);
				NGUITools.SetActive(dialog.gameObject, true);
				dialogWindow.spriteName = "red-map-dialog";

				TweenPosition pos = TweenPosition.Begin(dialog.gameObject, 1, new Vector2(0, 20));
				pos.style = UITweener.Style.PingPong;
				pos.method = UITweener.Method.EaseOut;
				TweenScale scale = TweenScale.Begin(icon.gameObject, 1, new Vector2(90, 72));
				scale.style = UITweener.Style.PingPong;
				scale.method = UITweener.Method.EaseOut;

				foreach (UISprite dot in dots.GetComponentsInChildren<UISprite>())
				{
					dot.spriteName = "red-map-dot";
				}

				NGUITools.SetActive(gameObject, true);
			}
			else
			{
                // Anything else is locked: dots are dimmed to half alpha and the whole button is
                // deactivated.
                icon.spriteName = "level-map-locked";
                NGUITools.SetActive(stars.gameObject, false);
                NGUITools.SetActive(dialog.gameObject, false);
                foreach (UISprite dot in dots.GetComponentsInChildren<UISprite>())
                {
                    dot.spriteName = "red-map-dot";
                    dot.color = new Color(1, 1, 1, 0.5f);
                }

                NGUITools.SetActive(gameObject, false);
			}
		}
		else
		{
            // The editor preview always shows 2 of 4 stars and the current-level look, whatever
            // the saved progress.
            NGUITools.SetActive(stars.gameObject, true);

            int starsCount = 2;
            starsDone.transform.localScale = new Vector2(20 * starsCount, 20);
            NGUITools.SetActive(starsDone.gameObject, true);
            starsUndone.transform.localScale = new Vector2(20 * (4 - starsCount), 20);
            NGUITools.SetActive(starsUndone.gameObject, true);

            if (bossLevel || endlessLevel)
            {
                icon.spriteName = "level-map-boss-current";
                icon.MakePixelPerfect();
            }
            else
            {
                icon.spriteName = "level-map-current";
                icon.MakePixelPerfect();
            }

            NGUITools.SetActive(dialog.gameObject, true);
            dialogWindow.spriteName = "red-map-dialog";

            // Renames the GameObject by kind and index, e.g. LevelButton5Boss, and gives boss and
            // endless buttons a larger, lower collider than regular ones.
            if (bossLevel)
            {
                this.transform.name = "LevelButton" + levelIndex + "Boss";
                this.transform.GetComponent<BoxCollider>().center = new Vector2(0, 10);
                this.transform.GetComponent<BoxCollider>().size = new Vector2(130, 120);
            }
            else if (endlessLevel)
            {
                this.transform.name = "LevelButtonEndless";
                this.transform.GetComponent<BoxCollider>().center = new Vector2(0, 10);
                this.transform.GetComponent<BoxCollider>().size = new Vector2(130, 120);
            }
            else
            {
                this.transform.name = "LevelButton" + levelIndex;
                this.transform.GetComponent<BoxCollider>().center = new Vector2(0, 20);
                this.transform.GetComponent<BoxCollider>().size = new Vector2(90, 100);
            }

            NGUITools.SetActive(gameObject, true);
        }
    }
}
