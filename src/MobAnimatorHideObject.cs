/*
 * Hides this game object while the effect plays by deactivating it on Play and reactivating it on
 * Stop.
 */
using UnityEngine;

public class MobAnimatorHideObject : MobAnimatorAbstractEffect
{
    public override void Play(MobAnimator parent, Attackable target)
    {
        gameObject.SetActive(false);
    }

    public override void Stop(MobAnimator parent, Attackable target)
    {
        gameObject.SetActive(true);
    }

}
