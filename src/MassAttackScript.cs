/*
 * Base for the effect that a mass attack spawns at its target point; MassAttackSpell also reads
 * ShotAmount to scale its damage estimate.
 */
using UnityEngine;

public abstract class MassAttackScript : MonoBehaviour {
	public float DelayBetweenShots = 0.5f;
	public float InitialDelay = 2.0f;
	public int ShotAmount = 10;

	public abstract void ManualStart(SpellLevelConfig config, PlayerClass player);
}
