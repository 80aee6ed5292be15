using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the registered dialog clouds after the camera has moved; destroyed clouds are dropped.
/// </summary>
public class BackgroundCamera : MonoBehaviour
{
    public List<DialogCloud> dialogs = new List<DialogCloud>();

    private void LateUpdate()
    {
        dialogs.RemoveAll(x => x == null);
        foreach (DialogCloud dialog in dialogs.ToArray())
        {
            dialog.ManualUpdate();
        }
    }
}
