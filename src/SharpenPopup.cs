/*
 * Runs the sharpen dialog for one artifact, paid in gold or rubies. SetArtifact stores the
 * artifact and computes nextLevel, and it has to run before ShowPopup or Sharpen. UpdateWindow
 * fills the labels, or marks sharpening unavailable when nextLevel did not advance. Sharpen checks
 * funds, plays the progress tweens, then lets Session.sessionPlayer try the upgrade. Success
 * saves, plays effects and shows a "done" popup; failure unequips the artifact, saves, explodes
 * and offers to reopen the dialog. ShowPopup only opens the dialog for an artifact below the
 * maximum level with durability left.
 */
using UnityEngine;

public class SharpenPopup : IngamePopup
{
    /// <summary>
    /// Duration of the gold sharpening tweens; paying in rubies shortens them to 0.5 seconds.
    /// </summary>
    private const float TimeToSharpen = 1.5f;

    public UILabel sharpenButtonGoldLabel;
    public UIImageButton sharpenButtonGold;

    public UILabel sharpenButtonRubyLabel;
    public UIImageButton sharpenButtonRuby;

    public UILabel oldLvlLabel;
    public UILabel oldLvlDescr;
    public UILabel newLvlLabel;
    public UILabel newLvlDescr;
    public UILabel breakLabel;

    public UILabel artifactName;
    public UISprite Artifact1;
    public UISprite Artifact2;

    public UISlider progress;
    public UIButton close;

    public ParticleSystem explosion;
    public ParticleSystem successParticles;
    public GameObject successIcon;

    public AudioClip processSound;
    public AudioClip successSound;
    public AudioClip failedSound;

    private StandartItemSlot currentSlot;
    private Artifact artifact;
    private ArtifactKind artifactKind;
    private ArtifactsConfig artifactsConfig;
    /// <summary>
    /// Equals the current level when the artifact is at or above the maximum, and that equality is
    /// how the code detects "cannot sharpen".
    /// </summary>
    private int nextLevel;

    internal void SetArtifact(Artifact item)
    {
        if (item != null)
        {
            this.artifact = item;
            currentSlot = artifact.CurrentSlot;
            this.artifactKind = item.ArtifactKind;
            this.artifactsConfig = item.Config;

            nextLevel = (int)artifact.Level + 1;
            // With a maximum of 10: level 9 gives 10. Level 10 gives 11, which is clamped to
            // Max(10, 10) = 10. Level 12 gives Max(12, 10) = 12.
            if (nextLevel > artifactsConfig.MaxArtifactLevel)
            {
                nextLevel = System.Math.Max((int)artifact.Level, artifactsConfig.MaxArtifactLevel);
            }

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
        Artifact2.spriteName = artifactKind.ToString();
        artifactName.text = Localization.Localize(artifactKind.ToString());
        oldLvlLabel.text = artifact.Level.ToString();
        newLvlLabel.text = nextLevel.ToString();
        
        // The current-level and next-level descriptions come from the same ArtifactsSetup entry,
        // evaluated at two levels.
        oldLvlDescr.text = ArtifactsSetup.Artifacts[artifactKind].ArtifactDescription(artifact.ArtifactKind, (int)artifact.Level);
        newLvlDescr.text = ArtifactsSetup.Artifacts[artifactKind].ArtifactDescription(artifact.ArtifactKind, nextLevel);

        if (nextLevel > (int)artifact.Level)
        {
            // The gold cost is looked up by the current level, and the ruby price is converted
            // from that same gold cost.
            sharpenButtonGoldLabel.text = string.Format(Localization.Localize("SharpenForGold"), artifactsConfig.UpgradeCostGold.GetValue((int)artifact.Level));
            NGUITools.SetActive(sharpenButtonRuby.gameObject, true);
            int sharpenRubyCost = IntegrationService.GetGoldCostInRubies((int)artifactsConfig.UpgradeCostGold.GetValue((int)artifact.Level));
            sharpenButtonRubyLabel.text = string.Format(Localization.Localize("SharpenForRuby"), sharpenRubyCost);
            // The probability is scaled to a percentage, so 0.35 is shown as 35.
            breakLabel.text = string.Format(Localization.Localize("SharpenSuccessProbability"), artifact.GetUpgradeProbability() * 100);
        } else
        {
            // A full slider and a hidden ruby button mark the maxed state.
            progress.sliderValue = 1;
            sharpenButtonGoldLabel.text = Localization.Localize("SharpenUnavailable");
            NGUITools.SetActive(sharpenButtonRuby.gameObject, false);
            breakLabel.text = Localization.Localize("SharpenUnavailableDescr");
        }
    }

    private void Sharpen(bool forRubies = false)
    {
        if(artifact != null)
        {
            // A level that cannot advance shows the max popup and hides the dialog before any cost
            // is checked.
            if(nextLevel <= (int)artifact.Level)
            {
                SlowHide(false);
                ShowMaxPopup(Close);
                return;
            }
        }

        int upgradeCost;
        
        if (forRubies)
        {
            upgradeCost = IntegrationService.GetGoldCostInRubies(artifact.GetUpgradeCost());
            if (!Session.IntegrationService.Fits(WealthType.RUBIES, upgradeCost))
            {
                // Not enough rubies opens the payment window and stops, so nothing else happens.
                GuiBase.OpenPaymentWindow(transform, null);
                return;
            }
        }
        else
        {
            upgradeCost = artifact.GetUpgradeCost();
            if (!Session.sessionPlayer.EnoughGold(upgradeCost))
            {
                // Not enough gold opens the gold payment window. Its callback replays this
                // dialog's opening animation; it does not sharpen.
                GuiBase.OpenGoldPaymentWindow(transform, upgradeCost, "YouNeedMoreGoldDescr2",
                    delegate ()
                    {
                        StartAnimation(transform);
                    }, null);
                return;
            }
        }

        DisableButtons();

        NGUITools.PlaySound(processSound);

        Artifact2.color = Color.white;

        float duration = TimeToSharpen;
        
        if (forRubies)
        {
            duration = 0.5f;
        }

        // Both tweens start from 0 so every attempt replays from empty.
        TweenAlpha tA = TweenAlpha.Begin(Artifact2.gameObject, duration, 1f);
        tA.from = 0;

        TweenSliderValue twSV = TweenSliderValue.Begin(progress.gameObject, duration, 1f);
        twSV.from = 0;

        twSV.onFinished = delegate(UITweener a) {
            // The chosen currency is passed along, and this call alone decides success or failure.
            if (Session.sessionPlayer.TryToUpgradeArtifact(artifact, forRubies))
            {
                Session.SaveToServer ();

                NGUITools.PlaySound(successSound);

                NGUITools.SetActive(successIcon, true);
                successIcon.GetComponent<TweenAlpha>().enabled = true;
                successIcon.GetComponent<TweenAlpha>().Reset();
                successIcon.GetComponent<TweenScale>().enabled = true;
                successIcon.GetComponent<TweenScale>().Reset();

                successParticles.gameObject.SetActive(true);
                successParticles.Play();
                successParticles.loop = false;

                successIcon.GetComponent<TweenScale>().onFinished = delegate (UITweener b) {
                    // The done popup's action re-reads the artifact to show its new level. If the
                    // artifact has now reached the maximum, it follows up with the max popup,
                    // which closes this dialog.
                    GuiBase.ShowArtifactPopup(transform, artifact, delegate ()
                    {
                        SetArtifact(artifact);
                        if ((int)artifact.Level >= artifactsConfig.MaxArtifactLevel)
                        {
                            ShowMaxPopup(Close);
                        }
                    }, ArtifactPopup.PopupType.ArtifactSharpenDone, 
                        Localization.Localize("SharpenDone"), Localization.Localize("SharpenDoneDescr"), "sharpen-orange");

                    // At the maximum the dialog hides; otherwise the buttons come back for another
                    // attempt.
                    if ((int)artifact.Level >= artifactsConfig.MaxArtifactLevel)
                    {
                        SlowHide(false);
                    } else
                    {
                        EnableButtons();
                    }
                };
            }
            else
            {
                // The artifact is unequipped before the save, so the saved state includes the
                // unequip.
                EquipmentScreen.UnequipArtifact(artifact);
                Session.SaveToServer();

                NGUITools.PlaySound(failedSound);
                SetArtifact(artifact);

                explosion.gameObject.SetActive(true);
                explosion.Play();
                explosion.loop = false;

                TweenColor twClr = TweenColor.Begin(Artifact2.gameObject, 0.5f, Color.black);
                twClr.onFinished = delegate(UITweener b)
                {                
                    // The failed popup gets Close as its action, plus a callback that reopens the
                    // sharpen dialog for the same artifact with the same onClose.
                    GuiBase.ShowArtifactPopup(transform, artifact, Close, ArtifactPopup.PopupType.ArtifactSharpenFailed,
                         Localization.Localize("SharpenFailed"), Localization.Localize("SharpenFailedDescr"), "sharpen-blue", true,
                         false, () => GuiBase.ShowSharpenPopup(null, artifact, onClose));

                    EnableButtons ();
                };
            }

            // Runs right after either branch is chosen, without waiting for the nested tweens or
            // popups.
            if (currentSlot != null)
            {
                currentSlot.UpdateArtifact();
            }
        };
    }

    private void ShowMaxPopup(System.Action action)
    {
        GuiBase.ShowArtifactPopup(transform, artifact, action, ArtifactPopup.PopupType.ArtifactSellFailed, 
            Localization.Localize("SharpenMax"), Localization.Localize("SharpenMaxDescr"), "sharpen-orange");
    }

    protected override void ManualStart()
    {
        UIEventListener.Get(close.gameObject).onClick = delegate (GameObject a)
        {
            this.Close();
        };

        UIEventListener.Get(sharpenButtonGold.gameObject).onClick = delegate (GameObject a)
        {
            this.Sharpen();
        };

        UIEventListener.Get(sharpenButtonRuby.gameObject).onClick = delegate (GameObject a)
        {
            this.Sharpen(true);
        };
    }
    
    public void ShowPopup(Transform parentTransform)
    {
        // An artifact at the maximum gets the max-level popup instead. An artifact with zero
        // durability gets the repair popup, whose callback reopens this dialog.
        if ((int)artifact.Level < artifactsConfig.MaxArtifactLevel)
        {
            if (artifact.Durability > 0)
            {
                StartAnimation(parentTransform);
            }
            else
            {
                Close();
                GuiBase.ShowArtifactPopup(parentTransform, artifact, null, ArtifactPopup.PopupType.ArtifactSharpenRepair, 
                    Localization.Localize("SharpenRepair"), Localization.Localize("SharpenRepairDescr"), "sharpen-blue", true,
                    false, () => GuiBase.ShowSharpenPopup(null, artifact, onClose));
            }
        }
        else
        {
            Close();
            GuiBase.ShowArtifactPopup(parentTransform, artifact, Close, ArtifactPopup.PopupType.ArtifactSharpenMaxLevel,
                Localization.Localize("SharpenMax"), Localization.Localize("SharpenMaxDescr"), "sharpen-orange");
        }
    }

}
