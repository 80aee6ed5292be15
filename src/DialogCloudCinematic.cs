/*
 * Shows a dialog line in the cinematic panel. Configure activates and fades in the panel, slides
 * in the next button, and fills in the text and the speaker's face. It then starts the
 * SimpleDialog on this object with the timeout doubled. Clicking the next area presses that
 * dialog's default button.
 */
using UnityEngine;

public class DialogCloudCinematic : Script
{
    public UILabel dialogLabel;
    public UITexture dialogFaceTexture;
    private Monster speaker;
    public UIButton nextDialog;
    public GameObject nextDialogButton;

    internal SimpleDialog simpleDialog;

    public void SetSpeaker(Monster monster, Texture2D face)
    {
        speaker = monster;
        if (face==null)
        {
            // With no explicit face, a texture named after the lowercased monster kind is looked
            // up. It is applied only if found.
            face = PrefabLibrary.GetFace(speaker.MonsterKind.ToString().ToLower() + "-monster-icon300");
        }
        if (face != null)
        {
            dialogFaceTexture.mainTexture = face;
        }
    }
    
    public SimpleDialog Configure(DialogConfig config)
    {
        NGUITools.SetActive(this.gameObject, true);

        TweenPosition.Begin(nextDialogButton.gameObject, 0.2f, new Vector2(GuiBase.screenWidth/GuiBase.resizeKoef+ 2, -2f)).from = new Vector2(GuiBase.screenWidth/GuiBase.resizeKoef + 64, -64f);
        // The click area spans the screen width and the bottom panel's height in UI units. Its
        // centre is set to half its size, so it extends right and up from the local origin.
        nextDialog.GetComponent<BoxCollider>().size = new Vector3(GuiBase.screenWidth / GuiBase.resizeKoef, The.gameLogic.gui.bottomPanel.GetBottomPanelHeight() / GuiBase.resizeKoef);
        nextDialog.GetComponent<BoxCollider>().center = new Vector3(nextDialog.GetComponent<BoxCollider>().size.x/2, nextDialog.GetComponent<BoxCollider>().size.y / 2) ;

       dialogLabel.text = Localization.Localize(config.Text);
        SetSpeaker(config.Speaker, config.Icon);

        TweenAlpha.Begin(gameObject, 0.2f, 1f).from = 0f;
        simpleDialog = GetComponent<SimpleDialog>();
        // This also changes the caller's config object: a timeout of 10 becomes 20.
        config.Timeout *= 2;
        simpleDialog.ManualStart(config);
        simpleDialog.destroy = true;

        UIEventListener.Get(nextDialog.gameObject).onClick = delegate(GameObject a)
        {
            if (simpleDialog != null)
            {
                simpleDialog.DefaultButtonClick();
            }
        };
        
        return simpleDialog;
    }

    
}
