/*
 * Wraps one button instance created from a resource prefab. The constructor builds it, sets its
 * label and click action, and styles it by type. SmallPopup.ManualStart then moves it into the
 * button panel with SetParent, and Terminate destroys it. SetButtonColor is also called on its own
 * to style other buttons made from the same prefab.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class SmallPopupButton
{
    /// <summary>
    /// Holds the prefab at first, then the instance created from it under the centre panel.
    /// </summary>
    internal Transform smallPopupButton;
    internal SmallPopup smallPopup;
    /// <summary>
    /// Removed makes the constructor destroy the object at once through SetButtonColor. SmallPopup
    /// skips such buttons when laying out.
    /// </summary>
    internal ButtonType buttonType;
    private int index;
    private UILabel label;
    private UISprite back;
    /// <summary>
    /// The Optional attributes default to Close and Blue, so new SmallPopupButton() yields a blue
    /// Close button.
    /// </summary>
    public SmallPopupButton([Optional, DefaultParameterValue("Close")] string text, [Optional, DefaultParameterValue(ButtonType.Blue)] ButtonType buttonType, Action action = null)
    {
        smallPopupButton = Resources.Load("ui/Popup/SmallPopupButton", typeof(Transform)) as Transform;
        smallPopupButton = NGUITools.AddChild(GuiBase.PanelCenterNoResize, smallPopupButton.gameObject).transform;

        this.buttonType = buttonType;

        SetAction(action);

        label = smallPopupButton.FindChild("ButtonLabel").GetComponent<UILabel>();
        back = smallPopupButton.FindChild("ButtonBg").GetComponent<UISprite>();

        label.text = text;

        SetButtonColor(buttonType, label, back, smallPopupButton);
    }

    public enum ButtonType
    {
        Green,
        Red,
        Disabled,
        Blue,
        Removed
    }

    /// <summary>
    /// Hover is twice the background colour and pressed is half of it. Red and Disabled also switch
    /// off the collider, so the button takes no clicks. Disabled uses the background colour for
    /// every state. Removed destroys the object immediately, so nothing may touch it afterwards.
    /// Any value outside the enum throws.
    /// </summary>
    internal static void SetButtonColor(ButtonType currentButtonType, UILabel uiLabel, UISprite uiBackground, Transform buttonTransform)
    {
        switch (currentButtonType)
        {
            case ButtonType.Green:
                uiLabel.color = new Color(0, 255, 0);
                uiBackground.color = new Color(0x1D / 255f, 0x55 / 255f, 0x00 / 255f);

                buttonTransform.GetComponent<UIButton>().hover = uiBackground.color * 2;
                buttonTransform.GetComponent<UIButton>().pressed = uiBackground.color / 2;
                break;
            case ButtonType.Red:
                uiLabel.color = new Color(255, 0, 0);
                uiBackground.color = new Color(0x68 / 255f, 0x00 / 255f, 0x00 / 255f);

                buttonTransform.GetComponent<UIButton>().hover = uiBackground.color * 2;
                buttonTransform.GetComponent<UIButton>().pressed = uiBackground.color / 2;
                buttonTransform.GetComponent<UIButton>().disabledColor = uiBackground.color;
                buttonTransform.collider.enabled = false;
                break;
            case ButtonType.Blue:
                uiLabel.color = new Color(255, 255, 255);
                uiBackground.color = new Color(0x00 / 255f, 0xBA / 255f, 0xFF / 255f);

                buttonTransform.GetComponent<UIButton>().hover = uiBackground.color * 2;
                buttonTransform.GetComponent<UIButton>().pressed = uiBackground.color / 2;
                break;
            case ButtonType.Disabled:
                uiLabel.color = new Color(128, 128, 128);
                uiBackground.color = new Color(0x54 / 255f, 0x54 / 255f, 0x54 / 255f);

                buttonTransform.GetComponent<UIButton>().hover = uiBackground.color;
                buttonTransform.GetComponent<UIButton>().pressed = uiBackground.color;
                buttonTransform.GetComponent<UIButton>().disabledColor = uiBackground.color;
                buttonTransform.collider.enabled = false;
                break;
            case ButtonType.Removed:
                NGUITools.DestroyImmediate(buttonTransform.gameObject);
                break;
            default:
                throw new ArgumentOutOfRangeException("currentButtonType");
        }
    }

    /// <summary>
    /// Replaces any earlier click handler. A click closes the popup first and then runs the action,
    /// which may be null. smallPopup must already be set by SetParent when a click arrives.
    /// </summary>
    internal void SetAction(Action action)
    {
        UIEventListener.Get(smallPopupButton.gameObject).onClick = a =>
            {
                ClosePopup();
                if (action != null) action();
            };
    }

    private void ClosePopup()
    {
        smallPopup.Close();
    }

    internal void SetParent(Transform parent, int i, SmallPopup smallPopupParent)
    {
        index = i;
        smallPopup = smallPopupParent;
        smallPopupButton.parent = parent;
        // Slots run right to left from x -107. With buttonSize 202, index 0 sits at -107 and index
        // 1 at -315.
        smallPopupButton.localPosition = new Vector2(-(smallPopupParent.buttonSize + 6) * index - 107, -52);
    }

    /// <summary>
    /// Called from SmallPopup.ClearPrevPopup whenever the popup is refilled.
    /// </summary>
    public void Terminate()
    {
        NGUITools.DestroyImmediate(smallPopupButton.gameObject);
    }
}
