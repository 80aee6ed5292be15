/*
 * Tracks timed invisibility regions spawned from the "InvisibleRegion" prefab and answers
 * visibility queries against them. Each region joins the active list only after its delay and
 * leaves it after its duration. Both timers are coroutines run on the region's own component.
 * Queries only consider regions currently in the list, so a spawned region has no effect until its
 * delay has passed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Assets.game
{
    class InvisibilityRegions
    {
        private List<InvisibleRegion> regions = new List<InvisibleRegion>(); 

        internal void AddInvisibleRegion(Vector3 center, float radius, float duration, float delay)
        {
            Transform regionObject = (UnityEngine.Object.Instantiate(Resources.Load("InvisibleRegion", typeof (GameObject))) as GameObject)
                    .transform;

            InvisibleRegion region = regionObject.GetComponent<InvisibleRegion>();
            // The region test uses only center.x, so the z shift of -3 changes where the object is
            // drawn, not which positions it hides.
            regionObject.position = center + Vector3.back*3;
            region.SetCenter(center.x);
            region.SetRadius(radius);
            
            // This class is not a MonoBehaviour, so the coroutine has to be hosted on the region
            // component.
            region.StartCoroutine(AddInvisibleRegionCoroutine(region, duration, delay));
        }

        private IEnumerator AddInvisibleRegionCoroutine(InvisibleRegion region, float duration, float delay)
        {
            yield return new WaitForSeconds(delay);
            regions.Add(region);
            region.StartCoroutine(RemoveRegion(region, duration));
        }

        internal bool IsVisible(Vector3 position)
        {
            // Returns true when no listed region contains the position, including when the list is
            // empty.
            return regions.All(region => !region.IsInside(position));
        }

        private IEnumerator RemoveRegion(InvisibleRegion regionToRemove, float duration)
        {
            yield return new WaitForSeconds(duration);
            regions.Remove(regionToRemove);
            // The region stops hiding as soon as it leaves the list; the object itself is
            // destroyed one second later.
            UnityEngine.Object.Destroy(regionToRemove.gameObject, 1f);
        }

        public float GetVisibleK(Vector3 position)
        {
            if (regions.Count == 0)
            {
                return 1f;
            }
            // The lowest factor wins, so the most hiding region decides; for example, factors 0.4
            // and 1 give 0.4.
            return regions.Min(a => a.GetVisionK(position));
        }
    }
}
