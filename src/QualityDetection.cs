/*
 * Picks and adjusts the Unity graphics quality level within the Fastest to Fantastic range.
 * AutoChooseQualityLevel applies a saved choice or, when none exists, one estimated from GPU fill
 * rate and screen size. At runtime ManualStart must run before ManualUpdate. ManualUpdate counts
 * each call as a frame over a short and a long window, steps quality down when the short window is
 * slow and up once when the long window is fast, and honours PageUp and PageDown. Every change
 * goes through SetQuality, which clamps the level, refreshes dependent objects and optionally
 * saves it to PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class QualityDetection
{
    /// <summary>
    /// Length of the low-fps sampling window passed to RealTimer; each window that ends slow can
    /// step quality down once.
    /// </summary>
    public const int DecreaseInterval = 3;
    /// <summary>
    /// Length of the high-fps sampling window, also reused as the target frame rate outside dev
    /// sessions, so changing it changes the frame cap.
    /// </summary>
    public const int IncreaseInterval = 60;

    /// <summary>
    /// Bounds used by every clamp in this class; levels outside them are never applied or reported.
    /// </summary>
    public static readonly Quality MinQualityLevel = Quality.Fastest;
    public static readonly Quality MaxQualityLevel = Quality.Fantastic;
    
    /// <summary>
    /// ManualStart must create these timers before ManualUpdate reads them.
    /// </summary>
    private static RealTimer timerLow;
    private static RealTimer timerHigh;

    private static float fpsLow;
    private static float fpsHigh;

    private static float lastDecreaseTime = 0;
    private static float lastIncreaseTime = 0;

    /// <summary>
    /// Counts automatic increases; nothing in this class resets it, so at most one automatic step
    /// up happens per run.
    /// </summary>
    private static int increaseCount = 0;

    /// <summary>
    /// Number of automatic increases into each level, cleared by ClearQualityTimers.
    /// </summary>
    private static Dictionary<Quality, int> Migrations = new Dictionary<Quality, int>();

    private static int framesLow = 0;
    private static int framesHigh = 0;
    
    /// <summary>
    /// True at the Mobile level and below, judged on the clamped current level.
    /// </summary>
    public static bool Use2DMonsters
    {
        get
        {
            return IsAtmost(Quality.Mobile);
        }
    }

    public static bool IsAtmost(Quality q)
    {
        return GetLevel() <= (int)q;
    }

    public static bool IsAtleast(Quality q)
    {
        return GetLevel() >= (int)q;
    }
    
    /// <summary>
    /// Dev sessions get an effectively uncapped frame rate of 1000. A stored level of -1 means no
    /// choice was saved, so the level is detected from hardware. That result is applied without
    /// saving, so detection repeats on each launch until a runtime change stores a level.
    /// </summary>
    public static void AutoChooseQualityLevel()
    {
        if (Session.GameType == GameType.Dev)
        {
            Application.targetFrameRate = 1000;
        }
        else
        {
            Application.targetFrameRate = IncreaseInterval;
        }
     
        int selectedQualityLevel = PlayerPrefs.GetInt("SelectedQualityLevel", -1);
        if (selectedQualityLevel == -1)
        {
            ClearQualityTimers();
            selectedQualityLevel = (int)DetectQuality();
        }
        SetQuality(selectedQualityLevel, false, false);
    }

    public static bool IsAutodetectQuality()
    {
        // Autodetection counts as on unless the preference is explicitly stored as 0.
        return PlayerPrefs.GetInt("AutodetectQuality", 1) != 0;
    }

    /// <summary>
    /// Clamps the requested level into range, applies it, then makes the UI and every QualityFilter
    /// and LivingCreature in the scene re-evaluate. Only with overrideQuality is the change
    /// reported as a statistic and written to PlayerPrefs as the remembered choice.
    /// </summary>
    public static void SetQuality(int selectedQualityLevel, bool applyExpensiveChanges, bool overrideQuality)
    {
        QualitySettings.SetQualityLevel(Mathf.Clamp(selectedQualityLevel, (int)MinQualityLevel, (int)MaxQualityLevel), applyExpensiveChanges);
        if (The.ui != null)
        {

            The.ui.UpdateQualitySettings();
        }
        foreach (QualityFilter qualityFilter in Object.FindObjectsOfType(typeof(QualityFilter)))
        {
            qualityFilter.CheckFilter();
        }

        foreach (LivingCreature creature in Object.FindObjectsOfType(typeof(LivingCreature)))
        {
            creature.FixRenreders();
        }

        if (overrideQuality)
        {
            StatisticCollector.GenericEvent("Quality " + (Quality)selectedQualityLevel, true);
            PlayerPrefs.SetInt("SelectedQualityLevel", selectedQualityLevel);
            PlayerPrefs.Save();
        }
    }
    
    /// <summary>
    /// Maps the estimation to the index of the last threshold in m that does not exceed it.
    /// Example: an estimation of 273.5 passes 0, 25, 75, 105, 150 and 200 and stops at 400, so id
    /// is 5 before clamping.
    /// </summary>
    public static Quality DetectQuality()
    {
        float estimation = GetEstimation();
        float[] m = { 0.0f, 25, 75, 105, 150, 200, 400 };
        int id = Screen.width > 1000 ? 0 : 1; //устанавливаем качество по умолчанию в зависимости от разрешения так как для бюджетных планшетов с разрешением близким к 1024 и в полностраничном режиме хрома ставить среднее качество не имеет смысла, а вот для экранов с одинаковым разешением (например, fold 1.5) описанное выше поведение приемлимо
        for (int i = 0; i < m.Length; i++)
        {
            if (m[i] > estimation)
            {
                break;
            }
            id = i;
        }
        return (Quality)Mathf.Clamp(id, (int)MinQualityLevel, (int)MaxQualityLevel);
    }

    /// <summary>
    /// Estimates rendering headroom as fill rate divided by screen pixel load. Example: a fill rate
    /// of 3000, doubled for 4 cores and again for 1024 MB of VRAM, gives 12000. At 1920x1080,
    /// (2073600 + 120000) * 3e-5 = 65.81, and 12000 / 65.81 * 1.5 ≈ 273.5.
    /// </summary>
    public static float GetEstimation()
    {
        int shaderLevel = SystemInfo.graphicsShaderLevel;
        int pixelFilrRate = SystemInfo.graphicsPixelFillrate;
        int vRAM = SystemInfo.graphicsMemorySize;
        int processorCount = SystemInfo.processorCount;
        
        if (pixelFilrRate < 0) // If GraphicsPixelFillrate is undefined

        {
            // The fallback starts from a base set by shader level, then scales it by core count
            // (x3 for 6 or more, x2 for 3 to 5) and by VRAM (x2 at 512 MB or more, halved at 128
            // MB or less).
            if (shaderLevel < 10)
            {
                pixelFilrRate = 1000;
            }
            else if (shaderLevel < 20)
            {
                pixelFilrRate = 1300;
            }
            else if (shaderLevel < 30)
            {
                pixelFilrRate = 2000;
            }
            else
            {
                pixelFilrRate = 3000;
            }
            if (processorCount >= 6)
            {
                pixelFilrRate *= 3;
            }
            else if (processorCount >= 3)
            {
                pixelFilrRate *= 2;
            }
            if (vRAM >= 512)
            {
                pixelFilrRate *= 2;
            }
            else if (vRAM <= 128)
            {
                pixelFilrRate /= 2;
            }
        }

        var w = Screen.width;
        var h = Screen.height;
        float pixelMultiplier = (w * h + 120000) * 3e-5f;

        float estimatedPerformance = pixelFilrRate / pixelMultiplier;
        estimatedPerformance *= 1.5f;
        return estimatedPerformance;
    }

    /// <summary>
    /// Resets both change timestamps to now and forgets the migration counts; increaseCount is left
    /// untouched.
    /// </summary>
    private static void ClearQualityTimers()
    {
        lastDecreaseTime = Time.realtimeSinceStartup;
        lastIncreaseTime = Time.realtimeSinceStartup;
        Migrations.Clear();
    }

    /// <summary>
    /// Resets the frame counters and restarts both sampling windows. On macOS platforms it also
    /// remaps the fog distances, so a start of 0.3 becomes 1 - 0.3 - 0.15 = 0.55; the remap is
    /// applied again on every call.
    /// </summary>
    public static void ManualStart()
    {
        framesLow = 0;
        framesHigh = 0;
        timerLow = new RealTimer(DecreaseInterval);
        timerHigh = new RealTimer(IncreaseInterval);
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.OSXDashboardPlayer:
            {
                RenderSettings.fogStartDistance = 1f - RenderSettings.fogStartDistance - 0.15f;
                RenderSettings.fogEndDistance = 1f - RenderSettings.fogEndDistance - 0.35f;
                break;
            }
        }
    }

    public static void ManualUpdate()
    {
        // Read once per call; the key-driven and automatic steps below all start from this value.
        int selectedQualityLevel = GetLevel();
        {
            if (selectedQualityLevel >= (int) MinQualityLevel + 1 && Utils.GetKeyDown(KeyCode.PageDown))
            {
                SetQuality(selectedQualityLevel - 1, false, true);
            }
            if (selectedQualityLevel < (int)MaxQualityLevel && Utils.GetKeyDown(KeyCode.PageUp))
            {
                SetQuality(selectedQualityLevel + 1, false, true);
            }
            
            // Each call counts as one rendered frame, so the fps figures hold only if this runs
            // exactly once per frame.
            framesLow++;
            framesHigh++;

            if (timerLow.IsEnded())
            {
                // Example: 75 frames over a window of duration 3 give 25 fps, below the autodetect
                // limit of 30, so quality drops one step.
                fpsLow = framesLow / timerLow.duration;
                timerLow = new RealTimer(DecreaseInterval);
                framesLow = 0;
                if (fpsLow < LowFpsLimit())
                {
                    // A slow window steps down one level and forces vSync on; when the level is
                    // already at the minimum, vSync is turned off instead.
                    if (selectedQualityLevel >= (int) MinQualityLevel + 1)
                    {
                        lastDecreaseTime = Time.realtimeSinceStartup;
                        selectedQualityLevel--;
                        SetQuality(selectedQualityLevel, false, true);
                        string debugString = "Setting quality level to " + (Quality) selectedQualityLevel + " because of low fps " + fpsLow + " (Time: " + lastDecreaseTime + "/" + lastIncreaseTime + ")";
                        QualitySettings.vSyncCount = Mathf.Max(QualitySettings.vSyncCount, 1);
                        Debug.Log(debugString);
                    }
                    else
                    {
                        QualitySettings.vSyncCount = 0;
                    }
                }
            }

            if (timerHigh.IsEnded())
            {
                fpsHigh = framesHigh / timerHigh.duration;
                timerHigh = new RealTimer(IncreaseInterval);
                framesHigh = 0;
                // Stepping up needs autodetect on, more than 50 fps over the whole long window,
                // room below the maximum and no earlier automatic increase.
                if (IsAutodetectQuality() && fpsHigh > 50f && selectedQualityLevel < (int) MaxQualityLevel && increaseCount == 0)
                {
                    selectedQualityLevel++;
                    increaseCount++;
                    lastIncreaseTime = Time.realtimeSinceStartup;
                    IncreaseMigration((Quality) selectedQualityLevel);
                    SetQuality(selectedQualityLevel, false, true);
                    string debugString = "Setting quality level to " + (Quality) selectedQualityLevel + " because of high fps " + fpsHigh;
                    QualitySettings.vSyncCount = Mathf.Max(QualitySettings.vSyncCount, 1);
                    Debug.Log(debugString);
                }
            }
        }
    }

    /// <summary>
    /// With autodetect off, quality still steps down, but only under 15 fps instead of 30.
    /// </summary>
    private static int LowFpsLimit()
    {
        return IsAutodetectQuality() ? 30 : 15;
    }

    private static void IncreaseMigration(Quality qualityLevel)
    {
        if (!Migrations.ContainsKey(qualityLevel))
        {
            Migrations.Add(qualityLevel, 0);
        }
        Migrations[qualityLevel]++;
    }

    public static IEnumerable<Quality> GetAllowedQualityLevels()
    {
        // Yields every level from the minimum to the maximum inclusive, in ascending order.
        for (Quality i = MinQualityLevel; i <= MaxQualityLevel; i++)
            yield return i;
    }

    public static Quality GetQualityLevel()
    {
        return (Quality)GetLevel();
    }

    /// <summary>
    /// Unity's current level clamped into range, so an out-of-range configured level reports as the
    /// nearest bound.
    /// </summary>
    public static int GetLevel()
    {
        return Mathf.Clamp(QualitySettings.GetQualityLevel(), (int)MinQualityLevel, (int)MaxQualityLevel);
    }
}
