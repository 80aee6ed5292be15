/*
 * Runs a touch joystick for horizontal hero movement. Each frame it watches the shared input
 * manager's touch list. When a new hero-move touch begins, it claims that touch and shows its
 * sprites where the finger landed. While the touch is held, the horizontal drag from that point
 * sets moveDirection and shouldMove for other code to read. It hides again once the claimed touch
 * is gone.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
	private UISprite innerSprite;

	private UISprite outerSprite;

	private bool joystickActivated;

	private Vector2 touchpos;

	/// <summary>
	/// These two fields are the joystick's output; shouldMove is false whenever the drag is inside
	/// the dead zone or the joystick is hidden.
	/// </summary>
	internal GraphDirection moveDirection;

	internal bool shouldMove;

	private void Start()
	{
		this.innerSprite = base.transform.FindChild("InnerSprite").GetComponent<UISprite>();
		this.outerSprite = base.transform.FindChild("OuterSprite").GetComponent<UISprite>();
		this.joystickActivated = false;
		this.Hide();
	}

	private void Update()
	{
		if (!this.joystickActivated && The.gameLogic.inputManager.Touches.Count > 0)
		{
			foreach (InputManager.Touch touch in The.gameLogic.inputManager.Touches)
			{
				if (touch.usage == TouchUsage.HeroMove && touch.phase == TouchPhase.Began)
				{
					// Retagging the touch marks it as owned by the joystick, so the search below
					// can find it on later frames. The method returns at once, so the touch is not
					// read on the frame it begins.
					touch.usage = TouchUsage.HeroMoveByJoystick;
					this.joystickActivated = true;
					this.touchpos = touch.position;
					this.Show();
					UnityEngine.Debug.Log("Activated Joystick");
					return;
				}
			}
		}
		if (this.joystickActivated)
		{
			if (The.gameLogic.inputManager.Touches.Count == 0)
			{
				this.joystickActivated = false;
				this.Hide();
			}
			else
			{
				bool joystickTouchFound = false;
				foreach (InputManager.Touch touch in The.gameLogic.inputManager.Touches)
				{
					if (touch.usage == TouchUsage.HeroMoveByJoystick && touch.phase != TouchPhase.Began)
					{
						Vector2 dragOffset = touch.position - this.touchpos;
						// The dead zone is one fiftieth of the screen width. On a 1000-pixel-wide
						// screen, the finger must move more than 20 pixels left or right to count.
						if (dragOffset.x > (float)Screen.width / 50f)
						{
							this.moveDirection = GraphDirection.Right;
							this.shouldMove = true;
						}
						else if (dragOffset.x < -((float)Screen.width / 50f))
						{
							this.moveDirection = GraphDirection.Left;
							this.shouldMove = true;
						}
						else
						{
							this.shouldMove = false;
						}
						joystickTouchFound = true;
						break;
					}
				}
				// If no touch still carries the joystick tag, the joystick turns off even while
				// other touches remain.
				if (!joystickTouchFound)
				{
					this.joystickActivated = false;
					this.Hide();
				}
			}
		}
	}

	private void Show()
	{
		this.innerSprite.enabled = true;
		this.outerSprite.enabled = true;
		// Moves the touch from screen pixels, which start at the bottom-left, to coordinates
		// relative to the screen centre.
		base.transform.localPosition = this.touchpos - new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2));
	}

	private void Hide()
	{
		Debug.Log("Hide");
		this.innerSprite.enabled = false;
		this.outerSprite.enabled = false;
		// Clearing shouldMove here stops movement as soon as the joystick hides.
		this.shouldMove = false;
	}
}
