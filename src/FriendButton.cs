/*
 * One friend entry in a friend list. SetFriendInfo must run before Start, because Start reads
 * friendInfo's cached response to show the rating and gift marker. SetFriendInfo loads the photo
 * and names and asks friendInfo for extra data, which arrives through UpdateAdditionalData. Start
 * wires the gift button, or a checkbox whose changes go to the callback given to CheckboxCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendButton : MonoBehaviour {
    internal FriendInfo friendInfo;
    internal FriendList friendList;
    internal int slotNumber;
    public UILabel RatingLabel;
    public UILabel LivesLabel;
    public GameObject RatingPanel;
    public UILabel FriendNameLabel;
    public UILabel FriendSurenameLabel;
    public UISprite Loading;
    public UITexture PhotoTexture;
    public UIPanel ButtonPanel;
    public UIButton InviteToDuelButton;
    public UIButton SendGiftButton;
    public UIButton ProfileButton;
    /// <summary>
    /// Pixel size requested for the friend photo.
    /// </summary>
    private int photoW = 100;
    private int photoH = 100;
    private Action<FriendInfo, bool> checkboxCallback;

    private void Start() {
        UpdateData();
        if (ButtonPanel != null)
        {
            NGUITools.SetActive(ButtonPanel.gameObject, false);
            ButtonPanel.GetComponent<UIPanel>().alpha = 0f;

        }

        UIEventListener.Get(gameObject).onHover += onHover;
        if (InviteToDuelButton != null)
        {
            UIEventListener.Get(InviteToDuelButton.gameObject).onHover += onHover;
        }
        if (SendGiftButton != null)
        {
            UIEventListener.Get(SendGiftButton.gameObject).onHover += onHover;
        }
        if (ProfileButton != null)
        {
            UIEventListener.Get(ProfileButton.gameObject).onHover += onHover;
        }
        if (SendGiftButton != null)
        {
            UIEventListener.Get(SendGiftButton.gameObject).onClick = delegate(GameObject a)
            {
                GuiBase.SendGiftPopup(transform, delegate
                {
                    // After a gift, the extra data is fetched again with the true flag, and the
                    // owning list, if any, is refreshed.
                    friendInfo.GetAdditionalData(UpdateAdditionalData, true);
                    if (friendList != null)
                    {
                        friendList.UpdateFriendList();    
                    }
                }, friendInfo);
            };
        }
        if (gameObject.GetComponent<UICheckbox>() == null)
        {
            // Without a checkbox, clicking the whole entry runs the same handler as the gift
            // button. With one, the checkbox reports to this object's OnCheck.
            UIEventListener.Get(gameObject).onClick = UIEventListener.Get(SendGiftButton.gameObject).onClick;
        }else
        {
            gameObject.GetComponent<UICheckbox>().eventReceiver = this.gameObject;
        }
    }

    /// <summary>
    /// Called through the checkbox's event receiver. Forwards the friend and the new state to the
    /// registered callback, or only logs when no callback is set.
    /// </summary>
    void OnCheck(bool Checked)
    {
        if (checkboxCallback != null)
            checkboxCallback(friendInfo, Checked);
        else
            Debug.Log("Callback = null");
    }

    private void onHover(GameObject go, bool state){
    }

    internal void SetFriendInfo(FriendInfo newFriendInfo)
    {
        friendInfo = newFriendInfo;
        friendInfo.GetPhoto(Loading.gameObject, PhotoTexture, photoW, photoH);
        FriendNameLabel.text = friendInfo.name;
        FriendSurenameLabel.text = friendInfo.lastName;
        // The rating and gift marker stay hidden until extra data arrives. Here false is passed,
        // where the gift handler passes true.
        NGUITools.SetActive(RatingPanel, false);
        NGUITools.SetActive(LivesLabel.gameObject, false);
        friendInfo.GetAdditionalData(UpdateAdditionalData, false);
    }

    internal void CheckboxCheck(List<FriendInfo> checkedFriends)
    {
        // Sets only the initial checked state. Membership uses the list's equality check on
        // FriendInfo.
        if(GetComponent<UICheckbox>() != null)
        if (checkedFriends.Contains(friendInfo))
        {
            GetComponent<UICheckbox>().startsChecked = true;
        }
        else
        {
            GetComponent<UICheckbox>().startsChecked = false;
        }
    }
    private void UpdateAdditionalData(FriendInfoResponse friendInfoResponse)
    {
        if (friendInfoResponse != null)
        {
            NGUITools.SetActive(RatingPanel, true);
            RatingLabel.text = friendInfoResponse.rating.ToString();
            // The gift marker shows only when the friend has fewer than the maximum lives and
            // gifts can be sent right now. Otherwise its text is cleared.
            if (friendInfoResponse.livesAmount < RubySetup.MaxLives && Session.IntegrationService.LoginData.CanGiftsBeSentNow)
            {
                LivesLabel.text = "[gift]";
                NGUITools.SetActive(LivesLabel.gameObject, true);
            }
            else LivesLabel.text = string.Empty;
        }
        else
        {
            // A null response hides the rating, and the lives label keeps its current state.
            NGUITools.SetActive(RatingPanel, false);
        }
    }


    /// <summary>
    /// Reapplies the cached response without a new request, as UpdateData does at Start.
    /// </summary>
    internal void reset() {
        UpdateAdditionalData(friendInfo.friendInfoResponse);
    }

    private void UpdateData() {
        UpdateAdditionalData(friendInfo.friendInfoResponse);
    }

    public void CheckboxCallback(Action<FriendInfo, bool> checkboxCallback)
    {
        this.checkboxCallback = checkboxCallback;
    }
}
