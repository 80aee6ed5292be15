/*
 * Dialog that can close itself after config.Timeout seconds with DefaultAccept as its result. The
 * deadline is counted in game time, or in real time when the dialog pauses the game. When the
 * dialog pauses the game, it pushes a pause on start and pops it on close.
 */
using UnityEngine;

public class SimpleDialog : Dialog
{
    private float? expireTime;

    public void ManualStart(DialogConfig _config)
    {
        this.config = _config;
        if (this.config.Timeout > 0f)
        {
            if (!this.config.Pause)
            {
                this.expireTime = Time.time + this.config.Timeout;
            }
            else
            {
                // Paused games use real time, and the timeout is divided by the game time scale
                // floored at 1. A timeout of 6 at scale 2 lasts 3 real seconds; at scale 0.5 it
                // stays 6.
                this.expireTime = Time.realtimeSinceStartup + (this.config.Timeout / Mathf.Max(1f, The.gameLogic.GameTimeScale));
            }
        }
        this.OnCreate();
        // Result is cleared after OnCreate, so the dialog starts with no answer.
        this.Result = null;
        if (this.config.Pause)
        {
            The.gameLogic.PushPause(false, true);
        }
    }

    private void Update()
    {
        base.Update();
        if (this.expireTime.HasValue && this.IsExpired())
        {
            this.Result = this.config.DefaultAccept;
            this.Close();
        }
    }

    private bool IsExpired()
    {
        if (this.config.Pause)
        {
            return Time.realtimeSinceStartup > this.expireTime.Value;
        }
        return Time.time > this.expireTime.Value;
    }

    protected override void OnClose()
    {
        if (this.config.Pause)
        {
            The.gameLogic.PopPause();
        }
    }

    public void DefaultButtonClick()
    {
        // Setting the deadline to now makes the next Update close the dialog with DefaultAccept,
        // even when no timeout was configured.
        this.expireTime = this.config.Pause ? Time.realtimeSinceStartup : Time.time;
        this.Result = this.config.DefaultAccept;
    }
}
