/*
 * Drives the Loader scene. It installs music and project config, then either plays the intro comic
 * or goes straight to loading the main menu, and it wires the small menu's fullscreen and sound
 * buttons. The main menu opens only after every start scene (the instant scenes, MainMenu and
 * Loading) has downloaded. Byte progress is shown on the progress bar and, through OnGUI, as a
 * megabyte label. On the comic path, LoadMainMenu starts either when the comic finishes or when
 * the skip button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoaderUI : LoadingCommon {
	public ProjectConfig ProjectConfig;

	public InitialComix comixPrefab;

	public GameObject PanelCenter;

	public GameObject SkipButton;

	public GameObject SkipStepButton;

	public MusicConfig MusicConfig;

	public Transform SmallMenu;

	private InitialComix comix;

	/// <summary>
	/// Names of the scenes whose bundles must be downloaded before the main menu opens; filled in
	/// Start.
	/// </summary>
	private readonly List<string> startScenes = new List<string>();

	private void Start() {
		foreach (var pair in BuildSetup.InstantScenes) {
			startScenes.Add(pair.Key);
		}
		startScenes.Add("MainMenu");
		startScenes.Add("Loading");

		PrefabLibrary.AddMusic(MusicConfig);
		Music.Play(MusicTrackKind.Initial);
		GlobalSetup.SetProjectConfig(ProjectConfig);
		LoadingCommonManualStart();
		StatisticCollector.GameStart();

		// The comic and menu loading start only in the Loader scene; the small menu is wired in
		// any scene.
		if (Application.loadedLevelName == "Loader") {
			if (comixPrefab != null) {
				ShowComix();
				StartCoroutine(ShowSkipButtonCoroutine());
			} else {
				NGUITools.SetActive(Loading.gameObject, true);
				StartCoroutine(LoadMainMenu());
			}
		}

		fullScreenButton = SmallMenu.FindChild("MaximizeMinimizeButton");
		var soundButton = SmallMenu.FindChild("SoundOnOffButton");

		// Sound counts as on when the stored music volume is above 0. The default is 0.5 when
		// nothing is stored.
		if (PlayerPrefs.GetFloat("MusicVolume", 0.5f) > 0) {
			soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-on";
		} else {
			soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-off";
		}

		UIEventListener.Get(fullScreenButton.gameObject).onClick = a => Utils.ToggleScreen();
		SyncFullScreen();

		// Toggles between muted (music and generic volume 0) and on (music 0.5, generic 1),
		// keeping the stored prefs and the icon in step.
		UIEventListener.Get(soundButton.gameObject).onClick = delegate {
			if (PlayerPrefs.GetFloat("MusicVolume", 0.5f) > 0) {
				Music.SetVolume(0);
				PlayerPrefs.SetFloat("MusicVolume", 0);
				PlayerPrefs.SetFloat("GenericVolume", 0);
				soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-off";
			} else {
				Music.SetVolume(0.5f);
				PlayerPrefs.SetFloat("MusicVolume", 0.5f);
				PlayerPrefs.SetFloat("GenericVolume", 1);
				soundButton.FindChild("Background").GetComponent<UISprite>().spriteName = "sound-on";
			}

		};
	}

	private IEnumerator ShowSkipButtonCoroutine() {
		while (!AssetBundleLoader.IsLoaded("MainMenu")) {
			yield return null;
		}

		// The skip button appears only once the MainMenu bundle reports loaded.
		NGUITools.SetActive(SkipButton.gameObject, true);
	}

	private IEnumerator LoadMainMenu() {
		StartLoading();

		yield return StartCoroutine(WaitForLevel(startScenes));
		// If MainMenu cannot be streamed yet, this waits until it can.
		while (!Application.CanStreamedLevelBeLoaded("MainMenu")) { yield return null; }
		yield return StartCoroutine(LoadSceneWithProgress("MainMenu"));
	}

	/// <summary>
	/// Reached from the skip button and from LoadMainMenu. The comic's Finish is called on each
	/// pass while comix is set.
	/// </summary>
	private void StartLoading() {
		NGUITools.SetActive(SkipStepButton.gameObject, false);
		NGUITools.SetActive(SkipButton.gameObject, false);
		NGUITools.SetActive(Loading.gameObject, true);

		if (comix != null) {
			comix.Finish();
		}
	}

	private void ShowComix() {
		comix = NGUITools.AddChild(GuiBase.PanelCenter, comixPrefab.gameObject).GetComponent<InitialComix>();
		comix.SkipStepButton = SkipStepButton;
		comix.StartComix(() => {
			StartCoroutine(LoadMainMenu());
		});
		UIEventListener.Get(SkipButton).onClick = gameObject => {
			StartLoading();
			StartCoroutine(LoadMainMenu());
		};

		if (SkipStepButton != null) {
			comix.CheckSkipButton();

			UIEventListener.Get(SkipStepButton).onClick = gameObject => {
				comix.SkipComixStep();
			};
		}
	}

	private IEnumerator LoadSceneWithProgress(string scene) {
		NGUITools.SetActive(DownloadingLabel, false);
		NGUITools.SetActive(LoadingLabel, true);

		AsyncOperation async = Application.LoadLevelAsync(scene);
		// The bar follows AsyncOperation.progress until the operation reports done.
		while ((async != null) && !async.isDone) {
			Progress.sliderValue = async.progress;
			yield return null;
		}
	}

	private IEnumerator WaitForLevel(IEnumerable<string> levels) {
		// Holds until AssetBundleLoader.master exists, since the sizes and progress below come
		// from it.
		while (!AssetBundleLoader.master) { yield return null; }
		
		NGUITools.SetActive(DownloadingLabel, true);
		NGUITools.SetActive(LoadingLabel, false);

		// Recomputes totals every frame and leaves only when every scene reports loaded. Progress
		// is shown before the check, so the bar also receives the final totals.
		while (true) {
			bool allOk;
			long totalSize;

			var downloadedBytes = GetDownloadProgress(levels, out allOk, out totalSize);
			SetDownloadProgress(downloadedBytes, totalSize);

			if (allOk) { break; }
			yield return null;
		}
	}

	/// <summary>
	/// Each scene adds its size times its load fraction; for example, a 40 MB scene at 0.25 adds 10
	/// MB. allOk becomes false if any scene is not loaded. With no scenes, it returns 0 bytes and
	/// allOk stays true.
	/// </summary>
	private static long GetDownloadProgress(IEnumerable<string> levels, out bool allOk, out long totalSize) {
		long downloadedBytes = 0;
		allOk = true;
		totalSize = 0;

		foreach (var level in levels) {
			totalSize += AssetBundleLoader.GetSceneSize(level);
			allOk = allOk && AssetBundleLoader.IsLoaded(level);
			downloadedBytes += (long)(AssetBundleLoader.GetProgress(level) * AssetBundleLoader.GetSceneSize(level));
		}
		return downloadedBytes;
	}

	private void OnGUI() {
		if (Application.loadedLevelName == "Loader") {
			// The megabyte label is drawn only until the skip button is active.
			// Session.PrintErrors runs on every GUI pass in the Loader scene.
			if (!SkipButton.gameObject.activeSelf) {
				bool allOk;
				long totalSize;
				var downloadedBytes = GetDownloadProgress(startScenes, out allOk, out totalSize);

				GUILayout.Label(Utils.LocalizeFormat("DownloadedMb", Utils.ToMb(downloadedBytes), Utils.ToMb(totalSize)));
			}
			Session.PrintErrors();
		}
    }
}
