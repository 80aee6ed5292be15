using UnityEngine;
using System;

public class RepairPopup : IngamePopup
{
	/// <summary>
	/// Duration in seconds shared by the slider, fade and durability tweens, so they finish
	/// together.
	/// </summary>
	const float TimeToRepair = 0.3f;
	/// <summary>
	/// Кнопка починки за золото.
	/// </summary>
	public UILabel sharpenButtonGoldLabel;
	/// <summary>
	/// Кнопка починки.
	/// </summary>
	public UIImageButton sharpenButtonGold;
	/// <summary>
	/// Кнопка починки ответ.
	/// </summary>
	public UILabel sharpenButtonRubyLabel;
	/// <summary>
	/// Уровень для старого артефакта.
	/// </summary>
	public UILabel oldLvlLabel;
	/// <summary>
	/// Описание уровня для старого артефакта.
	/// </summary>
	public UILabel oldLvlDescr;
	/// <summary>
	/// Уровень для нового артефакта.
	/// </summary>
	public UILabel newLvlLabel;
	/// <summary>
	/// Описание уровня для нового артефакта.
	/// </summary>
	public UILabel newLvlDescr;
	/// <summary>
	/// Описание ломающегося артефакта.
	/// </summary>
	public UILabel breakLabel;
	/// <summary>
	/// Имя артефакта.
	/// </summary>
	public UILabel artifactName;

	/// <summary>
	/// Спрайт для старого аретфакта.
	/// </summary>
	public UISprite Artifact1;
	/// <summary>
	/// Спрайт для нового аретфакта.
	/// </summary>
	public UISprite Artifact2;
	/// <summary>
	/// Слайдер получения нового уровня артефакта.
	/// </summary>
	public UISlider progress;
	/// <summary>
	/// Кнопка закрытия.
	/// </summary>
	public UIButton close;
	/// <summary>
	/// Эффект взрыва при починке.
	/// </summary>
	public ParticleSystem explosion;
	/// <summary>
	/// Эффект при победе при починке.
	/// </summary>
	public ParticleSystem successParticles;
	/// <summary>
	/// Спрайт при успешной починке.
	/// </summary>
	public GameObject successIcon;
	/// <summary>
	/// Слайдер прочности артефакта при починке.
	/// </summary>
	public UISprite durability;
	/// <summary>
	/// Звук процесса починки.
	/// </summary>
	public AudioClip processSound;
	/// <summary>
	/// Звук успеха в починке.
	/// </summary>
	public AudioClip successSound;
	/// <summary>
	/// Звук "провала" в починке.
	/// </summary>
	public AudioClip failedSound;

	StandartItemSlot CurrentSlot;
	Artifact artifact;
	
	internal Action onRepairSuccess;

	ArtifactKind artifactKind;

	internal void setArtifact(Artifact item)
	{
		if (item != null) 
		{
			this.artifact = item;
			// The slot is cached so it can be refreshed after a repair attempt changes the
			// artifact.
			this.CurrentSlot = this.artifact.CurrentSlot;
			this.artifactKind = item.ArtifactKind;
			progress.sliderValue = 0f;
			UpdateWindow ();
		} else {
			Debug.Log("Set Artifact = null :(");
		}
	}

	private void UpdateWindow ()
	{
		Artifact1.spriteName = artifactKind.ToString ();
		Artifact2.spriteName = artifactKind.ToString ();
		artifactName.text = Localization.Localize (artifactKind.ToString ());
		oldLvlLabel.text = artifact.Level.ToString ();
		newLvlLabel.text = (artifact.Level).ToString ();
		oldLvlDescr.text = string.Format (Localization.Localize ("DurabilityCurrent"), artifact.Durability * 100);
		newLvlDescr.text = Localization.Localize ("Durability100");
		// Fill shows the worn part: durability 0.75 gives a fill of 0.25.
		durability.fillAmount = 1 - artifact.Durability;

		// 0.9999 rather than 1 absorbs float rounding, so a practically full artifact counts as
		// not repairable.
		if (artifact.Durability > 0.9999f) {
			progress.sliderValue = 1f;
			sharpenButtonGoldLabel.text = Localization.Localize("RepairUnavailable");
			breakLabel.text = Localization.Localize ("RepairUnavailableDescr");
		} else {
			sharpenButtonGoldLabel.text = string.Format (Localization.Localize ("RepairForRuby"), artifact.GetRepairPrice ());
			breakLabel.text = Localization.Localize ("RepairForRubyDescr");
		}

	}

	/// <summary>
	/// Чиним артефакт.
	/// </summary>
	void Repair()
	{
		// A fully repaired artifact shows the "max" popup instead of charging.
		if (artifact != null && artifact.Durability > 0.9999f) 
		{
			SlowHide(false);
			ShowRepairedPopup(Close);
			return;
		}
		
		// Without enough rubies for the price, this popup closes and the payment window opens.
		if (Session.IntegrationService == null || 
		    !Session.IntegrationService.Fits(WealthType.RUBIES, artifact.GetRepairPrice())) 
		{
			Close();
			GuiBase.OpenPaymentWindow(transform);
			return;
		}

		// Buttons stay disabled during the animation so a second click cannot start another
		// repair.
		DisableButtons();
		NGUITools.PlaySound(processSound);
		Artifact2.color = Color.white;
		TweenSliderValue.Begin(durability.gameObject, TimeToRepair, 0f);
		TweenAlpha.Begin(Artifact2.gameObject, TimeToRepair, 1f).from = 0f;
		TweenSliderValue tsv = TweenSliderValue.Begin(progress.gameObject, TimeToRepair, 1f);
		tsv.from = 0f;

		// The outcome is decided only when the progress tween ends, so the animation always plays
		// before success or failure is shown.
		tsv.onFinished = delegate(UITweener progressTween) { 
			Debug.Log("Befor upgrade!");
			if (Session.sessionPlayer != null && Session.sessionPlayer.RepairArtifact(artifact)) {
				// Saved right after a successful repair so the spent rubies and new state persist.
				Session.SaveToServer(false, true, false);
				NGUITools.PlaySound(successSound);

				Debug.Log("Finished! Ne slomalsja! Novij level!");

				NGUITools.SetActive(successIcon, true);
				successIcon.GetComponent<TweenAlpha>().enabled = true;
				// Reset restarts the tweens from their first frame, so the success effect plays
				// again on a later repair.
				successIcon.GetComponent<TweenAlpha>().Reset();
				successIcon.GetComponent<TweenScale>().enabled = true;
				successIcon.GetComponent<TweenScale>().Reset();
				successParticles.gameObject.SetActive(true);
				successParticles.Play();
				successParticles.loop = false;

				// The result popup waits for the scale animation, and onRepairSuccess fires only
				// when that popup is dismissed.
				successIcon.GetComponent<TweenScale>().onFinished = delegate(UITweener scaleTween) {

					GuiBase.ShowArtifactPopup(transform, artifact, delegate() {
						Debug.Log("onRepairSuccess calling!");
						if (onRepairSuccess != null) onRepairSuccess.Invoke();
						Close();
					}, ArtifactPopup.PopupType.ArtifactRepairDone, Localization.Localize("RepairDone"), Localization.Localize("RepairDoneDescr"), "repair-orange");
				};

			}
			else 
			{
				NGUITools.PlaySound(failedSound);
				Debug.Log("Finished! Slomalsja!");
				// Rebuilds the window from the artifact's state after the failed repair.
				setArtifact(artifact);
				explosion.gameObject.SetActive(true);
				explosion.Play();
				explosion.loop = false;
				TweenColor t = TweenColor.Begin(Artifact2.gameObject, 0.5f, Color.black);
				t.onFinished = delegate(UITweener colorTween) { 
					Close();
					GuiBase.ShowArtifactPopup(transform, artifact, null, ArtifactPopup.PopupType.ArtifactRepairFailed, Localization.Localize("RepairFailed"), Localization.Localize("RepairFailedDescr"), "repair-blue"); 
					EnableButtons();
				};
			}

			// Runs on both outcomes so the slot always reflects the artifact after the attempt.
			if (CurrentSlot != null) CurrentSlot.UpdateArtifact();
		};

	}

	void ShowRepairedPopup(Action action)
	{
		GuiBase.ShowArtifactPopup(transform, artifact, action, ArtifactPopup.PopupType.ArtifactFullyRepaired, Localization.Localize("RepairMax"), Localization.Localize("RepairMaxDescr"), "repair-orange");
	}


	/// <summary>
	/// Запуск нулевого таска.
	/// </summary>
	protected override void ManualStart ()
	{
		UIEventListener.Get(close.gameObject).onClick = delegate { Close(); };
		UIEventListener.Get(sharpenButtonGold.gameObject).onClick = delegate { Repair(); };
	}

	/// <summary>
	/// Starts the animation.
	/// </summary>
	/// <param name="parentTransform">Parent transform.</param>
	public void ShowPopup(Transform parentTransform)
	{
		// ShowPopup reads artifact without a null check, so setArtifact must be given a non-null
		// item first.
		if (artifact.Durability > 0.9999f) 
		{
			SlowHide(false);
			GuiBase.ShowArtifactPopup(parentTransform, artifact, Close, ArtifactPopup.PopupType.ArtifactFullyRepaired, Localization.Localize("RepairMax"), Localization.Localize("RepairMaxDescr"), "repair-orange");
			return;
		}

		StartAnimation(parentTransform);
	}

}
