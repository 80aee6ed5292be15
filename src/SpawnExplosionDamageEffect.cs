/*
 * Instantiates the assigned explosion prefab at the target's position, unrotated.
 */
using UnityEngine;

public class SpawnExplosionDamageEffect : DamageEffectPrefab {

  public Transform explosion;
  public override void Make(Transform position, float hp) 
  {
    Instantiate(explosion, position.position, Quaternion.identity);
  }

}
