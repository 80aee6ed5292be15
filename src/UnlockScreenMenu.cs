/*
 * Drives an in-game settings popup with music and overall volume sliders, a quality slider, a
 * fullscreen checkbox and a quit button. ManualStart fills the controls from PlayerPrefs and
 * QualityDetection and wires the clicks; the slider handlers read UISlider.current, so they act on
 * whichever slider raised the change, and store the new value in PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;

public class UnlockScreenMenu : IngamePopup
{
    public UIButton QuitButton;
	public UICheckbox FullscreenCheckbox;

	public UISlider volume;
    public UISlider genericVolume;
    public UISlider Quality;
    public UILabel QualityLabel;

    private bool ingameMenuOpened;
    private string[] localizedQualityNames;
    private bool autodetectQuality;
    private int selectedQualityLevel;
	protected override void ManualStart()
	{
        // The slider has one step per allowed quality level plus one; the lowest position stands for
        // autodetect.
        localizedQualityNames = QualityDetection.GetAllowedQualityLevels().Select(x => Localization.Localize(x.ToString())).ToArray();
        autodetectQuality = QualityDetection.IsAutodetectQuality();
        selectedQualityLevel = PlayerPrefs.GetInt("SelectedQualityLevel", (int)QualityDetection.DetectQuality());
        // With three allowed levels the slider has four positions, 0, 1/3, 2/3 and 1, and a saved
        // level of 1 is placed at (1 + 1) / 3 = 2/3.
        Quality.numberOfSteps = localizedQualityNames.Count() + 1;
        Quality.sliderValue = (selectedQualityLevel + 1) * 1f / localizedQualityNames.Count();
        QualityLabel.text = string.Format(Localization.Localize("QualityName"), localizedQualityNames[selectedQualityLevel]);
	    persistent = true;
	    volume.sliderValue = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
        genericVolume.sliderValue = PlayerPrefs.GetFloat("GenericVolume", 1f);
		transform.localPosition = new Vector3(0, 0, -40);

		// The click only opens the confirmation popup; its confirm callback saves progress first
		// and then loads MainMenu.
		UIEventListener.Get(QuitButton.gameObject).onClick = a => GuiBase.ConfirmPopup(transform, Localization.Localize("AreYouSureExitMainMenuDescr"), Localization.Localize("AreYouSureExitButton"),
		                                                                               () =>
		                                                                               {
                                                                                           Session.SaveProgressToServerIfNeeded();
                                                                                           Session.LoadScene("MainMenu", false);
                                                                                       });
		UIEventListener.Get(FullscreenCheckbox.gameObject).onClick = a => Utils.ToggleScreen();
		SyncFullScreen();
	}

    void OnVolumeChange()
    {
        Music.SetVolume(UISlider.current.sliderValue);
        PlayerPrefs.SetFloat("MusicVolume",UISlider.current.sliderValue);
    }
    void OnGenericVolumeChange()
    {
        AudioListener.volume = UISlider.current.sliderValue;
        PlayerPrefs.SetFloat("GenericVolume",UISlider.current.sliderValue);
        NGUITools.soundVolume = UISlider.current.sliderValue;
    }

    void OnQualityChange()
    {
        // Inverts the mapping from ManualStart: with three levels, position 0 gives -1, meaning
        // autodetect with level 0 stored; 1/3 gives 0 and 1 gives 2. The cast cuts toward zero, so
        // a product slightly under 1 still yields 0.
        selectedQualityLevel = (int)(localizedQualityNames.Count() * UISlider.current.sliderValue - 1);
        if (selectedQualityLevel < 0)
        {
            autodetectQuality = true;
            selectedQualityLevel = 0;
        }
        else
        {
            autodetectQuality = false;
        }
        PlayerPrefs.SetInt("AutodetectQuality", autodetectQuality ? 1 : 0);
        PlayerPrefs.SetInt("SelectedQualityLevel", selectedQualityLevel);
        PlayerPrefs.Save();
        if (autodetectQuality)
            QualityLabel.text = string.Format(Localization.Localize("QualityName"), Localization.Localize("AutodetectQuality"));
        else
            QualityLabel.text = string.Format(Localization.Localize("QualityName"), localizedQualityNames[selectedQualityLevel]);
        // The field is read back from PlayerPrefs around QualityDetection.AutoChooseQualityLevel,
        // so it holds whatever level is stored once that call returns.
        selectedQualityLevel = PlayerPrefs.GetInt("SelectedQualityLevel", (int)QualityDetection.DetectQuality());
        QualityDetection.AutoChooseQualityLevel();
        selectedQualityLevel = PlayerPrefs.GetInt("SelectedQualityLevel", (int)QualityDetection.DetectQuality());
    }

	public void SyncFullScreen()
	{
		// Both the start state and the current state of the checkbox follow Screen.fullScreen, so
		// calling this after a toggle brings the box in line with the screen mode.
		if (Screen.fullScreen)
		{
			FullscreenCheckbox.startsChecked = true;
			FullscreenCheckbox.isChecked = true;
		}
		else
		{
			FullscreenCheckbox.startsChecked = false;
			FullscreenCheckbox.isChecked = false;
		}
	}
}
