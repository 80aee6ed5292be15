/*
 * Forwards a minimap click to the switch it stands for, so it acts like clicking the switch
 * itself.
 */
using UnityEngine;

public class SwitchMinimapButtonHandler : MonoBehaviour
{
    internal Switch ParentSwitch;

    public void OnMouseDownManual()
    {
        ParentSwitch.OnMouseDown();
    }
}
