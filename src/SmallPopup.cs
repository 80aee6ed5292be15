/*
 * Shows one reusable centred popup with a title, an optional header icon, a main text, up to three
 * side-by-side description columns and a row of buttons. CallSmallPopup is the entry point. If no
 * buttons are given and a UI message list exists, it posts a centred message instead of opening
 * the popup. Otherwise it fills in defaults, creates the shared instance from a resource prefab on
 * first use, and calls ManualStart then StartAnimation. ManualStart destroys the previous buttons,
 * applies the title, header and text, and lays out the new buttons. SetText ends by calling
 * ResizePopup, which sizes the background and clip area to the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SmallPopup : IngamePopup
{
    internal static void CallSmallPopup(Transform speaker, string header, string headerIconName, string dialogTitle = "",
        string textDescription = "",
        string[] descriptions = null, List<SmallPopupButton> smallPopupButtons = null, bool blocker = false)
    {
        // Only a call with no buttons and with The.ui present takes this shortcut. Without The.ui
        // the popup opens with a default button instead.
        if (smallPopupButtons == null && The.ui != null)
        {
            The.ui.messages.Add(textDescription, MessageKind.SubCentred);
            return;
        }

        // An empty title borrows the header text.
        if (dialogTitle == string.Empty)
        {
            dialogTitle = header;
        }
        // Reached only when The.ui is null. The single default button, by its constructor
        // defaults, is a blue Close button.
        if (smallPopupButtons == null)
        {
            smallPopupButtons = new List<SmallPopupButton>
            {
                new SmallPopupButton()
            };
        }

        // Every call shares one static instance, so a later call refills the same popup rather
        // than opening a second one.
        if (thePopup == null)
        {
            var popupPrefab = Resources.Load("ui/Popup/SmallPopup", typeof (Transform)) as Transform;
            var thisPopup = NGUITools.AddChild(GuiBase.PanelCenterNoResize, popupPrefab.gameObject).transform;
            thePopup = thisPopup.GetComponent<SmallPopup>();
        }

        thePopup.ManualStart(dialogTitle, header, headerIconName, textDescription, descriptions, smallPopupButtons, blocker);
        thePopup.StartAnimation();
    }

    /// <summary>
    /// Holds the buttons currently shown. ManualStart destroys these before taking the new list, so
    /// the popup owns the list passed in from then on.
    /// </summary>
    private List<SmallPopupButton> smallPopupButtons = new List<SmallPopupButton>();
    public List<SmallPopupButton> buttons;
    public UILabel dialogTitle;
    public Transform dialogTitleBack;
    public UILabel header;
    public UILabel description;
    public UILabel description1;
    public UILabel description2;
    public UILabel description3;
    public Transform descriptionBack;
    public UISprite headerIcon;
    public UISprite BorderBg;
    public GameObject headerIconFrame;
    public Transform buttonPanel;
    public Transform goldPanel;
    public Transform panelContents;

    /// <summary>
    /// Width of one button slot. Both the background width below and SmallPopupButton.SetParent add
    /// 6 to it as spacing.
    /// </summary>
    internal int buttonSize = 202;

    // ReSharper disable once InconsistentNaming
    private static SmallPopup thePopup;

    /// <summary>
    /// Destroys each button's game object and empties the list, so no popup button outlives the
    /// next ManualStart.
    /// </summary>
    private void ClearPrevPopup()
    {
        foreach (var b in smallPopupButtons)
        {
            b.Terminate();
        }
        smallPopupButtons.Clear();
    }

    public void ManualStart(string titleText, string headerText, string headerIconName, string testDescription,
        string[] descriptions, List<SmallPopupButton> smallPopupButtonsList, bool blocker)
    {
        ClearPrevPopup();
        // A blocking popup hides the close cross, which leaves the buttons as the only way to
        // close it.
        NGUITools.SetActive(CloseCross.gameObject, !blocker);

        SetTitle(titleText);

        smallPopupButtons = smallPopupButtonsList;

        header.text = headerText;
        // With an icon, the description columns start at y 47, under the icon frame. Without one
        // they move up to y 109. SetText overwrites these positions whenever at least one
        // non-empty extra description is given.
        if (headerIconName != string.Empty)
        {
            headerIcon.spriteName = headerIconName;
            NGUITools.SetActive(headerIconFrame, true);
            NGUITools.SetActive(BorderBg.transform.parent.gameObject, true);
            NGUITools.SetActive(BorderBg.gameObject, true);

            description1.transform.localPosition = new Vector2(description1.transform.localPosition.x, 47);
            description2.transform.localPosition = new Vector2(description2.transform.localPosition.x, 47);
            description3.transform.localPosition = new Vector2(description3.transform.localPosition.x, 47);
        }
        else
        {
            NGUITools.SetActive(headerIconFrame, false);
            NGUITools.SetActive(BorderBg.transform.parent.gameObject, false);
            NGUITools.SetActive(BorderBg.gameObject, false);

            description1.transform.localPosition = new Vector2(description1.transform.localPosition.x, 109);
            description2.transform.localPosition = new Vector2(description2.transform.localPosition.x, 109);
            description3.transform.localPosition = new Vector2(description3.transform.localPosition.x, 109);
        }

        SetText(testDescription, descriptions);

        // A Removed button has already destroyed its own object in its constructor, so it takes no
        // slot. count is the number of slots actually used.
        var count = 0;
        foreach (var button in smallPopupButtons)
        {
            if (button.buttonType != SmallPopupButton.ButtonType.Removed)
            {
                button.SetParent(buttonPanel, count, this);
                count++;
            }
        }
        // The background width grows with the slots. With two buttons: (202 + 6) * 2 + 6 + 23 =
        // 445.
        buttonPanel.FindChild("ButtonPanelBG").localScale = new Vector3((buttonSize + 6) * count + 6 + 23, 92, 0);
    }

    void SetTitle(string newTitle)
    {
        dialogTitle.text = newTitle;
        // Scales the label's measured width by its transform scale, then adds 95 units of padding.
        var dialogWidth = dialogTitle.relativeSize.x * dialogTitle.transform.localScale.x + 30 + 65; //30 - Magik

        dialogTitleBack.localScale = new Vector2(dialogWidth, 67);
    }

    void SetText(string newText, string[] descriptions)
    {
        var descriptionsList = new List<string>();
        // Empty strings are dropped so they take no column. At most the first three of the rest
        // are shown.
        if (descriptions != null) descriptionsList.AddRange(from s in descriptions where s != string.Empty select s);

        description.text = newText;
        description.lineWidth = 630;
        description.transform.localPosition = new Vector2(-315, 47);
        description1.text = string.Empty;
        description2.text = string.Empty;
        description3.text = string.Empty;

        // The 630 width is split evenly. With two descriptions each column is 315 wide, placed at
        // x -315 and x 0. Columns two and three use column one's width, which is the same value.
        if (descriptionsList.Count > 0)
        {
            description1.lineWidth = 630 / descriptionsList.Count;
            description2.lineWidth = 630 / descriptionsList.Count;
            description3.lineWidth = 630 / descriptionsList.Count;

            var p = description.transform.localPosition.y;
            // When there is a main text, the columns start 10 units below its rendered height.
            // Otherwise they sit on its top line at y 47.
            if (newText != string.Empty)
            {
                p -= description.relativeSize.y * description.transform.localScale.y + 10;
            }
            description1.transform.localPosition = new Vector2(-315 + description1.lineWidth * 0, p);
            description2.transform.localPosition = new Vector2(-315 + description1.lineWidth * 1, p);
            description3.transform.localPosition = new Vector2(-315 + description1.lineWidth * 2, p);

            if (descriptionsList.Count >= 1) description1.text = descriptionsList[0].Trim();
            if (descriptionsList.Count >= 2) description2.text = descriptionsList[1].Trim();
            if (descriptionsList.Count >= 3) description3.text = descriptionsList[2].Trim();
        }

        ResizePopup();
    }

    /// <summary>
    /// The height is 140 plus the main text height plus the tallest column, each with 10 padding.
    /// It is capped at the smaller of screen height minus 120 and 580, and never goes below 220.
    /// Example: no main text and a 40-tall column give 180, raised to 220, so y = 135 - 80 = 55.
    /// </summary>
    void ResizePopup()
    {
        float topDescH = 0;
        if (description.text != string.Empty)
        {
            topDescH = description.relativeSize.y * description.transform.localScale.y + 10;
        }

        float bottomDescH = 0;
        bottomDescH = Mathf.Max(bottomDescH, description1.relativeSize.y * description1.transform.localScale.y + 10);
        bottomDescH = Mathf.Max(bottomDescH, description2.relativeSize.y * description2.transform.localScale.y + 10);
        bottomDescH = Mathf.Max(bottomDescH, description3.relativeSize.y * description3.transform.localScale.y + 10);

        var newHeight = 110 + topDescH + bottomDescH + 30;
        newHeight = Mathf.Min(Mathf.Min(GuiBase.screenHeight - 120, 580), newHeight);
        newHeight = Mathf.Max(220, newHeight);

        var y = 135 - (newHeight - 60) / 2;
        descriptionBack.localScale = new Vector2(729, newHeight);
        descriptionBack.localPosition = new Vector2(0, 0);
        // The clip window is 60 units shorter than the background and is centred at y. The
        // contents panel is moved by the opposite offset.
        panelContents.GetComponent<UIPanel>().clipRange = new Vector4(0, y, 630, newHeight - 60);
        panelContents.localPosition = new Vector2(-10, -y);
    }
}
