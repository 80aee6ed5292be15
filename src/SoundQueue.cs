using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays voice lines one after another, the highest priority first. Lines that waited longer than
/// MaxWait are dropped; a null source plays at the main camera.
/// </summary>
public class SoundQueue : MonoBehaviour
{
    private const float MaxWait = 3f;

    private class Line
    {
        public AudioClip clip;
        public AudioSource source;
        public int priority;
        public float added;
    }

    private readonly List<Line> lines = new List<Line>();
    private float busyUntil;

    public void Add(AudioClip clip, AudioSource source, int priority)
    {
        if (clip != null)
        {
            lines.Add(new Line { clip = clip, source = source, priority = priority, added = Time.realtimeSinceStartup });
        }
    }

    public void Add(SoundPool pool, AudioSource source, int priority)
    {
        Add(pool.GetRandomSound(), source, priority);
    }

    private void Update()
    {
        float now = Time.realtimeSinceStartup;
        lines.RemoveAll(x => now - x.added > MaxWait);
        if (lines.Count == 0 || now < busyUntil)
        {
            return;
        }
        Line line = lines.OrderByDescending(x => x.priority).First();
        lines.Remove(line);
        busyUntil = now + line.clip.length;
        SoundPool.Play(line.clip, line.source != null ? line.source.gameObject : Camera.main.gameObject);
    }
}
