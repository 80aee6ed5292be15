/*
 * Component describing a band along the x axis around Center; positions inside it are hidden, and
 * visibility ramps up just outside it.
 */
using UnityEngine;

namespace Assets.game
{
    class InvisibleRegion : MonoBehaviour
    {
        private float Center;
        private float Radius;

        internal void SetCenter(float center)
        {
            Center = center;
        }

        internal void SetRadius(float radius)
        {
            Radius = radius;
        }

        public bool IsInside(Vector3 position)
        {
            // The small threshold lets a clamped 0 count as inside without relying on exact float
            // equality.
            return GetVisionK(position) < 0.0001f;
        }

        public float GetVisionK(Vector3 position)
        {
            // With Center 2 and Radius 1: x 2.5 gives 0 (hidden), x 3.5 gives 0.5, and x 5 is
            // clamped to 1. Visibility ramps from 0 to 1 over one unit past the edge.
            return Mathf.Clamp01(Mathf.Abs(position.x - Center) - Radius);
        }
    }
}
