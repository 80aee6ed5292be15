/*
 * A Unity NGUI window can show a strip of friend buttons, a chat window or a pre-chat button
 * panel, and it slides between a maximized and a minimized position. Awake builds the chat window
 * and wires every button handler. SetPanelState moves between panels and refreshes which buttons
 * are available. Resize works out how many friend slots fit on screen, SetSkip clamps the paging
 * offset, and UpdateFriendList places pooled FriendButtons in those slots. The shared state is
 * panelState, minimized, pinned, skip and maxItemCount. SetMultiplayer must run before the duel or
 * pre-chat buttons are clicked or the chat panel is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendList : MonoBehaviour {
  /// <summary>
  /// Prefab created under existingFriendsPanel once for each friend slot that needs a button.
  /// </summary>
  public FriendButton extistingFriendButtonPrefab;
  public FriendButton newFriendButtonPrefab;
  public GameObject existingFriendsPanel;
  public GameObject chatPanel;
  public Transform FriendListBackground;
  public UIButton prevButton;
  public UIButton prevBigButton;
  public UIButton nextButton;
  public UIButton nextBigButton;
  public UIButton duelButton;
  public UIButton inviteFriends;
  public UIButton massSendButton;
  public UIButton toggleChatFriendsButton;
  public UIButton ShowChatButton;
  public UIButton ShowFriendsButton;
  public UIButton maxMinButton;
  public UIButton soundButton;
  public UIButton pinButton;
  public UIButton profileButton;
  public GameObject prechatButtonPanel;
  public UIButton prechatButton;
  public BoxCollider windowBgCollider;

  public GameObject maxMinObject;

  public ChatWindow chatWindowPrefab;
  /// <summary>
  /// Pooled buttons whose list index matches the index into GetFriends(). Buttons outside the
  /// visible page are hidden, not destroyed.
  /// </summary>
  List<FriendButton> friendButtonsList = new List<FriendButton>();
  internal ChatWindow chatWindow;
  /// <summary>
  /// Horizontal distance between slot centres. Resize also uses it to work out how many slots fit.
  /// </summary>
  private int spacing = 144;
  /// <summary>
  /// UpdateFriendList recalculates this before placing any button, so this starting value is
  /// overwritten.
  /// </summary>
  private int paddingX = -359;
  private int paddingY = 115;
  /// <summary>
  /// Resize recalculates this, capping it at 20 and at the number of friends.
  /// </summary>
  private int maxItemCount = 6;
  /// <summary>
  /// Index of the first friend shown in slot 0. SetSkip keeps it between 0 and friendCount -
  /// maxItemCount.
  /// </summary>
  private int skip = 0;

  internal float minMaxAnimTime = 0.25f;

  /// <summary>
  /// windowHeight is the slide distance. Minimizing moves the window to -windowHeight + 20, so a
  /// 20-unit strip stays visible, and maximizing raises the main menu button panel by windowHeight.
  /// </summary>
  internal int windowWidth = 800;
  internal int windowHeight = 228;

  public enum PanelState {
    Info,
    Chat,
    Friends,
    PreChat
  }

  /// <summary>
  /// Starts at Info, the first enum member, until SetPanelState changes it.
  /// </summary>
  private PanelState panelState;

  /// <summary>
  /// Shows or hides the invite and mass-send buttons depending on friends support. Enables the
  /// friends buttons only when at least one friend exists, and the show-chat button only once
  /// multiplayer is set. Relabels the toggle button at the end.
  /// </summary>
  internal void UpdateFriendSupported() {
    if (PartnerSetup.CurrentPartnerConfig.ChatDisabled) {
      // Hides this whole object when the partner disables chat, but the button setup below still
      // runs.
      NGUITools.SetActive(gameObject, false);
    }
    if (!Session.IntegrationService.IsFriendsSupported()) {
      NGUITools.SetActive(inviteFriends.gameObject, false);
      NGUITools.SetActive(massSendButton.gameObject, false);
      if (toggleChatFriendsButton != null) {
        NGUITools.SetActive(toggleChatFriendsButton.gameObject, true);
      }
      if (ShowChatButton != null) {
        NGUITools.SetActive(ShowChatButton.gameObject, true);
      }
      if (ShowFriendsButton != null) {
        NGUITools.SetActive(ShowFriendsButton.gameObject, false);
      }

    } else {
      NGUITools.SetActive(inviteFriends.gameObject, true);
      NGUITools.SetActive(massSendButton.gameObject, true);
      if (toggleChatFriendsButton != null) {
        NGUITools.SetActive(toggleChatFriendsButton.gameObject, true);
      }
      if (ShowChatButton != null) {
        NGUITools.SetActive(ShowChatButton.gameObject, true);
      }
      if (ShowFriendsButton != null) {
        NGUITools.SetActive(ShowFriendsButton.gameObject, true);
      }
      if (toggleChatFriendsButton != null) {
        toggleChatFriendsButton.transform.SetEnabled(Session.IntegrationService.GetFriends().Count > 0);
      }
      if (ShowChatButton != null) {
        ShowChatButton.transform.SetEnabled(multiplayer != null);
      }
      if (ShowFriendsButton != null) {
        ShowFriendsButton.transform.SetEnabled(Session.IntegrationService.GetFriends().Count > 0);
      }
    }
    SetToggleButtonLabel();
  }

  void SetToggleButtonLabel() {
    if (toggleChatFriendsButton != null) {
      var label = toggleChatFriendsButton.GetComponentInChildren<UILabel>();
      if (label != null) {
        // The label names the panel the toggle will switch to, using the same condition as its
        // click handler in Awake.
        if (panelState == PanelState.Friends || !Session.IntegrationService.IsFriendsSupported()) {
          label.text = Localization.Localize("GoToChat");
        } else {
          label.text = Localization.Localize("GoToFriends");
        }
      }
    }
  }

  public enum SoundType {
    Minimize,
    Maximize
  }

  internal bool muted = false;

  public AudioClip minimizeSound;
  public AudioClip maximizeSound;

  /// <summary>
  /// While pinned, animated Minimize calls do nothing and the max/min button is disabled.
  /// </summary>
  private bool pinned = false;
  /// <summary>
  /// The animated paths set this only when their tween finishes, so during the animation it still
  /// holds the old state.
  /// </summary>
  private bool minimized = false;

  /// <summary>
  /// Called from Awake and at the end of every SetPanelState call.
  /// </summary>
  void UpdateButtonsState() {
    UpdateFriendSupported();
  }

  internal MainMenu mainMenu;
  private Multiplayer multiplayer;
  internal WorldMap worldMap;
  internal UpgradeScreen upgradeScreen;

  void Awake() {
    UpdateButtonsState();

    if (mainMenu != null) {
      // Lifts the main menu button panel by windowHeight so it sits above the window, which starts
      // maximized.
      TweenPosition.Begin(mainMenu.buttonPanel.gameObject, minMaxAnimTime, new Vector2(0, windowHeight));
    }

    // The chat window is created once under chatPanel and stays hidden until chat is first shown.
    chatWindow = NGUITools.AddChild(chatPanel, chatWindowPrefab.gameObject).GetComponent<ChatWindow>();
    chatWindow.SetFriendList(this);
    NGUITools.SetActive(chatWindow.gameObject, false);

    UIEventListener.Get(maxMinButton.gameObject).onClick = delegate {
      if (minimized) {
        Maximize();
      } else {
        Minimize();
      }
    };

    if (duelButton != null) {
      // Hides the duel button's parent object, so everything under that parent disappears too.
      if (PartnerSetup.CurrentPartnerConfig.ChatDisabled) {
        NGUITools.SetActive(duelButton.transform.parent.gameObject, false);
      }

      // Opens the multiplayer menu and registers an onClose handler that brings back the world map
      // and the unlock panel. With a session player it starts quick play straight away with that
      // player's race. If QuickPlayStart returns false, it shows the lives/VIP popup and retries
      // once, when the popup closes, if lives are now above zero.
      UIEventListener.Get(duelButton.gameObject).onClick =
          delegate {
            if (mainMenu != null) {
              mainMenu.MultiplayerMenu();
            }
            multiplayer.Enable();
            if (Session.sessionPlayer == null) {
              multiplayer.OpenMenu(Multiplayer.State.QuickPlay);
            }
            multiplayer.onClose = () => {
              if (upgradeScreen != null) {
                NGUITools.SetActive(upgradeScreen.windowPanelUnlock.gameObject, true);
              }
              if (worldMap != null) {
                worldMap.FadeIn();
              }
            };
            if (Session.sessionPlayer != null) {
              multiplayer.SetRace(Session.sessionPlayer.Race);

              if (!multiplayer.QuickPlayStart()) {
                Debug.Log("No hearts, display popup");
                GuiBase.ShowLifeAndVipPopup(null, () => {
                  if (Session.IntegrationService.Get(WealthType.LIVES) > 0) {
                    multiplayer.QuickPlayStart();
                  }
                });
              }
            }
            if (worldMap != null) {
              worldMap.FadeOut();
            }
            if (upgradeScreen != null) {
              NGUITools.SetActive(upgradeScreen.windowPanelUnlock.gameObject, false);
            }
          };
    }

    UIEventListener.Get(inviteFriends.gameObject).onClick = delegate {
      Session.IntegrationService.InviteFriends();
    };

    UIEventListener.Get(prechatButton.gameObject).onClick = delegate {
      multiplayer.SetPlayerInfo();
    };

    // Clicking or hovering over the minimized window's background maximizes it.
    UIEventListener.Get(windowBgCollider.gameObject).onClick = delegate {
      if (minimized) {
        Maximize();
      }
    };

    UIEventListener.Get(windowBgCollider.gameObject).onHover = delegate {
      if (minimized) {
        Maximize();
      }
    };

    UIEventListener.Get(profileButton.gameObject).onClick = delegate {
      GuiBase.ShowProfilePanelPopup(transform, null);
    };


    // Pinning swaps the icon, greys out and disables the max/min button, and maximizes the window.
    // Unpinning restores the button.
    UIEventListener.Get(pinButton.gameObject).onClick = delegate {
      pinned = !pinned;
      if (pinned) {
        pinButton.tweenTarget.GetComponent<UISprite>().spriteName = "unpin";
        maxMinButton.UpdateColor(false, false);
        maxMinButton.collider.enabled = false;
        Maximize();
      } else {
        pinButton.tweenTarget.GetComponent<UISprite>().spriteName = "pin";
        maxMinButton.UpdateColor(true, false);
        maxMinButton.collider.enabled = true;
        if (minimized) {
          Minimize();
        }
      }
    };

    UIEventListener.Get(soundButton.gameObject).onClick = delegate {
      muted = !muted;
      if (muted) {
        soundButton.tweenTarget.GetComponent<UISprite>().spriteName = "sound-off";
      } else {
        soundButton.tweenTarget.GetComponent<UISprite>().spriteName = "sound-on";
      }
    };

    // Both single-step and page-step paging pass through SetSkip, which clamps the offset.
    UIEventListener.Get(prevButton.gameObject).onClick = delegate {
      SetSkip(skip - 1);
    };

    UIEventListener.Get(prevBigButton.gameObject).onClick = delegate {
      SetSkip(skip - maxItemCount);
    };


    UIEventListener.Get(nextButton.gameObject).onClick = delegate {
      SetSkip(skip + 1);
    };

    UIEventListener.Get(nextBigButton.gameObject).onClick = delegate {
      SetSkip(skip + maxItemCount);
    };

    UIEventListener.Get(massSendButton.gameObject).onClick = delegate {
      // UpdateFriendList is passed as the callback so the buttons refresh after mass gifting.
      GuiBase.SendMassGift(transform, UpdateFriendList);
    };


    if (toggleChatFriendsButton != null) {
      UIEventListener.Get(toggleChatFriendsButton.gameObject).onClick = delegate {
        if (panelState == PanelState.Friends || !Session.IntegrationService.IsFriendsSupported()) {
          SetPanelState(PanelState.Chat);
        } else {
          SetPanelState(PanelState.Friends);
        }
        Maximize();
      };
    }

    if (ShowChatButton != null) {
      UIEventListener.Get(ShowChatButton.gameObject).onClick = delegate {
        SetPanelState(PanelState.Chat);
        Maximize();
      };
    }

    if (ShowFriendsButton != null) {
      UIEventListener.Get(ShowFriendsButton.gameObject).onClick = delegate {
        SetPanelState(PanelState.Friends);
        Maximize();
      };
    }
Resize();
  }

  /// <summary>
  /// With no maxMinObject, the whole window moves down and fades to half alpha, and the menu panel
  /// drops to 0. With a maxMinObject, only that object moves, to y = 0. The instant path skips the
  /// sound, the tween and the pinned check, and sets minimized at once.
  /// </summary>
  internal void Minimize(bool instant = false) {
    Resize();
    if (instant) {
      if (maxMinObject == null) {
        maxMinButton.tweenTarget.transform.eulerAngles = new Vector3(0f, 0f, -180f);
        transform.localPosition = new Vector3(0f, -windowHeight + 20, 0f);
        minimized = true;

        if (mainMenu != null) {
          mainMenu.buttonPanel.transform.localPosition = new Vector2(0, 0);
        }
      } else {
        maxMinButton.tweenTarget.transform.eulerAngles = new Vector3(0f, 0f, -180f);
        maxMinObject.transform.localPosition = new Vector3(0, 0f, -50f);
        minimized = true;
      }
      return;
    }

    // The animated path runs only when the window is maximized and not pinned.
    if (!minimized && !pinned) {

      if (maxMinObject == null) {
        maxMinButton.tweenTarget.transform.eulerAngles = new Vector3(0f, 0f, -180f);
        PlaySound(SoundType.Minimize);
        TweenAlpha.Begin(gameObject, minMaxAnimTime, 0.5f);
        // minimized turns true only when the tween finishes.
        TweenPosition.Begin(gameObject, minMaxAnimTime, new Vector3(0, -windowHeight + 20, 0)).onFinished = delegate (UITweener a) {
          minimized = true;
        };

        if (mainMenu != null) {
          TweenPosition.Begin(mainMenu.buttonPanel.gameObject, minMaxAnimTime, new Vector2(0, 0));
        }
      } else {
        maxMinButton.tweenTarget.transform.eulerAngles = new Vector3(0f, 0f, -180f);
        PlaySound(SoundType.Minimize);
        TweenPosition.Begin(maxMinObject, minMaxAnimTime, new Vector3(0, 0f, -50f)).onFinished =
            delegate (UITweener a) {
              minimized = true;
            };
      }
    }
  }

  /// <summary>
  /// Reverses Minimize. The window returns to y = -5 at full alpha, or maxMinObject rises to y =
  /// windowHeight, and the menu panel goes back up. This runs only when minimized is already true,
  /// that is, after an earlier minimize tween has finished.
  /// </summary>
  internal void Maximize() {
    Resize();
    if (minimized) {
      if (maxMinObject == null) {
        maxMinButton.tweenTarget.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        PlaySound(SoundType.Maximize);
        TweenAlpha.Begin(gameObject, minMaxAnimTime, 1f);
        TweenPosition.Begin(gameObject, minMaxAnimTime, new Vector3(0, -5, 0)).onFinished = delegate (UITweener a) {
          minimized = false;
          if (panelState == PanelState.Chat) {
            chatWindow.chatInput.Focus();
          }
        };
        if (mainMenu != null) {
          TweenPosition.Begin(mainMenu.buttonPanel.gameObject, minMaxAnimTime, new Vector2(0, windowHeight));
        }
      } else {
        maxMinButton.tweenTarget.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        PlaySound(SoundType.Maximize);
        TweenPosition.Begin(maxMinObject, minMaxAnimTime, new Vector3(0, windowHeight, -50f)).onFinished =
            delegate (UITweener a) {
              minimized = false;
              if (panelState == PanelState.Chat) {
                chatWindow.chatInput.Focus();
              }
            };
      }
    }
    // The chat input is focused right away as well as after the tween, so calling this while
    // already maximized still focuses the input.
    if (panelState == PanelState.Chat) {
      chatWindow.chatInput.Focus();
    }
  }

  void ShowChat() {
    // Dereferences multiplayer, so SetMultiplayer must already have run.
    multiplayer.SetPlayerInfo();
    NGUITools.SetActive(existingFriendsPanel, false);
    NGUITools.SetActive(prechatButtonPanel, false);
    NGUITools.SetActive(chatPanel, true);
    Resize();
  }

  void ShowFriends() {
    NGUITools.SetActive(existingFriendsPanel, true);
    NGUITools.SetActive(chatPanel, false);
    NGUITools.SetActive(prechatButtonPanel, false);
    Resize();
    UpdateFriendList();
  }

  /// <summary>
  /// Clamps first to 0 and then to count - maxItemCount. Example: 10 friends and 6 slots, asking
  /// for skip 7 gives min(4, 7) = 4, and the next buttons turn off. Resize keeps maxItemCount at or
  /// below count, so the upper bound is not negative after a Resize.
  /// </summary>
  private void SetSkip(int setSkip) {
    setSkip = Mathf.Max(0, setSkip);
    int count = Session.IntegrationService.GetFriends().Count;
    setSkip = Mathf.Min(count - maxItemCount, setSkip);
    skip = setSkip;
    // On the first page the previous buttons are greyed out and their colliders switched off, so
    // they can't be clicked.
    if (skip == 0) {
      prevButton.UpdateColor(false, false);
      prevBigButton.UpdateColor(false, false);
      prevButton.collider.enabled = false;
      prevBigButton.collider.enabled = false;
    } else {
      prevButton.UpdateColor(true, false);
      prevBigButton.UpdateColor(true, false);
      prevButton.collider.enabled = true;
      prevBigButton.collider.enabled = true;
    }
    // On the last page the next buttons are disabled the same way. With exactly maxItemCount
    // friends, both sets are disabled.
    if (skip == count - maxItemCount) {
      nextButton.UpdateColor(false, false);
      nextBigButton.UpdateColor(false, false);
      nextButton.collider.enabled = false;
      nextBigButton.collider.enabled = false;
    } else {
      nextButton.UpdateColor(true, true);
      nextBigButton.UpdateColor(true, true);
      nextButton.collider.enabled = true;
      nextBigButton.collider.enabled = true;
    }

    UpdateFriendList();
  }

  void Update() {
    // Caps Lock runs the same handler as clicking the max/min button. While pinned, the minimize
    // branch does nothing.
    if (maxMinButton != null && Utils.GetKeyDown(KeyCode.CapsLock)) {
      maxMinButton.GetComponent<UIEventListener>().onClick(maxMinButton.gameObject);
    }
  }

  /// <summary>
  /// Existing pool: buttons whose index falls in [skip, skip + maxItemCount) are shown in slot
  /// index - skip, and the rest are hidden. If the pool is too short, new buttons are created for
  /// the missing indices. Empty pool: existing child buttons are adopted in order, or maxItemCount
  /// new buttons are created.
  /// </summary>
  internal void UpdateFriendList() {
    // Centres the row on x = 0. Example: 6 slots at 144 gives -(5 * 144) / 2 = -360, in integer
    // division.
    paddingX = -(maxItemCount - 1) * spacing / 2;
    if (friendButtonsList != null && friendButtonsList.Count > 0) {

      int i = 0;
      foreach (FriendButton friend in friendButtonsList) {
        if (i - skip >= maxItemCount || i < skip) {
          NGUITools.SetActive(friend.gameObject, false);
        } else {
          NGUITools.SetActive(friend.gameObject, true);
          SetPosition(friend, i - skip);
          // reset runs on each visible button after it has been repositioned.
          friend.reset();
        }

        i++;
      }
      if (i - skip < maxItemCount) {
        Debug.Log("Max children:" + maxItemCount + " current " + i + " skip (" + skip + ")");
        // Creates buttons for indices from the pool's end up to the last visible index, skipping
        // any index at or past the friend count.
        for (int j = i; j < maxItemCount + skip; j++) {
          if (j < Session.IntegrationService.GetFriends().Count) {
            AddFriendButton(j, skip);
          }
        }
      }
    } else {
      // Falls back to buttons already under the panel, for when the list is empty but children
      // exist.
      FriendButton[] _friendButtonsList = existingFriendsPanel.GetComponentsInChildren<FriendButton>();

      if (_friendButtonsList.Length > 0) {
        Debug.Log("Children found, but list is empty");
        int i = 0;
        foreach (FriendButton friend in _friendButtonsList) {
          SetPosition(friend, i);
          friendButtonsList.Add(friend);
          friend.reset();
          i++;
        }
      } else {
        AddFriendButtons();
      }
    }
  }

  void AddFriendButtons() {
    // Replaces the list and creates buttons for friend indices 0 to maxItemCount - 1. This relies
    // on maxItemCount not exceeding the friend count, which Resize ensures.
    friendButtonsList = new List<FriendButton>();
    for (int i = 0; i < maxItemCount; i++) {
      AddFriendButton(i);
    }
  }

  /// <summary>
  /// x is the friend index, and the button goes in slot x - skip.
  /// </summary>
  void AddFriendButton(int x, int skip = 0) {
    FriendButton friend = NGUITools.AddChild(existingFriendsPanel, extistingFriendButtonPrefab.gameObject).GetComponent<FriendButton>();
    SetPosition(friend, x - skip);
    friend.SetFriendInfo(Session.IntegrationService.GetFriends()[x]);
    friendButtonsList.Add(friend);
  }

  /// <summary>
  /// x is a slot number, not a friend index. Example: slot 2 with paddingX -360 gives x = -72. Also
  /// sets the button's back-reference to this list and its slot number.
  /// </summary>
  void SetPosition(FriendButton friend, int x) {
    friend.transform.localPosition = new Vector3(paddingX + x * (spacing), paddingY, -1f);
    friend.friendList = this;
    friend.slotNumber = x;
  }

  public void Resize() {
    // Screen width in UI units. On the world map the raw screen width is used instead.
    float width = GuiBase.screenWidth / GuiBase.resizeKoef;

    if (worldMap != null) {
      width = GuiBase.screenWidth;
    }

    FriendListBackground.localScale = new Vector3(width, FriendListBackground.localScale.y);
    windowBgCollider.transform.localScale = new Vector3(width, windowBgCollider.transform.localScale.y);
    // Slots that fit after reserving 160 units. Example: width 1024 gives floor(864 / 144) = 6,
    // but 4 friends gives 4.
    maxItemCount = Mathf.Min(20, (int) Mathf.Floor((width - 160) / spacing), Session.IntegrationService.GetFriends().Count);
    switch (panelState) {
      case PanelState.Info:
        break;
      case PanelState.Chat:
        if (chatWindow != null) {
          chatWindow.Resize();
        }
        break;
      case PanelState.Friends:
        // Switching to or resizing the friends panel returns to the first page. SetSkip already
        // refreshes the buttons, so they are refreshed twice.
        SetSkip(0);
        UpdateFriendList();
        break;
    }
  }

  /// <summary>
  /// Panel changes happen only when the state actually changes, but the button availability is
  /// refreshed on every call. PreChat minimizes instantly, with no animation or sound.
  /// </summary>
  void SetPanelState(PanelState newPanelState) {
    if (panelState != newPanelState) {
      panelState = newPanelState;
      switch (panelState) {
        case PanelState.Info:
          Maximize();
          break;
        case PanelState.Chat:
          ShowChat();
          Maximize();
          break;
        case PanelState.Friends:
          ShowFriends();
          Maximize();
          break;
        case PanelState.PreChat:
          Minimize(instant: true);
          break;
      }
    }
    UpdateButtonsState();
  }

  internal void PlaySound(SoundType soundType) {
    if (!muted) {
      switch (soundType) {
        case SoundType.Minimize:
          NGUITools.PlaySound(minimizeSound);
          break;
        case SoundType.Maximize:
          NGUITools.PlaySound(maximizeSound);
          break;
      }
    }
  }
  /// <summary>
  /// With friends, this shows the friends panel, unless chat is active. Without friends, only the
  /// pre-chat button panel is shown.
  /// </summary>
  public void SetPreChat() {
    if (Session.IntegrationService.GetFriends().Count > 0) {
      EnableFriends();
    } else {
      NGUITools.SetActive(existingFriendsPanel, false);
      NGUITools.SetActive(chatPanel, false);
      NGUITools.SetActive(prechatButtonPanel, true);
      SetPanelState(PanelState.PreChat);
    }
  }

  /// <summary>
  /// Joins the chat under the given nickname and moves to the chat panel, unless the friends panel
  /// is currently shown.
  /// </summary>
  public void JoinChat(string nickname) {
    chatWindow.Join(nickname);
    if (panelState != PanelState.Friends) {
      SetPanelState(PanelState.Chat);
    }
  }

  /// <summary>
  /// Never pulls the view away from chat.
  /// </summary>
  public void EnableFriends() {
    if (panelState != PanelState.Chat) {
      SetPanelState(PanelState.Friends);
    }
  }

  public void SetMainMenu(MainMenu mainMenu) {
    this.mainMenu = mainMenu;
  }

  /// <summary>
  /// Also stores a back-reference to this list on the multiplayer object.
  /// </summary>
  public void SetMultiplayer(Multiplayer multiplayer1) {
    this.multiplayer = multiplayer1;
    multiplayer.friendList = this;
  }
}
