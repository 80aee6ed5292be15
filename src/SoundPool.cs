/*
 * Picks random audio clips and plays them either at a world position or through an AudioSource on
 * a given GameObject. SpawnSoundPool chooses a clip name through a RandomParam and maps it to a
 * clip from its list. SoundPool draws from plain clips plus language-tagged clips weighted per
 * entry. The static SoundPool.Play methods do the playback for both, and SetLanguages prunes
 * language entries from the pool permanently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SpawnSoundPool
{
    public RandomParam sounds;
    public List<AudioClip> soundClips;
    /// <summary>
    /// Unity does not serialize Dictionary fields, so this stays null until the first Play builds
    /// it.
    /// </summary>
    public Dictionary<string, AudioClip> clipMap;

    public string GetRandomSound()
    {
        return sounds.GetStringValue();
    }

    public delegate void PlaySoundDelegate(AudioClip clip);

    public void Play(PlaySoundDelegate play)
    {
        if (clipMap == null)
        {
            sounds.Init();
            clipMap = new Dictionary<string, AudioClip>();
            foreach (AudioClip clip in soundClips)
            {
                // Clips are keyed by name, and of two clips with the same name the later one wins.
                clipMap[clip.name] = clip;
            }

            //проверка наличия корректного аудио во всем RandomParam
            //(иначе при наличии ошибки, она будет проявляться через раз, в случае сразу не обнаруженной конфигурации)
            foreach (RandomWeight chance in sounds.chances)
            {
                if (!clipMap.ContainsKey(chance.stringValue))
                {
                    Debug.LogError("Wrong audio configuration, audioClip not found: " + chance.stringValue);
                }
            }

        }

        string name = GetRandomSound();
        if (!string.IsNullOrEmpty(name) && clipMap[name] != null)
        {
            play(clipMap[name]);
        }
    }

    public void Play(Vector3 position)
    {
        Play(delegate(AudioClip clip)
        {
            SoundPool.Play(clip, position);
        });
    }

    public void Play(GameObject audioSource)
    {
        Play(delegate(AudioClip clip)
        {
            SoundPool.Play(clip, audioSource);
        });
    }
}



[Serializable]
public class LanguageAudioClip
{
    public Language Language;
    public AudioClip Sound;
    /// <summary>
    /// Values below 1 count as 1 when drawing.
    /// </summary>
    public int Weight;
}


[Serializable]
public class SoundPool
{
    public List<AudioClip> sounds;
    public List<LanguageAudioClip> SoundsByLanguage;

    private int GetTotalWeight()
    {
        // Each plain clip weighs 1 and each entry passing Session.FitLanguage weighs max(1,
        // Weight); other entries weigh 0.
        return SoundsByLanguage.Sum(x => Session.FitLanguage(x.Language) ? Mathf.Max(1, x.Weight) : 0) + sounds.Count;
    }

    public AudioClip GetRandomSound()
    {
        int totalWeigh = GetTotalWeight();

        int countOfSounds = SoundsByLanguage.Count(x => Session.FitLanguage(x.Language)) + sounds.Count;

        // Returns null when no clip is eligible.
        if (countOfSounds > 0)
        {
            int rndNum = UnityEngine.Random.Range(0, totalWeigh);

            // For example, two plain clips, entry A fitting with weight 3 and entry B fitting with
            // weight 0 give a total of 6. Draws 0 and 1 pick the plain clips, 2 to 4 pick A and 5
            // picks B.
            if (rndNum < sounds.Count)
            {
                return sounds[rndNum];
            }

            rndNum -= sounds.Count;

            foreach (var x in SoundsByLanguage)
            {
                if (Session.FitLanguage(x.Language))
                {
                    rndNum -= Mathf.Max(1, x.Weight);

                    if (rndNum < 0)
                    {
                        return x.Sound;
                    }
                }

            }

        }

        return null;
    }

    public void Play(Vector3 position)
    {
        var sound = GetRandomSound();
        Play(sound, position);
    }

    public void Play(GameObject audioSource)
    {
        var sound = GetRandomSound();
        Play(sound, audioSource);
    }



    public void PlayGLobal()
    {
        var sound = GetRandomSound();
        // Plays through the main camera's GameObject, so Camera.main must exist.
        Play(sound, Camera.main.gameObject);
    }

    public static void Play(AudioClip sound, Vector3 position)
    {
        if (sound != null)
        {
            AudioSource.PlayClipAtPoint(sound, position);
        }
    }

    public static void Play(AudioClip sound, GameObject audioSource)
    {
        if (sound != null)
        {
            // Reuses the object's AudioSource or adds one; assigning a new clip and calling Play
            // replaces whatever that source was playing.
            AudioSource audio = audioSource.GetComponent<AudioSource>();
            if (audio == null)
            {
                audio = audioSource.AddComponent<AudioSource>();
            }

            audio.clip = sound;
            audio.Play();
        }
    }

    public bool SetLanguages(List<Language> languages)
    {
        if (SoundsByLanguage != null)
        {
            // Removes null entries and entries whose language is neither All nor listed, and
            // returns true if anything was removed.
            return SoundsByLanguage.RemoveAll(x => x == null || x.Language != Language.All && !languages.Contains(x.Language)) > 0;
        }

        return false;
    }

}
