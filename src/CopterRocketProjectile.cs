/*
 * On launch, starts the child rocket's RocketAnimation at a random point within its length, so
 * each rocket begins at a different phase.
 */
using UnityEngine;

public class CopterRocketProjectile : Projectile
{
    public override void RocketLaunched()
    {
        Transform launcher = transform.Find("Steam_Copter_Rocket");
        launcher.animation["RocketAnimation"].time = UnityEngine.Random.Range(0, launcher.animation["RocketAnimation"].length);
    }
}
