/*
 * Popup that lets the player pick a difficulty for one level, or buy the missing stars when the
 * campaign's star total is too low to enter it. SetLevel stores the level and runs Init, which
 * fills every label, shows either the four difficulty buttons or the buy button, and rewires all
 * click handlers. Init runs again after a successful star purchase, so the view switches to the
 * unlocked state. The localPlayer field must be set before SetLevel, since star counts come from
 * it while completion, rewards and the chosen difficulty go through Session.sessionPlayer.
 */
using UnityEngine;
using System;

public class DifficultySelector : IngamePopup
{
    /// <summary>
    /// Level shown by the popup; set by SetLevel and read by Init and LoadLevel.
    /// </summary>
    internal LevelConfig currentLevel;
	internal SessionPlayer localPlayer;
    public GameObject buyStarsButton;
    public Transform easyButton;
    public Transform normalButton;
    public Transform hardButton;
    public Transform madButton;
    public UILabel levelNameLabel;
    public UILabel starsCountLabel;
    public UILabel oneTimeLabel;

    /// <summary>
    /// Difficulty is stored on the session player before loading, so the level starts with the
    /// picked difficulty.
    /// </summary>
    void LoadLevel(DifficultyLevel difficultyLevel)
    {
        Session.sessionPlayer.DifficultyLevel = difficultyLevel;
        Session.LoadLevel(currentLevel);
    }

    public void SetLevel(LevelConfig levelConfig)
    {
        currentLevel = levelConfig;
        Init();
    }

    private void Init()
    {
        string levelNames = currentLevel.Name;
        // Unlocked branch: the earned-and-bought star total is shown in green markup against the
        // needed count, and the difficulty buttons and one-time label are enabled while the buy
        // button is hidden.
        if (localPlayer.IsStarsEnoughtForLevel(levelNames, localPlayer.CurrentCampaign))
        {
            starsCountLabel.text = "[00dd00]" + localPlayer.GetTotalStarsEarnedAndBought(localPlayer.CurrentCampaign) + "[-] / " + CampaignSetup.Campaigns[localPlayer.CurrentCampaign].GetNeededStartForLevel(currentLevel.Index) + " [star]";

            NGUITools.SetActive(easyButton.gameObject, true);
            NGUITools.SetActive(normalButton.gameObject, true);
            NGUITools.SetActive(hardButton.gameObject, true);
            NGUITools.SetActive(madButton.gameObject, true);
            NGUITools.SetActive(oneTimeLabel.gameObject, true);

            NGUITools.SetActive(buyStarsButton.gameObject, false);
        }
        else
        {
            // Locked branch: the price of the missing stars is rounded up to whole rubies, e.g. 3
            // missing stars at a ratio of 2 give 6 rubies, and the label's second value turns that
            // back into 6 / 2 = 3 stars.
            Int32 starsdiff = CampaignSetup.Campaigns[localPlayer.CurrentCampaign].GetNeededStartForLevel(currentLevel.Index) - localPlayer.GetTotalStarsEarnedAndBought(localPlayer.CurrentCampaign);
            Int32 neededRuby = (Int32)Mathf.Ceil(starsdiff * RubySetup.StarToRubyRatio);
            NGUITools.SetActive(buyStarsButton, true);
            buyStarsButton.transform.FindChild("Label").GetComponent<UILabel>().text = String.Format(Localization.Localize("UnlockStarsForRuby"), neededRuby, neededRuby / RubySetup.StarToRubyRatio);
            // Plain assignment replaces any earlier handler, so repeated Init calls do not stack
            // purchases; the delegate keeps the neededRuby computed in this call.
            UIEventListener.Get(buyStarsButton).onClick = delegate(GameObject o)
            {
                // On a successful conversion the resources are refreshed and Init rebuilds the
                // popup, which takes the unlocked branch if the stars now suffice; otherwise the
                // payment window opens.
                if (Session.IntegrationService != null && Session.IntegrationService.ConvertRubiesToStars(neededRuby))
                {
                    Session.sessionPlayer.NotifyGoldAndRubies();
                    Init();
                }
                else
                {
                    if (Session.IntegrationService == null)
                        Debug.LogError("Session.IntegrationService raven Nullllllll");
                    GuiBase.OpenPaymentWindow(transform, null);
                }
            };
            NGUITools.SetActive(easyButton.gameObject, false);
            NGUITools.SetActive(normalButton.gameObject, false);
            NGUITools.SetActive(hardButton.gameObject, false);
            NGUITools.SetActive(madButton.gameObject, false);
            NGUITools.SetActive(oneTimeLabel.gameObject, false);
            starsCountLabel.text = "[FF0000]" + localPlayer.GetTotalStarsEarnedAndBought(localPlayer.CurrentCampaign) + "[-] / " + CampaignSetup.Campaigns[localPlayer.CurrentCampaign].GetNeededStartForLevel(currentLevel.Index) + " [star]";
        }


        // Levels with a positive EndlessIndex show the next endless level number instead of a
        // localized level name.
        if (currentLevel.EndlessIndex > 0)
        {
            levelNameLabel.text = String.Format(Localization.Localize("EndlessLevelIndex"), Session.sessionPlayer.GetNextEndlessLevel());
        }
        else
            levelNameLabel.text = Localization.Localize(levelNames + "Name");
        

        // Ends up as the position of the hardest completed difficulty (Easy 1 through Insane 4, 0
        // for none), because each later completed check overwrites it; check marks of uncompleted
        // difficulties are hidden, the others are left as they are.
        Int32 completedDifCount = 0;

        if (!Session.sessionPlayer.IsLevelCompletedAt(levelNames, DifficultyLevel.Easy))
        {
            NGUITools.SetActive(easyButton.FindChild("Check").gameObject, false);
        }
        else
        {
            completedDifCount = 1;
        }

        if (!Session.sessionPlayer.IsLevelCompletedAt(levelNames, DifficultyLevel.Normal))
        {
            NGUITools.SetActive(normalButton.FindChild("Check").gameObject, false);
        }
        else
        {
            completedDifCount = 2;
        }

        if (!Session.sessionPlayer.IsLevelCompletedAt(levelNames, DifficultyLevel.Hard))
        {
            NGUITools.SetActive(hardButton.FindChild("Check").gameObject, false);
        }
        else
        {
            completedDifCount = 3;
        }

        if (!Session.sessionPlayer.IsLevelCompletedAt(levelNames, DifficultyLevel.Insane))
        {
            NGUITools.SetActive(madButton.FindChild("Check").gameObject, false);
        }
        else
        {
            completedDifCount = 4;
        }




        easyButton.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(DifficultyLevel.Easy.ToString());
        normalButton.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(DifficultyLevel.Normal.ToString());
        hardButton.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(DifficultyLevel.Hard.ToString());
        madButton.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(DifficultyLevel.Insane.ToString());
        // The star reward per button is its position minus completedDifCount, floored at zero:
        // with Normal as the hardest completed (2), Easy and Normal show no stars, Hard one and
        // Insane two; gold per win is shown beside it.
        easyButton.FindChild("RewardLabel").GetComponent<UILabel>().text = String.Format(Localization.Localize("LevelReward"), Utils.Multiply("[star]", Math.Max(0, 1 - completedDifCount)), Session.sessionPlayer.GetWinGoldEveryWin(DifficultyLevel.Easy, currentLevel));
        normalButton.FindChild("RewardLabel").GetComponent<UILabel>().text = String.Format(Localization.Localize("LevelReward"), Utils.Multiply("[star]", Math.Max(0, 2 - completedDifCount)), Session.sessionPlayer.GetWinGoldEveryWin(DifficultyLevel.Normal, currentLevel));
        hardButton.FindChild("RewardLabel").GetComponent<UILabel>().text = String.Format(Localization.Localize("LevelReward"), Utils.Multiply("[star]", Math.Max(0, 3 - completedDifCount)), Session.sessionPlayer.GetWinGoldEveryWin(DifficultyLevel.Hard, currentLevel));
        madButton.FindChild("RewardLabel").GetComponent<UILabel>().text = String.Format(Localization.Localize("LevelReward"), Utils.Multiply("[star]", Math.Max(0, 4 - completedDifCount)), Session.sessionPlayer.GetWinGoldEveryWin(DifficultyLevel.Insane, currentLevel));


        // One-time gold rewards appear only while the level has never been completed at any
        // difficulty; the window background is moved and stretched to fit that extra row, and
        // shrunk back when the row is hidden.
        if (!Session.sessionPlayer.IsLevelCompleted(levelNames))
        {
            easyButton.FindChild("OneTimeButton").FindChild("RewardLabel").GetComponent<UILabel>().text = "+" + Session.sessionPlayer.GetLeftWinGoldOnce(DifficultyLevel.Easy, currentLevel) + " [gold]";
            normalButton.FindChild("OneTimeButton").FindChild("RewardLabel").GetComponent<UILabel>().text = "+" + Session.sessionPlayer.GetLeftWinGoldOnce(DifficultyLevel.Normal, currentLevel) + " [gold]";
            hardButton.FindChild("OneTimeButton").FindChild("RewardLabel").GetComponent<UILabel>().text = "+" + Session.sessionPlayer.GetLeftWinGoldOnce(DifficultyLevel.Hard, currentLevel) + " [gold]";
            madButton.FindChild("OneTimeButton").FindChild("RewardLabel").GetComponent<UILabel>().text = "+" + Session.sessionPlayer.GetLeftWinGoldOnce(DifficultyLevel.Insane, currentLevel) + " [gold]";
            transform.FindChild("WindowBack").localPosition = new Vector2(0, -21);
            transform.FindChild("WindowBack").localScale = new Vector2(700, 420);



        }
        else
        {
            NGUITools.SetActive(easyButton.FindChild("OneTimeButton").gameObject, false);
            NGUITools.SetActive(normalButton.FindChild("OneTimeButton").gameObject, false);
            NGUITools.SetActive(hardButton.FindChild("OneTimeButton").gameObject, false);
            NGUITools.SetActive(madButton.FindChild("OneTimeButton").gameObject, false);
            NGUITools.SetActive(oneTimeLabel.gameObject, false);
            transform.FindChild("WindowBack").localPosition = new Vector2(0, 8);
            transform.FindChild("WindowBack").localScale = new Vector2(700, 362);
        }

        // Each button loads the level at its own difficulty; these handlers are reassigned on
        // every Init.
        UIEventListener.Get(easyButton.gameObject).onClick = delegate(GameObject o)
        {
            LoadLevel(DifficultyLevel.Easy);
        };
        UIEventListener.Get(normalButton.gameObject).onClick = delegate(GameObject o)
        {
            LoadLevel(DifficultyLevel.Normal);
        };

        UIEventListener.Get(hardButton.gameObject).onClick = delegate(GameObject o)
        {
            LoadLevel(DifficultyLevel.Hard);
        };

        UIEventListener.Get(madButton.gameObject).onClick = delegate(GameObject o)
        {
            LoadLevel(DifficultyLevel.Insane);
        };
    }
}
