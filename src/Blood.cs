/*
 * Emits particles: hp/20 truncated, clamped to 1–5, so 50 gives 2.
 */
using UnityEngine;

public class Blood : DamageEffectPrefab
{
    private ParticleSystem emitter;

    void Awake()
    {
        emitter = GetComponent<ParticleSystem>();
    }

    public override void Make(Transform target, float hp)
    {
        emitter.Emit(Mathf.Clamp((int)(hp / 20f), 1, 5));
    }
}
