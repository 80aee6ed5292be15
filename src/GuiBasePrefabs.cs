/*
 * Holds the NGUI font and panel references that the rest of the GUI reaches through
 * GuiBase.GuiPrefabs, which Awake sets and OnDestroy clears. Awake places the 2D and 3D UI roots
 * far apart and finds the anchored panels under the NGUI camera by name. It then picks where
 * popups are spawned and points the reference fonts at the current language's fonts. ManualUpdate
 * must be called from outside to turn queued session messages into message-box popups.
 */
using UnityEngine;

public class GuiBasePrefabs : MonoBehaviour 
{
    /// <summary>
    /// Reference fonts whose replacement is swapped by UpdateLanguage, so widgets using them change
    /// font without being edited.
    /// </summary>
    public UIFont StandartFontReference;
    public UIFont StandartBoldFontReference;
	public UIFont HeaderFontReference;
	public UIFont ComixFontReference;
	
	// english
    public UIFont EnglishStandartFont;
    public UIFont EnglishStandartBoldFont;
    public UIFont EnglishHeaderFont;
    public UIFont EnglishComixFont;
	
	// chinese
    public UIFont ChineseStandartFont;
    public UIFont ChineseStandartBoldFont;
    public UIFont ChineseHeaderFont;
    public UIFont ChineseComixFont;
	
	// latvian
    public UIFont LatvianStandartFont;
    public UIFont LatvianStandartBoldFont;
    public UIFont LatvianHeaderFont;
    public UIFont LatvianComixFont;
	
	// russian
	public UIFont RussianStandartFont;
    public UIFont RussianStandartBoldFont;
    public UIFont RussianHeaderFont;
    public UIFont RussianComixFont;
	
    public GameObject PanelCenter;
    public GameObject PanelCenterNoResize;
    public GameObject PanelCenter3D;

    public GameObject PopupPanel;
    public GameObject PopupPanelNoResize;

    public GameObject PanelBottomLeft;
    public GameObject PanelBottomRight;
    public GameObject PanelBottom;
    public GameObject AnchorBottom;

    public GameObject PanelTopLeft;
    public GameObject PanelTopRight;
    public GameObject PanelTop;

    public UIRoot uiRoot2D;
    public UIRoot uiRoot3D;

    public Transform MessageBox;
	
    void OnDestroy() 
    {
        GuiBase.GuiPrefabs = null;
    }

    void Awake() 
    {
        GuiBase.GuiPrefabs = this;

        // The parent of the 2D root is reset to unit scale and the two roots are moved to opposite
        // far points, (10000, 10000, 10000) and its negative.
        uiRoot2D.transform.parent.localScale = Vector3.one;
        uiRoot2D.transform.localPosition = new Vector3(10000, 10000, 10000);
        
        if(uiRoot3D != null)
        {
            uiRoot3D.transform.localPosition = new Vector3(-10000, -10000, -10000);

            // With a 3D root present, both popup targets become its PanelCenter3D child, and the
            // null checks further down leave them as set.
            PanelCenter3D = uiRoot3D.transform.Find("PanelCenter3D").gameObject;
            PopupPanel = PanelCenter3D;
            PopupPanelNoResize = PanelCenter3D;
        }
        
        // Every Find below expects this exact hierarchy; a missing name returns null and the
        // following .gameObject or .camera access throws.
        GuiBase.GuiCamera = uiRoot2D.transform.FindChild("NGUICamera").camera;

        Transform Anchors = GuiBase.GuiCamera.transform.Find("Anchors");

        PanelBottomLeft = Anchors.Find("AnchorBottomLeft").Find("PanelBottomLeft").gameObject;
        PanelBottomRight = Anchors.Find("AnchorBottomRight").Find("PanelBottomRight").gameObject;
        AnchorBottom = Anchors.Find("AnchorBottom").gameObject;
        PanelBottom = AnchorBottom.transform.Find("PanelBottom").gameObject;
		
        PanelTopLeft = Anchors.Find("AnchorTopLeft").Find("PanelTopLeft").gameObject;
		PanelTopRight = Anchors.Find("AnchorTopRight").Find("PanelTopRight").gameObject;
		PanelTop = Anchors.Find("AnchorTop").Find("PanelTop").gameObject;
		
        PanelCenter = Anchors.Find("AnchorCenter").Find("PanelCenter").gameObject;
        PanelCenterNoResize = Anchors.Find("AnchorCenter").Find("PanelCenterNoResize").gameObject;

        // Without a 3D root, popup targets fall back to the 2D centre panels unless already
        // assigned in the inspector.
        if (PopupPanel == null)
        {
            PopupPanel = PanelCenter;
        }
        if (PopupPanelNoResize == null)
        {
            PopupPanelNoResize = PanelCenterNoResize;
        }

        UpdateLanguage();
    }

    public void ManualUpdate()
    {
        // messageboxes per update
        foreach(string message in Session.MessageBoxes)
        {
            // Each queued message gets its own MessageBox instance under PopupPanel at z -100 with
            // its Text label filled; the queue is cleared after the loop, so each message appears
            // once.
            Transform messageBoxInstance = NGUITools.AddChild(PopupPanel, MessageBox.gameObject).transform;
            messageBoxInstance.localPosition = new Vector3(0, 0, -100);
            messageBoxInstance.FindChild("Text").GetComponent<UILabel>().text = message;
        }

        Session.MessageBoxes.Clear();
    }

    public void UpdateLanguage()
    {
        // Exact string comparison; any language other than Chinese, Latvian or Russian, including
        // an unrecognised name, gets the English fonts. Call again after the language changes.
        if(Localization.instance.currentLanguage == "Chinese")
        {
            StandartFontReference.replacement = ChineseStandartFont;
            StandartBoldFontReference.replacement = ChineseStandartBoldFont;
            HeaderFontReference.replacement = ChineseHeaderFont;
            ComixFontReference.replacement = ChineseComixFont;
        }
        else
        if(Localization.instance.currentLanguage == "Latvian")
        {
            StandartFontReference.replacement = LatvianStandartFont;
            StandartBoldFontReference.replacement = LatvianStandartBoldFont;
            HeaderFontReference.replacement = LatvianHeaderFont;
            ComixFontReference.replacement = LatvianComixFont;
        }
        else
		if(Localization.instance.currentLanguage == "Russian")
        {
            StandartFontReference.replacement = RussianStandartFont;
            StandartBoldFontReference.replacement = RussianStandartBoldFont;
            HeaderFontReference.replacement = RussianHeaderFont;
            ComixFontReference.replacement = RussianComixFont;
        }
		else
        {
            StandartFontReference.replacement = EnglishStandartFont;
            StandartBoldFontReference.replacement = EnglishStandartBoldFont;
            HeaderFontReference.replacement = EnglishHeaderFont;
            ComixFontReference.replacement = EnglishComixFont;
        }
    }
}
