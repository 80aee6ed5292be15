/*
 * Base for loading screens. It holds the progress slider and labels, refreshes GUI scaling and the
 * fullscreen button sprite when the screen size changes, and shows download progress as a fraction
 * and a localized megabyte text.
 */
using UnityEngine;

public class LoadingCommon : Script
{
	public UISlider Progress;

	public GameObject Loading;

	public GameObject LoadingLabel;

	public GameObject DownloadingLabel;

	internal Transform fullScreenButton;

	public void ResizeScreen(Vector2 newScreenSize, bool isFullscreen)
	{
		GuiBase.UpdateResizeKoef(false);
		SyncFullScreen();
	}

	protected void LoadingCommonManualStart()
	{
		ScreenManager component = GetComponent<ScreenManager>();
		if (component != null)
		{
			// Subclasses call this from their own start. It registers ResizeScreen for size
			// changes, makes sure a UI root exists, then applies the current size once.
			component.onScreenSizeChanged = ResizeScreen;
			GuiBase.CheckOrAddUIRoot();
			component.ResizeScreen();
		}
	}

	internal void SyncFullScreen()
	{
		if (fullScreenButton != null)
		{
			// The sprite offers minimize while fullscreen and maximize otherwise.
			if (Screen.fullScreen)
			{
				fullScreenButton.FindChild("Background").GetComponent<UISprite>().spriteName = "minimize";
			}
			else
			{
				fullScreenButton.FindChild("Background").GetComponent<UISprite>().spriteName = "maximize";
			}
		}
	}

	protected void SetDownloadProgress(long downloaded, long total)
	{
		// For 30 of 60 bytes the slider shows 0.5, and the DownloadedMb format receives both
		// amounts as megabyte strings.
		Progress.sliderValue = (float)downloaded / (float)total;
		string downloaded2 = Utils.ToMb(downloaded);
		string total2 = Utils.ToMb(total);
		DownloadingLabel.GetComponent<UILabel>().text = string.Format(Localization.Localize("DownloadedMb"), downloaded2, total2);
	}
}
