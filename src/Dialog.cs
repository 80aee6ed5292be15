/*
 * Base for dialogs that settle on a Result and then close. Update turns Enter into the default
 * accept and Back into Cancel, while Dialogs.Show polls Result and calls Close. OnCreate must run
 * first: it marks the dialog active and adds it to the shared Dialogs list. Close runs OnClose,
 * then removes the dialog from that list, then destroys it, then fires onDestroy, and only once
 * per activation.
 */
using System;
using UnityEngine;

public abstract class Dialog : MonoBehaviour
{
    internal bool destroy = true;
    internal Action onDestroy;
    public DialogConfig config;
    public DialogButton? Result;
    protected bool Active;

    protected abstract void OnClose();

    protected void Update()
    {
        if (config.DefaultAccept != DialogButton.None)
        {
            if (Utils.GetKeyDown(KeyCode.Return) || Utils.GetKeyDown(KeyCode.KeypadEnter))
            {
                Result = config.DefaultAccept;
            }
        }
        if (Utils.Back())
        {
            Cancel();
        }
    }

    public virtual void Cancel()
    {
        Result = config.DefaultCancel;
        if (config.Session != null)
        {
            Dialogs.singleton.ClosedSessions.Add(config.Session);
            config.WasSkipped = true;
        }
    }


    public void OnCreate()
    {
        Active = true;
        // True when Buttons is zero or a single flag. For example, a lone flag 4 gives 4 & 3 = 0,
        // so that button becomes both the default accept and the default cancel.
        if ((config.Buttons & (config.Buttons - 1)) == 0)
        {
            config.DefaultAccept = config.Buttons;
            config.DefaultCancel = config.Buttons;
        }
        Dialogs.singleton.dialogs.Add(this);
    }

    public void Close()
    {
        if (Result == null)
        {
            Result = DialogButton.Close;
        }
        if (Active)
        {
            Active = false;
            OnClose();
            Dialogs.singleton.dialogs.Remove(this);
            if (destroy)
            {
                Destroy(gameObject);
            }
            if (onDestroy != null)
            {
                onDestroy();
            }
        }
    }
}
