/*
 * Lists the skills shown for the player's current campaign and wires the share button. ManualStart
 * reads sessionPlayer, so SetSessionPlayer has to run first; that call also writes the hero level
 * label. A SkillSmallButton is created per visible skill. The share button shares the hero level
 * when sharing is available and is disabled otherwise.
 */
using UnityEngine;

public class SkillInfoPopup : IngamePopup
{
    public SkillSmallButton skillSmallButtonPrefab;
    public GameObject shareButton;

    public UILabel levelLabel;

    private SessionPlayer sessionPlayer;
    
    protected override void ManualStart()
    {
        int positionIndex = 0;
        foreach (var skillsConfig in ExpSetup.GetSkillsForCampaign(sessionPlayer.CurrentCampaign))
        {
            if (ExpSetup.ShowInUI(sessionPlayer, skillsConfig.Key))
            {
                SkillKind skillKind = skillsConfig.Key;
                SkillSmallButton skillButton = NGUITools.AddChild(gameObject, skillSmallButtonPrefab.gameObject).GetComponent<SkillSmallButton>();
                skillButton.SetSessionPlayer(sessionPlayer);
                skillButton.SetPositionIndex(positionIndex);
                skillButton.SetSkillKind(skillKind);
                // The index grows only for skills actually shown, so hidden skills leave no gaps
                // in the layout.
                positionIndex++;
            }
        }

        if (shareButton != null)
        {
            // Without an integration service, or when sharing is unavailable, the button is
            // disabled instead of wired.
            if (Session.IntegrationService != null && Session.IntegrationService.CanShare())
            {
                UIEventListener.Get(shareButton.gameObject).onClick = delegate (GameObject go)
                {
                    Session.IntegrationService.ShareLevelUp(sessionPlayer.HeroLevel[sessionPlayer.HeroMonster].GetValue());
                };
            } else
            {
                Utils.SetEnabled(shareButton.transform, false);
            }
        }
    }

    public void SetSessionPlayer(SessionPlayer player)
    {
        sessionPlayer = player;
        levelLabel.text = sessionPlayer.HeroLevel[sessionPlayer.HeroMonster].GetValue().ToString();
    }
}
