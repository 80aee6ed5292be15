/*
 * Runs the sell dialog for one artifact, so SetArtifact has to run before ShowPopup or a click on
 * the sell button. ShowPopup either opens the dialog or redirects to a "cannot sell" popup. Sell
 * plays 0.5 second tweens and then asks Session.sessionPlayer to sell the artifact. On success it
 * soft-saves, plays the success effects and shows a sold popup that closes this one. On failure it
 * fades the artifact to black, then closes and shows a failure popup. After either outcome the
 * artifact's slot is refreshed.
 */
using UnityEngine;

public class SellPopup : IngamePopup
{
    /// <summary>
    /// Length of all three tweens in Sell, so the sale is attempted half a second after the click.
    /// </summary>
    private const float TimeToSell = 0.5f;

    public UILabel sharpenButtonGoldLabel;
    public UIImageButton sharpenButtonGold;

    public UILabel oldLvlLabel;
    public UILabel newLvlLabel;
    public UILabel breakLabel;

    public UILabel artifactName;
    public UISprite Artifact1;
    public UISprite Artifact2;

    public UISlider progress;
    public UIButton close;

    public ParticleSystem successParticles;
    public GameObject successIcon;

    public UISprite durability;

    public AudioClip processSound;
    public AudioClip successSound;
    public AudioClip failedSound;

    /// <summary>
    /// Captured in SetArtifact and refreshed after each sale attempt; it may be null, which skips
    /// the refresh.
    /// </summary>
    private StandartItemSlot currentSlot;
    private Artifact artifact;

    private ArtifactKind artifactKind;

    /// <summary>
    /// A null item leaves the previously set artifact in place and only logs. The progress slider
    /// is reset to 0 on every call.
    /// </summary>
    internal void SetArtifact(Artifact item)
    {
        if (item != null)
        {
            this.artifact = item;
            currentSlot = artifact.CurrentSlot;
            this.artifactKind = item.ArtifactKind;
            progress.sliderValue = 0;
            UpdateWindow();
        }
        else
        {
            Debug.Log("Set Artifact = null :(");
        }
    }

    private void UpdateWindow()
    {
        Artifact1.spriteName = artifactKind.ToString();
        artifactName.text = Localization.Localize(artifactKind.ToString());
        oldLvlLabel.text = artifact.Level.ToString();
        // This label shows the sell price, not a level.
        newLvlLabel.text = artifact.GetSellPrice().ToString();
        sharpenButtonGoldLabel.text = string.Format(Localization.Localize("SellArtifactForGold"), artifact.GetSellPrice());
    }

    private void Sell()
    {
        // Buttons are disabled before the tweens start. Only the failure path re-enables them; the
        // success path ends with the popup closing instead.
        DisableButtons();

        NGUITools.PlaySound(processSound);

        Artifact2.color = Color.white;

        TweenAlpha tA = TweenAlpha.Begin(durability.gameObject, TimeToSell, 1f);
        // From is forced to 0 after Begin, so each sale replays the fade from transparent even if
        // an earlier attempt left the sprite opaque.
        tA.from = 0;

        TweenAlpha tB = TweenAlpha.Begin(Artifact2.gameObject, TimeToSell, 1f);
        tB.from = 0;

        TweenSliderValue twSV = TweenSliderValue.Begin(progress.gameObject, TimeToSell, 1f);
        twSV.from = 0;

        // The sale itself is decided only when the slider tween ends. Because onFinished is
        // assigned with = rather than +=, each Sell call replaces the previous handler.
        twSV.onFinished = delegate (UITweener a) {
            // A missing session player takes the failure branch, just like a refused sale.
            if (Session.sessionPlayer != null && Session.sessionPlayer.SellArtifact(artifact))
            {
                Session.SoftSave ();
                NGUITools.PlaySound(successSound);
                Debug.Log("Finished! Prodano!");
                NGUITools.SetActive(successIcon, true);
                successIcon.GetComponent<TweenAlpha>().enabled = true;
                successIcon.GetComponent<TweenAlpha>().Reset();
                successIcon.GetComponent<TweenScale>().enabled = true;
                successIcon.GetComponent<TweenScale>().Reset();

                successParticles.gameObject.SetActive(true);
                successParticles.Play();
                successParticles.loop = false;

                // The sold popup waits for the success icon's scale tween to finish, and it
                // receives Close as its action.
                successIcon.GetComponent<TweenScale>().onFinished = delegate(UITweener b)
                {
                    this.ShowSoldPopup(Close);
                };
            }
            else
            {
                NGUITools.PlaySound(failedSound);
                Debug.Log("Finished! Ne vishlo prodatj!");
                // Re-running SetArtifact resets the slider to 0 and rewrites the labels for the
                // unsold artifact.
                SetArtifact(artifact);

                TweenColor twClr = TweenColor.Begin(Artifact2.gameObject, TimeToSell, Color.black);
                twClr.onFinished = delegate(UITweener b)
                {
                    this.Close();
                    GuiBase.ShowArtifactPopup(transform, artifact, null, ArtifactPopup.PopupType.ArtifactSellFailed,
                        Localization.Localize("SellFailed"), Localization.Localize("SellFailedDescr"), "gold-icon");

                    EnableButtons();
                };
            }

            Debug.Log("Current slot:");
            Debug.Log(currentSlot);

            // This runs right after either branch is chosen, without waiting for the nested tweens
            // or popups.
            if (currentSlot != null)
            {
                currentSlot.UpdateArtifact();
            }
        };
    }
    private void ShowSoldPopup(System.Action action)
    {
        GuiBase.ShowArtifactPopup(transform, artifact, action, ArtifactPopup.PopupType.ArtifactSellDone,
            Localization.Localize("SellDone"), string.Format(Localization.Localize("SellDoneDescr"), artifact.GetSellPrice()), "gold-icon");
    }

    protected override void ManualStart()
    {
        UIEventListener.Get(close.gameObject).onClick = delegate (GameObject go)
        {
            this.Close();
        };

        UIEventListener.Get(sharpenButtonGold.gameObject).onClick = delegate (GameObject go)
        {
            this.Sell();
        };
    }

    public void ShowPopup(Transform parentTransform)
    {
        // When the artifact cannot be sold, this dialog hides and a "cannot sell" popup is shown
        // with Close as its action. Otherwise the normal open animation plays.
        if (!artifact.CanSell())
        {
            SlowHide(false);
            GuiBase.ShowArtifactPopup(parentTransform, artifact, Close, ArtifactPopup.PopupType.ArtifactFullyRepaired, 
                Localization.Localize("CannotSell"), Localization.Localize("CannotSellDescr"), "gold-icon");
        } else
        {
            StartAnimation(parentTransform);
        }
    }
}
