/*
 * Base for inventory slot widgets; each subclass supplies Replace, which puts an artifact into the
 * slot and returns what the slot hands back. Static fields hold state shared by all slots: the
 * artifact carried on the cursor, the current slot mode, an optional mode action and the equipment
 * screen. A click or drag on a filled slot picks its artifact up with Replace(null). A drop, or a
 * click while carrying, passes the carried artifact to Replace, and whatever comes back becomes
 * the new carried artifact. SetArtifact and UpdateArtifact keep an artifact shown in at most one
 * slot and refresh the slot's icon, label and the durability, expiry and level panels.
 */
using System;
using UnityEngine;

public abstract class StandartItemSlot : MonoBehaviour
{
	public ArtifactSlot slot;

	public UISprite icon;

	public UIWidget background;

	public UILabel label;

	public GameObject durabilityPanel;

	public UISprite durabilityProgress;

	public UILabel durabilityLabel;

	public UILabel lvlLabel;

	public GameObject lvlPanel;

	public UILabel expireLabel;

	public GameObject expirePanel;

	public AudioClip grabSound;

	public AudioClip placeSound;

	public AudioClip errorSound;

	public int slotNumber;

	/// <summary>
	/// Cleared by UpdateArtifact when the player no longer owns the artifact or the artifact
	/// belongs to another slot.
	/// </summary>
	internal Artifact artifact;

	/// <summary>
	/// Keeps the label's first non-empty text, which is shown when localization returns null.
	/// </summary>
	private string mText = string.Empty;

	/// <summary>
	/// Shared by all slots. SetDraggedArtifact updates the highlights and the cursor along with it.
	/// </summary>
	internal static Artifact draggedArtifact;

	/// <summary>
	/// Runs after a click or drag only in the Sharpen, Repair, Sell and Equip modes, and is cleared
	/// when the mode returns to Menu.
	/// </summary>
	internal static Action modeAction;

	private static StandartItemSlot.ItemSlotMode _SlotMode;

	internal static EquipmentScreen equipmentScreen = null;

	public enum ItemSlotMode
	{
		Menu,
		Sharpen,
		Repair,
		Sell,
		Equip,
		Delete
	}

	/// <summary>
	/// Receives the item to place, or null to take the contents, and returns what the slot gives
	/// back. OnDrop treats getting back the same object it passed in as a refusal.
	/// </summary>
	protected abstract Artifact Replace(Artifact item);

	internal static StandartItemSlot.ItemSlotMode SlotMode
	{
		get
		{
			return StandartItemSlot._SlotMode;
		}
		set
		{
			Debug.Log("Setting slot:" + StandartItemSlot._SlotMode + " " + value);
			// Assigning the current mode again does nothing; a real change refreshes every slot
			// through EquipmentScreen.UpdateSlots.
			if (StandartItemSlot._SlotMode != value)
			{
				StandartItemSlot._SlotMode = value;
				if (value == StandartItemSlot.ItemSlotMode.Menu)
				{
					StandartItemSlot.modeAction = null;
				}
				EquipmentScreen.UpdateSlots();
			}
		}
	}

	/// <summary>
	/// Passing null ends the drag. In every case it rehighlights the equipment slots, updates the
	/// cursor and hides the small button panel if a screen is set.
	/// </summary>
	internal static void SetDraggedArtifact(Artifact item)
	{
		StandartItemSlot.draggedArtifact = item;
		if (item != null)
		{
			Debug.Log("setting to drag!" + StandartItemSlot.draggedArtifact.ArtifactKind);
		}
		StandartItemSlot.HighlightSlots(StandartItemSlot.draggedArtifact);
		StandartItemSlot.UpdateCursor(false);
		if (StandartItemSlot.equipmentScreen != null)
		{
			StandartItemSlot.equipmentScreen.ToggleSmallButtonPanel(false);
		}
	}

	private void OnTooltip(bool show)
	{
	}

	private void OnHover()
	{
		if (StandartItemSlot.draggedArtifact == null)
		{
			// Outside a drag, hovering previews which equipment slots could take this slot's
			// artifact.
			StandartItemSlot.HighlightSlots(this.artifact);
		}
	}

	private void OnClick()
	{
		Debug.Log("---------------------------");
		Debug.Log("OnClick");
		if (StandartItemSlot.draggedArtifact != null)
		{
			// While something is carried, a click acts as a drop onto this slot.
			this.OnDrop(null);
		}
		else if (this.artifact != null)
		{
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Menu)
			{
				// In Menu mode a filled slot opens its artifact menu and returns before the mode
				// action. In the other modes the click picks the artifact up.
				GuiBase.ShowArtifactMenuPopup(base.transform, this.artifact);
				return;
			}
			else
			{
				StandartItemSlot.SetDraggedArtifact(this.Replace(null));
				this.PlayGrabSound();
			}
		}
		this.executeModeAction();
	}

	private void PlayGrabSound()
	{
		if (StandartItemSlot.draggedArtifact != null)
		{
			NGUITools.PlaySound(this.grabSound);
		}
	}

	/// <summary>
	/// Walks every EquipmentSlot in the scene. Slots whose canEquip accepts the item pulse between
	/// scale 1.2 and 1 and get a tinted background. The others lose their tween, return to unit
	/// scale and get a white background.
	/// </summary>
	private static void HighlightSlots(Artifact item)
	{
		UnityEngine.Object[] equipmentSlots = UnityEngine.Object.FindObjectsOfType(typeof(EquipmentSlot));
		for (int i = 0; i < equipmentSlots.Length; i++)
		{
			EquipmentSlot equipmentSlot = (EquipmentSlot)equipmentSlots[i];
			if (equipmentSlot.canEquip(item))
			{
				TweenScale tweenScale = TweenScale.Begin(equipmentSlot.gameObject, 1f, Vector3.one);
				tweenScale.from = new Vector3(1.2f, 1.2f, 1.2f);
				tweenScale.method = UITweener.Method.EaseIn;
				tweenScale.style = UITweener.Style.PingPong;
				if (equipmentSlot.background != null)
				{
					equipmentSlot.background.color = new Color(255f, 255f, 0f, 1f);
				}
			}
			else
			{
				TweenScale pulseTween = equipmentSlot.GetComponent<TweenScale>();
				if (pulseTween != null)
				{
					UnityEngine.Object.Destroy(pulseTween);
					// The scale is reset because removing the tween can leave the slot partway
					// through a pulse.
					equipmentSlot.transform.localScale = Vector3.one;
				}
				if (equipmentSlot.background != null)
				{
					equipmentSlot.background.color = Color.white;
				}
			}
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (StandartItemSlot.draggedArtifact == null && this.artifact != null)
		{
			// Only the first drag over a filled slot picks up, because later drag events find
			// draggedArtifact already set.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			StandartItemSlot.SetDraggedArtifact(this.Replace(null));
			this.PlayGrabSound();
		}
		this.executeModeAction();
	}

	/// <summary>
	/// Menu and Delete modes never run the action.
	/// </summary>
	private void executeModeAction()
	{
		if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Sharpen && StandartItemSlot.modeAction != null)
		{
			StandartItemSlot.modeAction();
		}
		if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Repair && StandartItemSlot.modeAction != null)
		{
			StandartItemSlot.modeAction();
		}
		if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Sell && StandartItemSlot.modeAction != null)
		{
			StandartItemSlot.modeAction();
		}
		if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Equip && StandartItemSlot.modeAction != null)
		{
			StandartItemSlot.modeAction();
		}
	}

	private void OnDrop(GameObject go)
	{
		Debug.Log("DROP-----------------------------------");
		if (StandartItemSlot.draggedArtifact != null)
		{
			Debug.Log("Dripping:" + StandartItemSlot.draggedArtifact.ArtifactKind);
		}
		else
		{
			Debug.Log("Dripping null");
		}
		// The carried artifact, or null, goes into the slot, and whatever comes back is now in
		// hand, so its CurrentSlot is cleared.
		Artifact returnedArtifact = this.Replace(StandartItemSlot.draggedArtifact);
		if (returnedArtifact != null)
		{
			Debug.Log("Getting:" + returnedArtifact.ArtifactKind);
		}
		else
		{
			Debug.Log("Getting null");
		}
		if (returnedArtifact != null)
		{
			returnedArtifact.CurrentSlot = null;
		}
		// The sound is chosen from the result. Getting back the same object means the slot
		// refused, which includes dropping nothing onto an empty slot. Getting something else back
		// is a swap or pick-up. Getting back null means a plain placement.
		if (StandartItemSlot.draggedArtifact == returnedArtifact)
		{
			NGUITools.PlaySound(this.errorSound);
		}
		else if (returnedArtifact != null)
		{
			NGUITools.PlaySound(this.grabSound);
		}
		else
		{
			NGUITools.PlaySound(this.placeSound);
		}
		StandartItemSlot.SetDraggedArtifact(returnedArtifact);
		if (returnedArtifact != null)
		{
			Debug.Log("SetDraggedArtifact:" + returnedArtifact.ArtifactKind);
		}
		else
		{
			Debug.Log("SetDraggedArtifact null");
		}
	}

	/// <summary>
	/// The cursor shows a sprite named after the carried kind; passing true clears it regardless of
	/// what is carried.
	/// </summary>
	internal static void UpdateCursor(bool ignoreArtifact = false)
	{
		if (ignoreArtifact)
		{
			UICursor.Clear();
		}
		else if (StandartItemSlot.draggedArtifact != null && StandartItemSlot.draggedArtifact.ArtifactKind != ArtifactKind.None)
		{
			UICursor.Set(StandartItemSlot.draggedArtifact.ArtifactKind.ToString());
		}
		else
		{
			UICursor.Clear();
		}
	}

	internal void reset()
	{
		this.SetArtifact(null);
	}

	internal void SetArtifact(Artifact item = null)
	{
		// Slots other than Backpack always write the item into the screen's item table by slot and
		// number, even when nothing changes.
		if (StandartItemSlot.equipmentScreen != null && this.slot != ArtifactSlot.Backpack)
		{
			StandartItemSlot.equipmentScreen.mItems[this.slot][this.slotNumber] = item;
		}
		// Passing null always goes through the refresh, even when the slot is already empty.
		if (this.artifact != item || item == null)
		{
			this.artifact = item;
			if (this.artifact != null)
			{
				// An artifact still held by another slot is removed from there first, so it is
				// never shown twice.
				if (this.artifact.CurrentSlot != null && this.artifact.CurrentSlot != this)
				{
					Debug.Log(this.artifact.ArtifactKind + " - removing from another slot!");
					this.artifact.CurrentSlot.SetArtifact(null);
				}
				this.artifact.CurrentSlot = this;
			}
			this.UpdateArtifact();
		}
	}

	public void UpdateArtifact()
	{
		if (this.artifact != null)
		{
			// Artifacts whose serial is not among the player's artifacts stop being shown.
			if (!Session.sessionPlayer.Artifacts.ContainsKey(this.artifact.Serial))
			{
				this.artifact = null;
			}
			if (this.artifact != null && this.artifact.CurrentSlot != null && this.artifact.CurrentSlot != this)
			{
				this.artifact = null;
			}
		}
		// A slot that ends up showing the carried artifact ends the drag, since the artifact is no
		// longer in hand.
		if (this.artifact != null && this.artifact == StandartItemSlot.draggedArtifact)
		{
			StandartItemSlot.SetDraggedArtifact(null);
		}
		ArtifactKind artifactKind = (this.artifact == null) ? ArtifactKind.None : this.artifact.ArtifactKind;
		if (this.label != null)
		{
			string localizedName = (this.artifact == null) ? Localization.Localize("ArtifactNone") : Localization.Localize(this.artifact.ArtifactKind.ToString());
			if (string.IsNullOrEmpty(this.mText))
			{
				this.mText = this.label.text;
			}
			this.label.text = ((localizedName == null) ? this.mText : localizedName);
		}
		if (artifactKind != ArtifactKind.None)
		{
			if (this.durabilityPanel != null)
			{
				// The durability panel shows for worn items, or for all items in Repair mode. The
				// label reads "current/total", coloured from red to green. For example, a lifetime
				// of 100 at durability 0.25 reads "25/100", with a progress fill of 0.75 showing
				// the worn part.
				if (this.artifact.Durability < 1f || StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Repair)
				{
					NGUITools.SetActive(this.durabilityPanel, true);
					this.durabilityLabel.text = string.Concat(new object[]
					{
						"[",
						NGUITools.EncodeColor(Color.Lerp(Color.red, Color.green, this.artifact.Durability)),
						"]",
						(int)(ArtifactsSetup.Artifacts[artifactKind].DurabilityLifeTime * this.artifact.Durability),
						"[-]/",
						ArtifactsSetup.Artifacts[artifactKind].DurabilityLifeTime
					});
					this.durabilityProgress.fillAmount = 1f - this.artifact.Durability;
					if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Repair)
					{
						NGUITools.SetActive(this.durabilityLabel.gameObject, true);
					}
					else
					{
						NGUITools.SetActive(this.durabilityLabel.gameObject, false);
					}
				}
				else
				{
					NGUITools.SetActive(this.durabilityPanel, false);
				}
			}
			if (this.expirePanel != null)
			{
				if (this.artifact.CanExpire())
				{
					NGUITools.SetActive(this.expirePanel, true);
					// With time left, a countdown destroys the artifact and refreshes the slot
					// when it ends; with no time left it is destroyed and refreshed at once.
					if (this.artifact.ExpireAfter() > 0)
					{
						CountDown countDown = this.expireLabel.GetComponent<CountDown>();
						countDown.SetTimer(this.artifact.ExpireAfter(), 0, false);
						countDown.action = delegate
						{
							Debug.Log("Destroying Artifact" + this.artifact.ArtifactKind);
							Session.sessionPlayer.DestroyArtifact(this.artifact);
							this.UpdateArtifact();
						};
					}
					else
					{
						Debug.Log("Destroying Artifact" + this.artifact.ArtifactKind);
						Session.sessionPlayer.DestroyArtifact(this.artifact);
						this.UpdateArtifact();
					}
				}
				else
				{
					NGUITools.SetActive(this.expirePanel, false);
				}
			}
			if (this.lvlPanel != null)
			{
				// Sell mode shows the sell price in the level panel. Otherwise the level shows in
				// Sharpen mode, or when the level is not 1. For example, level 3 of 5 reads "3/5",
				// and the maximum level shows the marker followed by 5.
				if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Sell && this.artifact != null)
				{
					NGUITools.SetActive(this.lvlPanel, true);
					this.lvlLabel.text = this.artifact.GetSellPrice() + "[gold]";
				}
				else if (this.artifact != null)
				{
					if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Sharpen || this.artifact.Level != 1)
					{
						NGUITools.SetActive(this.lvlPanel, true);
						if (this.artifact.Level < this.artifact.Config.MaxArtifactLevel)
						{
							this.lvlLabel.text = string.Concat(new object[]
							{
								this.artifact.Level,
								"/",
								this.artifact.Config.MaxArtifactLevel
							});
						}
						else
						{
							this.lvlLabel.text = "[level]" + this.artifact.Config.MaxArtifactLevel;
						}
					}
					else
					{
						NGUITools.SetActive(this.lvlPanel, false);
					}
				}
				else
				{
					NGUITools.SetActive(this.lvlPanel, false);
				}
			}
		}
		else
		{
			if (this.durabilityPanel != null)
			{
				NGUITools.SetActive(this.durabilityPanel, false);
			}
			if (this.lvlPanel != null)
			{
				NGUITools.SetActive(this.lvlPanel, false);
			}
			if (this.expirePanel != null)
			{
				NGUITools.SetActive(this.expirePanel, false);
			}
		}
		if (this.icon != null)
		{
			// The icon sprite is named after the artifact kind and is hidden when the slot is
			// empty.
			if (artifactKind == ArtifactKind.None)
			{
				this.icon.enabled = false;
			}
			else
			{
				this.icon.spriteName = artifactKind.ToString();
				this.icon.enabled = true;
				this.icon.MakePixelPerfect();
			}
		}
	}
}
