/*
 * Popup whose invite button asks the integration service to invite friends and then closes the
 * popup.
 */
using UnityEngine;

public class GiftNotSentInvitePopup : IngamePopup
{
    public UIButton inviteButton;

    protected override void ManualStart()
    {
        UIEventListener.Get(inviteButton.gameObject).onClick = delegate (GameObject a) {
            Session.IntegrationService.InviteFriends();
            Close();
        };      
    }    
}
