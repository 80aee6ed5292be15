/*
 * Declares an empty Unity component with no fields or methods.
 */
using UnityEngine;

internal class InboxLvListener:MonoBehaviour
{
}
