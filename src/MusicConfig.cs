/*
 * A component that pairs a track kind with the clip Music plays for it.
 */
using UnityEngine;

public class MusicConfig : MonoBehaviour
{
    public MusicTrackKind TrackKind;
    public AudioClip Clip;
}
