/*
 * Picks a uniformly random animation name and passes it to a caller-supplied delegate, and Play
 * skips that call when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimationPool
{
    public List<string> animations;

    // If the list is empty, returns null
    public string GetRandomAnimation()
    {
        if (animations.Count > 0)
        {
            // Integer Range excludes its upper bound, so every index from 0 to Count-1 can come
            // up.
            return animations[UnityEngine.Random.Range(0, animations.Count)];
        }
        return null;
    }

    public delegate void PlayAnimationDelegate(string animationName);

    public void Play(PlayAnimationDelegate play)
    {
        string name = GetRandomAnimation();
        if (name != null)
        {
            play(name);
        }
    }

}
