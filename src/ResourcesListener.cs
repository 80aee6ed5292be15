/*
 * Drives one expandable resource widget in the HUD. Start finds its child sprites and labels by
 * name, lays them out mirrored for the left or right side, applies the starting state at once and
 * registers the widget in the game GUI's per-type listener lists. UpdateResources then fills a
 * short label and a detailed label from the local player, the session player or the integration
 * service, depending on ListenerResourceType, and plays AnimateListener when income rises.
 * SetState switches between a compact Closed look and a wide Opened look, with tweens in play mode
 * and direct assignment in the editor, and Activate toggles between the two. For Life, a CountDown
 * under the optional AddInfo child refreshes and pulses the widget each time it runs out, then
 * rearms itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

// ReSharper disable once CheckNamespace
[ExecuteInEditMode]
public class ResourcesListener : MonoBehaviour, IResourcesListener
{
    /// <summary>
    /// Multiplier that turns a per-second generation speed into the per-minute figure shown in the
    /// detailed label (60 seconds).
    /// </summary>
    private const float ResourceGenerationInfoPeriod = 60;

    /// <summary>
    /// Chooses both the data source read in UpdateResources and the icon sprite name set in Start.
    /// </summary>
    public ResourceType ListenerResourceType;
    public ResourceListenerSide ListenerSide;
    /// <summary>
    /// Holds the current visual state. The inspector value is only the starting state applied in
    /// Start, where None is treated as Closed.
    /// </summary>
    public ResourceListenerState ListenerState;

    /// <summary>
    /// Child widgets are found by name in Start. All of them are looked up unconditionally except
    /// AddInfo, which is optional and stays null when the child is absent.
    /// </summary>
    private UISprite resOrb;
    private UISprite resBg;
    private UISprite resFrame;
    private UISprite icon;
    private UISprite iconGhost;
    private UILabel labelSmall;
    private UILabel labelDetails;
    private GameObject addInfo;

    /// <summary>
    /// Becomes true the first time income is positive, so the automatic open in UpdateResources
    /// happens at most once per instance.
    /// </summary>
    private bool wasFirstIncome;
    /// <summary>
    /// Last income value seen, in units per second. It is used to detect changes and rises of more
    /// than 1 per second.
    /// </summary>
    private float oldIncome;

    public enum ResourceListenerSide
    {
        Left,
        Right
    }

    public enum ResourceListenerState
    {
        None,
        Closed,
        Opened
    }

    /// <summary>
    /// Unregisters from GuiBase so the destroyed widget is no longer listed there.
    /// </summary>
    private void OnDestroy()
    {
        RemoveResourceListener();
    }

    private void Start()
    {
        resOrb = transform.FindChild("Resources-Orb").GetComponent<UISprite>();
        resBg = transform.FindChild("Resources-Bg").GetComponent<UISprite>();
        resFrame = transform.FindChild("Resources-Frame").GetComponent<UISprite>();
        icon = transform.FindChild("Icon").GetComponent<UISprite>();
        labelSmall = transform.FindChild("Label").GetComponent<UILabel>();
        labelDetails = transform.FindChild("LabelFull").GetComponent<UILabel>();
        if (transform.FindChild("AddInfo"))
        {
            addInfo = transform.FindChild("AddInfo").gameObject;
        }
        // Only a Life widget that has an AddInfo child gets a lives refill countdown.
        if (addInfo != null && ListenerResourceType == ResourceType.Life)
        {
            addInfo = transform.FindChild("AddInfo").gameObject;
            var timer = addInfo.GetComponentInChildren<CountDown>();
            if (Session.IntegrationService != null)
            {
                // The timer starts from the integration service's delay until the next lives
                // update, with RubySetup.WealthUpdateTimeout as its second argument.
                timer.SetTimer(
                    Session.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES),
                    RubySetup.WealthUpdateTimeout
                    );
                Debug.Log("Setting lives timer to: " + timer.myTimer);
                // When the countdown ends, the lives count is re-read, the widget pulses, and the
                // timer is rearmed with a fresh delay, so it keeps cycling for as long as the
                // widget exists.
                timer.action = () =>
                {
                    UpdateResources();
                    AnimateListener();
                    timer.SetTimer(
                    Session.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES),
                    RubySetup.WealthUpdateTimeout
                    );
                };
            }
            else
            {
                Debug.Log("Integration service is null for timer");
            }
        }
        // The icon sprite name comes from the lowercased type name; for example, Gold gives
        // "gold-icon".
        transform.name = "ResourceListener" + ListenerResourceType;
        icon.spriteName = ListenerResourceType.ToString().ToLower() + "-icon";
        // Right-side widgets anchor the frame, background and detail label on their right edge and
        // use mirrored x offsets (30/20/-30 against -30/-20/30 on the left), so the widget grows
        // leftward when opened.
        if (ListenerSide == ResourceListenerSide.Right)
        {
            resFrame.pivot = UIWidget.Pivot.Right;
            resBg.pivot = UIWidget.Pivot.Right;
            labelDetails.pivot = UIWidget.Pivot.Right;
            resFrame.transform.localPosition = new Vector3(30, 0, 0);
            resBg.transform.localPosition = new Vector3(20, 0, 0);
            labelDetails.transform.localPosition = new Vector3(-30, 0, 0);
            if (addInfo != null)
            {
                addInfo.transform.localPosition = new Vector3(-119, -1, -10);
            }
        }
        else
        {
            resFrame.pivot = UIWidget.Pivot.Left;
            resBg.pivot = UIWidget.Pivot.Left;
            labelDetails.pivot = UIWidget.Pivot.Left;
            resFrame.transform.localPosition = new Vector3(-30, 0, 0);
            resBg.transform.localPosition = new Vector3(-20, 0, 0);
            labelDetails.transform.localPosition = new Vector3(30, 0, 0);
            if (addInfo != null)
            {
                addInfo.transform.localPosition = new Vector3(75, -1, -10);
            }
            
        }
        // SetState does nothing when the requested state equals ListenerState. A preset state is
        // therefore cleared to None first, which forces its layout to be applied; passing instant
        // makes the tweens finish almost at once.
        if (ListenerState == ResourceListenerState.None)
        {
            SetState(ResourceListenerState.Closed, true);
        }
        else
        {
            ResourceListenerState state = ListenerState;
            ListenerState = ResourceListenerState.None;
            SetState(state, true);
        }
        // Registration comes last because AddResourceListener calls UpdateResources, which writes
        // to the labels found above.
        AddResourceListener();
    }

    /// <summary>
    /// Every branch first writes the placeholders "?" and "???". They stay visible when the data
    /// source for the type is missing.
    /// </summary>
    public void UpdateResources()
    {
        {
            switch (ListenerResourceType)
            {
                case ResourceType.Wood:
                case ResourceType.Crystal:
                case ResourceType.Energy:
                case ResourceType.Gold:
                    labelSmall.text = "?";
                    labelDetails.text = "???";
                    {
                        if (The.Players != null)
                        {
                            if (ListenerResourceType == ResourceType.Crystal ||
                                ListenerResourceType == ResourceType.Wood)
                            {
                                // Example: a speed of 0.25 per second times 60 gives incomeString
                                // "15", which is appended below as "(+15/min)" in cyan NGUI color
                                // markup.
                                float income = The.Players.Local.GetResourceGenerationSpeedPerSecond(ListenerResourceType);
                                string incomeString = String.Format("{0:0}",
                                                                    income * ResourceGenerationInfoPeriod);
                                labelSmall.text = "" + The.Players.Local[ListenerResourceType];
                                labelDetails.text = "" + The.Players.Local[ListenerResourceType];
                                // Differences below 0.0001 count as no change. The widget pulses
                                // only when income grows by more than 1 per second, but oldIncome
                                // follows every real change, drops included.
                                if (Math.Abs(oldIncome - income) > 0.0001f)
                                {
                                    if (income - oldIncome > 1f && income > 0f)
                                    {
                                        AnimateListener();
                                    }
                                    oldIncome = income;
                                }
                                // The first positive income opens the widget automatically, except
                                // for Wood. wasFirstIncome is set for Wood too, so this check
                                // passes only once.
                                if (income > 0f && !wasFirstIncome)
                                {
                                    if (ListenerResourceType != ResourceType.Wood)
                                    {
                                        SetState(ResourceListenerState.Opened, false);
                                    }
                                    wasFirstIncome = true;
                                }
                                if (Math.Abs(income) > 0.0001f)
                                {
                                    labelDetails.text += " [4CF8FF](+" + incomeString + "/" + Localization.Localize("min") + ")[-]";
                                }
                            }
                        }
                        // Gold falls back to the session player's gold when there are no in-game
                        // players, and to placeholders when neither source exists.
                        if (ListenerResourceType == ResourceType.Gold)
                        {
                            if (The.Players != null)
                            {
                                labelSmall.text = The.Players.Local[ListenerResourceType].ToString();
                                labelDetails.text = The.Players.Local[ListenerResourceType].ToString();
                            }
                            else
                            {
                                if (Session.sessionPlayer != null)
                                {
                                    labelSmall.text = Session.sessionPlayer.CurrentGold.ToString();
                                    labelDetails.text = Session.sessionPlayer.CurrentGold.ToString();
                                }
                                else
                                {
                                    labelSmall.text = "?";
                                    labelDetails.text = "???";
                                }
                            }
                        }
                        // Hero energy is shown with no decimals, so 57.6 gives "58%". Without a
                        // hero the label shows "0%".
                        if (ListenerResourceType == ResourceType.Energy)
                        {
                            string energyProcents = "0%";
                            if (The.Players != null && The.Players.Human.Hero != null)
                            {
                                energyProcents = string.Format("{0:0}%",
                                The.Players.Human.Hero.attackable.Energy);
                            }
                            labelSmall.text = energyProcents;
                            labelDetails.text = energyProcents;
                        }
                    }
                    break;

                case ResourceType.Ruby:
                case ResourceType.Life:
                case ResourceType.Star:
                case ResourceType.PremiumAccount:
                case ResourceType.Gift:
                    labelSmall.text = "?";
                    labelDetails.text = "???";
                    // Integration data is read only at runtime. In the editor outside play mode
                    // the placeholders remain.
                    if (Session.IntegrationService != null)
                    {
                        if (!Application.isEditor || Application.isPlaying)
                        {
                            if (ListenerResourceType == ResourceType.Life)
                            {
                                // The Life widget is hidden while the premium account enchant is
                                // active. The PremiumAccount widget below uses the reverse rule,
                                // so at most one of the two is shown.
                                if (Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
                                    NGUITools.SetActive(gameObject, false);
                                else
                                    NGUITools.SetActive(gameObject, true);
                                int lives = Session.IntegrationService.Get(WealthType.LIVES);
                                // Below RubySetup.MaxLives, both labels show the count and the
                                // refill panel is shown. At or above the maximum, the detailed
                                // label shows the localized "MaxLives" text and the panel is
                                // hidden.
                                if (lives < RubySetup.MaxLives)
                                {
                                    labelSmall.text = lives.ToString();
                                    labelDetails.text = lives.ToString();
                                    if (addInfo != null)
                                    {
                                        NGUITools.SetActive(addInfo.gameObject, true);
                                    }
                                }
                                else
                                {
                                    labelSmall.text = lives.ToString();
                                    labelDetails.text = Localization.Localize("MaxLives");
                                    if (addInfo != null)
                                    {
                                        NGUITools.SetActive(addInfo.gameObject, false);
                                    }
                                }
                            }
                            if (ListenerResourceType == ResourceType.PremiumAccount)
                            {
                                if (Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
                                    NGUITools.SetActive(gameObject, true);
                                else
                                    NGUITools.SetActive(gameObject, false);
                                labelSmall.text = 
                                    Localization.Localize("HasVipSmall");
                                labelDetails.text = 
                                    Localization.Localize("HasVipBig");
                            }
                            if (ListenerResourceType == ResourceType.Gift)
                            {
                                labelSmall.text = Session.IntegrationService.CurrentGifts.Count.ToString();
                                labelDetails.text = Session.IntegrationService.CurrentGifts.Count.ToString();
                            }
                            if (ListenerResourceType == ResourceType.Ruby)
                            {
                                labelSmall.text = Session.IntegrationService.Get(WealthType.RUBIES).ToString();
                                labelDetails.text = Session.IntegrationService.Get(WealthType.RUBIES).ToString();
                            }
                        }
                    }
                    // Star reads from the session player whether or not the integration service
                    // exists. It shows earned-and-bought stars over the total for the current
                    // campaign, for example "12/45".
                    if (ListenerResourceType == ResourceType.Star)
                    {
                        if (Session.sessionPlayer != null)
                        {
                            int totalStars =
                                Session.sessionPlayer.GetTotalStars(Session.sessionPlayer.CurrentCampaign);
                            int starsEarned =
                                Session.sessionPlayer.
                                    GetTotalStarsEarnedAndBought(Session.sessionPlayer.CurrentCampaign);
                            labelSmall.text = starsEarned + "/" + totalStars;
                            labelDetails.text = starsEarned + "/" + totalStars;
                        }
                        else
                        {
                            labelSmall.text = "?/??";
                            labelDetails.text = "?/??";
                        }
                    }
                    break;
                default:
                    // Resource types not listed above are rejected with an exception.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public void RemoveResourceListener()
    {
        GuiBase.RemoveResourceListener(this);
    }

    /// <summary>
    /// Adds this widget to the game GUI's list for its type, creating the list on first use. It
    /// also stores the widget's screen position through the GUI camera, replacing any position
    /// stored earlier for the same type. This part is skipped when there is no game logic; the
    /// labels are still refreshed and GuiBase registration still happens.
    /// </summary>
    public void AddResourceListener()
    {
        if (The.gameLogic != null)
        {
            if (!The.gameLogic.gui.resourceListeners.ContainsKey(ListenerResourceType))
            {
                The.gameLogic.gui.resourceListeners[ListenerResourceType] = new List<IResourcesListener>();
            }
            The.gameLogic.gui.resourceListeners[ListenerResourceType].Add(this);
            The.gameLogic.gui.resourcePositions[ListenerResourceType] = GuiBase.GuiCamera.WorldToScreenPoint(transform.position);
        }
        UpdateResources();
        GuiBase.AddResourceListener(this);
    }

    /// <summary>
    /// The pulse snaps the widget to scale 1.2 and bounces it back to 1 over one second.
    /// </summary>
    public void AnimateListener()
    {
        transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        TweenScale.Begin(gameObject, 1f, Vector3.one).method = UITweener.Method.BounceIn;
        // Only a Closed widget flashes its orb white, fading back to the orb's current color.
        if (ListenerState == ResourceListenerState.Closed)
        {
            TweenColor.Begin(resOrb.gameObject, 1f, resOrb.color).from = new Color(1f, 1f, 1f);
        }
        // The ghost is a copy of the icon, created on the first call and reused. Each pulse resets
        // it onto the icon and tweens it to double size while its alpha fades from 1 to 0 over one
        // second.
        if (iconGhost == null)
        {
            iconGhost = NGUITools.AddChild(icon.transform.parent.gameObject, icon.gameObject).GetComponent<UISprite>();
        }
        if (iconGhost != null)
        {
            iconGhost.transform.localPosition = icon.transform.localPosition;
            iconGhost.transform.localScale = icon.transform.localScale;
            TweenScale.Begin(iconGhost.gameObject, 1f, iconGhost.transform.localScale*2f);
            TweenAlpha aaa = TweenAlpha.Begin(iconGhost.gameObject,1, 0f);
            aaa.from = 1;


        }
        // An Opened widget instead flashes its detailed label from green to white over half a
        // second.
        if (ListenerState == ResourceListenerState.Opened)
        {
            TweenColor rr = TweenColor.Begin(labelDetails.gameObject, 0.5f, Color.white);
            rr.from = new Color(0, 1, 0);
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// Toggles the state: Opened becomes Closed, and Closed or None becomes Opened, both with the
    /// normal tween time.
    /// </summary>
    internal void Activate(GameObject go)
    {
        if (ListenerState == ResourceListenerState.Opened)
        {
            SetState(ResourceListenerState.Closed);
        }
        else
        {
            SetState(ResourceListenerState.Opened);
        }
    }

    private void SetState(ResourceListenerState newState, bool instant = false)
    {
        // Tweens do not advance outside play mode, so the final values are assigned directly here.
        // Because ListenerState is set first, the tween block below sees no change and is skipped.
        if (Application.isEditor && !Application.isPlaying)
        {
            ListenerState = newState;
            switch (newState)
            {
                case ResourceListenerState.Closed:
                    transform.GetComponent<BoxCollider>().center = new Vector2(0, 0);
                    transform.GetComponent<BoxCollider>().size = new Vector3(120, 92);
                    labelSmall.alpha = 1;
                    icon.transform.localPosition = new Vector2(0, 6);
                    icon.transform.localScale = new Vector2(24, 24);
                    resOrb.color = new Color(0.6f, 0.6f, 0.6f);
                    labelDetails.alpha = 0;
                    resBg.transform.localScale = new Vector2(40, 36);
                    resFrame.transform.localScale = new Vector2(ResourceGenerationInfoPeriod, 46);
                    if (addInfo != null)
                    {
                        addInfo.GetComponent<UIPanel>().alpha = 0;
                    }
                    break;
                case ResourceListenerState.Opened:
                    transform.GetComponent<BoxCollider>().center = new Vector2(55, 0);
                    transform.GetComponent<BoxCollider>().size = new Vector2(170, 46);
                    if (ListenerSide == ResourceListenerSide.Right)
                    {
                        transform.GetComponent<BoxCollider>().center = new Vector2(-55, 0);
                    }
                    labelSmall.alpha = 0;
                    icon.transform.localPosition = new Vector2(0, 0);
                    icon.transform.localScale = new Vector2(32, 32);
                    resOrb.color = new Color(1, 1, 1);
                    labelDetails.alpha = 1;
                    resBg.transform.localScale = new Vector2(150, 36);
                    resFrame.transform.localScale = new Vector2(170, 46);
                    if (addInfo != null)
                    {
                        addInfo.GetComponent<UIPanel>().alpha = 1;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("newState");
            }
        }
        // A request for the current state does nothing. The tween time is 0.1 seconds, or 0.001
        // seconds when instant.
        if (newState != ListenerState)
        {
            ListenerState = newState;
            float animTime = 0.1f;
            if (instant)
            {
                animTime = 0.001f;
            }
            switch (newState)
            {
                case ResourceListenerState.Closed:
                    transform.GetComponent<BoxCollider>().center = new Vector2(0, 0);
                    transform.GetComponent<BoxCollider>().size = new Vector2(ResourceGenerationInfoPeriod, 46);
                    TweenAlpha.Begin(labelSmall.gameObject, animTime, 1f);
                    if (addInfo != null)
                    {
                        TweenAlpha.Begin(addInfo.gameObject, animTime, 0f);
                    }
                    TweenPosition.Begin(icon.gameObject, animTime, new Vector2(0, 6));
                    TweenScale.Begin(icon.gameObject, animTime, new Vector2(24, 24));
                    TweenColor.Begin(resOrb.gameObject, animTime, new Color(0.6f, 0.6f, 0.6f));
                    // Closing fades the detailed label first and shrinks the background and frame
                    // only in its onFinished, so the text is gone before the box narrows.
                    var awg1 = TweenAlpha.Begin(labelDetails.gameObject, animTime, 0f);
                    awg1.onFinished = a =>
                    {
                        TweenScale.Begin(resBg.gameObject, animTime, new Vector2(40, 36));
                        TweenScale.Begin(resFrame.gameObject, animTime, new Vector2(ResourceGenerationInfoPeriod, 46));
                    };
                    break;
                case ResourceListenerState.Opened:
                    // The Opened collider covers the wide bar, centred 55 units toward the side
                    // the bar grows into (negative for Right).
                    transform.GetComponent<BoxCollider>().center = new Vector2(55, 0);
                    transform.GetComponent<BoxCollider>().size = new Vector2(170, 46);
                    if (ListenerSide == ResourceListenerSide.Right)
                    {
                        transform.GetComponent<BoxCollider>().center = new Vector2(-55, 0);
                    }
                    TweenAlpha.Begin(labelSmall.gameObject, animTime, 0f);
                    // Opening grows the background first. The detailed label and refill panel fade
                    // in only after that tween finishes.
                    var awg = TweenScale.Begin(resBg.gameObject, animTime, new Vector2(150, 36));
                    awg.onFinished = a =>
                    {
                        TweenAlpha.Begin(labelDetails.gameObject, animTime, 1f);
                        if (addInfo != null)
                        {
                            TweenAlpha.Begin(addInfo.gameObject, animTime, 1f);
                        }
                    };
                    TweenScale.Begin(resFrame.gameObject, animTime, new Vector2(170, 46));
                    TweenPosition.Begin(icon.gameObject, animTime, new Vector2(0, 0));
                    TweenScale.Begin(icon.gameObject, animTime, new Vector2(32, 32));
                    TweenColor.Begin(resOrb.gameObject, animTime, new Color(1, 1, 1));
                    break;
                default:
                    throw new ArgumentOutOfRangeException("newState");
            }
        }
    }
}
