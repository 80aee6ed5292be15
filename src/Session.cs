/*
 * Holds the game's session state in static fields and drives level flow: it picks the next
 * campaign or endless level, sends every scene except the main menu through a "Loading" scene, and
 * handles the end of a level according to GameType. Finishing a level ends the game logic, updates
 * the player and statistics, saves, then shows a victory or defeat screen, restarts, or moves to
 * another scene. Saving always goes through the one lazily loaded Save object and raises the
 * integration service's online-save flag. Logging helpers keep a short list of recent messages for
 * on-screen display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

internal static class Session
{
    public static Race clientRace;
    public static string clientPlayerName;
    public static Race serverRace;
    public static string serverPlayerName;
    public static IntegrationService IntegrationService;
    public static string SceneToLoad;

    public static LevelConfig CurrentLevel;
    public static NetworkPlayer clientNetworkPlayer;
    public static NetworkPlayer serverNetworkPlayer;
    public static SessionPlayer sessionPlayer;
    public static SessionPlayer Save;

    public static bool UseLobby;
    public static LobbyGameInfo lobbyGameInfo;
    public static DifficultyLevel SelectedDifficultyLevel;
    public static bool ShowHints;
    public static bool LuckyRandom;
    public static LobbyStatus QuickPlayLobbyStatus;
    public static GameType GameType = GameType.None;
    public static MultiplayerKind MultiplayerKind = MultiplayerKind.None;
    public static List<ErrorWithKind> errors = new List<ErrorWithKind>();
    public static List<string> MessageBoxes = new List<string>();
    public static Language CurrentLanguage = Language.English;
    public static DefeatMode RessurectMode = DefeatMode.None;

    public static CampaignConfig CurrentCampaignConfig
    {
        // Recomputed on every read, so it follows any change to sessionPlayer or its
        // CurrentCampaign; it is null while no player is set.
        get { return sessionPlayer == null ? null : CampaignSetup.Campaigns[sessionPlayer.CurrentCampaign]; }
    }

    public static void LoadGameLevel()
    {
        // With no level chosen, the final screen is shown only when every level is done and it was
        // not shown yet; otherwise the error is logged and the main menu loads directly.
        if (CurrentLevel == null)
        {
            if (Session.sessionPlayer != null && !Session.sessionPlayer.WasFinalScreenShowed() && Session.sessionPlayer.AllLevelsCompleted())
            {
                Session.ShowFinalScreen();
            }
            else
            {
                Debug.LogError("Current level = null");
                Application.LoadLevel("MainMenu");
            }
        }
        else
        {
            LoadScene(CurrentLevel.Scene, true);
        }
    }

    public static void LoadLevel(string levelName)
    {
        // FirstOrDefault yields null for an unknown name, and the overload below reads IntroScene
        // from it, so the name must exist in the current campaign's Levels.
        LoadLevel(CurrentCampaignConfig.Levels.FirstOrDefault(x => x.Name == levelName));
    }

    public static void LoadLevel(LevelConfig level)
    {
        CurrentLevel = level;
        // CurrentLevel is set first, so the intro scene, or LoadGameLevel when there is none, can
        // use it.
        if (string.IsNullOrEmpty(CurrentLevel.IntroScene))
        {
            LoadGameLevel();
        }
        else
        {
            LoadScene(CurrentLevel.IntroScene);
        }
    }

    public static LevelConfig GetNextEndlessLevel()
    {
        int endlessIndex = sessionPlayer.GetNextEndlessLevel();
        // endlessIndex is treated as 1-based and cycles through the templates: with 3 templates,
        // indexes 1 and 4 both give template 0 and 5 gives template 1. An index of 0 would produce
        // -1 here, since C# remainder keeps the sign.
        LevelConfig templateLevel = CurrentCampaignConfig.EndlessLevel[(endlessIndex - 1) % CurrentCampaignConfig.EndlessLevel.Count];


        LevelConfig nextEndlessLevel = templateLevel;
        nextEndlessLevel.Campaign = CurrentCampaignConfig.Campaign;
        nextEndlessLevel.EndlessIndex = endlessIndex;
        // Endless levels are numbered after the regular ones: with 10 campaign levels, endless
        // index 3 gets Index 13.
        nextEndlessLevel.Index = nextEndlessLevel.EndlessIndex + CurrentCampaignConfig.Levels.Count;
        // The index is zero-padded to three digits, so endless index 7 gives "<campaign> Endless
        // 007".
        nextEndlessLevel.Name = string.Format("{0} Endless {1:000}", CurrentCampaignConfig.Campaign, nextEndlessLevel.EndlessIndex);

        return nextEndlessLevel;
    }

    public static void ChooseEndlessLevel()
    {
        CurrentLevel = GetNextEndlessLevel();
    }

    public static void LoadNextUnlockedLevel()
    {
        // Any pending online save is sent before the next level is picked.
        SaveProgressToServerIfNeeded();
        Session.CurrentLevel = Session.sessionPlayer.DetectNextUnlockedLevel();
        // A null result means no regular level is unlocked.
        if (Session.CurrentLevel == null)
        {
            if (Session.CurrentCampaignConfig.IsEndlessEnabled())
            {
                ChooseEndlessLevel();
            }
            else
            {
                // Without endless mode, the campaign counts as finished only if at least one level
                // was completed. Otherwise nothing can be chosen and an exception is thrown.
                if (Session.sessionPlayer.GetCompletedLevelsCount(Session.sessionPlayer.CurrentCampaign) > 0)
                {
                    Session.sessionPlayer.CompleteCurrentCampaign();
                    Session.ShowFinalComix();
                    return;
                }
                throw new Exception("Cannot choose next level");
            }
        }
        // The chosen level, which may be an endless one, goes to the difficulty selector.
        GuiBase.ShowDifficultySelector(null, CurrentLevel, false);
    }

    public static void FinishLevel(FinishState finishState)
    {
        // Both guards return before any state changes, so a hacked game or a second call for the
        // same game never saves or records statistics.
        if (GameLogic.WasHacked)
        {
            Debug.LogError("Cannot finish level when hacking detected");
            return;
        }
        if (The.gameLogic.GameEnded)
        {
            UnityEngine.Debug.LogError("Duplicate FinishLevel " + finishState + " call");
            return;
        }
        The.gameLogic.gui.TutorialAnimateObject(false, Vector3.zero, null, default (Vector2), false);
        The.gameLogic.EndGame();
        Session.sessionPlayer.OnFinishLevel();
        StatisticCollector.FinishLevel(finishState, The.gameLogic.GetGameDuration());
        switch (GameType)
        {
            case GameType.Campaign:
                switch (finishState)
                {
                    case FinishState.Win:
                        {
                            Session.SessionWin();
                            // A win saves with backups allowed; a loss saves with backups
                            // disallowed.
                            SaveToServer(false, true, true);
                            break;
                        }
                    case FinishState.Lose:
                        Music.Play(MusicTrackKind.Loser, false);
                        if (IntegrationService != null)
                        {
                            IntegrationService.UpdateLastLevel(CurrentLevel.Index, CurrentCampaignConfig.Campaign, false);
                        }
                        SaveToServer(false, true, false);
                        break;
                }
                // Once every level is done, the final comic takes precedence over the result
                // screen, and this happens only the first time.
                if (!Session.sessionPlayer.WasFinalScreenShowed() && Session.sessionPlayer.AllLevelsCompleted())
                {
                    Session.ShowFinalComix();
                }
                else
                {
                    Debug.Log(finishState);
                    if (finishState == FinishState.Lose)
                    {
                        Debug.Log("C");
                        // On a loss, HeroDeath leaves for the upgrade screen and Restart reloads
                        // the current level. Any other mode does nothing here. Either way, the
                        // result screen below is still requested.
                        switch (Session.RessurectMode)
                        {
                            case DefeatMode.HeroDeath:
                                {
                                    Debug.Log("A");
                                    The.gameLogic.OnQuit();
                                    Session.LoadScene("UpgradeScreen");
                                    break;
                                }
                            case DefeatMode.Restart:
                                {
                                    Debug.Log("B");
                                    The.gameLogic.OnQuit();
                                    Session.LoadGameLevel();
                                    break;
                                }
                        }
                    }
                    // The flags passed to the result screen depend on whether the upgrade screen
                    // is available.
                    if (Session.sessionPlayer.CanShowUpgradeScreen())
                    {
                        The.gameLogic.gui.ShowVictoryOrDefeat(finishState, true, false, true);
                    }
                    else
                    {
                        The.gameLogic.gui.ShowVictoryOrDefeat(finishState, false, true, true);
                    }
                }
                break;
            case GameType.Dev:
            case GameType.Skirmish:
            case GameType.Network:
            case GameType.AfterNetwork:
                if (IntegrationService != null)
                {
                    // A disconnect is reported the same way as a win.
                    IntegrationService.FinishMultiplayerGame(finishState == FinishState.Win || finishState == FinishState.Disconnected);
                }
                The.gameLogic.gui.ShowVictoryOrDefeat(finishState, false, true, false);
                break;
            // Any other GameType, including None, throws before the statistics are flushed.
            default:
                throw new Exception("Unknown GameType " + GameType);
        }
        StatisticCollector.Flush();
    }

    public static void SessionWin()
    {
        Music.Play(MusicTrackKind.Winner, false);
        Session.sessionPlayer.WinLevel();
    }

    public static void ShowFinalComix()
    {
        // CurrentLevel is cleared so a later LoadGameLevel takes its no-level branch.
        CurrentLevel = null;
        if (CurrentCampaignConfig.OutroScene != null)
        {
            Session.LoadScene(CurrentCampaignConfig.OutroScene);
        }
        else
        {
            Session.ShowFinalScreen();
        }
    }

    public static void ShowFinalScreen()
    {
        // The final screen is marked as shown for this campaign and saved before the scene loads,
        // so the checks above will not offer it again.
        Session.sessionPlayer.FinalScreenShowed[CurrentCampaignConfig.Campaign] = 1;
        SaveToServer(false, true, true);
        Session.LoadScene("FinalScreen");
    }

    public static void LoadScene(string scene, bool showHints = false)
    {
        // Only the main menu loads directly. Every other target is stored with its hint flag in
        // static fields, and the "Loading" scene is opened instead.
        if (scene == "MainMenu")
        {
            Application.LoadLevel(scene);
        }
        else
        {
            Session.SceneToLoad = scene;
            Session.ShowHints = showHints;
            Application.LoadLevel("Loading");
        }
    }

    private static void AddError(string s, ErrorKind kind)
    {
        // Trimming runs before the add, so the list can briefly hold 11 entries.
        while (errors.Count > 10)
        {
            errors.RemoveAt(0);
        }
        // Only the last entry is compared, and its kind is ignored. Repeating the message just
        // logged, even at another level, adds nothing, but an interleaved message lets it be added
        // again.
        if (errors.Count == 0 || errors.Last().Message != s)
            errors.Add(new ErrorWithKind { Message = s, ErrorKind = kind });
    }

    /// <summary>
    /// Every log level is kept in errors; PrintErrors decides what is displayed.
    /// </summary>
    public static void LogError(string s)
    {
        AddError(s, ErrorKind.Error);
        UnityEngine.Debug.LogError(s);
    }

    public static void Log(string s)
    {
        AddError(s, ErrorKind.Debug);
        UnityEngine.Debug.Log(s);
    }

    public static void LogWarning(string s)
    {
        AddError(s, ErrorKind.Warning);
        UnityEngine.Debug.LogWarning(s);
    }

    public static void ShowMessageBox(string s)
    {
        LogWarning(s);
        MessageBoxes.Add(s);
    }

    public static void LogFatal(string s)
    {
        AddError(s, ErrorKind.Fatal);
        UnityEngine.Debug.LogError(s);
        // The fatal message is also shown on screen when a UI exists.
        if (The.ui != null)
            The.ui.messages.Add(s, MessageKind.SubCentred, s);
    }

    /// <summary>
    /// Uses GUILayout, so this must run inside an OnGUI call. Fatal entries are always drawn;
    /// others only when GlobalSetup.ShowLog is set.
    /// </summary>
    public static void PrintErrors()
    {
        foreach (var error in errors)
        {
            if (GlobalSetup.ShowLog || error.ErrorKind == ErrorKind.Fatal)
                GUILayout.Label(error.Message);
        }
    }

    public static bool FitLanguage(Language language)
    {
        // Language.All matches whatever language is current.
        return language == Language.All || Session.CurrentLanguage == language;
    }

    public static void SetResurrectMode(DefeatMode resurrect)
    {
        RessurectMode = resurrect;
    }

    public static void ReceivedMemoryWarning(string message)
    {
        // A memory warning is treated as fatal, so it is always drawn by PrintErrors.
        LogFatal(message);
    }

    public static void CollectRubyCallback(Artifact obj)
    {
        if (IntegrationService != null)
        {
            IntegrationService.InventoryGive(obj);
        }
    }

    public static SessionPlayer LoadSave()
    {
        // The save is read once and cached. A null result is retried on the next call because Save
        // stays null.
        if (Session.Save == null)
        {
            Session.Save = SessionPlayer.LoadProgressRaw(string.Empty);
            if (Session.Save != null)
            {
                UnityEngine.Debug.LogWarning("<<<<<<< LoadProgress " + Session.Save.GetDescription());
            }
        }
        return Session.Save;
    }

    public static void SoftSave()
    {
        if (Session.Save != null)
        {
            // Unlike SaveToServer, the first flag is false here; both methods do nothing without a
            // loaded save.
            Session.Save.SaveProgress(false, false, true, false, true);
            UnityEngine.Debug.Log(">>>>>>>>>>>>>>>>>>>> SoftSave " + Session.Save.GetDescription());
            if (IntegrationService != null)
            {
                Session.IntegrationService.EnqueOnlineSave = true;
            }
        }
    }

    public static void SaveToServer(bool overwrite = false, bool saveLocal = true, bool allowBackups = true)
    {
        if (Session.Save != null)
        {
            Session.Save.SaveProgress(true, overwrite, saveLocal, false, allowBackups);
            UnityEngine.Debug.Log(">>>>>>>>>>>>>>>>>>>> Server Save " + Session.Save.GetDescription());
            if (IntegrationService != null)
            {
                Session.IntegrationService.EnqueOnlineSave = true;
            }
        }
    }

    public static void SaveProgressToServerIfNeeded()
    {
        // Saves only when the online-save flag is raised, skipping the local copy and backups.
        // SaveToServer raises the flag again afterwards.
        if (Session.IntegrationService != null && Session.IntegrationService.EnqueOnlineSave)
        {
            Session.SaveToServer(false, false, false);
        }
    }

    public static int ToStars(DifficultyLevel difficultyLevel)
    {
        // The star count is the enum's numeric value.
        return (int)difficultyLevel;
    }

    public static void StartSingleplayerWithCampaign(Campaign campaign)
    {
        SessionPlayer save = Session.LoadSave();
        // Without a readable save nothing starts and GameType is left unchanged.
        if (save != null)
        {
            Session.GameType = GameType.Campaign;
            save.ChangeCampaign(campaign);
            if (save.ApplyGoldBonus())
            {
                Session.SoftSave();
            }
            // sessionPlayer becomes the same object as Save, so later saves through Save include
            // this player's progress.
            Session.sessionPlayer = save;
            Session.sessionPlayer.LoadUpgradeScreenOrNextLevel();
        }
    }

    public static LevelConfig DetectNextUnlockedOrEndlessLevel()
    {
        // Same choice as LoadNextUnlockedLevel but without side effects: CurrentLevel is
        // untouched, the campaign is not completed, and null is returned when neither kind of
        // level is available.
        LevelConfig nextLevel = Session.sessionPlayer.DetectNextUnlockedLevel();
        if (nextLevel == null && Session.CurrentCampaignConfig.IsEndlessEnabled())
        {
            nextLevel = GetNextEndlessLevel();
        }
        return nextLevel;
    }
}

public class SaveNiceDescription
{
    public string DateTime;
    public string Device;
}

public class InitialProgress
{
    public Race Race;
    public MonsterKind HeroMonster;
    public SessionProgress SessionProgress = new SessionProgress();
    /// <summary>
    /// A new player is set up for the campaign before this progress is merged into it. This object
    /// itself is not changed.
    /// </summary>
    public SessionPlayer Clone(Campaign campaign)
    {
        var sessionPlayer = new SessionPlayer();
        sessionPlayer.SetupForCampaign(campaign);
        sessionPlayer.Merge(this);
        return sessionPlayer;
    }
}

public class InvalidSaveException : Exception
{
    public readonly string error;
    public readonly string description;

    public InvalidSaveException(string error, string description)
    {
        this.error = error;
        this.description = description;
    }

    /// <summary>
    /// Appends the save error and its description to the standard exception text.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}, Error: {1}, Description: {2}", base.ToString(), error, description);
    }
}

/// <summary>
/// Per-hero, per-monster, per-building and per-spell progress tables, each starting empty.
/// EquippedArtifacts and SkillsForUpgrade hold arrays of ints keyed by hero kind.
/// </summary>
public class SessionProgress
{
    public Dictionary<MonsterKind, pint> HeroLevel = new Dictionary<MonsterKind, pint>();
    public Dictionary<MonsterKind, pint> SkillPoints = new Dictionary<MonsterKind, pint>();
    public Dictionary<MonsterKind, pint> Experience = new Dictionary<MonsterKind, pint>();
    public Dictionary<MonsterKind, pint> MonsterLevel = new Dictionary<MonsterKind, pint>();
    public Dictionary<BuildingKind, pint> BuildingLevel = new Dictionary<BuildingKind, pint>();
    public Dictionary<SpellKind, pint> HeroSpellLevel = new Dictionary<SpellKind, pint>();
    public Dictionary<MonsterKind, Dictionary<SkillKind, pint>> HeroSkillLevel = new Dictionary<MonsterKind, Dictionary<SkillKind, pint>>();
    public Dictionary<int, Artifact> Artifacts = new Dictionary<int, Artifact>();
    public Dictionary<MonsterKind, Dictionary<ArtifactSlot, int[]>> EquippedArtifacts = new Dictionary<MonsterKind, Dictionary<ArtifactSlot, int[]>>();
    public Dictionary<MonsterKind, int[]> SkillsForUpgrade = new Dictionary<MonsterKind, int[]>();
    /// <summary>
    /// Unlike the tables above, this one is not initialized and stays null until something assigns
    /// it.
    /// </summary>
    internal Dictionary<ArtifactKind, int> ArtifactCount;
}
