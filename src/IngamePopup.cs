/*
 * Base behaviour for stacked GUI popups that fade and slide in and out while pausing a local game.
 * All instances share the static popups list, whose last entry counts as topmost. StartAnimation
 * pauses, moves the popup to the end of the list, creates an input-blocking collider and tweens it
 * in 90 units in front of the previous popup. Close or SlowHide tweens it out, then runs onClose,
 * destroys it unless persistent, unpauses and restacks the rest along z. Subclasses hook in
 * through the Manual* and Before/After virtual methods, and the Back input closes the topmost
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngamePopup : MonoBehaviour
{
    /// <summary>
    /// All show and hide tweens last 0.2 seconds, and the slide covers 100 units vertically.
    /// </summary>
    private const float ShowHideTime = 0.2f;
    private const float ShowHidePosition = 100;
    private const UITweener.Method OpenMethod = UITweener.Method.EaseOut;
    private const UITweener.Method CloseMethod = UITweener.Method.EaseIn;
    /// <summary>
    /// Depth step between stacked popups: the first visible one sits at z -90, the second at -180,
    /// and so on.
    /// </summary>
    private const int PopupZOffset = 90;

    public UIButton CloseCross;
    public UIButton CloseButton;

    public GameObject AutoFocusButton;

    private bool is3D = false;

    /// <summary>
    /// Called only when hiding with close set; its presence also lets the Back input close a popup
    /// that has no close button.
    /// </summary>
    internal System.Action onClose = null;
    /// <summary>
    /// When true, closing hides the popup but keeps the GameObject.
    /// </summary>
    internal bool persistent = false;

    /// <summary>
    /// Rebuilt by SetCollider from the children, so widgets added later are not faded until the
    /// next StartAnimation.
    /// </summary>
    internal List<UIPanel> panels = new List<UIPanel>();
    internal List<UITexture> textures = new List<UITexture>();

    public AudioClip openPopupSound;
    public AudioClip closePopupSound;

    /// <summary>
    /// popupShown is true from the start of the show tween until SlowHide begins;
    /// popupInHidingProcess covers the hide tween, so a second SlowHide during it still runs the
    /// animated branch.
    /// </summary>
    private bool popupShown = false;
    private bool popupInHidingProcess = false;
    /// <summary>
    /// Screen-sized BoxCollider child that swallows clicks while a tween runs; created once by
    /// SetCollider.
    /// </summary>
    private GameObject disableCollider = null;
    private UIStatus prevStatus = UIStatus.Off;

    /// <summary>
    /// Keeps one StartAnimation after another from pushing a second pause; Unpause clears it.
    /// </summary>
    private bool alreadyPaused = false;
    
    /// <summary>
    /// Shared by every popup; order is stacking order and the last element is treated as topmost.
    /// </summary>
    internal static List<IngamePopup> popups = new List<IngamePopup>();

    /// <summary>
    /// Every instance polls Back, but CloseLast acts on the topmost popup, not necessarily this
    /// one.
    /// </summary>
    protected void Update()
    {
        if (Utils.Back())
        {
            CloseLast();
        }

        ManualUpdate();
    }

    protected void OnDestroy()
    {
        // Removed first so stack positions and visible counts no longer include a destroyed popup.
        popups.Remove(this);
        
        if (this is IResourcesListener)
        {
            RemoveResourceListener();
        }

        ManualOnDestroy();
    }

    protected void Awake()
    {
        if (this is IResourcesListener)
        {
            AddResourceListener();
        }

        if (CloseCross != null)
        {
                // Assignment replaces any onClick already set on the button.
                UIEventListener.Get(CloseCross.gameObject).onClick = delegate(GameObject a)
                {
                    Close();
                };
        }

        if (CloseButton != null)
        {
                UIEventListener.Get(CloseButton.gameObject).onClick = delegate(GameObject a)
                {
                    Close();
                };
        }

        ManualAwake();
    }

    protected void Start()
    {
        ManualStart();
    }

    protected virtual void ManualUpdate()
    {
    }

    protected virtual void ManualOnDestroy()
    {
    }

    protected virtual void ManualAwake()
    {
    }

    protected virtual void ManualStart()
    {
    }
    
    /// <summary>
    /// Restacks the existing popups, then moves this one to the end of the list so it becomes
    /// topmost; must run before DisableButtons, which needs the collider made here.
    /// </summary>
    protected void SetCollider()
    {
        ResetPopupPositions();

        if (popups.Contains(this))
        {
            popups.Remove(this);
        }

        if (!popups.Contains(this))
        {
            popups.Add(this);
        }

        if (disableCollider == null)
        {
            disableCollider = new GameObject();
            disableCollider.transform.parent        = base.transform;
            // Sized to the screen in UI units and placed 30 units in front of the popup; the unit
            // cube collider scaled this way covers the view. It starts inactive.
            disableCollider.transform.localScale    = new Vector3(GuiBase.screenWidth / GuiBase.resizeKoef, GuiBase.screenHeight / GuiBase.resizeKoef);
            disableCollider.transform.localPosition = new Vector3(0f, 0f, -30f);
            BoxCollider c = disableCollider.AddComponent<BoxCollider>();
            c.size = new Vector3(1f, 1f, 1f);
            disableCollider.SetActive(false);
        }

        UpdatePanelsAndTextures();
    }

    protected void Pause()
    {
        // Network games are never paused and an ended game is left alone; each PushPause here is
        // paired with PopPause in Unpause.
        if (Session.GameType != GameType.Network && The.gameLogic != null && !The.gameLogic.GameEnded)
        {
            The.gameLogic.PushPause(false, true);
            alreadyPaused = true;
        }
    }

    protected void RestoreState()
    {
        // Writes prevStatus back only while the UI is in Popup status; any other status is logged
        // as an error and left as is.
        if (Session.GameType != GameType.Network && The.gameLogic != null)
        {
            if (The.ui.uiStatus != UIStatus.Popup)
            {
                Debug.LogError("Wrong UIState " + The.ui.uiStatus  + " (Backup state=" + prevStatus);
            }
            else
            {
                Debug.Log("Restoring UIState for " + name + " " + The.ui.uiStatus + " => " + prevStatus);
                The.ui.uiStatus = prevStatus;
            }
        }
    }

    protected void Unpause()
    {
        if (Session.GameType != GameType.Network && The.gameLogic != null && !The.gameLogic.GameEnded)
        {
            The.gameLogic.PopPause();
            alreadyPaused = false;
        }
    }
    
    public virtual void AnimateListener() 
    {
    }

    public void RemoveResourceListener()
    {
        IResourcesListener o = this as IResourcesListener; 
        if (o != null)
        {
            GuiBase.RemoveResourceListener(o);
        }
    }

    public void AddResourceListener()
    {
        IResourcesListener o = this as IResourcesListener;
        if (o != null)
        {
            GuiBase.AddResourceListener(o);
        }
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    private void UpdatePanelsAndTextures ()
    {
        panels = new List<UIPanel>();
        textures = new List<UITexture>();
        foreach (UIPanel p in transform.GetComponentsInChildren<UIPanel>())
        {
            if (!panels.Contains(p))
            {
                panels.Add(p);
            }
        }
        foreach (UITexture t in transform.GetComponentsInChildren<UITexture>())
        {
            if (!textures.Contains(t))
            {
                textures.Add(t);
            }
        }
    }

    internal void StartAnimation()
    {
        StartAnimation(null);
    }

    internal void StartAnimation(Transform prevPopup)
    {
        // A popup parented to a panel named like PanelCenter3D is treated as 3D, which also
        // changes BeforeStartAnimation and the end of the show.
        if (GuiBase.PanelCenter3D != null && transform.parent.name == GuiBase.PanelCenter3D.name)
        {
            is3D = true;
        }

        // Target depth is 90 in front of the reference popup: a previous popup at z -90 gives
        // -180, and with none visible it is -90. A 3D popup always uses -90.
        Vector3 to = new Vector3(0, 0, GetLastPosition(prevPopup).z - PopupZOffset);

        if (is3D)
        {
            to = new Vector3(0, 0, -PopupZOffset);
        }
        StartAnimation(to);
    }

    internal void StartAnimation(Vector3 to)
    {
        // Focus goes to AutoFocusButton if set, otherwise to CloseButton, otherwise nothing is
        // selected.
        UICamera.selectedObject = null;

        if (AutoFocusButton == null)
        {
            if (CloseButton != null)
            {
                UICamera.selectedObject = CloseButton.gameObject;
            }
        }
        else
        {
            UICamera.selectedObject = AutoFocusButton;
        }

        if (!alreadyPaused)
        {
            Pause();
        }
        // SetCollider must precede DisableButtons so the blocking collider exists; the tweens
        // below start from alpha 0 and 100 units below the target, and input is re-enabled only
        // when the slide ends.
        SetCollider();
        BeforeStartAnimation();
                
        popupShown = true;
        DisableButtons();

                
        TweenAlpha.Begin(this.gameObject, ShowHideTime, 1f).from = 0f;

        foreach (UIPanel panel in panels)
        {
            TweenAlpha.Begin(panel.gameObject, ShowHideTime, 1f).from = 0f;
            // Alpha is also zeroed directly so the widget is hidden right away.
            panel.alpha = 0f;
        }

        foreach (UITexture texture in textures)
        {
            TweenAlpha.Begin(texture.gameObject, ShowHideTime, 1f).from = 0f;
            texture.alpha = 0f;
        }

        TweenPosition tweenPosition = TweenPosition.Begin(this.gameObject, ShowHideTime, to);

        tweenPosition.method = OpenMethod;

        // The popup is moved to the start point now, 100 units below target, so the slide begins
        // there.
        this.transform.localPosition = new Vector3(to.x, to.y - ShowHidePosition, to.z);
        tweenPosition.from           = new Vector3(to.x, to.y - ShowHidePosition, to.z);
        
        tweenPosition.onFinished = delegate(UITweener a)
        {
            EnableButtons();
            AfterStartAnimationEnded();
            AfterStartAnimation();
        };

        NGUITools.PlaySound(openPopupSound);
        NGUITools.SetActive(this.gameObject, true);
    }

    protected virtual void AfterStartAnimation()
    {
    }

    public static void CloseAll(IngamePopup currentPopup)
    {
        // Iterates a copy so the shared list may change during the Close calls without breaking
        // the loop.
        foreach (IngamePopup popup in new List<IngamePopup>(popups))
        {
            if (popup != currentPopup)
            {
                popup.Close();
            }
        }
    }

    private void BeforeStartAnimation()
    {
        if (is3D)
        {
            // A 3D popup closes every other popup and swings from 6 to 4 degrees about the y axis
            // while it appears.
            CloseAll(this);

            gameObject.transform.localRotation = Quaternion.Euler(1f, 6f, 0f);

            TweenRotation tweenRotation = TweenRotation.Begin(gameObject, ShowHideTime, Quaternion.Euler(1f, 4f, 0f));

            tweenRotation.method = UITweener.Method.EaseInOut;

            tweenRotation.onFinished = delegate(UITweener a)
            {
            };
        }
    }

    private void AfterStartAnimationEnded()
    {
        if (is3D)
        {
            // After the show, a 3D popup follows the mouse by up to 3 degrees on each axis.
            var panWithMouse = gameObject.AddComponent<PanWithMouse>();
            panWithMouse.degrees = new Vector2(3, 3);
        }
    }

    /// <summary>
    /// Links the popup's buttons for keyboard or pad navigation: other buttons first in hierarchy
    /// order, then CloseButton and CloseCross. Each points right and down to the one before, and
    /// the one before points left and up to it, only where those links are unset. The first with an
    /// enabled collider starts selected, or is just highlighted if an active object is already
    /// selected.
    /// </summary>
    private void AddUIButtonKeys()
    {
        List<GameObject> things = new List<GameObject>();
        foreach (UIButton btn in transform.GetComponentsInChildren<UIButton>())
        {
            if (CloseCross == null || btn.gameObject != CloseCross.gameObject)
            {
                if (CloseButton == null || btn.gameObject != CloseButton.gameObject)
                {
                    if (!things.Contains(btn.gameObject))
                    {
                        things.Add(btn.gameObject);
                    }
                }
            }
        }
        foreach (UIImageButton btn in transform.GetComponentsInChildren<UIImageButton>())
        {
            if (CloseCross == null || btn.gameObject != CloseCross.gameObject)
            {
                if (CloseButton == null || btn.gameObject != CloseButton.gameObject)
                {
                    if (!things.Contains(btn.gameObject))
                    {
                        things.Add(btn.gameObject);
                    }
                }
            }
        }

        if (CloseButton != null)
        {
            things.Add(CloseButton.gameObject);
        }

        if (CloseCross != null)
        {
            things.Add(CloseCross.gameObject);
        }

        GameObject last = null;
        foreach (GameObject go in things)
        {
            Debug.Log(go.name);
            UIButtonKeys buttonKeys = go.GetComponent<UIButtonKeys>();
            if (buttonKeys == null)
            {
                buttonKeys = go.AddComponent<UIButtonKeys>();
            }

            if (last != null)
            {
                UIButtonKeys lastButtonKeys = last.GetComponent<UIButtonKeys>();
                if (buttonKeys.selectOnRight == null && buttonKeys.selectOnDown == null)
                {
                    buttonKeys.selectOnRight = lastButtonKeys;
                    buttonKeys.selectOnDown = lastButtonKeys;
                }
                if (lastButtonKeys.selectOnLeft == null && lastButtonKeys.selectOnUp == null)
                {
                    lastButtonKeys.selectOnLeft = go.GetComponent<UIButtonKeys>();
                    lastButtonKeys.selectOnUp = go.GetComponent<UIButtonKeys>();
                }
            }
            last = go;
        }

        foreach (GameObject go in things)
        {
            if (go.collider.enabled)
            {
                Debug.Log("Activew: " + go.name);
                go.GetComponent<UIButtonKeys>().startsSelected = true;
                go.GetComponent<UIButtonKeys>().enabled = false;
                go.GetComponent<UIButtonKeys>().enabled = true;
                if (!NGUITools.GetActive(UICamera.selectedObject))
                {
                    UICamera.selectedObject = go;
                }
                else
                {
                    UICamera.Notify(go, "OnHover", true);
                }
                break;
            }
        }
    }

    protected virtual void BeforeClose()
    {
    }

    public bool IsActive()
    {
        return gameObject.activeSelf && popupShown;
    }

    /// <summary>
    /// First restarts the show of any shown popup that has fallen behind the GUI camera, moving it
    /// to this popup's position, and lets GuiBase run its popup queue.
    /// </summary>
    public void SlowHide(bool close = false)
    {
        CheckInvisiblePopups(transform.localPosition);
        GuiBase.RunPopupQueue();
        
        BeforeClose();
        // Animated branch while shown or already hiding; the tween slides up 100 units, capped at
        // screen height, so from y 0 it ends at y 100.
        if (popupShown || popupInHidingProcess)
        {
            popupShown = false;
            popupInHidingProcess = true;
            
            DisableButtons();
            TweenAlpha.Begin(this.gameObject, ShowHideTime, 0).from = 1f;
            foreach (UIPanel panel in panels)
            {
                TweenAlpha.Begin(panel.gameObject, ShowHideTime, 0).from = 1f;
            }
            foreach (UITexture texture in textures)
            {
                TweenAlpha.Begin(texture.gameObject, ShowHideTime, 0).from = 1f;
            }
            TweenPosition tweenPosition = TweenPosition.Begin(this.gameObject, ShowHideTime, new Vector3(transform.localPosition.x, Mathf.Min(transform.localPosition.y + ShowHidePosition, GuiBase.screenHeight), transform.localPosition.z));
            tweenPosition.method        = CloseMethod;

            // Runs after the fade: deactivates, then for a close calls onClose before destroying
            // unless persistent, and finally unpauses and restacks the remaining popups.
            tweenPosition.onFinished = delegate(UITweener a)
            {
                NGUITools.SetActive(this.gameObject, false);
                popupInHidingProcess = false;

                if (close)
                {
                    if (onClose != null)
                    {
                        onClose();
                    }
                    if (!persistent)
                    {
                        NGUITools.Destroy(this.gameObject);
                    }
                }
                Unpause();
                ResetPopupPositions();
            };

            NGUITools.PlaySound(closePopupSound);
        }
        else
        {
            // A popup that is neither shown nor hiding is hidden at once, with no sound, tween,
            // Unpause or restack.
            NGUITools.SetActive(this.gameObject, false);
            if (close)
            {
                if (onClose != null)
                {
                    onClose();
                }
                if (!persistent)
                {
                    NGUITools.Destroy(this.gameObject);
                }
            }
        }
    }

    public void Close()
    {
        SlowHide(true);
    }

    protected void DisableButtons() 
    {
        if (disableCollider != null)
        {
            // Resized on every use so it matches the current screen size.
            disableCollider.transform.localScale = new Vector3(GuiBase.screenWidth / GuiBase.resizeKoef, GuiBase.screenHeight / GuiBase.resizeKoef);
            disableCollider.SetActive(true);
        }
        else
        {
            Debug.LogWarning("disable collider not found!");
        }
    }

    protected void EnableButtons() 
    {
        if (disableCollider != null)
        {
            disableCollider.SetActive(false);
        }
        else
        {
            Debug.LogWarning("disable collider not found!");
        }
    }

    private Vector3 GetLastPosition(Transform prevPopup = null)
    {
        // Depth reference: prevPopup's z if given; otherwise the topmost list entry's z, except
        // zero when that entry is this popup, when it is the only entry and not shown, or when no
        // popup is shown.
        if (prevPopup == null)
        {
            if (GetVisiblePopupCount() > 0)
            {
                IngamePopup lastPopup = popups[popups.Count - 1];
                if(!lastPopup.popupShown && popups.Count == 1)
                {
                    return Vector3.zero; 
                }
                if(lastPopup == this)
                {
                    return Vector3.zero;
                }
                return new Vector3(0f, 0f, lastPopup.transform.localPosition.z);
            }
            else
            {
                return Vector3.zero;
            }
        }
        else
        {
            return new Vector3(0f, 0f, prevPopup.localPosition.z);
        }
    }

    private static void CloseLast()
    {
        if (popups.Count == 0)
        {
            return;
        }

        // Only a shown topmost popup is closed, and only if it has a close button or an onClose
        // handler.
        IngamePopup lastPopup = popups[popups.Count - 1];
        if (lastPopup.popupShown)
        {
            if (lastPopup.CloseCross != null || lastPopup.CloseButton != null || lastPopup.onClose != null)
            {
                lastPopup.Close();
            }
            else
            {
                Debug.Log("Unable to close via-Esc");
            }
        }
    }

    /// <summary>
    /// Ignore invisible popups - they dont have the camera to calculate their distance.
    /// </summary>
    /// <returns>Visible Popups Count</returns>
    public static int GetVisiblePopupCount()
    {
        if (popups.Count == 0)
        {
            return 0;
        }

        int count = 0;

        // SlowHide clears popupShown as hiding starts, so popups on their way out are not counted.
        foreach (IngamePopup popup in popups)
        {
            if (popup.popupShown)
            {
                count ++;
            }
        }

        return count;
    }

    public static bool PopupsShown()
    {
        return GetVisiblePopupCount() > 0;
    }

    private static void CheckInvisiblePopups(Vector3 thisPos)
    {
        foreach (IngamePopup popup in popups)
        {
            if (popup.popupShown)
            {
                // A screen-space z of zero or less puts the popup behind the GUI camera; only the
                // first such popup is re-shown.
                Vector3 popupPosition = GuiBase.GuiCamera.WorldToScreenPoint(popup.transform.position);
                if (popupPosition.z <= 0)
                {
                    popup.StartAnimation(thisPos); // endPosition is different, because we get it based only on 'height', but since there is nothing behind this popup, it doesnt matter.
                    break;
                }
            }
        }
    }

    private static void ResetPopupPositions()
    {
        // Active popups are placed in list order at -90, -180, -270 and so on; a running position
        // tween is replaced by one aimed at the new z that carries over its onFinished callback.
        int visiblePopupCount = 1;

        foreach (IngamePopup popup in popups)
        {
            if (popup.IsActive())
            {
                TweenPosition tween = popup.GetComponent<TweenPosition>();
                if (tween && tween.enabled)
                {
                    if (System.Math.Abs(tween.to.z - -PopupZOffset * visiblePopupCount) > 0.0001f)
                    {
                        UITweener.OnFinished onFinished = tween.onFinished;
                        TweenPosition secondTween = TweenPosition.Begin(popup.gameObject, ShowHideTime + 0.01f, new Vector3(tween.to.x, tween.to.y, -PopupZOffset * visiblePopupCount));
                        secondTween.onFinished = onFinished;
                    }
                }
                else
                {
                    Vector3 localPos = popup.transform.localPosition;
                    if (System.Math.Abs(localPos.z - -PopupZOffset * visiblePopupCount) > 0.0001f)
                    {
                        Debug.Log(popup.name + " Tween! Z:" + localPos.z + " => " + (-PopupZOffset * visiblePopupCount));
                        TweenPosition.Begin(popup.gameObject, ShowHideTime + 0.01f, new Vector3(localPos.x, localPos.y, -PopupZOffset * visiblePopupCount));
                    }
                }
                visiblePopupCount++;
            }
        }
    }

}
