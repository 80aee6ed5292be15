/*
 * A popup that waits for rubies to arrive. SetRubies records the balance beforehand, and each
 * resource update compares the live balance against it. Its button closes it and reopens the
 * payment window.
 */
using UnityEngine;

public class WaitingRubyPopup : IngamePopup, IResourcesListener
{
	public UIButton BackToShop;

	private int rubyCount;

	public void SetRubies(int get)
	{
		this.rubyCount = get;
	}

	protected override void ManualStart()
	{
		UIEventListener.Get(this.BackToShop.gameObject).onClick = delegate(GameObject a)
		{
			this.Close();
			GuiBase.OpenPaymentWindow(base.transform, null);
		};
	}

	public void UpdateResources()
	{
		int rubies = Session.IntegrationService.Get(WealthType.RUBIES);
		// For example, a recorded 10 and a live 25 give 15, so a notice appears and the popup
		// closes; no change or a drop keeps it open.
		int gainedRubies = rubies - this.rubyCount;
		if (gainedRubies > 0)
		{
			GuiBase.ShowSmallItemPopup(base.transform, "ruby-icon", string.Format(Localization.Localize("GotRubies"), gainedRubies), null);
			this.Close();
		}
	}

	void IResourcesListener.RemoveResourceListener()
	{
		this.RemoveResourceListener();
	}

	void IResourcesListener.AddResourceListener()
	{
		this.AddResourceListener();
	}

	GameObject IResourcesListener.GetGameObject()
	{
		return this.GetGameObject();
	}
}
