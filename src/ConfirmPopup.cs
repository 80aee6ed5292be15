/*
 * Popup whose Init sets the header and button text and stores a callback. The confirm button
 * closes the popup, then runs that callback if one was given.
 */
using System;
using UnityEngine;

public class ConfirmPopup : IngamePopup
{
	public UILabel Header;

	public UIButton ConfirmButton;

	public UILabel ConfirmLabel;

	internal Action onConfirm;

	internal void Init(string headerText, string buttonText, Action confirmAction)
	{
		this.Header.text = headerText;
		this.ConfirmLabel.text = buttonText;
		this.onConfirm = confirmAction;
	}

	protected override void ManualStart()
	{
		UIEventListener.Get(this.ConfirmButton.gameObject).onClick = delegate(GameObject a)
		{
			this.Close();
			if (this.onConfirm != null)
			{
				this.onConfirm();
			}
		};
	}
}
