/*
 * Emits a fixed inspector-set count of particles, ignoring both arguments.
 */
using UnityEngine;

class SimpleDamageEffects : DamageEffectPrefab
{
  public int count;
  public override void Make(Transform position, float hp)
  {
    particleSystem.Emit(count);
  }
}
