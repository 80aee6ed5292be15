/*
 * Holds serialized settings for one unit prefab: Monster reads its kind, volume kind and death
 * sound, and the rest are sound, animation and icon assets.
 */
using UnityEngine;

public class UnitPrefabConfig : MonoBehaviour {
    public float DamageZoneOffset = 0.7f;
	public VolumeKind VolumeKind;
	public MonsterKind MonsterKind;
	
	public SoundPool dieSound;
	public SoundPool HitSound;
	public SoundPool SpawnSounds;
	
	public AnimationPool DieAnimation;
	public AnimationPool CastAnimation;
	public AnimationPool FightAnimation;
	public AnimationPool RunAnimation;
	public AnimationPool SprintAnimation;
	public AnimationPool IdleAnimation;
	
	public Texture2D Icon;
	public Texture2D Icon16;
	public Texture2D Face;
}
