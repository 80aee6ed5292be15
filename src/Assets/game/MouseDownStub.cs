/*
 * Component with an empty OnMouseDownManual handler that does nothing.
 */
using UnityEngine;

namespace Assets.game
{
    class MouseDownStub : MonoBehaviour
    {
        void OnMouseDownManual()
        {
        }
    }
}
