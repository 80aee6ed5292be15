using UnityEngine;

/// <summary>
/// One music source that outlives scene loads. RestorePrevious goes back to the track that played
/// before the last Play in the same scene, once.
/// </summary>
public static class Music
{
    private static AudioSource source;
    private static MusicTrackKind current;
    private static MusicTrackKind previous;
    private static string scene;

    /// <summary>
    /// Without restart, a track that is already playing goes on.
    /// </summary>
    public static void Play(MusicTrackKind kind, bool restart = true)
    {
        MusicConfig config;
        if (!PrefabLibrary.musics.TryGetValue(kind, out config) || (kind == current && !restart))
        {
            return;
        }
        if (source == null)
        {
            GameObject go = new GameObject("Music");
            Object.DontDestroyOnLoad(go);
            source = go.AddComponent<AudioSource>();
            source.volume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
        }
        previous = scene == Application.loadedLevelName ? current : MusicTrackKind.None;
        scene = Application.loadedLevelName;
        current = kind;
        source.clip = config.Clip;
        source.Play();
    }

    public static void SetVolume(float volume)
    {
        if (source != null)
        {
            source.volume = volume;
        }
    }

    public static void RestorePrevious()
    {
        if (previous != MusicTrackKind.None)
        {
            Play(previous);
            previous = MusicTrackKind.None;
        }
    }
}
