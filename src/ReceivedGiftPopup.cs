/*
 * Shows a received gift: SetGift looks up the sender's uid in the friend list and passes the found
 * or placeholder FriendInfo to SetFriendInfo, which fills the photo, names and title, and swaps
 * the close button for a gift-back button when gifts can be sent now.
 */
using UnityEngine;

public class ReceivedGiftPopup : IngamePopup
{
	public UISprite Loading;
	public UITexture PhotoTexture;
	public UILabel FriendNameLabel;
	public UILabel FriendSurenameLabel;
	public UILabel PopupName;
	public UILabel PopupDescr;
		
	public UIButton GiftBackButton;
	
	FriendInfo friendInfo;

	public void SetFriendInfo(FriendInfo newFriendInfo)
	{
		friendInfo = newFriendInfo;
		friendInfo.GetPhoto(Loading.gameObject, PhotoTexture);
		FriendNameLabel.text = friendInfo.name;
		FriendSurenameLabel.text = friendInfo.lastName;
		
		PopupName.text = string.Format(Localization.Localize("ReceivedGiftFrom"), friendInfo.name + " " + friendInfo.lastName);
		
		if (Session.IntegrationService.LoginData.CanGiftsBeSentNow)
		{
			NGUITools.SetActive(CloseButton.gameObject, false);
			NGUITools.SetActive(GiftBackButton.gameObject, true);
			
			// Hides this popup and opens the send-gift popup for the same friend, with Close as
			// its callback.
			UIEventListener.Get(GiftBackButton.gameObject).onClick = delegate
			{
				SlowHide();
				GuiBase.SendGiftPopup(transform, Close, friendInfo);
			};
		}
	}

    public void SetGift(GiftResponse giftResponse)
    {
        // A null response or uid leaves the key empty, so it falls to the unknown-sender branch
        // unless the friend list holds an empty key.
        string friendUID = string.Empty;
        if (giftResponse != null && giftResponse.uid != null)
        {
            friendUID = giftResponse.uid;
        }

		//Find our Friend in friend list
		if(Session.IntegrationService.ourFriends != null && Session.IntegrationService.ourFriends.ContainsKey(friendUID))
		{
            FriendInfo friend = Session.IntegrationService.ourFriends[friendUID];
			SetFriendInfo(friend);
		}
		else	//We have unknown friend, hack attemption or wrong FriendList
		{
			// The empty first name makes the title read " Secret".
			SetFriendInfo(new FriendInfo(){name = string.Empty, lastName = "Secret", uid = friendUID});
			Debug.Log("Got gift from unknown friend: " + friendUID);
			Debug.Log("Total friends: " + (Session.IntegrationService.ourFriends != null ? Session.IntegrationService.ourFriends.Count : 0));
		}

		PopupDescr.text = string.Format(Localization.Localize("ReceivedGiftDescr"), "1 [life]");
    }
}
