/*
 * Plays a random clip at a random pitch on Play and lets it finish; with an empty clips list,
 * Random.Range returns 0 and the indexing throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobAnimatorSoundEffect : MobAnimatorAbstractEffect
{
	public List<AudioClip> clips;
	public float pitchVariation;

	public override void Play (MobAnimator parent, Attackable target)
	{
		audio.clip = clips[Random.Range(0, clips.Count)];
		// A pitchVariation of 0.1 gives a pitch between 0.9 and 1.1.
		audio.pitch = 1+Random.Range(-pitchVariation, pitchVariation);
		audio.Play();
	}

	public override void Stop (MobAnimator parent, Attackable target)
	{

	}
}
