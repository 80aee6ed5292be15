using UnityEngine;

/// <summary>
/// Shows a stick where a hero-move touch begins and turns horizontal drag into left or right
/// movement.
/// </summary>
public class Joystick : MonoBehaviour
{
	private UISprite innerSprite;

	private UISprite outerSprite;

	private bool joystickActivated;

	private Vector2 touchpos;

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
			foreach (InputManager.Touch current in The.gameLogic.inputManager.Touches)
			{
				// The first new HeroMove touch is relabelled so later frames can find it.
				// Returning skips movement on the activation frame.
				if (current.usage == TouchUsage.HeroMove && current.phase == TouchPhase.Began)
				{
					current.usage = TouchUsage.HeroMoveByJoystick;
					this.joystickActivated = true;
					this.touchpos = current.position;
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
				bool flag = false;
				foreach (InputManager.Touch current2 in The.gameLogic.inputManager.Touches)
				{
					if (current2.usage == TouchUsage.HeroMoveByJoystick && current2.phase != TouchPhase.Began)
					{
						Vector2 vector = current2.position - this.touchpos;
						// The dead zone is 1/50 of screen width each way. On an 1000 px wide
						// screen, the touch must move more than 20 px.
						if (vector.x > (float)Screen.width / 50f)
						{
							this.moveDirection = GraphDirection.Right;
							this.shouldMove = true;
						}
						else if (vector.x < -((float)Screen.width / 50f))
						{
							this.moveDirection = GraphDirection.Left;
							this.shouldMove = true;
						}
						else
						{
							this.shouldMove = false;
						}
						flag = true;
						break;
					}
				}
				// Touches remain but none is the stick's, so the stick hides and movement stops.
				if (!flag)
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
		// Converts screen pixels to offsets from the screen centre. Example: a touch at (100,50)
		// on 800x600 gives (-300,-250).
		base.transform.localPosition = this.touchpos - new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2));
	}

	private void Hide()
	{
		Debug.Log("Hide");
		this.innerSprite.enabled = false;
		this.outerSprite.enabled = false;
		this.shouldMove = false;
	}
}
