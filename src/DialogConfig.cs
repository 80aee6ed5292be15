/*
 * Carries the settings for one dialog. Its constructors cover button dialogs, which pause by
 * default, and speaker or icon lines, which don't. Dialog.Cancel sets WasSkipped when a Session is
 * named, and Dialog.OnCreate may overwrite both default buttons.
 */
using UnityEngine;

public class DialogConfig {
	public DialogButton DefaultCancel = DialogButton.Close;
	public bool Pause = true;
	public Monster Speaker;
	public string Text;
	public DialogButton Buttons;
	public DialogButton DefaultAccept;
	public float Timeout;
	public string Session;
	public Texture2D Icon;
	public bool WasSkipped;

	public DialogConfig(string text, DialogButton buttons = DialogButton.None,
	                    DialogButton defaultAccept = DialogButton.None,
	                    DialogButton defaultCancel = DialogButton.Close, float timeout = 10, Texture2D icon = null,
	                    string session = null, bool pause = true) {
		Text = text;
		Buttons = buttons;
		DefaultAccept = defaultAccept;
		DefaultCancel = defaultCancel;
		Timeout = timeout;
		Icon = icon;
		Session = session;
		Pause = pause;
	}

	/// <summary>
	/// Buttons and DefaultAccept stay at their enum defaults, and DefaultCancel keeps Close from
	/// its initializer.
	/// </summary>
	public DialogConfig(Monster speaker, string text, float timeout = 10, Texture2D icon = null,
	                    string session = null, bool pause = false) {
		Speaker = speaker;
		Text = text;
		Timeout = timeout;
		// Unity's truth test on Texture2D picks the given icon, else the speaker's prefab face,
		// else null.
		Icon = icon ? icon : (speaker != null ? speaker.InternalPrefabConfig.Face : null);
		Session = session;
		Pause = pause;
	}

	/// <summary>
	/// As in the speaker form, no buttons are set and Pause defaults to false.
	/// </summary>
	public DialogConfig(Texture2D icon, string text, float timeout = 10, string session = null, bool pause = false) {
		Text = text;
		Timeout = timeout;
		Icon = icon;
		Session = session;
		Pause = pause;
	}

	public DialogConfig(Texture2D icon, string text, DialogButton buttons = DialogButton.None,
	                    DialogButton defaultAccept = DialogButton.None,
	                    DialogButton defaultCancel = DialogButton.Close, float timeout = 10, string session = null,
	                    bool pause = true) {
		Text = text;
		Buttons = buttons;
		DefaultAccept = defaultAccept;
		DefaultCancel = defaultCancel;
		Timeout = timeout;
		Icon = icon;
		Session = session;
		Pause = pause;
	}
}
