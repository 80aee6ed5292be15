/*
 * Keeps a single label showing one resource amount, with an optional orb and icon used for the
 * pulse effect. The widget registers in Awake, snaps to the current value on each OnEnable, and
 * later refreshes through the parameterless UpdateResources, which animates changes. Text goes
 * through two SetText overloads that both apply the optional Format: strings are written at once,
 * while integers are counted toward the new value by a TweenLabelText unless instant. An optional
 * Button runs a per-type action, and for Life a CountDown keeps the count current and calls
 * onTimerEnd.
 */
using System;
using System.Linq;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class ResourcesListenerSmall : MonoBehaviour, IResourcesListener
{
    private const float ResourceGenerationInfoPeriod = 60;
    public UILabel labelSmall;
    public Transform labelTimer;
    public CountDown labelCountdown;
    public ResourceType ListenerResourceType;
    /// <summary>
    /// Composite format string with a {0} slot, applied to every displayed value; for example,
    /// "x{0}" turns 5 into "x5". When empty, the raw value is shown.
    /// </summary>
    public string Format;
    public Collider Button;
    /// <summary>
    /// Invoked each time the lives countdown expires, after the label has been refreshed and the
    /// timer rearmed.
    /// </summary>
    internal Action onTimerEnd;

    private UISprite iconGhost;
    public UISprite resOrb;
    public UISprite icon;

    private void OnDestroy()
    {
        RemoveResourceListener();
    }

    /// <summary>
    /// labelSmall falls back to a UILabel on this object. Awake runs before OnEnable, so
    /// registration happens before the first instant update.
    /// </summary>
    private void Awake()
    {        
        if (labelSmall == null)
        {
            labelSmall = GetComponent<UILabel>();
        }
        AddResourceListener();
        if (Button != null)
        {
            // The click action depends on ListenerResourceType. Types not listed here do nothing.
            UIEventListener.Get(Button.gameObject).onClick = (_) =>
            {
                switch (ListenerResourceType)
                {
                    case ResourceType.Ruby:
                        GuiBase.OpenPaymentWindow();
                        break;
                    case ResourceType.Gift:
                        GuiBase.SendMassGift();
                        break;
                    case ResourceType.Star:
                        Session.LoadNextUnlockedLevel();
                        break;
                    case ResourceType.Gold:
                        GuiBase.OpenGoldBigPaymentWindow();
                        break;
                    case ResourceType.Life:
                        GuiBase.ShowLifeAndVipPopup();
                        break;
                }
            };
        }
    }

    /// <summary>
    /// Each time the object is enabled, the label snaps to the current value without a pulse or a
    /// count animation.
    /// </summary>
    private void OnEnable()
    {
        UpdateResources(true);
    }

    /// <summary>
    /// The comparison uses the formatted text, so the pulse plays only when the visible text would
    /// change. Any running TweenLabelText is removed so it cannot overwrite this string afterward.
    /// </summary>
    private void SetText(string newText, bool instant)
    {
        if (labelSmall == null)
        {
            return;
        }
        if (!instant)
        {
            if (string.IsNullOrEmpty(Format))
            {
                if (labelSmall.text != newText)
                {
                    AnimateListener();
                }
            }
            else
            {
                if (labelSmall.text != String.Format(Format, newText))
                {
                    AnimateListener();
                }
            }

        }
        if (labelSmall.GetComponent<TweenLabelText>() != null)
        {
            Destroy(labelSmall.GetComponent<TweenLabelText>());
        }
        if (string.IsNullOrEmpty(Format))
        {
            labelSmall.text = newText;
        }
        else
        {
            labelSmall.text = string.Format(Format, newText);
        }
    }

    /// <summary>
    /// When not instant, the widget pulses if the formatted number differs, then a 0.5-second
    /// TweenLabelText counts the label to newValue with the same Format. When instant, any running
    /// count tween is removed first so the directly written text is not overwritten.
    /// </summary>
    private void SetText(int newValue, bool instant)
    {
        if (labelSmall == null)
        {
            return;
        }
        if (instant)
        {
            if (labelSmall.GetComponent<TweenLabelText>() != null)
            {
                Destroy(labelSmall.GetComponent<TweenLabelText>());
            }
        }
        if (!instant)
        {
            if (string.IsNullOrEmpty(Format))
            {
                if (labelSmall.text != newValue.ToString())
                {
                    AnimateListener();
                }
            }
                else
            {
                if (labelSmall.text != String.Format(Format, newValue))
                {
                    AnimateListener();
                }
            }
        }
        if (!instant)
        {
            {
                if (string.IsNullOrEmpty(Format))
                {
                    TweenLabelText.Begin(labelSmall.gameObject, 0.5f, newValue);
                }
                else
                {
                    TweenLabelText.Begin(labelSmall.gameObject, 0.5f, newValue).format = Format;
                }
            }
        }
        else
        {
            if (string.IsNullOrEmpty(Format))
            {
                labelSmall.text = newValue.ToString();
            }
            else
            {
                labelSmall.text = String.Format(Format, newValue);
            }

            
        }
    }

    /// <summary>
    /// With instant set to true, every change is shown without a pulse or a count animation.
    /// </summary>
    public void UpdateResources(bool instant)
    {
        switch (ListenerResourceType)
        {
            case ResourceType.Wood:
            case ResourceType.Crystal:
            case ResourceType.Energy:
            case ResourceType.Gold:
                if (The.Players != null)
                {
                    if (ListenerResourceType == ResourceType.Crystal || 
                        ListenerResourceType == ResourceType.Wood)
                    {
                        // Wood and Crystal show the local player's amount. Nothing is written when
                        // there are no players.
                        SetText(The.Players.Local[ListenerResourceType], instant);
                    }
                }
                if (ListenerResourceType == ResourceType.Gold)
                {
                    if (The.Players != null)
                    {
                        SetText(The.Players.Local[ListenerResourceType], instant);
                    }
                    else
                    {
                        if (Session.sessionPlayer != null)
                        {
                            SetText(Session.sessionPlayer.CurrentGold, instant);
                        }
                        else
                        {
                            SetText("?", instant);
                        }
                    }
                }
                if (ListenerResourceType == ResourceType.Energy)
                {
                    string energyProcents = "0%";
                    if (The.Players != null && The.Players.Human.Hero != null)
                    {
                        // Energy is read through GetValue and shown with no decimals.
                        energyProcents = string.Format("{0:0}%",The.Players.Human.Hero.attackable.Energy.GetValue());
                    }
                    SetText(energyProcents, instant);
                }
                break;
            case ResourceType.Ruby:
            case ResourceType.Life:
            case ResourceType.Star:
            case ResourceType.PremiumAccount:
            case ResourceType.Gift:
                // Integration-backed types are read only at runtime. Otherwise "?" is written, and
                // a Star widget replaces it below.
                if (Session.IntegrationService != null &&
                    (!Application.isEditor || Application.isPlaying))
                {
                    {

                        if (ListenerResourceType == ResourceType.Life)
                        {
                            if (Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
                                NGUITools.SetActive(gameObject, false);
                            else
                                NGUITools.SetActive(gameObject, true);
                            int lives = Session.IntegrationService.Get(WealthType.LIVES);
                            if (lives < RubySetup.MaxLives)
                            {
                                SetText(lives, instant);
                                // Each update below the maximum rearms the countdown. Its action
                                // refreshes through the animated path, rearms again and then fires
                                // onTimerEnd.
                                if (labelTimer != null && labelCountdown != null && Session.IntegrationService != null)
                                {
                                    labelCountdown.SetTimer(
                                        Session.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES),
                                        RubySetup.WealthUpdateTimeout
                                        );
                                    labelCountdown.action = () =>
                                    {
                                        UpdateResources();
                                        labelCountdown.SetTimer(
                                        Session.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES),
                                        RubySetup.WealthUpdateTimeout
                                        );
                                        if (onTimerEnd != null) onTimerEnd();
                                    };
                                }
                            }
                            else
                            {
                                // At the maximum, the timer label is hidden and the localized
                                // "MaxLives" text is shown instead of a number.
                                if (labelTimer != null) NGUITools.SetActive(labelTimer.gameObject, false);
                                SetText(Localization.Localize("MaxLives"),instant);
                            }
                        }
                        if (ListenerResourceType == ResourceType.PremiumAccount)
                        {
                            if (Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
                                NGUITools.SetActive(gameObject, true);
                            else
                                NGUITools.SetActive(gameObject, false);
                            SetText(Localization.Localize("HasVipSmall"), instant);
                        }
                        if (ListenerResourceType == ResourceType.Gift)
                        {
                            // Gift only toggles visibility based on friends support; its label
                            // text is not set here.
                            if (Session.IntegrationService.IsFriendsSupported())
                                NGUITools.SetActive(gameObject, true);
                            else
                                NGUITools.SetActive(gameObject, false);
                        }
                        if (ListenerResourceType == ResourceType.Ruby)
                        {
                            SetText(Session.IntegrationService.Get(WealthType.RUBIES), instant);
                        }
                    }
                } else
                {
                    SetText("?", instant);
                }
                if (ListenerResourceType == ResourceType.Star)
                {
                    if (Session.sessionPlayer != null)
                    {
                        int totalStars = 
                            Session.sessionPlayer.GetTotalStars(Session.sessionPlayer.CurrentCampaign);
                        int starsEarned =
                            Session.sessionPlayer.GetTotalStarsEarnedAndBought(Session.sessionPlayer.CurrentCampaign);
                        // When every star is earned, the single number goes through the animated
                        // integer path. Otherwise "earned/total" is set as a string, for example
                        // "12/45". Afterward, ResetLevelIndex is called on every LevelButtonNew
                        // found in the scene.
                        if (starsEarned == totalStars) SetText(starsEarned, instant);
                        else SetText(starsEarned + "/" + totalStars, instant);
                        foreach (LevelButtonNew lbn in FindObjectsOfType(typeof(LevelButtonNew)))
                        {
                            lbn.ResetLevelIndex();
                        }
                    }
                    else
                    {
                        SetText("?/??", instant);
                    }
                }
                break;
        }
    }

    public void RemoveResourceListener()
    {
        GuiBase.RemoveResourceListener(this);
    }

    /// <summary>
    /// Registers in the game GUI's per-type list and records the screen position, as the larger
    /// widget does. It does not refresh the label itself; OnEnable handles that.
    /// </summary>
    public void AddResourceListener()
    {
        if (The.gameLogic != null)
        {
            if (!The.gameLogic.gui.resourceListeners.ContainsKey(ListenerResourceType))
            {
                The.gameLogic.gui.resourceListeners[ListenerResourceType] = new System.Collections.Generic.List<IResourcesListener>();
            }
            The.gameLogic.gui.resourceListeners[ListenerResourceType].Add(this);
            The.gameLogic.gui.resourcePositions[ListenerResourceType] = 
                GuiBase.GuiCamera.WorldToScreenPoint(transform.position);
        }
        GuiBase.AddResourceListener(this);
    }

    public void UpdateResources()
    {
        UpdateResources(false);
    }

    public void AnimateListener()
    {        
        // Has no effect when this object carries a UILabel, or when neither orb nor icon is
        // assigned. Otherwise it plays the same scale bounce and ghost-icon pulse as the larger
        // widget, and the orb flashes white whatever the state.
        if (gameObject.GetComponent<UILabel>() == null)
        {
            if (resOrb != null || icon != null)
            {
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                TweenScale.Begin(gameObject, 1f, Vector3.one).method = UITweener.Method.BounceIn; ;
                if (resOrb != null)
                {
                    TweenColor.Begin(resOrb.gameObject, 1f, resOrb.color).from = new Color(1f, 1f, 1f);
                }
                if (icon != null)
                {
                    if (iconGhost == null)
                    {
                        iconGhost = NGUITools.AddChild(icon.transform.parent.gameObject, icon.gameObject).GetComponent<UISprite>();
                    }
                    if (iconGhost != null)
                    {
                        iconGhost.transform.localPosition = icon.transform.localPosition;
                        iconGhost.transform.localScale = icon.transform.localScale;
                        TweenScale.Begin(iconGhost.gameObject, 1f, iconGhost.transform.localScale * 2f);
                        TweenAlpha aaa = TweenAlpha.Begin(iconGhost.gameObject, 1, 0f);
                        aaa.from = 1;
                    }
                }
            }
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    internal void Activate(GameObject go)
    {
    }
}
