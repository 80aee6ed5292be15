/*
 * Plays a comic made of pages, frames and dialog balloons. Awake hides every registered piece and
 * gives each page a screen-covering collider whose click calls SkipComixStep. StartComix stores
 * the finish callback and hands control to the subclass's StartLevelComix, which can chain the
 * ShowPage, ShowFrame and ShowBubble coroutines. Each of these starts tweens, keeps them in
 * tweenPos and tweenAlpha, and yields until the tween and any pause after it (tracked by
 * waitingTime) are over. SkipComixStep uses this shared state to complete text or collapse the
 * current step, and Finish fades the active page out and runs the callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class Comix : MonoBehaviour
{
	private const int DialogOffsetZ = -30;
	public List<GameObject> comixPages;
	public UIWidget[] comixFrames;
	public List<UIPanel> comixFramesPanels;
	public List<GameObject> dialogBaloons;
	/// <summary>
	/// Index into comixPages of the page on screen. -1 means none, and ShowPage(-1) fades the
	/// current page out without showing another.
	/// </summary>
	internal int activePage = -1;
	private bool lastPage;
	private bool finished;
	private TweenPosition tweenPos;
	/// <summary>
	/// True while a pause after a tween runs. DisableWaitForPage clears it when the delay ends,
	/// SkipComixStep clears it at once, and every show coroutine keeps yielding while it is set.
	/// </summary>
	private bool waitingTime;
	private TweenAlpha tweenAlpha;
	private Action onFinish;
	/// <summary>
	/// Typewriter of the latest balloon. While it is set, a click only completes the text instead
	/// of skipping the step.
	/// </summary>
	private TypewriterEffect currentTypewriter;

	/// <summary>
	/// Hides everything up front, so pieces become visible only through the show coroutines. Null
	/// balloons are logged and skipped; null frames and panels are skipped silently.
	/// </summary>
	private void Awake()
	{
		this.lastPage = false;
		foreach (GameObject baloon in this.dialogBaloons)
		{
			if (baloon != null)
			{
				Comix.RegisterBaloon(baloon);
			}
			else
			{
				Debug.LogWarning("Null Dialog baloon");
			}
		}
		for (int j = 0; j < this.comixFrames.Length; j++)
		{
			UIWidget comixFrame = this.comixFrames[j];
			if (comixFrame != null)
			{
				comixFrame.enabled = false;
			}
		}
		foreach (UIPanel framePanel in this.comixFramesPanels)
		{
			if (framePanel != null)
			{
				Comix.RegisterFramePanel(framePanel);
			}
		}
		foreach (GameObject comixPage in this.comixPages)
		{
			this.RegisterPage(comixPage);
		}
	}

	private static void RegisterFramePanel(UIPanel comixFrame)
	{
		comixFrame.enabled = false;
	}

	private static void RegisterBaloon(GameObject dialogBaloon)
	{
		// Each registration moves the balloon 30 units toward negative z, so a balloon registered
		// twice is moved twice.
		dialogBaloon.transform.localPosition += new Vector3(0f, 0f, -30f);
		dialogBaloon.GetComponent<UIPanel>().enabled = false;
		NGUITools.SetActive(dialogBaloon, false);
	}

	protected void RegisterPage(GameObject comixPage)
	{
		BoxCollider boxCollider = comixPage.AddComponent<BoxCollider>();
		// The collider is twice the screen size so a click anywhere over the page hits it. For a
		// 1024x768 screen the box is 2048x1536 with zero depth.
		boxCollider.size = new Vector3(GuiBase.screenWidth, GuiBase.screenHeight) * 2f;
		UIEventListener.Get(comixPage.gameObject).onClick = delegate
		{
			this.SkipComixStep();
		};
		NGUITools.SetActive(comixPage, false);
	}

	/// <summary>
	/// Adds a page built at run time. It is parented and registered like the inspector pages, and
	/// its UIPanel and Baloon are appended to the panel and balloon lists. Page, panel and balloon
	/// therefore share an index only if those lists had equal lengths before.
	/// </summary>
	public void AddPage(ComixPage comixPage)
	{
		comixPage.transform.parent = base.transform;
		comixPage.transform.localScale = Vector3.one;
		this.comixPages.Add(comixPage.gameObject);
		this.RegisterPage(comixPage.gameObject);
		UIPanel pagePanel = comixPage.GetComponent<UIPanel>();
		this.comixFramesPanels.Add(pagePanel);
		Comix.RegisterFramePanel(pagePanel);
		GameObject baloon = comixPage.Baloon;
		this.dialogBaloons.Add(baloon);
		Comix.RegisterBaloon(baloon);
	}

	private void Start()
	{
		base.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
	}

	public void StartComix(Action newOnFinish)
	{
		this.onFinish = newOnFinish;
		this.StartLevelComix();
	}

	protected abstract void StartLevelComix();

	internal virtual void SkipComixStep()
	{
		// A click first only finishes a balloon that is still typing; the next click skips the
		// tweens.
		if (this.currentTypewriter != null)
		{
			this.CancelTypewriter();
			return;
		}
		if (this.tweenPos != null && this.tweenPos.enabled)
		{
			// Restarting with no delay and a near-zero duration makes the tween reach its end
			// almost immediately.
			this.tweenPos.delay = 0f;
			this.tweenPos.Reset();
			this.tweenPos.duration = 0.001f;
		}
		if (this.tweenAlpha != null && this.tweenAlpha.enabled)
		{
			this.tweenAlpha.delay = 0f;
			this.tweenAlpha.Reset();
			this.tweenAlpha.duration = 0.001f;
		}
		this.waitingTime = false;
		// Stopping by name works because WaitForPage starts DisableWaitForPage by name. With
		// waitingTime false, the waiting loops end.
		base.StopCoroutine("DisableWaitForPage");
		if (this.lastPage)
		{
			this.Finish();
		}
	}

	public void Finish()
	{
		base.StartCoroutine(this.FinishCoroutine());
	}

	private IEnumerator FinishCoroutine()
	{
		// The finished flag lets the fade and the callback run only once, even if Finish is called
		// again.
		if (!this.finished)
		{
			this.finished = true;
			// Fades the active page out by alpha only and leaves no page active.
			yield return base.StartCoroutine(this.ShowPage(-1, 0.6f, true));
			if (this.onFinish != null)
			{
				this.onFinish();
			}
		}
		// Ends every coroutine on this component, including the subclass sequence and any pending
		// waits.
		base.StopAllCoroutines();
		yield break;
	}

	protected IEnumerator WaitForPage(float timeToWait, string waitName = "")
	{
		// Example: WaitForPage(4) sets the flag, the named coroutine clears it after 4 seconds,
		// and the loop then exits, unless a skip clears it sooner.
		this.waitingTime = true;
		base.StartCoroutine("DisableWaitForPage", timeToWait);
		while (this.waitingTime)
		{
			yield return null;
		}
		yield break;
	}

	private IEnumerator DisableWaitForPage(float timeToWait)
	{
		yield return new WaitForSeconds(timeToWait);
		this.waitingTime = false;
		yield break;
	}

	protected IEnumerator ShowPage(int pageNr, float animTime = 0.6f, bool alpha = false)
	{
		// Without alpha, the old page also slides up to y 2000. In both cases its panels fade out
		// and are destroyed.
		if (this.activePage >= 0)
		{
			if (!alpha)
			{
				if (this.tweenPos != null)
				{
					// Detached so that the earlier tween, if it finishes later, no longer starts a
					// pause.
					this.tweenPos.onFinished = null;
				}
				this.tweenPos = TweenPosition.Begin(this.comixPages[this.activePage], animTime, new Vector2(0f, 2000f));
			}
			this.SetTweenAlpha(this.comixPages[this.activePage], animTime);
		}
		if (pageNr >= 0)
		{
			this.comixPages[pageNr].transform.localPosition = new Vector2(0f, 0f);
			NGUITools.SetActive(this.comixPages[pageNr].gameObject, true);
		}
		this.activePage = pageNr;
		this.OnCheckSkipStepButton();
		// Waits for the newest position tween, the newest alpha tween and any pause to end.
		while (this.tweenPos != null && this.tweenPos.enabled || (this.tweenAlpha != null && this.tweenAlpha.enabled) || this.waitingTime)
		{
			yield return null;
		}
		yield break;
	}

	protected virtual void OnCheckSkipStepButton()
	{
	}

	private void SetTweenAlpha(GameObject comixPage, float animTime)
	{
		// Every panel under the page fades to zero with EaseIn, and its GameObject is destroyed
		// when its fade ends. tweenAlpha ends up holding the last panel's tween, which is the one
		// ShowPage waits on.
		UIPanel[] panels = comixPage.GetComponentsInChildren<UIPanel>();
		for (int i = 0; i < panels.Length; i++)
		{
			UIPanel panel = panels[i];
			this.tweenAlpha = TweenAlpha.Begin(panel.gameObject, animTime, 0f);
			this.tweenAlpha.method = UITweener.Method.EaseIn;
			this.tweenAlpha.onFinished = delegate(UITweener tween)
			{
				NGUITools.Destroy(tween.gameObject);
			};
		}
		this.DisableParticles(comixPage);
	}

	private void DisableParticles(GameObject comixPage)
	{
		ParticleSystem[] particleSystems = comixPage.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particleSystems.Length; i++)
		{
			ParticleSystem particle = particleSystems[i];
			// A transparent start color makes particles emitted from now on invisible.
			particle.startColor = new Color(0f, 0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Prefers the widget at frameNr, then the panel at the same index, otherwise returns null.
	/// </summary>
	private Transform GetFrameTransform(int frameNr)
	{
		if (this.comixFrames[frameNr] != null)
		{
			return this.comixFrames[frameNr].transform;
		}
		if (this.comixFramesPanels[frameNr] != null)
		{
			return this.comixFramesPanels[frameNr].transform;
		}
		return null;
	}

	protected IEnumerator ShowFrame(int frameNr)
	{
		// Default: slide in from (-2000, 775) over 0.6 seconds with no delay, then pause 1 second.
		return this.ShowFrame(frameNr, new Vector2(-2000f, 775f), false, 0f, 1f, 0.6f);
	}

	protected IEnumerator ShowFrame(int frameNr, Vector2 startPosition, bool alpha = false, float delayBefore = 0f, float delayAfter = 1f, float animTime = 0.6f)
	{
		Transform frameTransform = this.GetFrameTransform(frameNr);
		// The frame's current local position is the target. The start keeps that z, so only x and
		// y change.
		Vector3 endPosition = frameTransform.localPosition;
		Vector3 frameStartPosition = new Vector3(startPosition.x, startPosition.y, endPosition.z);
		NGUITools.SetActive(frameTransform.gameObject, true);
		if (frameTransform.GetComponent<CustomUITexture>() != null)
		{
			// With alpha, the frame is made transparent first so it stays invisible during
			// delayBefore.
			if (alpha)
			{
				frameTransform.GetComponent<CustomUITexture>().alpha = 0f;
			}
			frameTransform.GetComponent<CustomUITexture>().enabled = true;
		}
		else if (frameTransform.GetComponent<UITexture>() != null)
		{
			if (alpha)
			{
				frameTransform.GetComponent<UITexture>().alpha = 0f;
			}
			frameTransform.GetComponent<UITexture>().enabled = true;
		}
		if (frameTransform.GetComponent<UIPanel>() != null)
		{
			if (alpha)
			{
				frameTransform.GetComponent<UIPanel>().alpha = 0f;
			}
			frameTransform.GetComponent<UIPanel>().enabled = true;
		}
		frameTransform.localPosition = frameStartPosition;
		// With alpha, the frame fades in at startPosition and stays there. Otherwise it slides
		// from startPosition back to its original position.
		if (alpha)
		{
			if (this.tweenAlpha != null)
			{
				this.tweenAlpha.onFinished = null;
			}
			this.tweenAlpha = TweenAlpha.Begin(frameTransform.gameObject, animTime, 1f);
			this.tweenAlpha.delay = delayBefore;
			this.tweenAlpha.from = 0f;
			this.tweenAlpha.onFinished = delegate(UITweener a)
			{
				// The pause runs only for a positive delayAfter and a tween that SkipComixStep did
				// not collapse; its 0.001 duration fails the 0.01 test.
				if (delayAfter > 0f && this.tweenAlpha.duration > 0.01f)
				{
					this.waitingTime = true;
					this.StartCoroutine(this.WaitForPage(delayAfter, "FarmeAlphaAfter"));
				}
			};
			while (this.tweenAlpha.enabled || this.waitingTime)
			{
				yield return null;
			}
		}
		else
		{
			if (this.tweenPos != null)
			{
				this.tweenPos.onFinished = null;
			}
			this.tweenPos = TweenPosition.Begin(frameTransform.gameObject, animTime, endPosition);
			this.tweenPos.delay = delayBefore;
			this.tweenPos.from = frameStartPosition;
			this.tweenPos.onFinished = delegate(UITweener a)
			{
				if (delayAfter > 0f && this.tweenPos.duration > 0.01f)
				{
					this.waitingTime = true;
					this.StartCoroutine(this.WaitForPage(delayAfter, "FarmePosAfter"));
				}
			};
			while (this.tweenPos.enabled || this.waitingTime)
			{
				yield return null;
			}
		}
		yield break;
	}

	protected IEnumerator ShowBubble(int bubbleNr, bool tweenBubble = true, float delayBefore = 0f, float delayAfter = 4f, float animTime = 0.6f)
	{
		GameObject dialogBaloon = this.dialogBaloons[bubbleNr];
		if (dialogBaloon != null)
		{
			Vector3 endPosition = dialogBaloon.transform.localPosition;
			Vector3 startPosition = dialogBaloon.transform.localPosition;
			if (tweenBubble)
			{
				// Example: a balloon at (100, 200) starts at (100, 150) and rises to (100, 200).
				startPosition = dialogBaloon.transform.localPosition + new Vector3(0f, -50f, 0f);
			}
			Transform bubbleLabel = dialogBaloon.transform.FindChild("Label");
			// Moves the label 5 units toward negative z on every showing. A child named Label is
			// expected.
			bubbleLabel.localPosition += new Vector3(0f, 0f, -5f);
			if (bubbleLabel.GetComponent<TypewriterEffect>() != null)
			{
				// A label with a typewriter becomes the current one, so a click can complete it.
				// Otherwise any earlier typewriter is completed now.
				this.SetTypewriter(bubbleLabel.GetComponent<TypewriterEffect>());
			}
			else
			{
				this.CancelTypewriter();
			}
			dialogBaloon.GetComponent<UIPanel>().alpha = 0f;
			// The fade and the rise share delay and duration, and the loop below waits only on the
			// rise and any pause after it.
			this.tweenAlpha = TweenAlpha.Begin(dialogBaloon, animTime, 1f);
			this.tweenAlpha.from = 0f;
			this.tweenAlpha.delay = delayBefore;
			dialogBaloon.transform.localPosition = startPosition;
			if (this.tweenPos != null)
			{
				this.tweenPos.onFinished = null;
			}
			this.tweenPos = TweenPosition.Begin(dialogBaloon, animTime, endPosition);
			this.tweenPos.from = startPosition;
			this.tweenPos.delay = delayBefore;
			this.tweenPos.onFinished = delegate(UITweener a)
			{
				if (delayAfter > 0f && this.tweenPos.duration > 0.01f)
				{
					this.waitingTime = true;
					this.StartCoroutine(this.WaitForPage(delayAfter, "BubbleAfter"));
				}
			};
			dialogBaloon.GetComponent<UIPanel>().enabled = true;
			NGUITools.SetActive(dialogBaloon, true);
			while (this.tweenPos.enabled || this.waitingTime)
			{
				yield return null;
			}
		}
		else
		{
			Debug.LogWarning("Null dialogBaloons index:" + bubbleNr);
		}
		yield break;
	}

	private void SetTypewriter(TypewriterEffect typewriterEffect)
	{
		// Completes the earlier typewriter before replacing it, so its balloon keeps its full
		// text.
		if (this.currentTypewriter != null)
		{
			this.CancelTypewriter();
		}
		this.currentTypewriter = typewriterEffect;
	}

	public void CancelTypewriter()
	{
		if (this.currentTypewriter != null)
		{
			// Disabling stops typing, the full mText is written to the label, and the component is
			// destroyed so the text is not retyped.
			this.currentTypewriter.enabled = false;
			this.currentTypewriter.GetComponent<UILabel>().text = this.currentTypewriter.mText;
			UnityEngine.Object.Destroy(this.currentTypewriter);
			this.currentTypewriter = null;
		}
	}
}
