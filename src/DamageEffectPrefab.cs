/*
 * Base class whose subclasses implement Make to spawn hit visuals.
 */
using UnityEngine;

public abstract class DamageEffectPrefab : Script {
  public DamageEffect DamageEffect;

  public abstract void Make(Transform position, float hp);
}
