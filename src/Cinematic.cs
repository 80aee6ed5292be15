using UnityEngine;

/// <summary>
/// Letterbox bars and skip button shown during scripted dialogue sequences.
/// </summary>
public class Cinematic : MonoBehaviour {

	public GameObject cinematicLineUpPanel;
	public GameObject cinematicLineDownPanel;
	
	private DialogCloudCinematic dialogPanel;
    public UISprite cinematicLineUpSprite;
    public UISprite cinematicLineDownSprite;
    public UIButton cinematicSkipButton;

	public GameObject dialogCloudPanel;
	public DialogCloudCinematic dialogCloudCinematicPrefab;
	
	internal bool cinematicEnabled = false;
	private float cameraH;
	
	bool fadeStarted = false;
	private bool fastForward = false;
	

	void Start () {
        UIEventListener.Get(cinematicSkipButton.gameObject).onClick = SkipCinematics;
		RemoveDialogPanel();
        ResizeLines();
	}

	private void OnDestroy()
	{
		cinematicEnabled = false;
	}

	private void OnDisable()
	{
		cinematicEnabled = false;
	}

	/// <summary>
	/// Restores normal time first if a skip had sped the game up tenfold.
	/// </summary>
	public void RemoveCinematicLines ()
	{
		//No need to fast forward anymore
		if (fastForward)
		{
			Utils.SetTimeScale(1.0f);
			fastForward = false;
		}

		// Fades back in only when a skip started a fade-out.
		if (fadeStarted){
			CameraFade.StartAlphaFade (Color.black, true, 2.0f, 0.0f,Dialogs.SkipCurrentSession);
			fadeStarted = false;
		}
		cinematicEnabled = false;
		NGUITools.SetActive(gameObject, false);
		The.gameLogic.gui.bottomPanel.RemoveCinematicLines ();
	}

    internal void ResizeLines()
    {
      
        if (The.gameLogic != null)
        {
            cameraH = The.gameLogic.gui.bottomPanel.GetBottomPanelHeight();
        }
        else cameraH = 150;

        // The +4 and +2 overshoot so the bar edges don't leave gaps on screen.
        cinematicLineDownSprite.transform.localScale = new Vector2(GuiBase.screenWidth / GuiBase.resizeKoef + 4, cameraH / GuiBase.resizeKoef + 2);
    }

	void RemoveDialogPanel ()
	{
		if (dialogPanel != null)
			dialogPanel.GetComponent<SimpleDialog>().Close ();
	}

	public void AddCinematicLines (bool instant)
	{
		RemoveDialogPanel ();
		cinematicEnabled = true;
		
		float timeToChange = 0.05f;
		
		if (instant){
			// Near-zero duration so instant bars still go through the same tween path.
			timeToChange = 0.001f;
		}
		
		The.gameLogic.gui.bottomPanel.AddCinematicLines (timeToChange);
		
		TweenPosition tween = TweenPosition.Begin(cinematicSkipButton.gameObject, timeToChange, new Vector2(GuiBase.ScreenWidthDiv2/GuiBase.resizeKoef+2, GuiBase.ScreenHeightDiv2/GuiBase.resizeKoef+2));
		// Skip button slides in from 62 units past its resting corner position.
		tween.from = new Vector2(GuiBase.ScreenWidthDiv2 / GuiBase.resizeKoef + 64, GuiBase.ScreenHeightDiv2 / GuiBase.resizeKoef + 64);
		
		NGUITools.SetActive(cinematicSkipButton.gameObject, true);

        // The lower bar starts one bar height below its target, then eases up into view.
        cinematicLineDownPanel.transform.localPosition = new Vector2(0, -GuiBase.ScreenHeightDiv2 / GuiBase.resizeKoef - cameraH);
        NGUITools.SetActive(cinematicLineDownPanel, true);
        TweenPosition.Begin(cinematicLineDownPanel, timeToChange, new Vector2(0, -GuiBase.ScreenHeightDiv2 / GuiBase.resizeKoef)).method = UITweener.Method.EaseOut;
		NGUITools.SetActive(gameObject, true);
	}
	
	void SkipCinematics(GameObject go){
 
		fadeStarted = true;
		// If the level is already won, it finishes at once; otherwise the fade-out finishes first
		// and then the dialogue session is skipped.
		if (The.gameLogic.PreWinCalled && !The.gameLogic.GameEnded)
		{
			FastForward();
			Session.FinishLevel(FinishState.Win);
		}
		else
		{
			CameraFade.StartAlphaFade(Color.black, false, 2.0f, 0.0f, () =>
                                                 	{
														FastForward();
                                                     	Dialogs.SkipCurrentSession();
                                                     }
			);
		}
	}

	private void FastForward()
	{
		fastForward = true;
		// Ten times speed lets remaining scripted events play out quickly; RemoveCinematicLines
		// resets it to 1.
		Utils.SetTimeScale(10f);
	}
	
	/// <summary>
	/// Opens the bars if needed and replaces any existing cloud, so at most one dialog panel
	/// exists.
	/// </summary>
	public DialogCloudCinematic GetDialogPanel ()
	{
		if (!cinematicEnabled){
			AddCinematicLines (false);
		}
		RemoveDialogPanel ();
		
		dialogPanel = NGUITools.AddChild(dialogCloudPanel, dialogCloudCinematicPrefab.gameObject).GetComponent<DialogCloudCinematic>();
		// Starts invisible; the caller is expected to fade it in.
		dialogPanel.GetComponent<UIPanel>().alpha = 0;
		
		return dialogPanel;
	}
}
