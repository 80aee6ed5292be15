/*
 * Holds the DialogButton reference for this GameObject.
 */
using UnityEngine;

public class SimpleDialogButton : MonoBehaviour
{
    public DialogButton CurrentDialogButton;
}
