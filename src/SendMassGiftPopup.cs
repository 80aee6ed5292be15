/*
 * Shows a grid of up to six friend buttons, each holding a different random friend, all checked by
 * default, and sends a life gift to every checked friend. ReloadFriends calls UpdateFriendList,
 * which first refills the random pool through ResetRandomFriends. It then reuses the existing
 * buttons, adopts buttons already under the panel, or creates new ones. Each button draws its
 * friend from the pool, and the draw removes that friend, so no friend repeats until the next
 * reset. CheckboxCallback keeps checkedFriends in step with the checkboxes, and SendGifts works on
 * that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SendMassGiftPopup : IngamePopup {

    public FriendButton extistingFriendButtonPrefab;

    public GameObject existingFriendsPanel;

    public UIButton reloadButton;
    public UIButton sendGiftsButton;

    /// <summary>
    /// Keyed by uid, so each friend is in the pool at most once; GetRandomFriend removes entries as
    /// it hands them out.
    /// </summary>
    private Dictionary<string, FriendInfo> availableRandomFriends = new Dictionary<string, FriendInfo>();
    /// <summary>
    /// Holds no duplicates, because CheckboxCallback adds a friend only when the friend is absent.
    /// </summary>
    private List<FriendInfo> checkedFriends = new List<FriendInfo>();

    private List<FriendButton> friendButtonsList = new List<FriendButton>();

    private int spacing = 144;
    private int spacingY = 190;

    private int paddingX = -144;
    private int paddingY = 90;

    /// <summary>
    /// Recomputed by ResetRandomFriends as the smaller of 6 and the pool size; only
    /// AddFriendButtons reads it.
    /// </summary>
    private int maxItemCount = 6;

    protected override void ManualStart()
    {
        UIEventListener.Get(reloadButton.gameObject).onClick = delegate (GameObject a)
        {
            ReloadFriends();
        };

        UIEventListener.Get(sendGiftsButton.gameObject).onClick = delegate (GameObject a)
        {
            SendGifts();
        };
    }
    
    private void SendGifts()
    {
        if (Session.IntegrationService.LoginData.CanGiftsBeSentNow)
        {
            if (checkedFriends.Count > 0)
            {
                if(checkedFriends.Count > 1)
                    GuiBase.ShowDefaultIngamePopup(transform, Close, typeof(MultipleGiftSentPopup));
                else
                    GuiBase.ShowDefaultIngamePopup(transform, Close, typeof(GiftSentPopup));
                Session.IntegrationService.GiveGiftRequest(checkedFriends, GiftType.LIFE);
            }
            else
            {
                // Unlike the other branches, no Close callback is passed here.
                GuiBase.ShowDefaultIngamePopup(transform, null, typeof(PickAFriendPopup));
            }
        }
        else
        {
            if(Session.IntegrationService.LoginData.CanGiftsBeSentInGeneral)
                GuiBase.ShowDefaultIngamePopup(transform, Close, typeof(GiftNotSentTimerPopup));
            else
                GuiBase.ShowDefaultIngamePopup(transform, Close, typeof(GiftNotSentInvitePopup));
        }
    }

    internal void ReloadFriends()
    {
        // When gifts cannot be sent now, the grid is left untouched and only a log line is
        // written.
        if (Session.IntegrationService.LoginData.CanGiftsBeSentNow)
        {
            Debug.Log("Reload Friends for mass gift!");
            UpdateFriendList();
        }
        else {
            Debug.Log("No friends found...");
        }
    }

    internal void UpdateFriendList()
    {
        // The pool is refilled before any button draws a friend, since each draw empties it
        // further.
        ResetRandomFriends();
        if(friendButtonsList != null && friendButtonsList.Count > 0)
        {
            Debug.Log("friend list not empty!");
            // Clearing first and then re-checking each reused button makes the checked set match
            // exactly the new assignments.
            checkedFriends.Clear();
            foreach(FriendButton fBut in friendButtonsList)
            {
                // When the pool holds fewer friends than there are buttons, the later buttons
                // receive null. For example, 6 buttons and a pool of 4 leave the last two with
                // null.
                fBut.SetFriendInfo(GetRandomFriend());
                fBut.reset();
                CheckboxCallback(fBut.friendInfo, true);
            }
        }else
        {
            // FriendButtons already under the panel are positioned by their order and taken into
            // the list, instead of new ones being created.
            if(existingFriendsPanel.transform.childCount > 0)
            {
                Debug.Log("Children found, but list is empty");
                int i = 0;
                foreach(FriendButton friendButton in existingFriendsPanel.GetComponentsInChildren<FriendButton>())
                {
                    SetPosition(friendButton, i);
                    friendButtonsList.Add(friendButton);
                    friendButton.reset();
                    // Adopted buttons get the checkbox callback here, so their checks reach
                    // checkedFriends, and start checked as new buttons do.
                    friendButton.CheckboxCallback(CheckboxCallback);
                    friendButton.SetFriendInfo(GetRandomFriend());
                    CheckboxCallback(friendButton.friendInfo, true);
                    i++;
                }
            }else
            {
                AddFriendButtons();
            }
        }
    }
    private FriendInfo GetRandomFriend()
    {
        // An empty pool yields null rather than throwing.
        if (availableRandomFriends.Count == 0)
        {
            return null;
        }
        // Random.Range with int arguments excludes the upper bound. With 5 entries the index is 0
        // to 4.
        int randomIndex = Random.Range(0, availableRandomFriends.Count);
        FriendInfo friend = availableRandomFriends.ElementAt(randomIndex).Value;
        // Removing by uid ensures the same friend cannot be drawn twice before the next
        // ResetRandomFriends.
        availableRandomFriends.Remove(friend.uid);
        Debug.Log("Getting friend:" + randomIndex);
        return friend;
    }

    //Getting random friends from existing list based on uids!
    private void ResetRandomFriends()
    {
        // The pool is filled in stages. It starts with friends whose data is known and whose lives
        // are below RubySetup.MaxLives, then widens while it has fewer than 6 entries and fewer
        // entries than the friend list.
        availableRandomFriends.Clear();
        foreach (FriendInfo friend in Session.IntegrationService.GetFriends())
        {
            if (friend.friendInfoResponse != null && friend.friendInfoResponse.livesAmount < RubySetup.MaxLives)
            {
                availableRandomFriends[friend.uid] = friend;
            }
        }
        if(availableRandomFriends.Count < 6 && availableRandomFriends.Count < Session.IntegrationService.GetFriends().Count)
        {
            Debug.Log("Nado dogruzitj info dlja druzej - gruzim bez serdec! slishkom malo " + availableRandomFriends.Count + "/" + Session.IntegrationService.GetFriends().Count);
            //Add all even if no lifes or unknown.
            foreach (FriendInfo friend in Session.IntegrationService.GetFriends())
            {
                // Indexing by uid overwrites rather than duplicating friends added in the first
                // stage.
                availableRandomFriends[friend.uid] = friend;
            }
        }
        if (availableRandomFriends.Count < 6 && availableRandomFriends.Count < Session.IntegrationService.GetFriends().Count)
        {
            //in case something goes horrible wrong!
            Debug.Log("Nado dogruzitj info dlja druzej - slishkom malo " + availableRandomFriends.Count + "/" + Session.IntegrationService.GetFriends().Count + "! Vozmozhno, vremennaja funkcija");
            foreach (FriendInfo friend in Session.IntegrationService.GetFriends())
            {
                // Copying into a local gives each callback below its own variable to capture, not
                // one shared across iterations.
                FriendInfo friendInfo = friend;
                if (friendInfo.friendInfoResponse == null && availableRandomFriends.Count < 6)
                {
                    //Getting friendsInfo for the FIrST time!
                    friendInfo.GetAdditionalData(delegate(FriendInfoResponse a)
                    {
                        // This runs when the request answers, which can be after maxItemCount
                        // below has been computed and after the buttons have drawn their friends.
                        availableRandomFriends[friendInfo.uid] = friendInfo;
                    });
                }
            }
        }
        if (availableRandomFriends.Count == 0)
        {
            Debug.LogException(new System.Exception("No friends found!"));
        }
        // A pool of 4 gives 4 buttons, while a pool of 10 is capped at 6.
        maxItemCount = System.Math.Min(6, availableRandomFriends.Count);
        Debug.Log("Found random friends:" + availableRandomFriends.Count + "/" + Session.IntegrationService.GetFriends().Count);
        if(maxItemCount == 0)
        {
            // With no friend available at all, the popup closes itself.
            Close();
        }
    }

    private void AddFriendButtons()
    {
        Debug.Log("Creating mass friend buttons");
        friendButtonsList = new List<FriendButton>();
        Debug.Log("Max children:" + maxItemCount);
        // Only called when no buttons exist yet; it starts from a new list and creates
        // maxItemCount buttons.
        for (int i = 0; i < maxItemCount; i++)
        {
            AddFriendButton(i);
        }
    }

    private void CheckboxCallback(FriendInfo friendInfo, bool Checked)
    {
        if (Checked)
        {
            if (!checkedFriends.Contains(friendInfo))
            {
                checkedFriends.Add(friendInfo);
            }
        }
        else
        {
            // Removing a friend that is not in the list does nothing.
            checkedFriends.Remove(friendInfo);
        }
    }

    private void AddFriendButton(int x)
    {
        FriendButton btn = NGUITools.AddChild(existingFriendsPanel, extistingFriendButtonPrefab.gameObject).GetComponent<FriendButton>();
        SetPosition(btn, x);
        Debug.Log("Set call!!");
        btn.CheckboxCallback(CheckboxCallback);
        btn.SetFriendInfo(GetRandomFriend());
        CheckboxCallback(btn.friendInfo, true);	// Checking by default
        friendButtonsList.Add(btn);
    }

    private void SetPosition(FriendButton friend, int x)
    {
        Transform transform = friend.transform;
        // Three columns per row. For slot 4: column 4 % 3 = 1 and row 4 / 3 = 1, so x = -144 + 144
        // = 0 and y = 90 - 190 = -100.
        transform.localPosition = new Vector3(paddingX + (x % 3) * spacing, paddingY - (x / 3) * spacingY, -1);
        friend.slotNumber = x;
    }
    public void SetFriends()
    {
        // Only logs the current friend count.
        Debug.Log("Dobavilosj druzej!" + Session.IntegrationService.GetFriends().Count);
    }		
}
