/*
 * Gift popup for a single friend. SetFriendInfo loads the friend's photo and names and stores the
 * friend. Clicking the send button wraps that friend in a one-element list and runs SendGifts,
 * which shows a result popup and requests a life gift when sending is allowed now.
 */
using UnityEngine;
using System.Collections.Generic;

public class SendGiftPopup : IngamePopup {

    public UISprite Loading;
    public UITexture PhotoTexture;
    public UILabel FriendNameLabel;
    public UILabel FriendSurenameLabel;
    public UIButton SendGiftButton;

    private FriendInfo friendInfo;

    private List<FriendInfo> checkedFriends;

    protected override void ManualStart()
    {
        UIEventListener.Get(SendGiftButton.gameObject).onClick = delegate (GameObject a)
        {
            // A fresh list is built on each click, so repeated clicks never accumulate recipients.
            checkedFriends = new List<FriendInfo>();
            checkedFriends.Add(friendInfo);
            SendGifts();
        };
    }

    private void SendGifts()
    {
        if (Session.IntegrationService.LoginData.CanGiftsBeSentNow)
        {
            if (checkedFriends.Count > 0)
            {
                // Coming from the button, the list always holds exactly one entry, so the
                // GiftSentPopup branch is the one taken.
                if(checkedFriends.Count == 1)
                    GuiBase.ShowDefaultIngamePopup(transform, Close, typeof(GiftSentPopup));
                else
                    GuiBase.ShowDefaultIngamePopup(transform, Close, typeof(MultipleGiftSentPopup));
                Session.IntegrationService.GiveGiftRequest(checkedFriends, GiftType.LIFE);
            }
            else
            {
                GuiBase.ShowDefaultIngamePopup(transform, Close, typeof(PickAFriendPopup));
            }
        }
        else
        {
            // When gifts cannot be sent now no request is made, and the player is told why, as
            // GuiBase.SendGiftPopup does.
            GuiBase.ShowDefaultIngamePopup(transform, Close,
                Session.IntegrationService.LoginData.CanGiftsBeSentInGeneral
                    ? typeof(GiftNotSentTimerPopup)
                    : typeof(GiftNotSentInvitePopup));
        }
    }

    public void SetFriendInfo(FriendInfo newFriendInfo)
    {
        friendInfo = newFriendInfo;
        // The photo is requested at 100 by 100, and the Loading object is passed along with the
        // target texture.
        friendInfo.GetPhoto(Loading.gameObject, PhotoTexture, 100, 100);
        FriendNameLabel.text = friendInfo.name;
        FriendSurenameLabel.text = friendInfo.lastName;
    }
}
