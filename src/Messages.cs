/*
 * Add queues a message and SetShowed, which Draw calls first, stamps each new message's end time
 * on its first draw. Clear later removes the messages whose time has passed. Every time check uses
 * Time.realtimeSinceStartup, so Time.timeScale does not stretch or freeze a message.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On-screen messages. A message's time starts when it is first shown; a non-empty channel holds
/// one message at a time. Clear drops only expired messages, so duration 0 lasts one frame.
/// </summary>
public class Messages
{
    private class Message
    {
        public string text;
        public MessageKind kind;
        public string channel;
        public float duration;
        /// <summary>
        /// float.MaxValue marks a message not yet shown; Clear never removes it.
        /// </summary>
        public float until = float.MaxValue;
    }

    private readonly Style style;
    private readonly List<Message> messages = new List<Message>();

    public Messages(Style style)
    {
        this.style = style;
    }

    public void Add(string text, MessageKind kind, string channel = "", float duration = 3f, object extra = null)
    {
        // An empty channel means no replacement, so unchanneled messages pile up.
        if (channel != string.Empty)
        {
            messages.RemoveAll(x => x.channel == channel);
        }
        messages.Add(new Message { text = text, kind = kind, channel = channel, duration = duration });
    }

    public void Clear()
    {
        float now = Time.realtimeSinceStartup;
        messages.RemoveAll(x => x.until <= now);
    }

    public void SetShowed()
    {
        foreach (Message message in messages)
        {
            if (message.until == float.MaxValue)
            {
                // Example: duration 3 first shown at real time 10 stays until 13, and the first
                // Clear at or after 13 drops it.
                message.until = Time.realtimeSinceStartup + message.duration;
            }
        }
    }

    public void Draw()
    {
        SetShowed();
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
        // Tool labels sit at the top; the two flexible spaces centre the other kinds vertically.
        Draw(MessageKind.Tool, style.MesssageToolStyle);
        GUILayout.FlexibleSpace();
        Draw(MessageKind.Centred, style.MesssageCentredStyle);
        Draw(MessageKind.SubCentred, style.MesssageSubCentredStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }

    private void Draw(MessageKind kind, CustomStyle customStyle)
    {
        customStyle.Style.fontSize = customStyle.FontSize;
        foreach (Message message in messages)
        {
            if (message.kind == kind)
            {
                GUILayout.Label(message.text, customStyle.Style);
            }
        }
    }
}
