/*
 * Chat input bound to a UIInput. Join starts a coroutine on one of the friend list's hosts that
 * asks Session.IntegrationService for messages every second, then announces the join. Submitted
 * text is sent the same way, and every received or returned message is appended to textList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class CustomChatInput : MonoBehaviour
{
	public ChatWindow chatWindow;

	public UITextList textList;

	public string roomName;

	private UIInput mInput;

	private bool mIgnoreNextEnter;

	private string nickname;

	private bool updateChat = true;

	private void Start()
	{
		this.mInput = base.GetComponent<UIInput>();
		this.roomName = Localization.instance.currentLanguage;
	}

	private void OnDisable()
	{
		this.updateChat = false;
	}

	private void OnEnable()
	{
		this.updateChat = true;
	}

	/// <summary>
	/// Runs on another component, so disabling this one does not stop it. updateChat only skips the
	/// requests while disabled.
	/// </summary>
	private IEnumerator UpdateChatCoroutine()
	{
		for (;;)
		{
			yield return new WaitForSeconds(1f);
			if (this.updateChat)
			{
				Session.IntegrationService.GetChat(delegate(IEnumerable<ChatMsg> msgs)
				{
					foreach (ChatMsg msg in msgs)
					{
						this.AddMessage(msg);
					}
				});
			}
		}
	}

	private void AddMessage(ChatMsg msg)
	{
		// Ordinary messages are added as they are. Join messages use the localized PlayerJoined
		// format with the message text. Any other type is dropped.
		MsgType type = msg.type;
		if (type != MsgType.Msg)
		{
			if (type == MsgType.Join)
			{
				this.textList.Add(Utils.LocalizeFormat("PlayerJoined", new object[]
				{
					msg.text
				}));
			}
		}
		else
		{
			this.textList.Add(msg.text);
		}
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Return))
		{
			// Return focuses the input when it is not selected. The flag swallows one release
			// after an empty submit, so the same key press does not refocus the input.
			if (!this.mIgnoreNextEnter && !this.mInput.selected)
			{
				this.mInput.selected = true;
				if (this.chatWindow.friendList != null)
				{
					this.chatWindow.friendList.Maximize();
				}
			}
			this.mIgnoreNextEnter = false;
		}
	}

	private void OnSubmit()
	{
		if (this.textList != null)
		{
			// NGUI symbols are stripped. Empty text is not sent and arms the ignore flag instead.
			string text = NGUITools.StripSymbols(this.mInput.text);
			if (!string.IsNullOrEmpty(text))
			{
				this.sendChat(text, MsgType.Msg);
				this.mInput.text = string.Empty;
				this.mInput.selected = false;
				this.mIgnoreNextEnter = false;
			}
			else
			{
				this.mIgnoreNextEnter = true;
			}
		}
	}

	private void sendChat(string text, MsgType type)
	{
		this.chatWindow.PlaySound(ChatWindow.SoundType.Send);
		Session.IntegrationService.SendChat(text, type, delegate(List<ChatMsg> responses)
		{
			foreach (ChatMsg msg in responses)
			{
				this.AddMessage(msg);
			}
		}, this.roomName);
	}

	public void Join(string chatNickname)
	{
		this.nickname = chatNickname;
		Debug.Log("Chat join as:" + this.nickname);
		// The polling coroutine is hosted on the upgrade screen, else the main menu, else the
		// friend list itself.
		if (this.chatWindow.friendList.upgradeScreen != null)
		{
			this.chatWindow.friendList.upgradeScreen.StartCoroutine(this.UpdateChatCoroutine());
		}
		else if (this.chatWindow.friendList.mainMenu != null)
		{
			this.chatWindow.friendList.mainMenu.StartCoroutine(this.UpdateChatCoroutine());
		}
		else
		{
			this.chatWindow.friendList.StartCoroutine(this.UpdateChatCoroutine());
		}
		// The join message carries Multiplayer.nickname as its text.
		this.sendChat(Multiplayer.nickname, MsgType.Join);
	}

	public void Focus()
	{
		if (this.mInput != null)
		{
			this.mInput.selected = true;
		}
	}
}
