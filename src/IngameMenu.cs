/*
 * In-game menu popup that loads saved quality, volume and shortcut settings into its widgets when
 * it starts. It also wires the quit, restart, shortcuts and fullscreen click handlers. The slider
 * callbacks read UISlider.current and write each change back to PlayerPrefs. For quality, the
 * lowest slider position means autodetect, and each higher step selects an allowed level.
 */
using UnityEngine;
using System.Linq;
using System;

public class IngameMenu : IngamePopup
{
	public UIButton RestartButton;
	public UIButton QuitButton;
	public UICheckbox ShortcutsCheckbox;
	public UICheckbox FullscreenCheckbox;
	public UISlider volume;
	public UISlider genericVolume;
	public UISlider Quality;
	public UILabel QualityLabel;

	string[] localizedQualityNames;
	bool autodetectQuality;
	int selectedQualityLevel;

	protected override void ManualStart()
	{
		localizedQualityNames = QualityDetection.GetAllowedQualityLevels ().Select(x => Localization.Localize(x.ToString())).ToArray();
		autodetectQuality = QualityDetection.IsAutodetectQuality();
		selectedQualityLevel = PlayerPrefs.GetInt("SelectedQualityLevel", (int)QualityDetection.DetectQuality());

		// Level i of N maps to (i+1)/N, so slider value 0 is kept for autodetect; for example,
		// level 0 of 3 gives 1/3.
		Quality.sliderValue = (selectedQualityLevel + 1f) / localizedQualityNames.Count();
		QualityLabel.text = string.Format(Localization.Localize("QualityName"), localizedQualityNames[selectedQualityLevel]);
		persistent = true;

		volume.sliderValue = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
		genericVolume.sliderValue = PlayerPrefs.GetFloat("GenericVolume", 1f);

		transform.localPosition = new Vector3(0, 0, -40);

		if (The.gameLogic.gui.ShowShortcuts)
		{
			ShortcutsCheckbox.startsChecked = true;
		}

		// Quit closes the menu, records a loss and loads "MainMenu" with a delay argument of 3.
		// Restart does the same steps but loads no scene.
		UIEventListener.Get(QuitButton.gameObject).onClick = delegate
		{
			Debug.Log("Quit button!");
			Close();
			The.gameLogic.OnQuit();
			Session.FinishLevel(FinishState.Lose);
			The.gameLogic.LoadSceneDelayed("MainMenu", 3);
		};
		
		UIEventListener.Get(RestartButton.gameObject).onClick = delegate
		{
			Close();
			The.gameLogic.OnQuit();
			Session.FinishLevel(FinishState.Lose);
		};

		UIEventListener.Get(ShortcutsCheckbox.gameObject).onClick = delegate
		{
			// Hiding also deactivates every object tagged "ShortCut"; showing re-enables nothing
			// here.
			The.gameLogic.gui.ShowShortcuts = !The.gameLogic.gui.ShowShortcuts;
			if (The.gameLogic.gui.ShowShortcuts)
			{
				Debug.Log("showing shortcuts!");
			}
			else
			{
				Debug.Log("Hiding shortcuts!");
				foreach (GameObject shortcut in GameObject.FindGameObjectsWithTag("ShortCut"))
				{
					shortcut.SetActive(false);
				}
			}
		};

		UIEventListener.Get(FullscreenCheckbox.gameObject).onClick = delegate
		{
			Utils.ToggleScreen();
		};

		SyncFullScreen();
	}

	
	void OnVolumeChange()
	{
		// UISlider.current refers to the slider that triggered the callback, so these handlers
		// only work when called from a slider event.
		Music.SetVolume (UISlider.current.sliderValue);
		PlayerPrefs.SetFloat ("MusicVolume", UISlider.current.sliderValue);
	}

	void OnGenericVolumeChange()
	{
		AudioListener.volume = UISlider.current.sliderValue;
		PlayerPrefs.SetFloat ("GenericVolume", UISlider.current.sliderValue);
		NGUITools.soundVolume = UISlider.current.sliderValue;
	}


	void OnQualityChange()
	{
		// The cast truncates toward zero, so only a slider value of exactly 0 gives -1. For
		// example, with 3 levels, 0.2 gives 3*0.2-1 = -0.4, which truncates to 0, meaning level 0
		// rather than autodetect.
		selectedQualityLevel = (int)(localizedQualityNames.Count () * UISlider.current.sliderValue - 1f);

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
		// Save flushes both keys right away instead of waiting for PlayerPrefs to be written at
		// shutdown.
		PlayerPrefs.Save();

		if (autodetectQuality)
			QualityLabel.text = string.Format(Localization.Localize("QualityName"), Localization.Localize("AutodetectQuality"));
		else
			QualityLabel.text = string.Format (Localization.Localize ("QualityName"), localizedQualityNames [selectedQualityLevel]);

		// The level is read back from PlayerPrefs around AutoChooseQualityLevel, so the field ends
		// up holding whatever is stored after that call.
		selectedQualityLevel = PlayerPrefs.GetInt("SelectedQualityLevel", (int)QualityDetection.DetectQuality());
		QualityDetection.AutoChooseQualityLevel();
		selectedQualityLevel = PlayerPrefs.GetInt("SelectedQualityLevel", (int)QualityDetection.DetectQuality());
	}

	public void SyncFullScreen()
	{
		// Both startsChecked and isChecked are set, so the checkbox shows the current screen mode
		// now and when it is next initialised.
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
