/*
 * Lays out a small in-game popup with a title, a header with an optional icon, a main text and up
 * to three side-by-side description columns, then sizes its background and clipping panel to fit.
 * SetContents is the entry point and calls SetTitle, SetHeader and SetText in that order; SetText
 * ends by calling ResizePopup, which measures the labels just filled. RunSuccessParticles is a
 * separate helper that plays the upgrade sound, both particle systems and a ghost animation on a
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class DefaultSmallPopup : IngamePopup
{
    public AudioClip upgradeSound;

    public UILabel dialogTitle;
    public Transform dialogTitleBack;

    public UILabel header;
    public UILabel description;
    public UILabel description1;
    public UILabel description2;
    public UILabel description3;

    public GameObject buttonUpgrade;
    public GameObject buttonUpgradeRuby;
    public Transform descriptionBack;

    public UISprite Icon;

    public ParticleSystem SuccessParticles;
    public ParticleSystem SuccessParticles2;

    public GameObject HeaderIconObject;

    public Transform buttonPanelBackground;
    public Transform panelContents;

    protected UnlockButtonState unlockButtonState;

    public ArtifactPopup ingamePopupPrefab;

    protected int maxLevel;
    protected int currentLevel;
    protected int currentHeroLevel;
    protected int nextLevel;
    protected int upgradeCost;
    protected string popupDescr;

    protected SessionPlayer localPlayer;

    private int buttonSize = 202;

    public void SetPlayer(SessionPlayer player)
    {
        localPlayer = player;
    }

    protected void RunSuccessParticles(GameObject button)
    {
        NGUITools.PlaySound(upgradeSound);
        SuccessParticles.gameObject.SetActive(true);
        SuccessParticles.Play();
        // Looping is turned off after each system starts, so each plays through once.
        SuccessParticles.loop = false;
        SuccessParticles2.gameObject.SetActive(true);
        SuccessParticles2.Play();
        SuccessParticles2.loop = false;

        Utils.AnimateGhost(button.transform, 0.5f);
    }

    internal void SetContents(string newHeader, string headerIconName, string newDialogTitle, string textDescription,
        string[] descriptions)
    {
        // SetText must run after SetHeader: when any description is given it replaces the row
        // positions SetHeader just chose.
        SetTitle(newDialogTitle);
        SetHeader(newHeader, headerIconName);
        SetText(textDescription, descriptions);

        int b = 3;
        // Sized for three buttons of 202: (202 + 6) * 3 + 6 + 23 = 653 wide, 92 high.
        buttonPanelBackground.localScale = new Vector3((buttonSize + 6)*b + 6 + 23, 92, 0);
    }

    private void SetHeader(string newHeader, string newHeaderIconName)
    {
        header.text = newHeader;
        // Only an exact empty string hides the icon; null is treated like an icon name. With the
        // icon shown the description rows sit at y 47, without it at 109.
        if (newHeaderIconName != string.Empty)
        {
            Icon.spriteName = newHeaderIconName;
            NGUITools.SetActive(HeaderIconObject, true);
            description1.transform.localPosition = new Vector2(description1.transform.localPosition.x, 47);
            description2.transform.localPosition = new Vector2(description2.transform.localPosition.x, 47);
            description3.transform.localPosition = new Vector2(description3.transform.localPosition.x, 47);
        }
        else
        {
            NGUITools.SetActive(HeaderIconObject, false);
            description1.transform.localPosition = new Vector2(description1.transform.localPosition.x, 109);
            description2.transform.localPosition = new Vector2(description2.transform.localPosition.x, 109);
            description3.transform.localPosition = new Vector2(description3.transform.localPosition.x, 109);
        }
    }

    private void SetTitle(string newTitle)
    {
        dialogTitle.text = newTitle;
        // Width is the scaled title width plus 95, never less than 220; a title 300 wide at scale
        // 1 gives 395, one 100 wide gives 220.
        float titleWidth =
            Math.Max(220, dialogTitle.relativeSize.x*dialogTitle.transform.localScale.x + 30 + 65);
        float titleHeight = dialogTitle.relativeSize.y*dialogTitle.transform.localScale.y +
                            dialogTitle.transform.localPosition.y*2;
        titleHeight = 67;
        dialogTitleBack.localScale = new Vector2(titleWidth, titleHeight);
    }

    private void SetText(string newText, string[] descriptions)
    {
        List<string> newDescr = new List<string>();
        if (descriptions != null)
        {
            // Empty entries are dropped so they neither take a column nor narrow the others.
            newDescr.AddRange(descriptions.Where(s => s != string.Empty));
        }
        description.text = newText;
        description.lineWidth = 630;
        description.transform.localPosition = new Vector2(-315, 47);

        if (newDescr.Count > 0)
        {
            // Columns share 630 units by integer division: two entries give 315 each, three give
            // 210, placed at x -315, -105 and 105.
            description1.lineWidth = 630/newDescr.Count;
            description2.lineWidth = 630/newDescr.Count;
            description3.lineWidth = 630/newDescr.Count;

            float y = description.transform.localPosition.y;
            // With a main text present the rows start 10 units below its scaled height; otherwise
            // they take its top y of 47.
            if (newText != string.Empty)
            {
                y -= description.relativeSize.y*description.transform.localScale.y + 10;
            }
            description1.transform.localPosition = new Vector2(-315 + description1.lineWidth*0, y);
            description2.transform.localPosition = new Vector2(-315 + description1.lineWidth*1, y);
            description3.transform.localPosition = new Vector2(-315 + description1.lineWidth*2, y);

            if (newDescr.Count >= 1)
            {
                description1.text = newDescr[0].Trim();
            }
            if (newDescr.Count >= 2)
            {
                description2.text = newDescr[1].Trim();
            }
            if (newDescr.Count >= 3)
            {
                description3.text = newDescr[2].Trim();
            }
        }
        ResizePopup();
    }

    private void ResizePopup()
    {
        float descrHeight = 0;
        if (description.text != string.Empty)
        {
            descrHeight = description.relativeSize.y*description.transform.localScale.y + 10;
        }

        float row3Height = 0;
        // The row height is the tallest of the three labels plus 10, whether or not a label got
        // new text.
        row3Height = Mathf.Max(row3Height, description1.relativeSize.y*description1.transform.localScale.y + 10);
        row3Height = Mathf.Max(row3Height, description2.relativeSize.y*description2.transform.localScale.y + 10);
        row3Height = Mathf.Max(row3Height, description3.relativeSize.y*description3.transform.localScale.y + 10);

        float topBottomOffset = 30;
        // Height is 140 plus both measured parts, capped at 580 and at the screen height minus
        // 120, then raised to at least 220, so the minimum wins on a short screen.
        float newDescrHeight = topBottomOffset + 80 + descrHeight + row3Height + topBottomOffset;
        newDescrHeight = Mathf.Min(Mathf.Min(GuiBase.screenHeight - 120, 580), newDescrHeight);
        newDescrHeight = Mathf.Max(220, newDescrHeight);

        float bottomLimit = 270;
        float descrWidth = 729f;

        float clipStart = 0;
        // Example: 50 of text and 60 of rows give a height of 250 and clipStart 135 - 190 / 2 =
        // 40; the panel clips a 630 by 190 area centred at y 40 and the contents shift down by 40
        // to fill it.
        clipStart = bottomLimit/2 - (newDescrHeight - topBottomOffset*2)/2;

        descriptionBack.localScale = new Vector2(descrWidth, newDescrHeight);
        descriptionBack.localPosition = new Vector2(0, 0);

        panelContents.GetComponent<UIPanel>().clipRange = new Vector4(0, clipStart, 630,
            newDescrHeight - topBottomOffset*2);
        panelContents.localPosition = new Vector2(-10, -clipStart);
    }
}
