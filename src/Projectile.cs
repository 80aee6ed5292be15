/*
 * Moves a projectile from a launch point to a target in a coroutine, then applies the spell's
 * effect, plays the hit sound and disposes of the object. ManualStart names the object, stores the
 * spell and starts LaunchProjectile. Subclasses act at launch by overriding RocketLaunched. Flight
 * is a straight line when the initial speed is zero, otherwise a quadratic Bezier curve bent by
 * that speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : MonoBehaviour
{
    public List<Transform> effectPrefabs;
    internal Spell spell;

    /// <summary>
    /// Shared by all projectiles and pre-incremented, so the first one is numbered 1.
    /// </summary>
    private static int index;

    public void ManualStart(
        Vector3 launchOrigin, 
        GameObject launchTarget, 
        float speed, 
        Attackable victim, 
        AudioClip hitSound, 
        bool keepProjectile,
        Spell aSpell,
		Vector3 initialProjectileSpeed
        )
    {
        name = string.Format("{0}Projectile{1}", aSpell, ++index);
        spell = aSpell;
        StartCoroutine(LaunchProjectile(launchOrigin, launchTarget, speed, victim, hitSound, keepProjectile, initialProjectileSpeed));
    }

    protected IEnumerator LaunchProjectile(
        Vector3 launchOrigin,
        GameObject launchTarget,
        float speed,
        Attackable victim,
        AudioClip hitSound,
        bool keepProjectile,
		Vector3 initialProjectileSpeed
        )
    {
		// Target and victim positions are read once here, so both launchTarget and victim are
		// dereferenced at launch, and the straight path does not follow a target that moves later.
		Vector3 targetPosition = launchTarget.transform.position;
        transform.position = launchOrigin;
        Vector3 effectPosition = victim.Position;
        RocketLaunched();

        if (initialProjectileSpeed == Vector3.zero)
        {
            transform.LookAt(launchTarget.transform.position);

            //Original projectile script
            float path = 0;

            // At speed 5 over a distance of 10 the loop takes about 2 seconds; a zero distance
            // skips the loop, so Lerp never divides by zero.
            while (path < Vector3.Distance(launchOrigin, targetPosition))
            {
                path += Time.deltaTime * speed;
                transform.position = Vector3.Lerp(launchOrigin, targetPosition, path / Vector3.Distance(launchOrigin, targetPosition));
                yield return null;
            }
        }
        else
        {
            //Great balls of fire projectile script

            float distance = Vector3.Distance(launchOrigin, launchTarget.transform.position);
            float time = distance / speed;
			Vector3 p0 = launchOrigin;
			Vector3 p1 = launchOrigin + initialProjectileSpeed;
			Vector3 p2 = launchTarget.transform.position;

            // The curve runs from the origin to the target's current position, pulled toward
            // origin plus initialProjectileSpeed. Because t grows by deltaTime/time, a distance of
            // 12 at speed 4 takes about 3 seconds, and the loop stops just before t reaches 1.
            for (float t = Time.deltaTime; t < 1; t += 1/time * Time.deltaTime)
                {
                Vector3 lastPosition = transform.position;
                transform.position = (1f - t) * (1f - t) * p0 + 2f * t * (1f - t) * p1 + t * t * p2;
                transform.rotation = Quaternion.LookRotation(transform.position - lastPosition);
                    yield return null;
                }
            }

        // Effect and sound must be effectuated on next frame after projectile hit.
        // No check for existance of the victim or its visability

        if (spell != null)
        {
		spell.Effect(spell.caster.transform.position, effectPosition, victim);
		}

        SoundPool.Play(hitSound, transform.position);

        // Destroying

        if (victim != null && victim.IsVisible())
        {
            if (keepProjectile && launchTarget != null)
            {
                // insideUnitSphere / 7 shifts the stuck projectile by at most 1/7 unit, and the
                // integer Range tilts it by -7 to 11 degrees around world forward.
                transform.position = launchTarget.transform.position + Random.insideUnitSphere / 7;
                transform.parent = launchTarget.transform;
                victim.UpdateRenderers();
                transform.RotateAround(launchTarget.transform.position, Vector3.forward, Random.Range(-7, 12));
                Destroy(gameObject, 4f);
            }
            else
            {
                if (effectPrefabs.Count > 0)
                {
                    Instantiate(effectPrefabs[Random.Range(0, effectPrefabs.Count)], transform.position, Quaternion.identity);
                }
                Destroy(gameObject);
            }
        }
        else
        {
            // End of projectile life in case if distance was too big or there were obstacles
            Destroy(gameObject);
        }

    }

    public virtual void RocketLaunched()
    { 
    }
}
