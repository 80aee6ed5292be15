/*
 * Empty component that only adds an entry under the examples menu.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Drag & Drop Container")]
public class DragDropContainer : MonoBehaviour
{
}
