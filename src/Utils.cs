using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Utils
{
    public enum NguiButtonState
    {
        Normal,
        Hover,
        Press
    }

    /// <summary>
    /// The launch parameters as "name=value" (leading dashes ignored); the host or a test may
    /// replace them.
    /// </summary>
    public static List<string> LaunchArguments = new List<string>(Environment.GetCommandLineArgs());

    public static string GetArgument(string name)
    {
        foreach (string argument in LaunchArguments)
        {
            string[] pair = argument.TrimStart('-').Split(new[] { '=' }, 2);
            if (pair.Length == 2 && pair[0] == name)
            {
                return pair[1];
            }
        }
        return null;
    }

    /// <summary>
    /// The modifiers must match exactly: a plain GetKeyDown(Z) is false while Ctrl is held.
    /// </summary>
    public static bool GetKeyDown(KeyCode key, bool ctrl = false, bool shift = false, bool alt = false)
    {
        return Input.GetKeyDown(key)
            && ctrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            && shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            && alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
    }

    public static bool Back()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }

    public static void SetTimeScale(float scale, bool cheat = false)
    {
        Time.timeScale = scale;
    }

    public static void SetGameTimeScale(float scale)
    {
        The.gameLogic.GameTimeScale = scale;
    }

    public static void ResetTimeScale()
    {
        Time.timeScale = 1;
    }

    public static void ToggleScreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public static Vector2 PixelToScreen(Vector2 pixels)
    {
        return new Vector2(pixels.x / Screen.width, pixels.y / Screen.height);
    }

    /// <summary>
    /// With a camera scale above 1 the main camera renders into a texture of the screen size divided
    /// by that scale.
    /// </summary>
    public static Vector3 ScreenToCamera(Vector2 screen)
    {
        return screen / The.ui.CameraScale;
    }

    /// <summary>
    /// Where the camera ray through the screen point crosses the plane at depth z.
    /// </summary>
    public static Vector3 ScreenToGame(Vector2 screen, float z)
    {
        Ray ray = Camera.main.ScreenPointToRay(ScreenToCamera(screen));
        float distance;
        new Plane(Vector3.forward, -z).Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    public static Vector3 ScreenToWorldAtCamera(Vector2 screen)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1f));
    }

    public static string GetSpriteName(SpellKind kind, string size)
    {
        return GetSpriteNameGeneric(kind, size);
    }

    public static string GetSpriteName(MonsterKind kind, string size)
    {
        return GetSpriteNameGeneric(kind, size);
    }

    public static string GetSpriteName(BuildingKind kind, string size)
    {
        return GetSpriteNameGeneric(kind, size);
    }

    public static string GetSpriteNameGeneric<T>(T kind, string size)
    {
        string category = typeof(T) == typeof(SpellKind) ? "spell" : typeof(T) == typeof(MonsterKind) ? "monster" : "building";
        return kind.ToString().ToLower() + "-" + category + "-" + size;
    }

    public static string Localize(this string key)
    {
        return Localization.Localize(key);
    }

    public static void Localize(UILabel label, string key)
    {
        label.text = Localization.Localize(key);
    }

    public static string LocalizeFormat(string key, params object[] args)
    {
        return string.Format(Localization.Localize(key), args);
    }

    /// <summary>
    /// Null moves on to the next available language, wrapping around.
    /// </summary>
    public static void ChangeLanguage(string language)
    {
        Localization localization = Localization.instance;
        if (language == null)
        {
            TextAsset[] languages = localization.languages;
            int current = Array.FindIndex(languages, x => x.name == localization.currentLanguage);
            language = languages[(current + 1) % languages.Length].name;
        }
        localization.currentLanguage = language;
    }

    public static string Multiply(string s, int count)
    {
        return string.Concat(Enumerable.Repeat(s, count));
    }

    public static string NormSigned(float v)
    {
        return (v > 0 ? "+" : string.Empty) + v.ToString("0.##");
    }

    public static string ToMb(long bytes)
    {
        return (bytes / 1048576f).ToString("0.0");
    }

    public static void AppendFormatLine(this StringBuilder sb, string format, params object[] args)
    {
        sb.AppendFormat(format, args).AppendLine();
    }

    public static void AppendSemicolon(StringBuilder sb, string s)
    {
        sb.Append(s).Append(';');
    }

    public static void AppendList(StringBuilder sb, IEnumerable<int> items)
    {
        AppendSemicolon(sb, string.Join(",", items.Select(x => x.ToString()).ToArray()));
    }

    public static string GetDeviceName()
    {
        return SystemInfo.deviceName.Replace(';', ',');
    }

    /// <summary>
    /// Phone or Desktop, told apart by the screen height in inches as UI does; optionally with the dpi.
    /// </summary>
    public static string GetDeviceType(bool withDpi)
    {
        string type = Screen.dpi != 0 && Screen.height / Screen.dpi < 5f ? "Phone" : "Desktop";
        return withDpi ? type + " " + Screen.dpi + "dpi" : type;
    }

    /// <summary>
    /// A streamed build gets its Resources with the first streamed level.
    /// </summary>
    public static bool AllowResourceLoad()
    {
        return Application.isEditor || Application.CanStreamedLevelBeLoaded(BuildSetup.FirstStreamedLevel[BuildSetup.UseCache ? BundlesKind.BundlesEnabled : BundlesKind.BundlesDisabled]);
    }

    public static int CeilToInt(this float v)
    {
        // Float noise left by lfloat's encoding (1 reads back as 1.0000001) does not round up.
        return Mathf.CeilToInt(v - (0.001f + Mathf.Abs(v) * 1e-6f));
    }

    public static bool IsBetween(float x, float a, float b)
    {
        return x >= Mathf.Min(a, b) && x <= Mathf.Max(a, b);
    }

    public static float DistanceToLine(Ray ray, Vector3 point)
    {
        return Vector3.Cross(ray.direction.normalized, point - ray.origin).magnitude;
    }

    /// <summary>
    /// The parameter t on the second line o2 + t * d2 closest to the first line; NaN when they are
    /// parallel.
    /// </summary>
    public static float ClosestTimeOfApproach(Vector3 o1, Vector3 d1, Vector3 o2, Vector3 d2)
    {
        Vector3 w = o1 - o2;
        float a = Vector3.Dot(d1, d1), b = Vector3.Dot(d1, d2), c = Vector3.Dot(d2, d2);
        float denominator = a * c - b * b;
        return Mathf.Abs(denominator) < 1e-8f ? float.NaN : (a * Vector3.Dot(d2, w) - b * Vector3.Dot(d1, w)) / denominator;
    }

    /// <summary>
    /// The parameters t in [0, 1] where origin + t * dir lies at radius from center; NaN for a
    /// crossing that does not exist or lies outside the segment.
    /// </summary>
    public static void CrossLineSegmentAndCircle(Vector3 origin, Vector3 dir, Vector3 center, float radius, out float tMin, out float tMax)
    {
        Vector3 f = origin - center;
        float a = Vector3.Dot(dir, dir), b = 2 * Vector3.Dot(f, dir), c = Vector3.Dot(f, f) - radius * radius;
        float discriminant = b * b - 4 * a * c;
        tMin = tMax = float.NaN;
        if (a > 0 && discriminant >= 0)
        {
            float root = Mathf.Sqrt(discriminant);
            tMin = InSegment((-b - root) / (2 * a));
            tMax = InSegment((-b + root) / (2 * a));
        }
    }

    private static float InSegment(float t)
    {
        return t >= 0 && t <= 1 ? t : float.NaN;
    }

    public static float GetDropTime(float height)
    {
        return height <= 0 ? 0 : Mathf.Sqrt(2 * height / Mathf.Abs(Physics.gravity.y));
    }

    public static bool IsEmpty<T>(this IEnumerable<T> items)
    {
        return !items.Any();
    }

    /// <summary>
    /// Clickable or not: the button's collider plus its disabled colour.
    /// </summary>
    public static void SetEnabled(this Transform t, bool enabled)
    {
        t.GetComponent<UIButton>().isEnabled = enabled;
    }

    /// <summary>
    /// Gives the button the colour of the state without input.
    /// </summary>
    public static void SetState(Transform t, NguiButtonState state)
    {
        UIButtonColor button = t.GetComponent<UIButtonColor>();
        Color normal = button.defaultColor;
        TweenColor.Begin(button.tweenTarget, 0.15f, state == NguiButtonState.Hover ? button.hover : state == NguiButtonState.Press ? button.pressed : normal);
    }

    /// <summary>
    /// A copy of the button that grows and fades out over the duration.
    /// </summary>
    public static void AnimateGhost(Transform t, float duration)
    {
        GameObject ghost = NGUITools.AddChild(t.parent.gameObject, t.gameObject);
        ghost.transform.localPosition = t.localPosition;
        TweenScale.Begin(ghost, duration, t.localScale * 1.5f);
        TweenAlpha.Begin(ghost, duration, 0);
        UnityEngine.Object.Destroy(ghost, duration);
    }
}
