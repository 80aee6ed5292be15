/*
 * Drives the loading scene. Start registers prefab configs, sets up screen sizing through the base
 * class, starts loading the scene named in Session.SceneToLoad and, when hints are on, shows a
 * random localized tip. The coroutine first waits for the scene's data, either an asset bundle
 * download counted in bytes or Unity's streamed level progress, and updates the slider and Ping as
 * it goes. It then may wait for a key press or a timer before loading the level asynchronously.
 * Ping gets 0 to 0.45 for the data phase and 0.45 to 0.9 for the async load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Loading : LoadingCommon
{
	public List<PrefabConfig> prefabConfig;

	public Transform LoadingPrefab;

	private long initialProgress;

	private void Start()
	{
		PrefabLibrary.Add(prefabConfig);
		base.LoadingCommonManualStart();

		// A null name only logs a message. An empty string skips loading, but the hint below can
		// still be shown.
		if (Session.SceneToLoad == null)
		{
			Debug.Log("No scene to load!");
		}
		else
		{
			if (!string.IsNullOrEmpty(Session.SceneToLoad))
			{
				StartCoroutine(LoadLevelWithProgress(Session.SceneToLoad));
				// Cleared once the coroutine has the name, so a later read of Session.SceneToLoad
				// finds nothing pending.
				Session.SceneToLoad = string.Empty;
			}
			if (Session.ShowHints)
			{
				UILabel component = GuiBase.PanelTop.transform.FindChild("Tooltip").GetComponent<UILabel>();
				string s = Localization.Localize("tooltipCount");
				int result = 0;
				// tooltipCount holds a localized number N, and the integer Random.Range excludes
				// its upper bound, so N = 5 picks tooltip1 to tooltip5. If it does not parse, the
				// label keeps its text.
				if (int.TryParse(s, out result))
				{
					string text = Localization.Localize("tipOfTheDay") + " " + Localization.Localize("tooltip" + Random.Range(1, result + 1));
					component.text = text;
				}
			}
		}
	}

	public void LoadScene(string scene)
	{
		// Stops any load already running, so two coroutines never drive the slider and
		// LoadLevelAsync at once.
		StopAllCoroutines();
		StartCoroutine(LoadLevelWithProgress(scene));
	}

	private void SetProgress(float progress)
	{
		if (Progress != null)
		{
			// Maps initialProgress..1 onto 0..1. With initialProgress 0, the slider shows progress
			// unchanged.
			Progress.sliderValue = (progress - (float)initialProgress) / (1f - (float)initialProgress);
		}
	}

	private IEnumerator LoadLevelWithProgress(string levelToLoad)
	{
		bool showStreamProgress = true;
		Timer loadingTimer = new Timer(7f);
		if (AssetBundleLoader.Owns(levelToLoad))
		{
			Debug.Log("We own " + levelToLoad);
			showStreamProgress = false;
			NGUITools.SetActive(DownloadingLabel, true);
			NGUITools.SetActive(LoadingLabel, false);
			// Bytes already present are subtracted from both counts, so this download's bar starts
			// at zero. With 40 of 100 present and 70 now, it shows 30 of 60.
			initialProgress = AssetBundleLoader.GetDownloadedProgressPercent(levelToLoad);
			long totalSize = AssetBundleLoader.GetTotalProgressBytes(levelToLoad);
			while (!AssetBundleLoader.IsLoaded(levelToLoad))
			{
				long downloadedBytes = AssetBundleLoader.GetDownloadedProgressPercent(levelToLoad);
				SetDownloadProgress(downloadedBytes - initialProgress, totalSize - initialProgress);
				Ping.SetLoadingProgress((float)(downloadedBytes - initialProgress) / (float)(totalSize - initialProgress) * 0.5f * 0.9f);
				yield return null;
			}
			Session.Log("Loading cached scene " + levelToLoad);
		}
		else
		{
			showStreamProgress = false;
			if (DownloadingLabel != null)
			{
				NGUITools.SetActive(DownloadingLabel, false);
			}
			if (LoadingLabel != null)
			{
				NGUITools.SetActive(LoadingLabel, true);
			}
			float progress;
			// Loops until stream progress is within 0.0001 of 1, which allows for float rounding.
			do
			{
				progress = Application.GetStreamProgressForLevel(levelToLoad);
				SetProgress(progress);
				Ping.SetLoadingProgress(progress * 0.5f * 0.9f);
				yield return null;
			}
			while (progress + 0.0001f < 1f);
			// A fully streamed level may still be unloadable. In that case the error is logged and
			// the main menu loads instead.
			if (!Application.CanStreamedLevelBeLoaded(levelToLoad))
			{
				Session.LogError("Cannot load level " + levelToLoad);
				Application.LoadLevel("MainMenu");
				yield break;
			}
		}
		if (Session.ShowHints && !showStreamProgress)
		{
			SetProgress(1f);
			DownloadingLabel.GetComponent<UILabel>().text = Localization.Localize("pressAnyKey");
			TweenAlpha tweenAlpha = TweenAlpha.Begin(DownloadingLabel.gameObject, 0.5f, 0f);
			tweenAlpha.style = UITweener.Style.PingPong;
			tweenAlpha.from = 1f;
			// Waits for a key press, the end of the timer made at the coroutine's start, or hints
			// being switched off.
			while (Session.ShowHints && !loadingTimer.IsEnded() && !Input.anyKey)
			{
				yield return null;
			}
		}
		AsyncOperation async = Application.LoadLevelAsync(levelToLoad);
		while (async != null && !async.isDone)
		{
			if (showStreamProgress)
			{
				SetProgress(showStreamProgress ? (0.5f + async.progress / 2f) : async.progress);
			}
			Ping.SetLoadingProgress(showStreamProgress ? (async.progress * 0.9f) : ((0.5f + async.progress * 0.5f) * 0.9f));
			yield return null;
		}
	}

	private void OnGUI()
	{
		// Collected session errors are drawn only while the Loading scene is active.
		if (Application.loadedLevelName == "Loading")
		{
			Session.PrintErrors();
		}
	}
}
